/*
 * Data-form row that shows one configuration item in a grid. The LogicName attributes give the
 * column captions.
 */
namespace Quasalia.Web.Pages.OnlineConfiguration
{
    using Forks.EnterpriseServices.DataForm;
    using Forks.Utils.Configuration;

    [DFClass]
    public class ConfigItem
    {
        string _name;
        string _logicName;
        ItemDataType _dataType;
        string _desc;
        string _group;
        string _defaultValText;
        BaseConfigurationItem _source;

        public string Name { get { return _name; } set { _name = value; } }
        [Forks.EnterpriseServices.LogicNameAttribute("设置项")]
        public string LogicName { get { return _logicName; } set { _logicName = value; } }
        public ItemDataType DataType { get { return _dataType; } set { _dataType = value; } }

        /// <summary>
        /// The value is computed from Source, so Source must be set before reading it. A non-null
        /// source value is formatted by the function GridEditor gives for the source's own
        /// DataType, not the DataType property. Otherwise the default marker is shown, with
        /// DefaultValue appended when it is set: DefaultValue "10" gives "[默认]:10", and an empty
        /// DefaultValue gives "[默认]".
        /// </summary>
        [Forks.EnterpriseServices.LogicNameAttribute("值")]
        public string Value
        {
            get
            {
                if (_source.Value != null)
                    return GridEditor.GetToStringFunc(_source.DataType)(_source.Value);
                else if (string.IsNullOrEmpty(DefaultValue))
                    return "[默认]";
                else
                    return "[默认]:" + DefaultValue;
            }
        }
        [Forks.EnterpriseServices.LogicNameAttribute("描述")]
        public string Description { get { return _desc; } set { _desc = value; } }
        [Forks.EnterpriseServices.LogicNameAttribute("分组")]
        public string Group { get { return _group; } set { _group = value; } }
        [Forks.EnterpriseServices.LogicNameAttribute("默认值")]
        public string DefaultValue { get { return _defaultValText; } set { _defaultValText = value; } }

        public BaseConfigurationItem Source { get { return _source; } set { _source = value; } }
    }
}

/*
 * Holds two data patches and the configuration-parameter field model. UserSpellPatch reads every
 * WpfUser ID and Name, converts each name with Converter.GetPinYin and writes the result to Spell.
 * InternalUserPatch creates an "internal" user with a random password when none exists. Parameter
 * is a data-form field whose value lives in ConfigurationCenter.Default under its Name, falling
 * back to a typed default, with typed factory methods that attach group and description metadata.
 * DPDFInfo presents one plugin's parameters as a read-only field collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils;
using Forks.Utils.Collections;
using Forks.Utils.Configuration;
using Forks.Utils.TypeDescs;
using FendaVan.WebPluginFramework.Install;
using FendaVan.WebPluginFramework.DataPatches;
using FendaVan.WebPluginFramework.DefinedParameters;
using FendaVan.WebPluginFramework.BIPlugins;

namespace FendaVan.WebPluginFramework.DataPatches
{
    [DataPatch]
    public class UserSpellPatch : IDataPatch{
        #region IDataPatch 成员
        /// <summary>
        /// Updates are gathered while the reader is open and executed only after it is disposed,
        /// keeping reads and writes on the session separate.
        /// </summary>
        public void Execute(TransactionContext context){
            //第一步：获取所有用户表里的真实姓名（但是在修补数据的时候，只需要修改数据的拼音字段即可）
            DQueryDom dom = new DQueryDom(new JoinAlias(typeof(WpfUser)));
            dom.Columns.Add(DQSelectColumn.Field("ID"));
            dom.Columns.Add(DQSelectColumn.Field("Name"));
            //第二步：根据真实姓名生成拼音
            List<DQUpdateDom> updateDom = new List<DQUpdateDom>();
            using (IDQDataReader dr = context.Session.ExecuteReader(dom)) {
                while (dr.Read()) {
                    // The columns are read by position, so they follow the order ID then Name
                    // added above.
                    long id = (long)dr[0];
                    string name = (string)dr[1];
                    string spell = name;
                    // A null Name leaves spell null, so that user's Spell is written as null.
                    if (name != null) {
                        spell = Converter.GetPinYin(name);
                    }
                    DQUpdateDom item = new DQUpdateDom(typeof(WpfUser));
                    item.Columns.Add(new DQUpdateColumn("Spell", DQExpression.Value(spell)));
                    // Each update targets a single user row by ID, one statement per user.
                    item.Where.Conditions.Add(DQCondition.EQ("ID", id));
                    updateDom.Add(item);
                }
            }
            //修补数据的时候：生成的拼音内容写入姓名拼音字段的数据表，进而完成数据修补工作
            foreach (var dd in updateDom)
                context.Session.ExecuteNonQuery(dd);
        }
        #endregion
    }
    [DataPatch]
    public class InternalUserPatch : IDataPatch
    {
        public void Execute(TransactionContext context)
        {
            var bl=BIFactory.Create<IUserBL>(context);
            // Idempotent: the user is created only if it does not exist yet, so rerunning the
            // patch does nothing.
            if(!bl.Exist("internal"))
            {
                // Created with a random 10-character ASCII password and an empty third argument.
                bl.Create("internal",StringUtil.CreateAsciiRandomString(10),String.Empty);
            }
        }
    }
}

namespace FendaVan.WebPluginFramework.DefinedParameters
{
    public class Parameter : IDFField, IDFFieldCore, INamedItem, IDFValidatorContext
    {
        /// <summary>
        /// Parameters always report themselves as regular fields, never extension properties.
        /// </summary>
        public bool IsExtProperty
        {
            get { return false; }
        }

        private readonly ITypeDesc mFieldType;

        private readonly object mDefaultValue;

        public string ToDisplayString(object owner)
        {
            return ValueToDisplayString(GetValue(owner));
        }

        /// <summary>
        /// The owner is ignored because the value is global; conversion runs before the write, so
        /// input that fails conversion changes nothing.
        /// </summary>
        public void ValidateAndSet(object owner, object userInput)
        {
            SetValue(ValidAndConvert(userInput));
        }

        public IDictionary<string, object> ExtProperties { get {return mExtProperties; } }

        private readonly IDictionary<string,object> mExtProperties=new LazyDictionary<string, object, Dictionary<string, object>>();
        public bool EnableNullInputUI { get; set; }

        public string DataKind { get; set; }

        public string Prompt { get; set; }

        public string Name { get; set; }

        public ITypeDesc FieldType { get { return mFieldType; } }

        private IEnumerable<IMetadata> _metadata=Enumerable.Empty<IMetadata>();
        public IEnumerable<IMetadata> Metadata
        {
            get { return _metadata; }
            set { _metadata = value; }
        }

        public object DefaultValue { get { return mDefaultValue; } }

        /// <summary>
        /// The owner is ignored; an unset or null stored value falls back to DefaultValue, e.g. an
        /// unset Int32 parameter with default 30 reads as 30.
        /// </summary>
        public object GetValue(object owner){
            return ConfigurationCenter.Default[this.Name].Value??DefaultValue;
        }

        private void SetValue(object val)
        {
            ConfigurationCenter.Default[this.Name].Value = val;
        }

        public IDFInfo DFInfo
        {
            // Throws for every caller; a plugin's parameters are presented as a form through
            // DPDFInfo instead.
            get { throw new NotSupportedException(); }
        }

        public object ValidAndConvert(object userInput)
        {
            // Converts with trimming to FieldType, passing this parameter as the validator
            // context.
            return DefaultConvertor.TrimEnabled.Convert(userInput, FieldType, this);
        }

        public string ValueToDisplayString(object fieldValue)
        {
            return fieldValue.ToString();
        }

       /// <summary>
       /// Gives the validator this parameter's Prompt as the field prompt.
       /// </summary>
       string IDFValidatorContext.FieldPrompt{
            get { return this.Prompt; }
        }

        /// <summary>
        /// Metadata with catalog "ConfigurationItemGroup" whose Name is the group the parameter is
        /// shown under; Value is always null.
        /// </summary>
        class ParameterGroup : IMetadata
        {
            internal ParameterGroup(string name)
            {
                Name = name;
            }

            public string Name { get; private set; }

            string IMetadata.Catalog { get { return "ConfigurationItemGroup"; } }

            object IMetadata.Value
            {
                get { return null; }
            }
        }

        /// <summary>
        /// Metadata with catalog "ConfigurationItemDescription" whose Name carries the description
        /// text; Value is always null.
        /// </summary>
        class ParameterDes : IMetadata
        {
            internal ParameterDes(string name)
            {
                Name = name;
            }

            public string Name { get; private set; }

            string IMetadata.Catalog { get { return "ConfigurationItemDescription"; } }

            object IMetadata.Value
            {
                get { return null; }
            }
        }

        /// <summary>
        /// Defaults DataKind to empty and EnableNullInputUI to true; the object initializers in the
        /// factories set Name, Prompt and Metadata after this constructor runs.
        /// </summary>
        private Parameter(ITypeDesc fieldType, object defaultValue)
        {
            DataKind = string.Empty;
            EnableNullInputUI = true;
            mFieldType = fieldType;
            // The runtime type of a non-null default must map to the same TypeDesc as the field
            // type, so an int default passes for Int32 while a null default skips the check.
            if (defaultValue != null && TypeDesc.Get(defaultValue.GetType())!=FieldType)
            {
                throw new WpfException("[DefinedParameter] 参数'{0}'的默认值类型'{1}'和定义的类型'{2}'不一致",Name,defaultValue.GetType(),fieldType);
            }
            mDefaultValue = defaultValue;
        }

        /// <summary>
        /// The short overloads put the parameter in a fixed default group with no description; the
        /// long overloads take both group and description.
        /// </summary>
        public static Parameter Int32(string name, string prompt, int defaultValue)
        {
            return new Parameter(TypeDesc.Get(typeof(int)), defaultValue) { Name = name, Prompt = prompt, Metadata = new IMetadata[] { new ParameterGroup("系统参数") } };
        }

        public static Parameter Int32(string name, string prompt, int defaultValue,string group,string description)
        {
            return new Parameter(TypeDesc.Get(typeof(int)), defaultValue) { Name=name, Prompt=prompt, Metadata = new IMetadata[] { new ParameterGroup(group), new ParameterDes(description) } };
        }

        /// <summary>
        /// A null default is accepted here because the type check skips null.
        /// </summary>
        public static Parameter String(string name, string prompt, string defaultValue)
        {
            return new Parameter(TypeDesc.Get(typeof(string)), defaultValue) { Name=name, Prompt=prompt, Metadata = new IMetadata[] { new ParameterGroup("系统参数") } };
        }

        /// <summary>
        /// 注意：定义字符类型的参数都会按照空串过滤
        /// </summary>
        public static Parameter String(string name, string prompt, string defaultValue, string group, string description)
        {
            return new Parameter(TypeDesc.Get(typeof(string)), defaultValue) { Name = name, Prompt = prompt, Metadata = new IMetadata[] { new ParameterGroup(group), new ParameterDes(description) } };
        }

        public static Parameter Boolean(string name, string prompt, bool defaultValue)
        {
            return new Parameter(TypeDesc.Get(typeof(bool)), defaultValue) { Name = name, Prompt = prompt, Metadata = new IMetadata[] { new ParameterGroup("系统参数") } };
        }

        public static Parameter Boolean(string name, string prompt, bool defaultValue,string group,string description)
        {
            return new Parameter(TypeDesc.Get(typeof(bool)), defaultValue) { Name = name, Prompt = prompt, Metadata = new IMetadata[] { new ParameterGroup(group), new ParameterDes(description) } };
        }

        public static Parameter DateTime(string name, string prompt, DateTime defaultValue)
        {
            return new Parameter(TypeDesc.Get(typeof(DateTime)), defaultValue) { Name = name, Prompt = prompt, Metadata = new IMetadata[] { new ParameterGroup("系统参数") } };
        }

        public static Parameter DateTime(string name, string prompt, DateTime defaultValue,string group,string description)
        {
            return new Parameter(TypeDesc.Get(typeof(DateTime)), defaultValue) { Name = name, Prompt = prompt, Metadata = new IMetadata[] { new ParameterGroup(group), new ParameterDes(description) } };
        }

        public static Parameter Decimal(string name, string prompt, decimal defaultValue)
        {
            return new Parameter(TypeDesc.Get(typeof(decimal)), defaultValue) { Name = name, Prompt = prompt, Metadata = new IMetadata[] { new ParameterGroup("系统参数") } };
        }

        public static Parameter Decimal(string name, string prompt, decimal defaultValue,string group,string description)
        {
            return new Parameter(TypeDesc.Get(typeof(decimal)), defaultValue) { Name = name, Prompt = prompt, Metadata = new IMetadata[] { new ParameterGroup(group), new ParameterDes(description) } };
        }
    }

    /// <summary>
    /// Form description listing one plugin's parameters as fields.
    /// </summary>
    internal sealed class DPDFInfo : IDFInfo
    {
        private readonly IStringKeyedCollection<IDFField> mFields;
        public DPDFInfo(ParameterManager manager,Plugin plugin)
        {
            // The field set is captured once at construction as a read-only collection, so
            // parameters registered later are not included.
            var parameters = manager.GetParametersByPlugin(plugin);
            var fields = parameters.Cast<IDFField>().ToArray();
            mFields = new StringKeyedCollection<IDFField>(fields.ReadOnly());
        }

        #region IDFInfo 成员

        public IStringKeyedCollection<IDFField> Fields
        {
            get { return mFields; }
        }

        public IDFLiveInfo GetLiveInfo(object dfObject)
        {
            // Live info is not supported for this description.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Name and LogicName share the same fixed value.
        /// </summary>
        public string Name { get { return "DPDFInfo"; } }

        public string LogicName { get { return "DPDFInfo"; } }

        #endregion
    }
}

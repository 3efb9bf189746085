using Forks.Utils.Serialization;
using Forks.EnterpriseServices.DataForm;

namespace Quasalia.MainSystem.Messages
{   
    internal sealed class MessageContentFormaterAttribute : DFFormatterFactoryAttribute
    {
        protected override IDFDisplayFormater Create()
        {
            return new MessageContentDisplayFormater();
        }
    }

    internal sealed class MessageContentDisplayFormater : IDFDisplayFormater
    {

        #region IDFDisplayFormater 成员

        public string ToDisplay(object value)
        {
            object ob = SerializeUtil.BinDeserialize((byte[])value);
            return ob.ToString();
        }

        #endregion
    }
}

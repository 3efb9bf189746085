/*
 * Attribute that carries one Fields string, set once through the constructor and read-only
 * afterwards, for marking a business object class.
 */
using System;

namespace QUASALIA.B3Frameworks.Attributes
{
    // 添加[EnableAsBillNewTemplateAttribute(fields,...)]到BO上，这个BO就可以自动添加bill/new/{template}的功能
    public class EnableAsBillNewTemplateAttribute : Attribute
    {
        public string Fields { get; private set; }
        public EnableAsBillNewTemplateAttribute(string fields)
        {
            this.Fields = fields;
        }
    }
}

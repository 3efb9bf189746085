/*
 * Declares named partial-edit features on a class, each optionally tied to a property, and reads
 * all of them back from a type.
 */
using System;
using System.Linq;

namespace QUASALIA.B3Frameworks.Attributes
{
    /// <summary>
    /// One class may carry several features, and subclasses inherit them, which GetAllFeatures
    /// relies on by asking for inherited attributes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class PartialEditFeatureAttribute : Attribute
    {
        public string Name { get; private set; }
        public string DmoPropertyName { get; private set; }
        public string DetailPropertyName { get; private set; }

        public PartialEditFeatureAttribute(string name, string dmoPropertyName = "", string detailPropertyName = "")
        {
            this.Name = name;
            this.DmoPropertyName = dmoPropertyName;
            this.DetailPropertyName = detailPropertyName;
        }

        public static PartialEditFeatureAttribute[] GetAllFeatures(Type dmoType)
        {
            return dmoType.GetCustomAttributes(typeof(PartialEditFeatureAttribute), true).Cast<PartialEditFeatureAttribute>().ToArray();
        }

        public bool IsBindToDmoProperty
        {
            get
            {
                // True only when a DmoPropertyName is given and no DetailPropertyName; for example
                // ("A","Qty") is bound, but ("A","Qty","Lines") is not.
                return !string.IsNullOrEmpty(DmoPropertyName) && string.IsNullOrEmpty(DetailPropertyName);
            }
        }
    }
}

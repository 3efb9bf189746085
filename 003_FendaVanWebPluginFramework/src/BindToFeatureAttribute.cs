/*
 * Metadata attribute that tags a class or property with a feature name, and may be applied more
 * than once. Through IMetadata it reports the catalog BindToFeature and a null value, so the
 * feature name itself is held only in Name.
 */
using System;

namespace FendaVan.WebPluginFramework
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class BindToFeatureAttribute : Forks.Utils.MetadataAttributeBase, Forks.Utils.IMetadata
    {
        internal const string CATALOG = "BindToFeature";

        public BindToFeatureAttribute(string feature)
        {
            Name = feature;
        }

        string Forks.Utils.IMetadata.Catalog
        {
            get { return CATALOG; }
        }

        public string Name
        {
            get;
            set;
        }

        object Forks.Utils.IMetadata.Value
        {
            get { return null; }
        }
    }
}

// Stand-in for the Forks metadata attributes (Forks.Utils).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.Utils {
    /// <summary>A piece of metadata on a type or member: its catalog, name and value.</summary>
    public interface IMetadata {
        string Catalog { get; }
        string Name { get; }
        object Value { get; }
    }

    public abstract class MetadataAttributeBase : Attribute { }

    public interface INamedItem { }
}

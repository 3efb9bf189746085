// Stand-in for Forks.Utils.IMetadata: a named piece of metadata in a catalog.
namespace Forks.Utils {

    public interface IMetadata {

        string Catalog { get; }

        string Name { get; }

        object Value { get; }
    }
}

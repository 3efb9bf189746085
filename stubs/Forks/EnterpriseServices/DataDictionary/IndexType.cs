// Stand-in for Forks.EnterpriseServices.DataDictionary.IndexType: the kinds of index a column or a named index gets.
namespace Forks.EnterpriseServices.DataDictionary {

    public enum IndexType {
        None,
        Normal,
        Clustered,
        PrimaryKey,
        Unique,
        NonUnique = Normal,
        Index = Normal,
        Ascending = Normal,
        SingleCol = Normal,
        NonClustered = Normal,
        Nonclustered = Normal,
        NonClusteredIndex = Normal,
        ClusteredIndex = Clustered,
        UniqueIndex = Unique
    }
}

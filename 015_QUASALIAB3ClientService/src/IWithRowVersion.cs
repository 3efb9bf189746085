/*
 * Contract for entities that pair a long ID with an integer RowVersion, as RowVersionSame
 * requires.
 */
namespace QUASALIA.B3ClientService
{
    public interface IWithRowVersion
    {
        long ID { get; set; }
        int RowVersion { get; set; }
    }
}

/*
 * Generic contract for a SingletonDmo type with no ID parameters: load, cached load, save,
 * existence check and delete.
 */
using System.ServiceModel;
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.BL
{
    public interface ISingletonDmoBL<T> where T : SingletonDmo
    {
        T Load();
        void Save(T dmo);
        T LoadCached();
        bool Exist();
        void Delete();
    }
}

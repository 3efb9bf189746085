/*
 * Typed wrapper over DFContainer that takes its form description from T's type at construction and
 * casts the stored object to T.
 */
using Forks.Utils;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2
{
    public class DFContainer<T> : DFContainer 
    {
        public DFContainer():base(DFInfo.Get(typeof(T))) {
        }

        public new  T DFObject
        {
            get { return (T)base.DFObject; }
            set { base.DFObject = value; }
        }

        /// <summary>The object with the editors' values; a new T when none is set.</summary>
        public T Data
        {
            get
            {
                // A new T is created only when no object is stored yet; GetFromUI then copies the
                // editors' values into it before it is returned.
                if (base.DFObject == null) DFObject = System.Activator.CreateInstance<T>();
                GetFromUI();
                return DFObject;
            }
        }

        public new Forks.EnterpriseServices.DataForm.DFInfo DFInfo
        {
            get { return (Forks.EnterpriseServices.DataForm.DFInfo)base.DFInfo; }
        }
    }
}

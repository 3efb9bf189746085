/*
 * Persisted goods set with a name, tied to a client string, that owns a collection of detail rows.
 */
using System;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3ClientService.BO
{
    [Serializable]
    public class ClientGoodsSet : Base
    {
        private string hx;
        private string hy;

        public string ApplyClient
        {
            get { return hx; }
            set { hx = value; }
        }

        public string Name
        {
            get { return hy; }
            set { hy = value; }
        }

        /// <summary>
        /// This collection is created with the object and is readonly, so Details has no setter.
        /// Callers add or remove rows through the collection itself. The Join maps this set's ID to
        /// each detail's ClientGoodsSet_ID.
        /// </summary>
        private readonly ClientGoodsSet_DetailCollection _details = new ClientGoodsSet_DetailCollection();
        [OneToMany(typeof(ClientGoodsSet_Detail), "ID", false)]
        [Join("ID", "ClientGoodsSet_ID")]
        public ClientGoodsSet_DetailCollection Details
        {
            get { return _details; }
        }

    }
}

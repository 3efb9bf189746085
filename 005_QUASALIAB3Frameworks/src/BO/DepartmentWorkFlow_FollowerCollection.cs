/*
 * Follower collection that refuses a second follower for the same user.
 */
using System.Linq;
using Forks.EnterpriseServices.DomainObjects2;
namespace QUASALIA.B3Frameworks.BO
{
    [System.Serializable]
    public class DepartmentWorkFlow_FollowerCollection : DmoCollection<DepartmentWorkFlow_Follower>
    {
        protected override int BaseAdd(object obj)
        {
            var userID = ((DepartmentWorkFlow_Follower)obj).User_ID;
            // Throws before adding when an existing follower already has this User_ID, so each
            // user appears only once.
            if (this.Any(item => item.User_ID == userID))
            {
                throw new System.Exception("添加用户重复");
            }
            return base.BaseAdd(obj);
        }
    }
}

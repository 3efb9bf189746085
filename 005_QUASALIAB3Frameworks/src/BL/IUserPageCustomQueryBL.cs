/*
 * Extends the tree base-info contract for UserPageCustomQuery with switching the default query by
 * ID and deleting one query or a list of queries by ID.
 */
using System.Collections.Generic;
using System.ServiceModel;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BL
{
    [BusinessInterfaceAttribute(typeof(UserPageCustomQueryBL))]
    public interface IUserPageCustomQueryBL : ITreeBaseInfoBL<BO.UserPageCustomQuery>
    {
        [Log(Disabled = true)]
        void SwitchDefault(long id);

        void DeleteByID(long id);

        void DeleteByIDList(IList<long> idList);

    }
}

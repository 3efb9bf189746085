using System.Collections.Generic;
using System.Linq;

using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices;

using FendaVan.WebPluginFramework.BL;
using FendaVan.WebPluginFramework;
using Forks.Utils;

using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using System.Collections;

namespace Quasalia.MainSystem.Messages
{
	[FendaVan.WebPluginFramework.BLExport]
    public class ReadUnReadMessage: NoValidatorMethod, IBLMethod
    {

        #region IBLMethod 成员

        public void Execute(IBMContext context, Forks.EnterpriseServices.DomainSpace space)
        {

            DmoQuery q = new DmoQuery(typeof(UserMessage));
            q.Where.Conditions.Add(DQCondition.EQ("User_ID", BLContext.User.ID));
            q.Where.Conditions.Add(DQCondition.EQ("Read", false));

            global::System.Collections.IList lst = new List<UserMessage>();

            context.Session.Fill(lst, q);

            space["result"] = lst.Cast<UserMessage>().ToArray();
            //取得消息后把unread变成false
            IEnumerable<long> umIds = lst.Cast<UserMessage>().Select(um => um.ID );

            MessageBox.MarkRead(BLContext.User.ID ,umIds.ToArray());

        }
        #endregion
    }
}

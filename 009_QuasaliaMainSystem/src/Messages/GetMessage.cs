using System;
using System.Collections.Generic;
using System.Linq;

using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices;

using FendaVan.WebPluginFramework.BL;
using FendaVan.WebPluginFramework;
using Forks.Utils;

using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using System.Web.Script.Serialization;

namespace Quasalia.MainSystem.Messages
{
	[FendaVan.WebPluginFramework.BLExport]
    public class GetMessage:NoValidatorMethod, IBLMethod
    {

        #region IBLMethod 成员

        public void Execute(IBMContext context, Forks.EnterpriseServices.DomainSpace space)
        {
            DmoQuery q = new DmoQuery(typeof(UserMessage));
            q.Where.Conditions.Add(DQCondition.EQ("User_ID", BLContext.User.ID));
            if (space.ContainsKey("Read"))
                q.Where.Conditions.Add(DQCondition.EQ("Read", space.As<bool>("Read")));

            if (space.ContainsKey("MinSentTime"))
                q.Where.Conditions.Add(DQCondition.GreaterThanOrEqual("Message_SentTime",
                    space.As<DateTime?>("MinSentTime")));

            if (space.ContainsKey("ID"))
                q.Where.Conditions.Add(DQCondition.EQ("ID", space.As<long>("ID")));

            q.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID", true));

            global::System.Collections.IList lst = new List<UserMessage>();

            context.Session.Fill(lst, q);

            string msgs = new JavaScriptSerializer().Serialize(lst.Cast<UserMessage>().ToArray());

            space["result"] = msgs;
        }

        #endregion
    }
}

/*
 * Stores and reads each user's preferred format for a bill report, keyed by the current BLContext
 * user and the report's physical name.
 */
using System.Data;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils;
using FendaVan.WebControls2.BillReports;

namespace FendaVan.WebPluginFramework.Settings
{
    sealed class BillReportParserSettings : IBillReportParserService
    {
        public string GetPreferReport(string rptPhyName)
        {
            var dom = new DQueryDom(new JoinAlias(typeof(PreferedBillReportFormat)));
            dom.Columns.Add(DQSelectColumn.Field("FormatPhyName"));
            // Scoping by BLContext.User.ID keeps preferences per user. The same report can map to
            // different formats for different users.
            dom.Where.Conditions.Add(DQCondition.EQ("UserID", BLContext.User.ID));
            dom.Where.Conditions.Add(DQCondition.EQ("FilePhyName", rptPhyName));
            using (var session = Dmo.NewSession())
            {
                // The single FormatPhyName column is returned as the scalar. The result is cast
                // straight to string for the caller.
                var ret = (string)session.ExecuteScalar(dom);
                session.Commit();
                return ret;
            }
        }

        public void SetPreferReport(string rptPhyName, string phyName)
        {
            PCheck.IsNotNullA(rptPhyName, "rptPhyName");
            PCheck.IsNotNullA(phyName, "phyName");
            var preferReport = new PreferedBillReportFormat
            {
                UserID = BLContext.User.ID,
                FilePhyName = rptPhyName,
                FormatPhyName = phyName,
            };
            using (var session = Dmo.NewSession(0, SessionBehaviors.Default, IsolationLevel.ReadCommitted))
            {
                // The previous preference is deleted and the new one added in the same session,
                // which is committed once. Calling this again replaces the earlier choice rather
                // than adding a second row.
                session.Delete(preferReport);
                session.AddNew(preferReport);
                session.Commit();
            }
        }
    }
}

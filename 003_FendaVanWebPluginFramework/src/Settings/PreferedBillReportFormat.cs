/*
 * Persisted record in WPF_PreferredPrintFormat that stores, per user and FilePhyName, the chosen
 * FormatPhyName. The user ID and FilePhyName form the composite key, and both string columns are
 * non-null.
 */
using Forks.EnterpriseServices.DomainObjects2;

namespace FendaVan.WebPluginFramework.Settings
{
    [BOClass]
    [KeyField("UserID")]
    [KeyField("FilePhyName")]
    [MapToTable("WPF_PreferredPrintFormat")]
    public class PreferedBillReportFormat
    {
        private long mUserID;
        public long UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }

        private string mFilePhyName;
        [DbColumn(AllowNull=false)]
        public string FilePhyName
        {
            get { return mFilePhyName; }
            set { mFilePhyName = value; }
        }

        private string mFormatPhyName;
        [DbColumn(AllowNull = false)]
        public string FormatPhyName
        {
            get { return mFormatPhyName; }
            set { mFormatPhyName = value; }
        }
    }
}

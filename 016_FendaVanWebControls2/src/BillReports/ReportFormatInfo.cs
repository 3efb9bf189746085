/*
 * Describes one report format choice: a fixed physical name, a fixed display name and a default
 * flag that can be set. The class is serializable and carries DataForm attributes. DisplayName and
 * Default have LogicName labels and Default also has a boolean display formatter, while PhyName
 * has neither.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2.BillReports
{
    [Serializable]
    [DFClass]
    internal sealed class ReportFormatInfo
    {
        private readonly string mPhyName;
        private readonly string mDisplayName;
        private bool mDefault;

        public ReportFormatInfo(string phyName, string displayName, bool @default)
        {
            mPhyName = phyName;
            mDisplayName = displayName;
            mDefault = @default;
        }

        public string PhyName
        {
            get
            {
                return mPhyName;
            }
        }

        [LogicName("格式")]
        public string DisplayName
        {
            get
            {
                return mDisplayName;
            }
        }

        [LogicName("使用")]
        [DFBoolDisplayFormatter("是", "")]
        public bool Default
        {
            get
            {
                return mDefault;
            }
            set
            {
                mDefault = value;
            }
        }
    }
}

/*
 * Persisted record in the WPFMemoInput table that pairs a data kind with a memo text. Both
 * properties form the composite key, and both map to non-null NVarChar columns of 250 and 2000
 * characters.
 */
using Forks.EnterpriseServices.DomainObjects2;
using System.Data;

namespace FendaVan.WebPluginFramework
{
    [BOClass]
    [KeyField("DataKind")]
    [KeyField("Memo")]
    [MapToTable("WPFMemoInput")]
    public class MemoInput
    {
        public MemoInput()
        { }

        /// <summary>
        /// Both values are key fields, so this pair alone identifies the stored record.
        /// </summary>
        public MemoInput(string dataKind, string memo)
        {
            this.DataKind = dataKind;
            this.Memo = memo;
        }

        private string mDataKind;
        [DbColumn(Length = 250, DbType = SqlDbType.NVarChar,  AllowNull = false)]
        public string DataKind
        {
            get { return mDataKind; }
            set { mDataKind = value; }
        }

        private string mMemo;
        [DbColumn(Length = 2000, DbType = SqlDbType.NVarChar, AllowNull = false)]
        public string Memo
        {
            get { return mMemo; }
            set { mMemo = value; }
        }
    }
}

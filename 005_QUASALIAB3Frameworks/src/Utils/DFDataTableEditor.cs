/*
 * Provides two IDFDataTableEditor implementations that a DFTable can use as its data store. Each
 * loads one page of rows through a DFDataAdapter and leaves delete decisions to delegates set by
 * the caller. They differ only in the session they open: the first uses a default Dmo session with
 * read-uncommitted isolation, and the second opens one on a connection string given at
 * construction. Each Load opens its own session around the fill and disposes it.
 */
using System;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2;
using System.Data;
using System.Data.SqlClient;
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.Utils
{
    /// <summary>
    /// 一个DFDataTable的数据载入和修改的帮手类
    /// 主要目的是减少编写代码的工作量
    /// 通过将这个类赋值给DFTable的DataStore属性
    /// 使用时可以这样用
    /// 
    /// DFTable table=new DFTable();
    /// table.DataStore=new DFDataTableEditor(){
    ///     DeleteAction=(row)=>MyUtil.Delete(row),
    ///     CanDeleteFunc=(row)=>true
    /// };
    /// </summary>
    public class DFDataTableEditor : IDFDataTableEditor
    {
        #region IDFDataTableEditor 成员
        /// <summary>
        /// With no CanDeleteFunc set, CanDelete returns false for every row.
        /// </summary>
        public Func<DFDataRow, bool> CanDeleteFunc { get; set; }

        public Action<DFDataRow> DeleteAction { get; set; }
        public bool CanDelete(DFDataRow row)
        {
            if (CanDeleteFunc == null)
            { return false; }
            else
            {
                return CanDeleteFunc(row);
            }
        }

        public void Delete(DFDataRow row)
        {
            // With no DeleteAction set, Delete does nothing and raises no error.
            if (DeleteAction != null)
            {
                DeleteAction(row);
            }
        }

        #endregion

        #region IDFDataTable 成员

        public PagedDFDataTable Load(LoadArguments args)
        {
            // ReadUncommitted lets the load read rows that other transactions have not committed
            // yet, without waiting on their locks.
            using (IDmoSession session = Dmo.NewSession(0, default(SessionBehaviors), IsolationLevel.ReadUncommitted))
            {
                DFDataAdapter adapter = new DFDataAdapter(session, args);

                // The filled page is returned from inside the using block, so the session is
                // disposed only after PagedFill has finished.
                return adapter.PagedFill();
            }
        }

        #endregion
    }

    /// <summary>
    /// Handles deletes through delegates just as DFDataTableEditor does, but loads from the
    /// database named by the connection string passed to the constructor.
    /// </summary>
    public class OuterDFDataTableEditor : IDFDataTableEditor
    {
        string mConnectionString;

        public OuterDFDataTableEditor(string connectionString)
        {
            mConnectionString = connectionString;
        }

        #region IDFDataTableEditor 成员

        public Func<DFDataRow, bool> CanDeleteFunc { get; set; }

        public Action<DFDataRow> DeleteAction { get; set; }

        public bool CanDelete(DFDataRow row)
        {
            if (CanDeleteFunc == null)
            { return false; }
            else
            {
                return CanDeleteFunc(row);
            }
        }

        public void Delete(DFDataRow row)
        {
            if (DeleteAction != null)
            {
                DeleteAction(row);
            }
        }
        #endregion

        #region IDFDataTable 成员

        public PagedDFDataTable Load(LoadArguments args)
        {
            // The session is opened on the stored connection string, and no isolation level is
            // passed here.
            using (IDmoSession session = Dmo.NewSession(mConnectionString))
            {
                DFDataAdapter adapter = new DFDataAdapter(session, args);

                return adapter.PagedFill();
            }
        }

        #endregion
    }
}

/*
 * Runs the shared business rules for bills that belong to a domain (the current DomainContext).
 * The base BillBL calls the insert, update, check and uncheck hooks, and each one refuses to go on
 * if the bill date falls on or before the last accounting-unit close or business close. That close
 * check is skipped for bill types listed in configuration. The other half sets up new bills: it
 * copies chosen fields from a template bill the user saved, fills the current employee and the
 * default accounting unit, and makes bill numbers per domain. It also lets a user save or drop a
 * bill as their template for new bills of that type.
 */
using QUASALIA.B3Frameworks.Attributes;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.Utils;

using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils;
using Forks.Utils.Caching;
using Forks.Utils.Configuration;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FendaVan.WebPluginFramework;


namespace QUASALIA.B3Frameworks.BL {
    public partial class DomainBillBL<TDmo> : BillBL<TDmo> where TDmo : DomainBill, new() {
        /// <summary>
        /// Bill type IDs read once from B3FrameworksConfig, on first use, and kept for the process;
        /// each configured value is converted to Int16 so it can be compared with mDmoTypeID.
        /// </summary>
        static Lazy<HashSet<Int16>> __IgnoreClosedCheckBillTypes = new Lazy<HashSet<Int16>>(() => {
            var config = new B3FrameworksConfig();
            var result = new HashSet<Int16>();
            foreach (var billTypeID in config.IgnoreClosedCheckBillTypes.Value) {
                result.Add(Convert.ToInt16(billTypeID));
            }
            return result;
        });

        #region 结帐检查
        /// <summary>
        /// All four write hooks run the base rules first and then EnsureNotClosed, so a bill in a
        /// closed period cannot be inserted, edited, checked or unchecked.
        /// </summary>
        protected override void beforeInsert(TDmo dmo) {
            base.beforeInsert(dmo);
            EnsureNotClosed(dmo);
        }
        protected override void beforeUpdate(TDmo dmo) {
            base.beforeUpdate(dmo);
            EnsureNotClosed(dmo);
        }
        protected override void beforeCheck(TDmo dmo) {
            base.beforeCheck(dmo);
            EnsureNotClosed(dmo);
        }
        protected override void beforeUnCheck(TDmo dmo) {
            base.beforeUnCheck(dmo);
            EnsureNotClosed(dmo);
        }
        /// <summary>
        /// A bill class with no type ID can never opt out, so the close checks always run for it.
        /// </summary>
        private bool IgnoreClosedCheck() {
            if (mDmoTypeID == null) return false;
            return __IgnoreClosedCheckBillTypes.Value.Contains(mDmoTypeID.Value);
        }
        protected void EnsureNotClosed(TDmo dmo) {
            if (IgnoreClosedCheck()) return;
            DateTime billTime;
            // A bill with no readable bill time is not checked at all; otherwise the
            // accounting-unit close is checked before the business close.
            if (!DmoUtil.TryGetBillTime(dmo, out billTime)) return;
            CheckAccountingUnitEnd(dmo, billTime);
            CheckBusinessEnd(billTime);
        }
        /// <summary>
        /// Worked out once per TDmo and tells TryGetAccountingUnitID how to find the bill's
        /// accounting unit.
        /// </summary>
        protected static readonly Boolean IsAccountingUnitBill = TypeUtil.IsAccountingUnitBill<TDmo>();
        private void CheckAccountingUnitEnd(TDmo dmo, DateTime billTime) {
            Int64 accountingUnitID;
            if (!TryGetAccountingUnitID(dmo, out accountingUnitID)) return;

            // Reads the Date of one AccountingUnitEnd row for this unit, ordered by ID; if the
            // unit has no close record, the bill passes.
            var domQuery = new DQueryDom(new JoinAlias(typeof(AccountingUnitEnd)));
            domQuery.Columns.Add(DQSelectColumn.Field("Date"));
            domQuery.Range = SelectRange.Top(1);
            domQuery.Where.Conditions.Add(DQCondition.EQ("AccountingUnit_ID", accountingUnitID));
            domQuery.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID", true));
            var end = (DateTime?)Session.ExecuteScalar(domQuery);
            if (end == null) return;
            // The bill must be at least one day after the close date: with a close stored as day D
            // at 00:00, a bill at D 23:00 is rejected and one at D+1 00:00 passes.
            if (billTime < end.Value.AddDays(1)) {
                throw new Exception(String.Format("单据日期早于最后会计单位结账日期"));
            }
        }
        private bool TryGetAccountingUnitID(TDmo dmo, out Int64 accountingUnitID) {
            accountingUnitID = 0;
            // When TDmo is an accounting-unit bill, the ID comes straight from the dmo, and a null
            // ID means there is nothing to check. Otherwise a lookup function registered for the
            // runtime type in ReferencedAccountingUnitEndDic works it out through the session, and
            // a type with no registered function skips the check.
            if (IsAccountingUnitBill) {
                var accountingUnitBill = dmo as IAccountingUnitBill;
                if (accountingUnitBill.AccountingUnit_ID == null) return false;
                accountingUnitID = accountingUnitBill.AccountingUnit_ID.Value;
                return true;
            } else {
                Func<IDmoSession, Object, Int64?> fn;
                if (!AccountingUnitEnd.ReferencedAccountingUnitEndDic.TryGetValue(dmo.GetType(), out fn)) {
                    return false;
                }
                var result = fn(Session, dmo);
                if (result == null) return false;
                accountingUnitID = result.Value;
                return true;
            }
        }
        private void CheckBusinessEnd(DateTime billTime) {
            // Looks at the current domain's BusinessEnd rows that either have no BillTypeID, and
            // so apply to every bill, or match this bill's type, and takes the top Date ordered by
            // Date. The same one-day rule as the accounting-unit check applies.
            var domQuery = new DQueryDom(new JoinAlias(typeof(BusinessEnd)));
            domQuery.Where.Conditions.Add(DQCondition.EQ("Domain_ID", DomainContext.Current.ID));
            domQuery.OrderBy.Expressions.Add(DQOrderByExpression.Create("Date", true));
            domQuery.Columns.Add(DQSelectColumn.Field("Date"));
            if (mDmoTypeID == null) {
                domQuery.Where.Conditions.Add(DQCondition.IsNull(DQExpression.Field("BillTypeID")));
            } else {
                domQuery.Where.Conditions.Add(DQCondition.Or(
                 DQCondition.IsNull(DQExpression.Field("BillTypeID")),
                 DQCondition.EQ("BillTypeID", mDmoTypeID)));
            }
            domQuery.Range = SelectRange.Top(1);
            var end = domQuery.EExecuteScalar<DateTime?>(Session);
            if (end == null) return;
            if (billTime < end.Value.AddDays(1)) {
                throw new Exception("单据日期早于最后结帐日期！");
            }
        }
        #endregion 结帐检查

        protected override string GenerateBillNumber() {
            // Numbers are made per bill class and per current domain.
            return BillNumerGenerator.Generate(typeof(TDmo), DomainContext.Current.ID);
        }
    }

    public partial class DomainBillBL<TDmo> {


        /// <summary>
        /// Read once per TDmo; when the attribute is absent, the template features are off for that
        /// bill class.
        /// </summary>
        protected static readonly EnableAsBillNewTemplateAttribute mEnableAsBillNewTemplateAttribute = typeof(TDmo).EGetNullableAttribute<EnableAsBillNewTemplateAttribute>();
        /// <summary>
        /// Saves the given bill as the current user's template for its bill type, storing the
        /// attribute's field list. InitDmoByDomainUserNewBillTemplate later copies those fields
        /// into new bills.
        /// </summary>
        public void SetAsNewTemplate(TDmo dmo) {
            if (mDmoTypeID == null || mEnableAsBillNewTemplateAttribute == null) {
                throw new Exception("当家单据不支持作为新建模版");
            }
            var template = new DomainUserNewBillTemplate {
                DomainUser_ID = DomainContext.Current.DomainUser.ID,
                BillTypeID = mDmoTypeID.Value,
                BillID = dmo.ID,
                Fields = mEnableAsBillNewTemplateAttribute.Fields
            };
            Session.AddUpdateOrInsert(template);
        }

        /// <summary>
        /// Deletes every template the current user holds for this bill type.
        /// </summary>
        public void CancelNewTemplate() {
            var domQuery = new DQDeleteDom(typeof(DomainUserNewBillTemplate));
            domQuery.Where.Conditions.Add(DQCondition.EQ("DomainUser_ID", DomainContext.Current.DomainUser.ID));
            domQuery.Where.Conditions.Add(DQCondition.EQ("BillTypeID", mDmoTypeID.Value));
            Session.ExecuteNonQuery(domQuery);
        }

        /// <summary>
        /// Subclasses return false to stop new bills from getting the current user's employee as a
        /// default.
        /// </summary>
        protected virtual Boolean OperatorIsEmployee { get { return true; } }

        /// <summary>
        /// Template values are applied first, so any later step that sets the same property wins.
        /// The bound employee is set only if it belongs to the current domain. The profile's
        /// default accounting unit is filled last, after the base init.
        /// </summary>
        protected override void doInitNewDmo(TDmo dmo) {
            InitDmoByDomainUserNewBillTemplate(dmo);
            DomainUtil.InitNewDmo(dmo);
            if (OperatorIsEmployee) {
                var employee = DomainUserUtil.GetCurrentBindingMinEmployee();
                if (employee != null && employee.Domain_ID == DomainContext.Current.ID) {
                    dmo.Employee_ID = employee.ID;
                    dmo.Employee_Name = employee.Name;
                }
            }
            base.doInitNewDmo(dmo);
            if (IsAccountingUnitBill) {
                var profile = DomainUserProfileUtil.Load<B3FrameworksDomainUserProfile>();
                profile.FillDefaultAccountingUnit(dmo);
            }
        }

        /// <summary>
        /// Looks up the current user's template for this bill type and splits its Fields on spaces.
        /// It then selects those columns from the saved bill and writes each value to the TDmo
        /// property of the same name, matched by column order. Each field has to be a real property
        /// name. If the template bill no longer exists, nothing is copied.
        /// </summary>
        private void InitDmoByDomainUserNewBillTemplate(TDmo dmo) {
            if (mDmoTypeID == null || mEnableAsBillNewTemplateAttribute == null) return;

            var template = InnerBLUtil.GetSingleDmo<DomainUserNewBillTemplate>(Session,
             new Tuple<String, Object>("DomainUser_ID", DomainContext.Current.DomainUser.ID),
             new Tuple<String, Object>("BillTypeID", mDmoTypeID.Value));
            if (template == null || String.IsNullOrEmpty(template.Fields)) return;
            var fields = template.Fields.Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (fields.Length == 0) return;

            var domQuery = new DQueryDom(new JoinAlias(typeof(TDmo)));
            domQuery.Where.Conditions.Add(DQCondition.EQ("ID", template.BillID));
            foreach (var item in fields) {
                domQuery.Columns.Add(DQSelectColumn.Field(item));
            }
            var type = typeof(TDmo);
            using (var reader = Session.ExecuteReader(domQuery)) {
                if (reader.Read()) {
                    var index = 0;
                    foreach (var item in fields) {
                        type.GetProperty(item).SetValue(dmo, reader[index++], null);
                    }
                }
            }
        }
        /// <summary>
        /// Adds the domain and revisit properties to the base list of properties kept on the
        /// minimal form of the dmo.
        /// </summary>
        protected override List<String> MinDmoProperties {
            get {
                var lst = base.MinDmoProperties;
                lst.Add("Domain_ID");
                lst.Add("RevisitRecord_ID");
                lst.Add("Revisited");
                return lst;
            }
        }
    }
}

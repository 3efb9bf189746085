/*
 * Issues sequential bill codes for each bill type and domain, shaped by a configured rule string.
 * Generate reads the config and finds the last issued row in the rule's current period. It
 * increments that row's Number, formats the result with GenerateCode, and records the new code as
 * a BillNumerGenerator row in its own committed transaction. The rule's date letters decide when
 * numbering restarts: daily for d, monthly for M, yearly for y, and never if none of these appear.
 */
using System;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DataDictionary;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using System.Text.RegularExpressions;
using Forks.EnterpriseServices.SqlDoms;
using FendaVan.WebPluginFramework;
using Forks.Utils.Configuration;


namespace QUASALIA.B3Frameworks.BO
{
    [DBIndex("IDX_B3Frameworks_BillNumerGenerator_Clustered", "CreateTime", false, 0)]
    [DBIndexType("IDX_B3Frameworks_BillNumerGenerator_Clustered", IndexType.ClusteredIndex)]
    public class BillNumerGenerator : Base
    {
        /// <summary>
        /// Holds the ID column name that Generate uses to order its lookup.
        /// </summary>
        public static class PropertyNames { public const string ID = "ID"; }

        /// <summary>
        /// Scopes each numbering sequence to one domain, together with BillTypeName.
        /// </summary>
        public Int64 Domain_ID { get; set; }

        [DbColumn(DbType = System.Data.SqlDbType.DateTime)]
        public DateTime CreateTime { get; set; }

        [DbColumn(AllowNull = false, Length = 500)]
        public string BillTypeName { get; set; }

        [DbColumn(AllowNull = false)]
        public string Code { get; set; }

        [DbColumn(AllowNull = false)]
        public string CodeRole { get; set; }

        /// <summary>
        /// Counter within the current period; the next code uses this value plus one.
        /// </summary>
        public int Number { get; set; }


        public static string Generate(Type billType, Int64 domainID)
        {
            var config = new B3FrameworksConfig();
            // With bill codes disabled, returns an empty string and stores no row.
            if (!config.EnableBillCode)
            {
                return string.Empty;
            }

            string typeFullName = billType.FullName;
            DateTime today = BLContext.Today; ;
            string role = config.BillCodeRole.Value;
            if (string.IsNullOrEmpty(role))
            {
                throw new Exception("请在系统在线设置中设置一个单据编号产生规则");
            }

            var queryDom = new DQueryDom(new JoinAlias(typeof(BillNumerGenerator)));
            // The lowercase d test comes before M and y, so any rule with a day part resets daily
            // even if it also has month or year parts; the uppercase D number marker does not
            // trigger it.
            if (role.IndexOf("d") > -1)
            {
                queryDom.Where.Conditions.Add(DQCondition.GreaterThanOrEqual("CreateTime", BLContext.Today));
            }
            else if (role.IndexOf("M") > -1)
            {
                queryDom.Where.Conditions.Add(DQCondition.GreaterThanOrEqual("CreateTime", new DateTime(today.Year, today.Month, 1)));
            }
            else if (role.IndexOf("y") > -1)
            {
                queryDom.Where.Conditions.Add(DQCondition.GreaterThanOrEqual("CreateTime", new DateTime(today.Year, 1, 1)));
            }

            // Keys the sequence on the bill type's full name, so different types never share
            // numbers.
            queryDom.Where.Conditions.Add(DQCondition.EQ("BillTypeName", typeFullName));
            queryDom.Where.Conditions.Add(DQCondition.EQ("Domain_ID", domainID));
            queryDom.Range = SelectRange.Top(1);
            queryDom.OrderBy.Expressions.Add(DQOrderByExpression.Create(BillNumerGenerator.PropertyNames.ID, true));
            queryDom.Columns.Add(DQSelectColumn.Field("Number"));
            queryDom.Columns.Add(DQSelectColumn.Field("CodeRole"));
            // Reads Number and CodeRole from the single row picked by the ID ordering; null when
            // the period has no rows yet.
            Tuple<int, string> lastData = queryDom.EExecuteScalar<int, string>();

            int number = 1;
            // Numbering continues only when the stored CodeRole equals the current rule, so a
            // changed rule restarts at 1 even within the same period.
            if (lastData != null && lastData.Item2 == role)
            {
                number = lastData.Item1 + 1;
            }

            var code = GenerateCode(role, number, today);
            var dmo = new BillNumerGenerator();
            dmo.CreateTime = BLContext.Now;
            dmo.BillTypeName = typeFullName;
            dmo.Code = code;
            dmo.CodeRole = role;
            dmo.Number = number;
            dmo.Domain_ID = domainID;

            // The row is committed before the code is returned, so the next call in the same
            // period finds it.
            using (var ctx = new TransactionContext())
            {
                ctx.Session.Insert(dmo);
                ctx.Commit();
            }
            return code;
        }

        /// <summary>
        /// Turns a rule into a code. For example, yyyyMMddD4 with number 7: the regex gives
        /// yyyyMMdd{0:D4}, DateTime.ToString fills in the date and copies the braces through, and
        /// string.Format pads 7 to 0007 at the end.
        /// </summary>
        private static string GenerateCode(string role, int number, DateTime today)
        {
            const string replace = "{0:$1}";
            // Each D, with any digits after it, becomes a composite-format placeholder for the
            // number, keeping the digits as its padding width.
            var format = Regex.Replace(role, @"(D\d*)", replace);
            var numberString = today.ToString(format);
            return string.Format(numberString, number);
        }
    }
}

/*
 * Builds yearly week settings for the current domain. A new setting defaults to the year after the
 * largest stored year. Saving ensures twelve month rows exist. Inserting names the record after
 * its year, rejects a duplicate in the domain, and generates numbered seven-day weeks plus any
 * missing months.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.Utils;

namespace QUASALIA.B3Frameworks.BL
{
    public class WeekSettingBL : DomainBaseInfoBL<WeekSetting>, IWeekSettingBL
    {

        protected override void doInitNewDmo(WeekSetting dmo)
        {
            base.doInitNewDmo(dmo);
            int? year;
            // GetMaxYear returns null when the domain has no settings, and null + 1 stays null, so
            // the current year is used instead.
            year = GetMaxYear() + 1;//前端默认生成下一年
            if (!year.HasValue) year = DateTime.Today.Year;// 没有的话，就是今年
            dmo.Name = year.ToString();
            dmo.Year = year;
        }

        protected override void beforeSave(WeekSetting dmo)
        {
            // Month rows are added only when none exist, so saving the same setting again does not
            // add a second set.
            if (dmo.MonthDetails.Count == 0)//避免重复生成
            {
                for (int i = 1; i <= 12; i++)
                    dmo.MonthDetails.Add(new WeekSetting_Month
                    {
                        Month = i,
                        Name = (dmo.Year.ToString() + "年" + i.ToString() + "月").ToString()
                    });
            }
            base.beforeSave(dmo);
        }
        private int? GetMaxYear()
        {
            // Returns the largest Year among WeekSetting rows of the current domain, or null if
            // there are none.
            DQueryDom queryDom = new DQueryDom(new JoinAlias(typeof(WeekSetting)));
            queryDom.Columns.Add(DQSelectColumn.Max("Year"));
            queryDom.Where.Conditions.Add(DQCondition.EQ("Domain_ID", DomainContext.Current.ID));
            return queryDom.EExecuteScalar<int?>();
        }

        protected override void beforeInsert(WeekSetting dmo)
        {
            base.beforeInsert(dmo);
            dmo.Name = dmo.Year.ToString();
            if (InnerBLUtil.ExistsDomainSameName(Session, dmo))
                throw new Exception(string.Format("已存在{0}年度的周次设置", dmo.Name));
            // Year must have a value here. Week 1 starts on the first Monday on or after January
            // 1, and each week spans seven days. The loop stops once the next start falls outside
            // the year, so the last week may end in the following year.
            DateTime startDate = new DateTime(dmo.Year.Value, 1, 1);
            int i = 1;
            var start = GetMondayOfWeek(startDate);
            while (true)
            {
                WeekSetting_Detail item = new WeekSetting_Detail();
                item.Number = i;
                item.WeekStart = start;
                item.WeekEnd = start.AddDays(6);
                item.Name = string.Format("{0}年第{1}周({2:MM/dd}→{3:MM/dd})", dmo.Year, i, start, item.WeekEnd);
                dmo.Details.Add(item);
                start = item.WeekEnd.AddDays(1);
                if (start.Year != dmo.Year) break;
                i++;
            }
            // Appends months numbered Count+1 through 12, so nothing is added when twelve rows
            // already exist.
            for (i = dmo.MonthDetails.Count + 1; i <= 12; i++)
                dmo.MonthDetails.Add(new WeekSetting_Month
                {
                    Month = i,
                    Name = (dmo.Year.ToString() + "年" + i.ToString() + "月").ToString()
                });
        }

        /// <summary>
        /// private 返回周一时间
        /// </summary>
        private static DateTime GetMondayOfWeek(DateTime dateTime)
        {
            // Sunday gives d=-1 and moves 1 day. Monday gives 0 and stays put. Tuesday gives 1 and
            // moves 6 days. So the result is the next Monday, or the date itself if it is a
            // Monday.
            int d = (int)dateTime.DayOfWeek - 1;
            if (d < 1) d = -d;
            else d = 7 - d;
            return dateTime.AddDays(d);
        }

    }
}

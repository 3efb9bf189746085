/*
 * Splits an expression such as "0 2 * * *" on spaces into minute, hour, day, month and weekday
 * fields, and parses each field into a TimeElement.
 */
using System;

namespace FendaVan.WebPluginFramework.TimerTasks
{
    public class CommonTimerTimeDef
    {
        public TimeElement Minute { get; set; }
        public TimeElement Hour { get; set; }
        public TimeElement Day { get; set; }
        public TimeElement Month { get; set; }
        public TimeElement Week { get; set; }

        public static CommonTimerTimeDef Parse(string timeDescribe)
        {
            var ret = new CommonTimerTimeDef();
            var args = timeDescribe.Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
            // The split drops repeated spaces. Any field count other than five is logged and
            // yields null, which CommonTimer.Match treats as no match.
            if(args.Length != 5)
            {
                TimerTaskEngine.NewLog("TimeDescribe格式不正确", BLContext.Now, false, timeDescribe, 0);
                return null;
            }
            ret.Minute = new TimeElement(args[0]);
            ret.Hour = new TimeElement(args[1]);
            ret.Day = new TimeElement(args[2]);
            ret.Month = new TimeElement(args[3]);
            ret.Week = new TimeElement(args[4]);
            return ret;
        }
    }
}

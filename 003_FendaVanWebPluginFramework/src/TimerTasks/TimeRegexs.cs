using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Forks.Utils;

namespace FendaVan.WebPluginFramework.TimerTasks
{
    public class TimeElement
    {
        /// <summary>
        /// Pieces keep the order they had in the field, and duplicates are kept without changing
        /// the result.
        /// </summary>
        public IList<TimeRangeDefinition> TimeRangeDefs { get; private set; }
        public TimeElement(string str)
        {
            TimeRangeDefs = new List<TimeRangeDefinition>();
            // Pieces that no format accepts are dropped without notice, so a field made only of
            // such pieces matches no value at all.
            var timeDefStrs = str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var timeDefStr in timeDefStrs)
            {
                TimeRangeDefinition timeSec;
                if (TimeRangeDefinition.TryParse(timeDefStr, out timeSec))
                    TimeRangeDefs.Add(timeSec);
            }
        }

        /// <summary>
        /// Returns on the first matching piece, and returns false when there are no pieces.
        /// </summary>
        public bool Match(int val)
        {
            foreach (var timeSec in TimeRangeDefs)
            {
                var matched = MatchDefinition(val, timeSec);
                if (matched)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool MatchDefinition(int val, TimeRangeDefinition def)
        {
            if(def.Format == TimeRangeFormat.All)
            {
                return true;
            }
            else if(def.Format == TimeRangeFormat.AllHasInterval)
            {
                return val % def.Interval == 0;
            }
            else if( def.Format == TimeRangeFormat.OnlyNum)
            {
                return val == def.MinValue;
            }
            else if(def.Format == TimeRangeFormat.Range)
            {
                return val >= def.MinValue && val <= def.MaxValue;
            }
            else if(def.Format == TimeRangeFormat.RangeHasInterval)
            {
                // Steps start at MinValue, not at zero, so "10-30/7" matches 10, 17 and 24 but not
                // 30 or 31.
                if (def.Interval <= 0)
                    return false;
                for(var begin = def.MinValue; begin <= def.MaxValue; begin += def.Interval)
                {
                    if (val == begin)
                        return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }
    }

    public class TimeRangeDefinition
    {
        public int MaxValue { get; private set; }
        public int MinValue { get; private set; }
        public int Interval { get; private set; }
        public TimeRangeFormat Format { get; private set; }
        /// <summary>
        /// Sets def to null and returns false for Invalid pieces. For valid pieces, the regex has
        /// already ensured that only digits reach int.Parse.
        /// </summary>
        internal static bool TryParse(string str, out TimeRangeDefinition def)
        {
            def = null;

            var format = GetFormat(str);
            if (format == TimeRangeFormat.Invalid)
                return false;
            def = new TimeRangeDefinition();
            def.Format = format;

            if(format == TimeRangeFormat.All)
            {
                def.MinValue = -1;
                def.MaxValue = -1;
                def.Interval = -1;
            }
            else if(format == TimeRangeFormat.AllHasInterval)
            {
                var strs = str.Split('/');
                def.MinValue = -1;
                def.MaxValue = -1;
                def.Interval = int.Parse(strs[1]);
            }
            else if(format == TimeRangeFormat.OnlyNum)
            {
                var num = int.Parse(str);
                def.MinValue = num;
                def.MaxValue = num;
                def.Interval = -1;
            }
            else if(format == TimeRangeFormat.Range)
            {
                var strs = str.Split('-');
                def.MinValue = int.Parse(strs[0]);
                def.MaxValue = int.Parse(strs[1]);
                def.Interval = -1;
            }
            else if(format == TimeRangeFormat.RangeHasInterval)
            {
                // The piece is split on '/' first and then the left part on '-', so "0-59/5" gives
                // a MinValue of 0, a MaxValue of 59 and an Interval of 5.
                var strs = str.Split('/');
                var strss = strs[0].Split('-');
                def.MinValue = int.Parse(strss[0]);
                def.MaxValue = int.Parse(strss[1]);
                def.Interval = int.Parse(strs[1]);
            }
            return true;
        }

        /// <summary>
        /// The patterns are anchored and disjoint, so at most one of them matches any piece. An
        /// empty string or a signed number comes out Invalid.
        /// </summary>
        internal static TimeRangeFormat GetFormat(string str)
        {
            if(All.IsMatch(str))
                return TimeRangeFormat.All;
            else if(OnlyNum.IsMatch(str))
                return TimeRangeFormat.OnlyNum;
            else if(Range.IsMatch(str))
                return TimeRangeFormat.Range;
            else if(RangeHaveInterval.IsMatch(str))
                return TimeRangeFormat.RangeHasInterval;
            else if(AllHaveInterval.IsMatch(str))
                return TimeRangeFormat.AllHasInterval;
            else
                return TimeRangeFormat.Invalid;
        }

        static readonly Regex All = new Regex(@"^[*]$", RegexOptions.Compiled);
        static readonly Regex OnlyNum = new Regex(@"^\d+$", RegexOptions.Compiled);
        static readonly Regex Range = new Regex(@"^\d+[-]\d+$", RegexOptions.Compiled);
        static readonly Regex RangeHaveInterval = new Regex(@"^\d+[-]\d+[/]\d+$", RegexOptions.Compiled);
        static readonly Regex AllHaveInterval = new Regex(@"^[*][/]\d+$", RegexOptions.Compiled);
    }
}

/*
 * Text box for entering a date, used both as a nullable DateTime input and as a query-by-example
 * input. Typed text goes through ParseDate, which fills a missing year or month from today.
 * SetDefaultTime then adds the time of day chosen by DefaultTime, and the result is clamped to the
 * SqlDateTime range. Writing Value formats the date back as 'yyyy-M-d'. Rendering adds the class
 * 'DateInput' and, under certain browser conditions, a startup script that attaches a client-side
 * DateInput to every input with that class.
 */
using System;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlTypes;
using System.Globalization;
using Forks.Utils;
using FendaVan.WebControls2.QBELinks;

namespace FendaVan.WebControls2
{
	/// <summary>
	/// 表示一个标量值输入框
	/// 默认显示为短日期，同样支持输入“2003-1-1”和“1-1”形式的日期。
	/// </summary>
    public class DateInput : TextBox, ILayoutable, IValuedInput<DateTime?>, IQBEInput
    {
        public DateInput()
        {
            // PreferWidth is virtual, so a subclass that overrides it changes the default width
            // set here, which is 64px in this class.
            Width = PreferWidth;
        }

        /// <summary>
        /// 输入不完整的日期时间时，使用的默认时间部分
        /// </summary>
        public virtual DateInputDefaultTime DefaultTime
        {
            // Falls back to enum value 0 when nothing is stored in view state.
            get { return (DateInputDefaultTime)(ViewState["DefaultTime"]??0); }
            set { ViewState["DefaultTime"] = value; }
        }

        #region 服务端方法
		public virtual bool IsEmpty { get { return !IsValid; } }

		/// <summary>
		/// 设置日期“date”的默认时间为“defaultTime”
		/// 如。
		///		SetDefaultTime({2003-1-3},DateInputDefaultTime.minValue)==2003-1-3 00:00:00
		///		SetDefaultTime({2003-1-3},DateInputDefaultTime.maxValue)==2003-1-3 23:59:29
		/// </summary>
		public static DateTime SetDefaultTime(DateTime date,DateInputDefaultTime defaultTime)
		{
			// Assumes the date is at midnight, as ParseDate returns it. minValue leaves it
			// unchanged, maxValue adds 23:59:29, and currentTime adds the current time of day.
			switch (defaultTime)
			{
				case DateInputDefaultTime.minValue:
					break;
				case DateInputDefaultTime.maxValue:
					date += new TimeSpan(23,59,59-30);
					break;
				case DateInputDefaultTime.currentTime:
					date += DateTime.Now.TimeOfDay;
					break;
				default:
					PCheck.UnknownEnumValue(defaultTime);
					// Any undefined value is reported through PCheck.UnknownEnumValue and then
					// throws, so no unadjusted date is returned.
					throw new ApplicationException("Internal error: 4a467ed9-a177-4580-a893-057974fa4d7d");
			}
			return date;
		}

		protected virtual DateTime doGetDate()
		{
			  DateTime datetime = ParseDate(Text);          
		                    datetime = SetDefaultTime(datetime, DefaultTime);
							//限制范围
							DateTime min = (DateTime)SqlDateTime.MinValue;
							DateTime max = (DateTime)SqlDateTime.MaxValue;
							// Clamps to the SqlDateTime range: '1700-1-1' becomes 1753-01-01, and
							// anything past the upper bound becomes 9999-12-31 23:59:59.997.
							if (datetime < min) return min;
							else if (datetime > max) return max;
							return datetime;
		}
		protected virtual void SetDate(DateTime value)
		{
			// ToDisplay keeps only the date, so the time part is lost on the round trip through
			// Text.
			Text = ToDisplay(value);
		}

		#endregion

        #region IValuedInput<DateTime?> 成员

        public DateTime? Value
        {
            get
            {
                // Blank or whitespace-only text means no value rather than an error.
                if (Text.Trim().Length==0)
                    return null;
                // Format errors from ParseDate and impossible dates such as '2003-2-30' are
                // rethrown as ForksLibException with a single user-facing message.
                try
                {
                   return doGetDate();
				}
				catch (FormatException e)
				{
					throw new ForksLibException("输入的日期格式不正确",e);
				}
				catch (ArgumentOutOfRangeException e)
				{
					throw new ForksLibException("输入的日期格式不正确",e);
				}
			}
            set
            {
                // DateTime.MinValue is treated like null and clears the box.
                if (!value.HasValue || value.Value == DateTime.MinValue)
                {
                    Text = "";                    
                }
                else
                {
                    SetDate(value.Value);
                }
            }
        }

        object IValuedInput.Value
        {
            get { return Value; }
            // A null object gives null; any value that is not a DateTime throws
            // InvalidCastException.
            set { Value = (DateTime?)value; }
        }

        #endregion

        /// <summary>
        /// Reading Date when the box is blank throws, since Value is then null.
        /// </summary>
        public DateTime Date { get { return Value.Value; } set { Value = value; } }

        public bool IsValid
        {
            get
            {
                try
                {
                    // Any exception from parsing or adjusting counts as invalid, and blank text
                    // fails as well because ParseDate rejects it.
                    doGetDate();
                }
                catch
                {
                    return false;
                }
                return true;
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            // This class name is what the startup script in GenScript matches.
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "DateInput");
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            try
            {
                // Reads and rewrites the value so typed text is normalized to yyyy-M-d with the
                // year filled in; text that fails to parse stays as typed because the exception is
                // swallowed.
                Value = Value;
            }
            catch
            {
            }
        }


        #region ILayoutable 成员

        protected virtual Unit PreferWidth
        {
            get { return Unit.Pixel(64); }
        }

        Unit ILayoutable.PreferWidth
        {
            get { return PreferWidth; }
        }

        #endregion

        #region IQBEInput 成员

        public IQBELink CreateDefaultLink()
        {
            return new ValuedInputLink<DateTime?>(this);
        }
        #endregion

        #region 内部方法

		/// <summary>
		/// 解析日期，例如：“2004-1-1“或“1-1”或“1”(每月1日)
		/// </summary>
		public static DateTime ParseDate(string s)
		{
            return ParseDate(s, DateTime.Today);
		}

        public static DateTime ParseDate(string s, DateTime today)
		{
			//年
			//月
			//日
			string[] columns = s.Split(new char[]{'-'}, StringSplitOptions.RemoveEmptyEntries);
			// Year and month default to today's, so '5' is the 5th of the current month and '3-5'
			// is March 5 of the current year.
			int year = today.Year,month=today.Month,day;
			switch (columns.Length)
			{
				case 1:
					{
						day = int.Parse(columns[0], CultureInfo.InvariantCulture);
						break;
					}
				case 2:
					{
						month = int.Parse(columns[0], CultureInfo.InvariantCulture);
						day = int.Parse(columns[1], CultureInfo.InvariantCulture);
						break;
					}
				case  3:
					{
						year = int.Parse(columns[0], CultureInfo.InvariantCulture);
						month = int.Parse(columns[1], CultureInfo.InvariantCulture);
						day = int.Parse(columns[2], CultureInfo.InvariantCulture);
						break;
					}
				default:
					// Empty text and more than three parts are rejected; because empty parts are
					// dropped, '--5' reduces to the single part '5'.
					throw new FormatException("输入的日期格式不正确");
			}
			// Impossible combinations such as month 13 throw ArgumentOutOfRangeException here.
			return new DateTime(year,month,day);
		}


        public static string ToDisplay(DateTime val)
        {
            // The escaped dashes and single-letter M and d give unpadded output, e.g. 2003-01-05
            // prints as '2003-1-5'.
            return val.ToString(@"yyyy\-M\-d", CultureInfo.InvariantCulture);

        }
        #endregion

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            // The script is registered only when AspUtil reports HTML5 or a browser other than IE.
            if (AspUtil.IsHtml5() || !AspUtil.IsIE())
            {
                GenScript();
            }
        }

        private void GenScript()
        {

            string script = "var inputs = document.getElementsByTagName('INPUT');" +
            "for(var i in inputs){" +
            "if(inputs[i].className == 'DateInput')new DateInput(inputs[i]);" +
            "}";
            // Registered under one type and key, so several DateInputs on a page emit the script
            // once, and that one script covers all of them.
            this.Page.ClientScript.RegisterStartupScript(GetType(), "DateInput", script, true);
        }
	}
}

/*
 * Edits the time of day of a nullable DateTime as HH:mm text, and keeps the date part in ViewState
 * so the date survives a round trip.
 */
namespace FendaVan.WebControls2 {
    using Forks.EnterpriseServices.DataForm;
    using System;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class TimeInput : TextBox {
        public TimeInput() {
            base.Width = Unit.Pixel(40);
        }

        /// <summary>
        /// Holds the date of the last value set, or null after the value is cleared.
        /// </summary>
        private DateTime? DatePart {
            get {
                return (DateTime?)base.ViewState["DatePart"];
            }
            set {
                base.ViewState["DatePart"] = value;
            }
        }

        public DateTime? Value {
            get {
                // The text is trimmed only for the empty check; the untrimmed Text is what gets
                // parsed.
                string str = this.Text.Trim();
                if (string.IsNullOrEmpty(str)) {
                    return null;
                }
                // With no stored date, the parse falls back to a fixed default date built from
                // 0x76c, 1, 1.
                return new DateTime?(DateTimeInput.ParseTimePart(this.Text, this.DatePart ?? new DateTime(0x76c, 1, 1)));
            }
            set {
                if (value == null) {
                    this.Text = "";
                    this.DatePart = null;
                } else {
                    // Only hours and minutes are kept, so any seconds are lost on the next read.
                    this.Text = value.Value.ToString("HH:mm", CultureInfo.InvariantCulture);
                    this.DatePart = new DateTime?(value.Value.Date);
                }
            }
        }
    }
}

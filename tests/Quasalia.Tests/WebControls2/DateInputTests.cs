/*
 * Fixes today at 2024-03-05 so typed dates and times parse to exact expected values. It then
 * checks how the DateInput and DateTimeInput controls convert between Text and Value.
 */
using System;
using FendaVan.WebControls2;
using Forks.Utils;
using Xunit;

namespace Quasalia.Tests.WebControls2 {

    public class DateInputTests {

        private static readonly DateTime Today = new DateTime(2024, 3, 5);

        [Fact]
        public void TypedDatesFillTheMissingPartsFromToday() {
            // One number is a day in today's month and year; two are month and day in today's
            // year; three are a full date; four pieces are refused.
            Assert.Equal(new DateTime(2024, 3, 9), DateInput.ParseDate("9", Today));
            Assert.Equal(new DateTime(2024, 12, 1), DateInput.ParseDate("12-1", Today));
            Assert.Equal(new DateTime(2019, 1, 2), DateInput.ParseDate("2019-1-2", Today));
            Assert.Throws<FormatException>(() => DateInput.ParseDate("2019-1-2-3", Today));
            // February has no 30th, so building the date throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => DateInput.ParseDate("2-30", Today));
            Assert.Equal("2004-1-5", DateInput.ToDisplay(new DateTime(2004, 1, 5)));

            var input = new DateInput { Text = "2019-1-2" };
            Assert.Equal(new DateTime(2019, 1, 2), input.Value);
            input.Text = "1700-1-1";
            // Dates before 1753-01-01 are raised to that date.
            Assert.Equal(new DateTime(1753, 1, 1), input.Value);
            input.Text = "13-1";
            Assert.False(input.IsValid);
            // Reading Value while the text is invalid throws instead of returning null.
            Assert.Throws<ForksLibException>(() => input.Value);
            input.Value = DateTime.MinValue;
            // Setting DateTime.MinValue clears the control, leaving empty text and a null value.
            Assert.Equal("", input.Text);
            Assert.Null(input.Value);
        }

        [Fact]
        public void TypedTimesTakeTheirDateFromTodayOrTheFirstPiece() {
            // Four digits are read as hhmm. A date before a space gives the time its date, and a
            // date alone gives midnight.
            Assert.Equal(new DateTime(2024, 3, 5, 9, 30, 0), DateTimeInput.ParseTime("0930", Today));
            Assert.Equal(new DateTime(2024, 3, 5, 18, 5, 0), DateTimeInput.ParseTime("18:05", Today));
            Assert.Equal(new DateTime(2012, 3, 5, 9, 30, 0), DateTimeInput.ParseTime("2012-3-5 0930", Today));
            Assert.Equal(new DateTime(2024, 4, 1), DateTimeInput.ParseTime("4-1", Today));
            // 930 has only three digits and is refused, and three pieces are refused as too many.
            Assert.Throws<FormatException>(() => DateTimeInput.ParseTime("2012-3-5 930", Today));
            Assert.Throws<FormatException>(() => DateTimeInput.ParseTime("1 2 3", Today));
            Assert.Equal("2012-3-5 09:30", DateTimeInput.TimeToDisplay(new DateTime(2012, 3, 5, 9, 30, 0)));

            // A date typed alone into the control takes the current time of day, so the value must
            // fall between typedAt and the moment of the check.
            var typedAt = DateTime.Now.TimeOfDay;
            var input = new DateTimeInput { Text = "2012-3-5" };
            var value = input.Value.Value;
            Assert.Equal(new DateTime(2012, 3, 5), value.Date);
            Assert.InRange(value.TimeOfDay, typedAt, DateTime.Now.TimeOfDay);
            input.Text = "2012-3-5 7:45";
            Assert.Equal(new DateTime(2012, 3, 5, 7, 45, 0), input.Value);
        }
    }
}

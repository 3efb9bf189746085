/*
 * Edits an hour-and-minute time with two narrow text boxes, each followed by literal text, and
 * exposes it as a TimeSpan or as a tick count.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2
{
  public class TimePartInput:Control,INamingContainer
  {
    private TextBox hourInput;
    private TextBox minuteInput;

    protected override void CreateChildControls()
    {
      base.CreateChildControls();
      hourInput = new TextBox { Width = Unit.Pixel(20) };
      Controls.Add(hourInput);
      Controls.Add(new LiteralControl("点"));

      minuteInput = new TextBox { Width = Unit.Pixel(20) };
      Controls.Add(minuteInput);
      Controls.Add(new LiteralControl("分"));
    }

    public TimeSpan? Value
    {
      get
      {
        EnsureChildControls();
        // Either box empty gives null; otherwise non-numeric text makes int.Parse throw, and hours
        // above 23 carry into days, e.g. 25 and 0 give one day and one hour.
        if (string.IsNullOrEmpty(hourInput.Text) || string.IsNullOrEmpty(minuteInput.Text))
        {
          return null;
        }
        else return new TimeSpan(int.Parse(hourInput.Text), int.Parse(minuteInput.Text), 0);
      }
      set
      {
        EnsureChildControls();
        if (value == null)
        {
          hourInput.Text = minuteInput.Text = string.Empty;
        }
        else
        {
          // Only the hours and minutes components are written, so days and seconds are dropped,
          // e.g. 1 day 2:30 shows as 2 and 30.
          hourInput.Text = value.Value.Hours.ToString();
          minuteInput.Text = value.Value.Minutes.ToString();
        }
      }
    }

    public long? LongValue
    {
      get
      {
        // E.g. 1:30 gives 54,000,000,000 ticks.
        var res = Value;
        if (res == null) return null;
        else return res.Value.Ticks;
      }
      set
      {
        if (value == null) Value = null;
        else Value = new TimeSpan(value.Value);
      }
    }

  }
}

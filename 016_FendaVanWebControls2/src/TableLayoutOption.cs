/*
 * Holds horizontal and vertical alignment, width, height and wrap settings; each shorter
 * constructor fills in the rest with left, middle, empty units and no wrap.
 */
using System;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2
{
  [Serializable]
  public class TableLayoutOption
  {
    public TableLayoutOption()
      : this(HorizontalAlign.Left, VerticalAlign.Middle, Unit.Empty)
    { }

    public TableLayoutOption(Unit width)
      : this(HorizontalAlign.Left, VerticalAlign.Middle, width)
    { }

    public TableLayoutOption(HorizontalAlign halign, VerticalAlign valign)
      : this(halign, valign, Unit.Empty)
    { }

    public TableLayoutOption(HorizontalAlign halign, VerticalAlign valign, Unit width)
      : this(halign, valign, width, Unit.Empty)
    { }

    public TableLayoutOption(HorizontalAlign halign, VerticalAlign valign, Unit width, Unit height)
      : this(halign, valign, width, height, false)
    { }

    public TableLayoutOption(HorizontalAlign halign, VerticalAlign valign, Unit width, Unit height, bool wrap)
    {
      this.HAlign = halign;
      this.VAlign = valign;
      this.Width = width;
      this.Height = height;
      this.Wrap = wrap;
    }

    public HorizontalAlign HAlign { get; set; }

    public VerticalAlign VAlign { get; set; }

    public Unit Width { get; set; }

    public Unit Height { get; set; }

    public bool Wrap { get; set; }

    /// <summary>
    /// A shared instance built with left and middle alignment, which the constructor chain leaves
    /// with empty width and height and wrap off, the same values the parameterless constructor
    /// gives.
    /// </summary>
    internal readonly static TableLayoutOption Default = new TableLayoutOption(HorizontalAlign.Left, VerticalAlign.Middle);
  }
}

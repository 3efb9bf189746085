// Stand-in for the Forks calculation sheet (Forks.EnterpriseServices.Calc) that SheetViewer shows.
using System;
using System.Collections.Generic;
using Forks.Drawing;

namespace Forks.EnterpriseServices.Calc {

    [Serializable]
    public class Sheet {

        public int Cols { get; set; }

        public int Rows { get; set; }

        public IList<Format> Formats { get; } = new List<Format>();

        public Cell this[Point address] {
            get { return this[address.X, address.Y]; }
        }

        private readonly Dictionary<Point, Cell> mCells = new Dictionary<Point, Cell>();

        /// <summary>The cell at the column and row (from 0), made empty on first use.</summary>
        public Cell this[int col, int row] {
            get {
                if (col < 0 || col >= Cols || row < 0 || row >= Rows) throw new ArgumentOutOfRangeException("(" + col + ", " + row + ")");
                Cell cell;
                if (!mCells.TryGetValue(new Point(col, row), out cell)) mCells.Add(new Point(col, row), cell = new Cell());
                return cell;
            }
        }

        /// <summary>The cells' values as an Excel workbook, each at its place; a cell that another's span covers (Merged) is left empty.</summary>
        public void SaveAsExcel(System.IO.Stream stream) {
            using (var excel = new Forks.EnterpriseServices.DBMaintains.ExcelWriters.ExcelWriter(stream)) {
                foreach (var cell in mCells) {
                    if (!cell.Value.Merged) excel.WriteValue(cell.Key.Y, cell.Key.X, cell.Value.Value);
                }
            }
        }

        /// <summary>Recalculates the formulas.</summary>

        public void Refresh() {
            throw new NotImplementedException("Sheet.Refresh comes with the issue that runs the calculation sheets");
        }
    }

    [Serializable]
    public class Cell {

        public bool IsInput { get; set; }

        public bool Merged { get; set; }

        public object Value { get; set; }

        public int RowSpan { get; set; } = 1;

        public int ColSpan { get; set; } = 1;

        public void SetInput(string text) {
            throw new NotImplementedException("Cell.SetInput comes with the issue that runs the calculation sheets");
        }
    }

    public enum FormatType {
        BorderLine, Align, FontFormat, ColWidth, RowHeight
    }

    /// <summary>A format applied to a block of cells.</summary>
    [Serializable]
    public abstract class Format {

        public abstract FormatType Type { get; }

        public Rect Block { get; set; }
    }

    [Serializable]
    public class FontFormat : Format {

        public override FormatType Type {
            get { return FormatType.FontFormat; }
        }

        public Font Font { get; set; }
    }

    [Flags]
    public enum BorderLines {
        None = 0, Left = 1, Top = 2, Right = 4, Bottom = 8, Cross = Left | Top | Right | Bottom
    }

    public enum LineStyle {
        None, Solid, Dash, Dot, Double
    }

    [Serializable]
    public class BorderLine : Format {

        public override FormatType Type {
            get { return FormatType.BorderLine; }
        }

        public BorderLines Lines { get; set; }

        public LineStyle Style { get; set; }
    }

    [Flags]
    public enum AlignStyles {
        Left = 1, Center = 2, Right = 4, HorAlignMask = 7, Top = 8, VerCenter = 16, Bottom = 32, VerAlignMask = 56
    }

    [Serializable]
    public class Align : Format {

        public override FormatType Type {
            get { return FormatType.Align; }
        }

        public AlignStyles Styles { get; set; }
    }

    [Serializable]
    public abstract class RowHeightColWidthBase : Format {

        public Unit Value { get; set; }
    }

    [Serializable]
    public class RowHeight : RowHeightColWidthBase {

        public override FormatType Type {
            get { return FormatType.RowHeight; }
        }
    }

    [Serializable]
    public class ColWidth : RowHeightColWidthBase {

        public override FormatType Type {
            get { return FormatType.ColWidth; }
        }
    }

    public enum UnitType {
        Pixel, Centimeter, Millimeter
    }

    [Serializable]
    public struct Unit {

        public Unit(double value, UnitType type) {
            Value = value;
            Type = type;
        }

        public double Value { get; }

        public UnitType Type { get; }
    }
}

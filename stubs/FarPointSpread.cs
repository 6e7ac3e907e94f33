// Stand-in for FarPoint Spread (GrapeCity's commercial grid control for ASP.NET), which can't
// be had here. Only the members that SylaTec.SpineFPSpread calls: a sheet of cells, rows and
// columns that keep what is set on them, and the cell types' settings.
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace FarPoint.Web.Spread
{
    public class ListItem
    {
        public string Text { get; set; }
        public string Value { get; set; }
    }

    public class ComboBoxCellType
    {
        public ListItem[] ListItems { get; set; }
        public bool ShowButton { get; set; }
    }

    public class CurrencyCellType
    {
        public NumberFormatInfo NumberFormat { get; set; }
        public decimal MaximumValue { get; set; }
        public decimal MinimumValue { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class DoubleCellType
    {
        public NumberFormatInfo NumberFormat { get; set; }
        public double MaximumValue { get; set; }
        public double MinimumValue { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class Cell
    {
        public bool Locked { get; set; }
        public Color BackColor { get; set; }
        public object CellType { get; set; }
        public object Tag { get; set; }
        public object Value { get; set; }
    }

    // Rows and columns of a sheet: a Cell each, made when first asked for.
    public class CellList
    {
        private readonly Dictionary<string, Cell> cells = new Dictionary<string, Cell>();
        private Cell Get(string key) { Cell c; if (!cells.TryGetValue(key, out c)) cells[key] = c = new Cell(); return c; }
        public Cell this[int index] { get { return Get(index.ToString()); } }
        public Cell this[int row, int column] { get { return Get(row + "," + column); } }
    }

    public class SheetView
    {
        public int RowCount { get; set; }
        public int ColumnCount { get; set; }
        public CellList Cells { get; } = new CellList();
        public CellList Rows { get; } = new CellList();
        public CellList Columns { get; } = new CellList();
        public SheetView ColumnHeader { get { return columnHeader ?? (columnHeader = new SheetView()); } }
        private SheetView columnHeader;
    }
}

namespace FarPoint.Mvc.Spread
{
    public class FpSpread
    {
        public FarPoint.Web.Spread.SheetView ActiveSheetView { get; } = new FarPoint.Web.Spread.SheetView();
    }
}

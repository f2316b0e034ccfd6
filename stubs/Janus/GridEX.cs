// Stand-in for Janus.Windows.GridEX: the GridEX grid over a DataGridView (rows, cells, columns,
// selection in grid order), its EditBox over a TextBox, its print document, and its enums.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Janus.Windows.GridEX
{
    public enum VisualStyle { Standard, Office2003, Office2007 }
    public enum Office2007ColorScheme { Blue, Silver, Custom }
    public enum TextAlignment { Near, Center, Far }
    public enum RowType { Record, GroupHeader }
    public enum FitColumnsMode { NoFit, SizingColumns }
    public enum ColumnPrintMode { Printable, NeverPrint }
    public enum InheritableBoolean { Default, True, False }
    public enum EnterKeyBehavior { Default, None }
    public enum HideSelection { Default, None }
    public enum ThemedArea { Default, None }

    public class GridEX : DataGridView
    {
        private InheritableBoolean allowEdit = InheritableBoolean.Default;

        public GridEX()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            RowHeadersVisible = false;
        }

        public GridEXTable RootTable { get { return new GridEXTable(this); } }

        public GridEXSelectedItemCollection SelectedItems { get { return new GridEXSelectedItemCollection(this); } }

        public int RecordCount { get { return RowCount; } }

        public InheritableBoolean AllowEdit
        {
            get { return allowEdit; }
            set { allowEdit = value; ReadOnly = value == InheritableBoolean.False; }
        }

        public bool GroupByBoxVisible { get; set; }
        public HideSelection HideSelection { get; set; }
        public ThemedArea ThemedAreas { get; set; }
        public EnterKeyBehavior EnterKeyBehavior { get; set; }
        public ImageList ExternalImageList { get; set; }

        public GridEXRow[] GetRows()
        {
            GridEXRow[] rows = new GridEXRow[Rows.Count];
            for (int i = 0; i < rows.Length; i++) rows[i] = new GridEXRow(Rows[i]);
            return rows;
        }

        /// <summary>Value of a column in the current row (null when there is no current row).</summary>
        public object GetValue(string column)
        {
            return CurrentRow == null ? null : CurrentRow.Cells[Columns[column].Index].Value;
        }

        public object GetValue(int column)
        {
            return CurrentRow == null ? null : CurrentRow.Cells[column].Value;
        }
    }

    public class GridEXTable
    {
        private readonly GridEX grid;
        internal GridEXTable(GridEX grid) { this.grid = grid; }
        public GridEXColumnCollection Columns { get { return new GridEXColumnCollection(grid); } }
    }

    public class GridEXColumnCollection : IEnumerable
    {
        private readonly GridEX grid;
        internal GridEXColumnCollection(GridEX grid) { this.grid = grid; }

        public int Count { get { return grid.Columns.Count; } }
        public GridEXColumn this[int index] { get { return new GridEXColumn(grid.Columns[index]); } }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < Count; i++) yield return this[i];
        }
    }

    public class GridEXColumn
    {
        internal readonly DataGridViewColumn Column;
        internal GridEXColumn(DataGridViewColumn column) { Column = column; }

        public string Caption { get { return Column.HeaderText; } }
        public bool Visible { get { return Column.Visible; } set { Column.Visible = value; } }
        public ColumnPrintMode PrintMode { get { return ColumnPrintMode.Printable; } }
    }

    public class GridEXSelectedItemCollection : IEnumerable
    {
        private readonly List<GridEXSelectedItem> items = new List<GridEXSelectedItem>();

        internal GridEXSelectedItemCollection(GridEX grid)
        {
            foreach (DataGridViewRow row in grid.Rows)
                if (row.Selected) items.Add(new GridEXSelectedItem(row));
        }

        public int Count { get { return items.Count; } }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class GridEXSelectedItem
    {
        private readonly DataGridViewRow row;
        internal GridEXSelectedItem(DataGridViewRow row) { this.row = row; }
        public GridEXRow GetRow() { return new GridEXRow(row); }
    }

    public class GridEXRow
    {
        private readonly DataGridViewRow row;
        internal GridEXRow(DataGridViewRow row) { this.row = row; }

        /// <summary>The stand-in does not group, so every row is a record.</summary>
        public RowType RowType { get { return RowType.Record; } }
        public GridEXCellCollection Cells { get { return new GridEXCellCollection(row); } }
        public GridEXRow[] GetChildRows() { return new GridEXRow[0]; }
    }

    public class GridEXCellCollection
    {
        private readonly DataGridViewRow row;
        internal GridEXCellCollection(DataGridViewRow row) { this.row = row; }
        public GridEXCell this[int index] { get { return new GridEXCell(row.Cells[index]); } }
    }

    public class GridEXCell
    {
        private readonly DataGridViewCell cell;
        internal GridEXCell(DataGridViewCell cell) { this.cell = cell; }

        public object Value { get { return cell.Value is DBNull ? null : cell.Value; } }
        public GridEXColumn Column { get { return new GridEXColumn(cell.OwningColumn); } }
    }

    /// <summary>
    /// Prints a grid's visible columns: the page header, the captions, then the rows, page by page.
    /// </summary>
    public class GridEXPrintDocument : PrintDocument
    {
        private int nextRow;

        public GridEX GridEX { get; set; }
        public FitColumnsMode FitColumns { get; set; }
        public bool PrintHierarchical { get; set; }
        public string PageHeaderCenter { get; set; }

        public void PrepareDocument() { nextRow = 0; }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            nextRow = 0;
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            Rectangle m = e.MarginBounds;
            List<DataGridViewColumn> cols = new List<DataGridViewColumn>();
            float total = 0;
            foreach (DataGridViewColumn c in GridEX.Columns)
                if (c.Visible) { cols.Add(c); total += c.Width; }
            float scale = FitColumns == FitColumnsMode.SizingColumns && total > 0 ? m.Width / total : 1;
            using (Font font = new Font(GridEX.Font.FontFamily, 8))
            using (Font bold = new Font(font, FontStyle.Bold))
            {
                float y = m.Top, h = font.GetHeight(e.Graphics) + 2;
                if (!string.IsNullOrEmpty(PageHeaderCenter))
                {
                    SizeF s = e.Graphics.MeasureString(PageHeaderCenter, bold);
                    e.Graphics.DrawString(PageHeaderCenter, bold, Brushes.Black, m.Left + (m.Width - s.Width) / 2, y);
                    y += h * 2;
                }
                DrawLine(e.Graphics, cols, scale, m.Left, y, bold, c => c.HeaderText);
                y += h;
                while (nextRow < GridEX.Rows.Count && y + h <= m.Bottom)
                {
                    DataGridViewRow row = GridEX.Rows[nextRow++];
                    DrawLine(e.Graphics, cols, scale, m.Left, y, font, c => Convert.ToString(row.Cells[c.Index].FormattedValue));
                    y += h;
                }
            }
            e.HasMorePages = nextRow < GridEX.Rows.Count;
        }

        private static void DrawLine(Graphics g, List<DataGridViewColumn> cols, float scale, float x, float y, Font font, Func<DataGridViewColumn, string> text)
        {
            foreach (DataGridViewColumn c in cols)
            {
                float w = c.Width * scale;
                g.DrawString(text(c), font, Brushes.Black, new RectangleF(x, y, w, font.GetHeight(g) + 2));
                x += w;
            }
        }
    }
}

namespace Janus.Windows.GridEX.EditControls
{
    public class EditBox : TextBox
    {
        public VisualStyle VisualStyle { get; set; }
        public Office2007ColorScheme Office2007ColorScheme { get; set; }
        public Color Office2007CustomColor { get; set; }

        public TextAlignment TextAlignment
        {
            get { return TextAlign == HorizontalAlignment.Center ? TextAlignment.Center : TextAlign == HorizontalAlignment.Right ? TextAlignment.Far : TextAlignment.Near; }
            set { TextAlign = value == TextAlignment.Center ? HorizontalAlignment.Center : value == TextAlignment.Far ? HorizontalAlignment.Right : HorizontalAlignment.Left; }
        }
    }
}

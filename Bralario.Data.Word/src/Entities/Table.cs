using System.Collections.Generic;

namespace Bralario.Data.Word.Entities
{
    /// <summary>
    /// Content and layout of a table filled into a document at the table carrying the bookmark
    /// TableName; ColumnBorders holds one entry per column.
    /// </summary>
    public class Table
    {
        public Table()
        {
            Border = new Border();
            ColumnBorders = new List<Border>();
            Sections = new List<TableSection>();
        }

        public string TableName { get; set; }
        public int Columns { get; set; }
        public Border Border { get; set; }
        public List<Border> ColumnBorders { get; set; }
        public List<TableSection> Sections { get; set; }
    }

    public class TableSection
    {
        public TableSection()
        {
            Border = new Border();
            Rows = new List<TableRow>();
        }

        public Border Border { get; set; }
        public List<TableRow> Rows { get; set; }
    }

    public class TableRow
    {
        public TableRow()
        {
            Border = new Border();
            Cells = new List<TableCell>();
        }

        public Border Border { get; set; }
        public List<TableCell> Cells { get; set; }
    }

    /// <summary>
    /// Columns is the number of grid columns the cell spans. A colour or font size of -1 or null
    /// keeps the template's default.
    /// </summary>
    public class TableCell
    {
        public TableCell()
        {
            Border = new Border();
            Columns = 1;
            TextAlignment = TableCellJustification.Left;
            Text = "";
        }

        public Border Border { get; set; }
        public int Columns { get; set; }
        public TableCellJustification TextAlignment { get; set; }
        public bool IsBold { get; set; }
        public bool IsItalic { get; set; }
        public string Text { get; set; }
        public long? BackgroundColour { get; set; }
        public long? ForegroundColour { get; set; }
        public long? FontSize { get; set; }
    }

    /// <summary>
    /// Each side is off by default; Any is true when at least one side is on.
    /// </summary>
    public class Border
    {
        public bool Top { get; set; }
        public bool Bottom { get; set; }
        public bool Left { get; set; }
        public bool Right { get; set; }

        public bool Any
        {
            get
            {
                return (Top || Bottom || Left || Right);
            }
        }
    }
}

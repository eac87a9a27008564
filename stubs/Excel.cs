// A plain stand-in for Microsoft Excel's interop assembly: Excel is a host program that can't run
// here. It keeps a workbook's cells in memory and holds only the members that myGrid's ExcelBase
// and ExcelAccess call. Making the application visible stands for Excel's window: it writes the
// first sheet's used cells to standard output, a row a line, cells separated by tabs.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlHAlign
    {
        xlHAlignCenter = -4108
    }

    public class Application
    {
        private readonly Workbooks workbooks = new Workbooks();
        private bool visible;

        public Workbooks Workbooks
        {
            get { return workbooks; }
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (visible)
                    foreach (Workbook book in workbooks.Items)
                        Console.Write(((Worksheet)book.Worksheets[1]).UsedCellsText());
            }
        }
    }

    public class ApplicationClass : Application
    {
    }

    public class Workbooks
    {
        internal readonly List<Workbook> Items = new List<Workbook>();

        public Workbook Add(object Template)
        {
            Workbook book = new Workbook();
            Items.Add(book);
            return book;
        }
    }

    public class Workbook
    {
        private readonly Sheets worksheets = new Sheets();

        public Sheets Worksheets
        {
            get { return worksheets; }
        }
    }

    public class Sheets
    {
        private readonly List<Worksheet> sheets = new List<Worksheet> { new Worksheet() };

        public object this[object Index]
        {
            // Only a numeric index works here: a sheet name fails in Convert.ToInt32, whereas
            // Excel looks a sheet up by its name.
            get { return sheets[Convert.ToInt32(Index) - 1]; }
        }
    }

    public class Worksheet
    {
        // A cell is its set of properties by name; a merged area keeps its properties in its
        // top-left cell.
        private readonly Dictionary<long, Dictionary<string, object>> cells = new Dictionary<long, Dictionary<string, object>>();
        private readonly List<Range> mergeAreas = new List<Range>();

        public Range Cells
        {
            get { return new Range(this, 1, 1, 1048576, 16384); }
        }

        public Range get_Range(object Cell1, object Cell2)
        {
            Range first = Cell1 as Range ?? Parse(Cell1.ToString());
            Range last = Cell2 == null || Cell2 is Missing ? first : Cell2 as Range ?? Parse(Cell2.ToString());
            return new Range(this, Math.Min(first.Row, last.Row), Math.Min(first.Column, last.Column),
                Math.Max(first.LastRow, last.LastRow), Math.Max(first.LastColumn, last.LastColumn));
        }

        // An A1 address: column letters, where A is 1 and AA is 27, then the row number.
        private Range Parse(string address)
        {
            // Only a single-cell address is read here; an area such as A1:B2 throws in int.Parse,
            // while Excel accepts it.
            int i = 0, column = 0;
            for (; i < address.Length && char.IsLetter(address[i]); i++)
                column = column * 26 + char.ToUpperInvariant(address[i]) - 'A' + 1;
            int row = int.Parse(address.Substring(i));
            return new Range(this, row, column, row, column);
        }

        internal Dictionary<string, object> Cell(int row, int column)
        {
            foreach (Range area in mergeAreas)
                if (area.Contains(row, column))
                {
                    row = area.Row;
                    column = area.Column;
                }
            Dictionary<string, object> cell;
            if (!cells.TryGetValue(Key(row, column), out cell))
                cells[Key(row, column)] = cell = new Dictionary<string, object>();
            return cell;
        }

        internal void Merge(Range area)
        {
            foreach (long key in new List<long>(cells.Keys))
                if (area.Contains((int)(key >> 20), (int)(key & 0xFFFFF)) && key != Key(area.Row, area.Column))
                    cells.Remove(key);
            mergeAreas.Add(area);
        }

        private static long Key(int row, int column)
        {
            return ((long)row << 20) | (long)column;
        }

        internal string UsedCellsText()
        {
            int rows = 0, columns = 0;
            foreach (KeyValuePair<long, Dictionary<string, object>> cell in cells)
                if (cell.Value.ContainsKey("FormulaR1C1"))
                {
                    rows = Math.Max(rows, (int)(cell.Key >> 20));
                    columns = Math.Max(columns, (int)(cell.Key & 0xFFFFF));
                }
            StringBuilder text = new StringBuilder();
            for (int row = 1; row <= rows; row++)
            {
                for (int column = 1; column <= columns; column++)
                {
                    Dictionary<string, object> cell;
                    object value;
                    if (column > 1)
                        text.Append('\t');
                    if (cells.TryGetValue(Key(row, column), out cell) && cell.TryGetValue("FormulaR1C1", out value))
                        text.Append(value);
                }
                text.AppendLine();
            }
            return text.ToString();
        }
    }

    public class Range
    {
        private readonly Worksheet sheet;
        internal readonly int Row, Column, LastRow, LastColumn;

        internal Range(Worksheet sheet, int row, int column, int lastRow, int lastColumn)
        {
            this.sheet = sheet;
            Row = row;
            Column = column;
            LastRow = lastRow;
            LastColumn = lastColumn;
        }

        internal bool Contains(int row, int column)
        {
            return row >= Row && row <= LastRow && column >= Column && column <= LastColumn;
        }

        internal object Get(string name)
        {
            object value;
            // Every read takes the range's top-left cell. Excel instead returns an array of values
            // for a multi-cell FormulaR1C1, and null for a font property that differs across the
            // range.
            return sheet.Cell(Row, Column).TryGetValue(name, out value) ? value : null;
        }

        internal void Set(string name, object value)
        {
            for (int row = Row; row <= LastRow; row++)
                for (int column = Column; column <= LastColumn; column++)
                    sheet.Cell(row, column)[name] = value;
        }

        public Range Cells
        {
            get { return this; }
        }

        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int row = Row + Convert.ToInt32(RowIndex) - 1, column = Column + Convert.ToInt32(ColumnIndex) - 1;
                return new Range(sheet, row, column, row, column);
            }
        }

        public object FormulaR1C1
        {
            get { return Get("FormulaR1C1"); }
            // The value is stored as given, whereas Excel parses text starting with = as a formula
            // and numeric text as a number.
            set { Set("FormulaR1C1", value); }
        }

        public object Text
        {
            // Gives the stored value as text, unlike Excel, which gives the displayed, formatted
            // result, such as a formula's value.
            get { return Convert.ToString(Get("FormulaR1C1")); }
        }

        public object HorizontalAlignment
        {
            get { return Get("HorizontalAlignment"); }
            set { Set("HorizontalAlignment", value); }
        }

        public object MergeCells
        {
            get { return Get("MergeCells") ?? false; }
            set
            {
                // Setting false records the value but leaves the merge area in place, whereas
                // Excel unmerges the cells.
                if (true.Equals(value))
                    sheet.Merge(this);
                Set("MergeCells", value);
            }
        }

        public Font Font
        {
            get { return new Font(this); }
        }
    }

    public class Font
    {
        private readonly Range range;

        internal Font(Range range)
        {
            this.range = range;
        }

        public object Name
        {
            get { return range.Get("Font.Name"); }
            set { range.Set("Font.Name", value); }
        }

        public object Size
        {
            get { return range.Get("Font.Size"); }
            set { range.Set("Font.Size", value); }
        }

        public object Bold
        {
            get { return range.Get("Font.Bold"); }
            set { range.Set("Font.Bold", value); }
        }

        public object Color
        {
            get { return range.Get("Font.Color"); }
            set { range.Set("Font.Color", value); }
        }
    }
}

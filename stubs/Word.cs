// A plain stand-in for Microsoft Word's interop assembly (namespace Word, as WordBase names it):
// Word is a host program that can't run here. It keeps a document in memory as paragraphs and
// tables in order, with only the members that myGrid's WordBase calls. SaveAs writes the document
// as text, a paragraph a line and a table row a line with its cells separated by tabs, and
// Documents.Open reads such a file back as paragraphs. Making the application visible and
// PrintPreview stand for Word's window, PrintOut for printing: each writes that text to standard
// output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Word
{
    public enum WdAlertLevel
    {
        wdAlertsNone = 0
    }

    public enum WdParagraphAlignment
    {
        wdAlignParagraphLeft = 0,
        wdAlignParagraphCenter = 1,
        wdAlignParagraphRight = 2
    }

    public enum WdRulerStyle
    {
        wdAdjustNone = 0
    }

    public class Application
    {
        private Documents documents = new Documents();
        private bool visible;

        public Documents Documents
        {
            get { return documents; }
        }

        public WdAlertLevel DisplayAlerts { get; set; }

        public string Caption { get; set; }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (visible && documents != null && documents.Active != null)
                    Console.Write(documents.Active.Text);
            }
        }

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            // SaveChanges and the other arguments are ignored and nothing is saved, unlike Word,
            // which saves or discards changes as SaveChanges says.
            documents = null;
        }
    }

    public class ApplicationClass : Application
    {
    }

    public class Documents
    {
        internal Document Active;

        /// <summary>
        /// Template is ignored here, whereas Word bases the new document on it.
        /// </summary>
        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            Active = new Document();
            Active.Parts.Add(new Paragraph(""));
            return Active;
        }

        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible)
        {
            Active = new Document();
            foreach (string line in File.ReadAllLines(FileName.ToString()))
                Active.Parts.Add(new Paragraph(line));
            if (Active.Parts.Count == 0)
                Active.Parts.Add(new Paragraph(""));
            return Active;
        }
    }

    public class Document
    {
        // Paragraphs and tables in the order they stand.
        internal readonly List<object> Parts = new List<object>();

        public Paragraphs Paragraphs
        {
            get { return new Paragraphs(this); }
        }

        public Tables Tables
        {
            get { return new Tables(this); }
        }

        public Range Range(ref object Start, ref object End)
        {
            // End is ignored, and the range stands apart from the document: it is empty and holds
            // only Start, so setting its Text changes nothing. In Word the range covers that span
            // of the document's text, and writing to it edits the document.
            return new Range(Convert.ToInt32(Start));
        }

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter)
        {
            File.WriteAllText(FileName.ToString(), Text);
        }

        public void PrintPreview()
        {
            Console.Write(Text);
        }

        public void PrintOut(ref object Background, ref object Append, ref object Range, ref object OutputFileName,
            ref object From, ref object To, ref object Item, ref object Copies, ref object Pages, ref object PageType,
            ref object PrintToFile, ref object Collate, ref object ActivePrinterMacGX, ref object ManualDuplexPrint,
            ref object PrintZoomColumn, ref object PrintZoomRow, ref object PrintZoomPaperWidth, ref object PrintZoomPaperHeight)
        {
            Console.Write(Text);
        }

        internal string Text
        {
            get
            {
                StringBuilder text = new StringBuilder();
                foreach (object part in Parts)
                {
                    Table table = part as Table;
                    if (table == null)
                        text.AppendLine(((Paragraph)part).Range.Text);
                    else
                        for (int row = 1; row <= table.RowCount; row++)
                        {
                            for (int column = 1; column <= table.ColumnCount; column++)
                                text.Append(column > 1 ? "\t" : "").Append(table.Cell(row, column).Range.Text);
                            text.AppendLine();
                        }
                }
                return text.ToString();
            }
        }

        // Characters a part takes: a paragraph its text and mark, a table each cell's text and
        // mark and a mark at the end of each row.
        internal static int Length(object part)
        {
            Table table = part as Table;
            if (table == null)
                return ((Paragraph)part).Range.Text.Length + 1;
            int length = table.RowCount;
            for (int row = 1; row <= table.RowCount; row++)
                for (int column = 1; column <= table.ColumnCount; column++)
                    length += table.Cell(row, column).Range.Text.Length + 1;
            return length;
        }
    }

    public class Paragraphs
    {
        private readonly Document document;

        internal Paragraphs(Document document)
        {
            this.document = document;
        }

        public Paragraph First
        {
            // Only paragraphs outside tables are found; Word's Paragraphs collection also includes
            // those inside table cells.
            get { return document.Parts.Find(part => part is Paragraph) as Paragraph; }
        }

        public Paragraph Last
        {
            get { return document.Parts.FindLast(part => part is Paragraph) as Paragraph; }
        }
    }

    public class Paragraph
    {
        /// <summary>
        /// Start is always 0 for a paragraph's range, unlike Word, where a range's Start is its
        /// character position in the document.
        /// </summary>
        private readonly Range range = new Range(0);

        internal Paragraph(string text)
        {
            range.Text = text;
        }

        public Range Range
        {
            get { return range; }
        }
    }

    public class Tables
    {
        private readonly Document document;

        internal Tables(Document document)
        {
            this.document = document;
        }

        public Table Item(int Index)
        {
            return (Table)document.Parts.FindAll(part => part is Table)[Index - 1];
        }

        // The table goes in before the character at the range's position: a paragraph holding
        // that position is split there, and what stands from the position on follows the table.
        public Table Add(Range Range, int NumRows, int NumColumns, ref object DefaultTableBehavior, ref object AutoFitBehavior)
        {
            Table table = new Table(NumRows, NumColumns);
            int start = 0, i = 0;
            for (; i < document.Parts.Count; i++)
            {
                int length = Document.Length(document.Parts[i]);
                if (Range.Start < start + length)
                    break;
                start += length;
            }
            Paragraph paragraph = i < document.Parts.Count ? document.Parts[i] as Paragraph : null;
            if (paragraph != null && Range.Start > start)
            {
                string text = paragraph.Range.Text;
                paragraph.Range.Text = text.Substring(0, Range.Start - start);
                document.Parts.Insert(i + 1, new Paragraph(text.Substring(Range.Start - start)));
                document.Parts.Insert(i + 1, table);
            }
            else
            {
                if (paragraph == null)
                    document.Parts.Insert(i, new Paragraph(""));
                document.Parts.Insert(i, table);
            }
            return table;
        }
    }

    public class Table
    {
        private readonly Cell[,] cells;
        private readonly Range range;
        internal readonly float[] Widths;

        internal Table(int rows, int columns)
        {
            cells = new Cell[rows, columns];
            for (int row = 0; row < rows; row++)
                for (int column = 0; column < columns; column++)
                    cells[row, column] = new Cell();
            Widths = new float[columns];
            // The table's range has Start 0 and empty Text, whereas Word's table range holds every
            // cell's text.
            range = new Range(0, this);
        }

        internal int RowCount
        {
            get { return cells.GetLength(0); }
        }

        internal int ColumnCount
        {
            get { return cells.GetLength(1); }
        }

        public Range Range
        {
            get { return range; }
        }

        public Cell Cell(int Row, int Column)
        {
            return cells[Row - 1, Column - 1];
        }
    }

    public class Cell
    {
        /// <summary>
        /// A cell's Text is only what was set, without the end-of-cell mark that Word adds to a
        /// cell range's text, and its Start is 0.
        /// </summary>
        private readonly Range range = new Range(0);

        public Range Range
        {
            get { return range; }
        }
    }

    public class Range
    {
        private readonly Font font = new Font();
        private readonly ParagraphFormat paragraphFormat = new ParagraphFormat();
        private readonly Table table;
        private string text = "";
        internal readonly int Start;

        internal Range(int start, Table table = null)
        {
            Start = start;
            this.table = table;
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public Font Font
        {
            get { return font; }
        }

        public int Bold
        {
            get { return font.Bold; }
            set { font.Bold = value; }
        }

        public ParagraphFormat ParagraphFormat
        {
            get { return paragraphFormat; }
        }

        public Cells Cells
        {
            get { return new Cells(table); }
        }

        public Columns Columns
        {
            get { return new Columns(table); }
        }
    }

    public class Font
    {
        public float Size { get; set; }

        public string Name { get; set; }

        public int Bold { get; set; }
    }

    public class ParagraphFormat
    {
        public WdParagraphAlignment Alignment { get; set; }
    }

    public class Cells
    {
        private readonly Table table;

        internal Cells(Table table)
        {
            this.table = table;
        }

        public void SetWidth(float ColumnWidth, WdRulerStyle RulerStyle)
        {
            for (int i = 0; i < table.Widths.Length; i++)
                table.Widths[i] = ColumnWidth;
        }
    }

    public class Columns
    {
        private readonly Table table;

        internal Columns(Table table)
        {
            this.table = table;
        }

        public Column Item(int Index)
        {
            return new Column(table, Index - 1);
        }
    }

    public class Column
    {
        private readonly Table table;
        private readonly int index;

        internal Column(Table table, int index)
        {
            this.table = table;
            this.index = index;
        }

        public float Width
        {
            get { return table.Widths[index]; }
            set { table.Widths[index] = value; }
        }
    }
}

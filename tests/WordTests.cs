/*
 * Tests the Word output of myDataGrid.ExportWord and the WordBase methods behind it. Document text
 * is read from what ShowWord, PrintPreview or Print write to standard output, split into lines.
 * The tests check where the title, conditions, table and footer land, and what SaveAs, Open and
 * SetColumnWidth keep.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace myGrid.Tests
{
    public class WordTests
    {
        /// <summary>
        /// The run of spaces that separates two conditions on one line.
        /// </summary>
        private const string Gap2 = "                               ";

        [Fact]
        public void ExportWordShowsTitleConditionsTableAndFooter()
        {
            myDataGrid grid = new myDataGrid { DataSource = Ui.Table(2, 2), Title = "Sales", Man = "Li" };
            grid.SelectCondition = new[] { "a", "b" };

            string[] lines = Ui.Lines(Ui.Output(grid.ExportWord));

            // The title, then both conditions on one line, a blank line, and the header and rows
            // as tab-separated lines.
            Assert.Equal(new[] { "Sales", "a" + Gap2 + "b", "", "A\tB", "A0\tB0", "A1\tB1" }, lines.Take(6));
            Assert.StartsWith("制表：Li ", lines[6]);
            Assert.Contains("打印日期：" + DateTime.Now.ToLongDateString(), lines[6]);
            Assert.Equal(7, lines.Length);
        }

        /// <summary>
        /// With both title and conditions, T, c and two empty lines come before the table; alone,
        /// each takes one line. The last check shows the conditions form a first table of their own
        /// only when a title is set as well.
        /// </summary>
        [Theory]
        [InlineData("T", true, "T|c||")]
        [InlineData("T", false, "T|")]
        [InlineData("", true, "c|")]
        [InlineData("", false, "")]
        public void FillDataPlacesTitleAndConditionsBeforeTheTable(string title, bool conditions, string before)
        {
            WordBase wb = new WordBase();
            wb.Open();
            wb.Title = title;
            if (conditions)
                wb.SelectCondition = new[] { "c" };
            wb.FillData(Ui.Table(1, 2));

            string text = string.Join("|", Ui.Lines(Ui.Output(wb.ShowWord)));

            Assert.StartsWith(before + "A\tB|A0\tB0|打印日期：", text);
            Assert.Equal("A\tB", string.Join("\t", wb.Table.Cell(1, 1).Range.Text, wb.Table.Cell(1, 2).Range.Text));
            Assert.Equal(title != "" && conditions ? "c" : "A", wb.Document.Tables.Item(1).Cell(1, 1).Range.Text);
        }

        [Fact]
        public void SaveAsAndOpenKeepTheText()
        {
            string file = Ui.TempFile(".doc");
            WordBase wb = new WordBase();
            wb.Open();
            wb.Title = "T";
            wb.FillData(Ui.Table(1, 1));
            wb.SaveAs(file, false);
            string saved = File.ReadAllText(file);

            WordBase other = new WordBase();
            other.Open(file);
            Assert.Equal(saved, Ui.Output(other.ShowWord));

            WordBase blank = new WordBase();
            blank.Open(file + ".missing");
            // Opening a missing file gives a blank document. SaveAs with false leaves the existing
            // file untouched, while true overwrites it with the blank document's single line
            // break.
            blank.SaveAs(file, false);
            Assert.Equal(saved, File.ReadAllText(file));
            blank.SaveAs(file, true);
            Assert.Equal(Environment.NewLine, File.ReadAllText(file));
            File.Delete(file);
        }

        [Fact]
        public void SetColumnWidthIgnoresNonPositiveWidthsAndCallsBeforeFillData()
        {
            WordBase wb = new WordBase();
            wb.Open();
            // Both calls come before FillData and change nothing.
            wb.SetColumnWidth(50);
            wb.SetColumnWidth(1, 50);
            wb.FillData(Ui.Table(1, 2));

            wb.SetColumnWidth(40);
            wb.SetColumnWidth(2, 60);
            wb.SetColumnWidth(0);
            wb.SetColumnWidth(1, -5);
            // Zero and negative widths and column index 0 are ignored, so the widths stay at 40
            // and 60.
            wb.SetColumnWidth(0, 70);

            Assert.Equal(40, wb.Table.Range.Columns.Item(1).Width);
            Assert.Equal(60, wb.Table.Range.Columns.Item(2).Width);
        }

        [Fact]
        public void PrintPreviewAndPrintHandTheDocumentToWordAndCloseQuits()
        {
            WordBase wb = new WordBase();
            wb.Open();
            wb.FillData(Ui.Table(1, 1));

            Assert.Contains("A0", Ui.Output(wb.PrintPreview));
            Assert.Contains("A0", Ui.Output(wb.Print));
            wb.Close();
            // Close drops the Word application reference.
            Assert.Null(wb.Application);
        }
    }
}

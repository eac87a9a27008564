/*
 * Checks the worksheet text that myDataGrid.ExportExcel and ExcelAccess produce. Export builds a
 * grid over a generated table, captures what the export writes to standard output and splits it
 * into rows of tab-separated cells, so each test can read the layout row by row. Filled reduces a
 * row to the columns that hold text, so that where text is placed can be compared as a short
 * string.
 */
using System.Drawing;
using System.Linq;
using Xunit;

namespace myGrid.Tests
{
    public class ExcelTests
    {
        private static string[][] Export(int rows, int columns, string title, string man, params string[] conditions)
        {
            myDataGrid grid = new myDataGrid { DataSource = Ui.Table(rows, columns), Title = title, Man = man };
            if (conditions.Length > 0)
                grid.SelectCondition = conditions;
            return Ui.Sheet(Ui.Output(grid.ExportExcel));
        }

        // The 1-based columns of a sheet row that hold text.
        private static string Filled(string[] row)
        {
            // For example, a row of c1, empty, c2, empty gives "1 3".
            return string.Join(" ", Enumerable.Range(0, row.Length).Where(i => row[i] != "").Select(i => i + 1));
        }

        [Fact]
        public void ExportExcelWritesTitleConditionsHeadersDataAndFooter()
        {
            string[][] sheet = Export(2, 4, "Sales", "Li", "Year 2026");

            Assert.Equal(new[] { "Sales", "", "", "" }, sheet[0]);
            Assert.Equal(new[] { "Year 2026", "", "", "" }, sheet[1]);
            Assert.Equal(new[] { "A", "B", "C", "D" }, sheet[2]);
            Assert.Equal(new[] { "A0", "B0", "C0", "D0" }, sheet[3]);
            Assert.Equal(new[] { "A1", "B1", "C1", "D1" }, sheet[4]);
            // One blank row separates the last data row from the footer, whose maker text is in
            // column 1 and date in column 3 of four.
            Assert.Equal(new[] { "", "", "", "" }, sheet[5]);
            Assert.Equal("制表：Li", sheet[6][0]);
            Assert.StartsWith("日期：", sheet[6][2]);
            Assert.Equal(7, sheet.Length);
        }

        [Theory]
        [InlineData(1, 3, "1")]
        [InlineData(2, 4, "1 3")]
        [InlineData(2, 5, "1 3")]
        [InlineData(2, 1, "1")]
        [InlineData(3, 6, "1 3 5")]
        [InlineData(3, 7, "1 4 6")]
        [InlineData(3, 8, "1 4 7")]
        [InlineData(3, 2, "1")]
        public void ConditionsShareRowTwo(int count, int columns, string starts)
        {
            // With fewer columns than conditions, only column 1 holds text, yet every condition
            // must still be in that row; three conditions over seven columns start at columns 1, 4
            // and 6.
            string[] conditions = new[] { "c1", "c2", "c3" }.Take(count).ToArray();
            string[] row = Export(1, columns, "T", "M", conditions)[1];

            Assert.Equal(starts, Filled(row));
            string text = string.Join(" ", row);
            Assert.All(conditions, condition => Assert.Contains(condition, text));
        }

        [Theory]
        [InlineData("M", 5, "1 4")]
        [InlineData("M", 3, "1 3")]
        [InlineData("M", 2, "1 2")]
        [InlineData("M", 1, "1")]
        [InlineData("", 4, "1")]
        public void FooterStandsAfterOneBlankRow(string man, int columns, string filled)
        {
            // Index 7 counts from 0 past the title row, the condition row, the header row, three
            // data rows and the blank row; the footer keeps this place with an empty title and no
            // conditions.
            string[] footer = Export(3, columns, "", man)[3 + 4];

            Assert.Equal(filled, Filled(footer));
            Assert.Equal(man != "", footer[0].StartsWith("制表：M"));
            Assert.Contains("日期：", string.Join("", footer));
        }

        [Fact]
        public void CellsReadBackByNumberOrColumnLetters()
        {
            ExcelAccess ea = new ExcelAccess();
            ea.Open();

            // Column 29 reads back as "AC": A to Z are 1 to 26, then AA is 27, AB is 28 and AC is
            // 29.
            ea.SetCellText(1, 29, "x");
            ea.SetCellText(2, "B", "y", true);
            ea.MergeCells(3, "A", 3, "C", "merged");
            // With false, the table goes in without a header row, so row 6, column 3 holds B1.
            ea.SetCellText(Ui.Table(2, 2), 5, 2, false);
            Font font = new Font(FontFamily.GenericSansSerif, 14, FontStyle.Bold);
            ea.SetFont(1, 1, 1, 2, font);

            Assert.Equal("x", ea.GetCellText(1, "AC"));
            Assert.Equal("y", ea.GetCellText(2, 2));
            Assert.Equal("merged", ea.GetCellText(3, "A"));
            Assert.Equal("B1", ea.GetCellText(6, 3));
            Assert.Equal(new object[] { font.Name, 14f, true }, new[] { ea.GetRange(1, 2).Font.Name, ea.GetRange(1, 2).Font.Size, ea.GetRange(1, 2).Font.Bold });
        }
    }
}

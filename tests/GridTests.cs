/*
 * Tests myDataGrid on a shown form, with a new grid for each test. Painting is checked from
 * screenshots, by testing the pixels inside a cell or row-header rectangle for dark or red.
 * Exports and messages run through Ui.Answer, which hands each modal form the job opens to an
 * answer. Save dialogs get a file name or a cancel, and any message box is counted. The XML or
 * HTML that is written is then read back.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace myGrid.Tests
{
    public class GridTests
    {
        private readonly myDataGrid grid = new myDataGrid();

        private static bool IsDark(Color c)
        {
            return c.R < 80 && c.G < 80 && c.B < 80;
        }

        [Fact]
        public void RowNumbersStandInTheRowHeaders()
        {
            using (Ui.Show(grid, Ui.Table(3, 2)))
            {
                Rectangle header = grid.GetCellBounds(2, 0);
                // Shrinks the row-2 header cell by one pixel on each side, so that its border
                // lines are not taken for digits.
                header = new Rectangle(1, header.Top + 1, grid.RowHeaderWidth - 2, header.Height - 2);

                Assert.False(Ui.Any(Ui.Shot(grid), header, IsDark));
                grid.IsShowRowNumber = true;
                Assert.True(Ui.Any(Ui.Shot(grid), header, IsDark));
            }
        }

        // The cells of the first three rows that show red, e.g. "1A 1B".
        private string RedCells()
        {
            Bitmap shot = Ui.Shot(grid);
            // Checks rows 0 to 2 across columns A and B and names each red cell by its row index
            // and column letter.
            var cells = from row in Enumerable.Range(0, 3)
                        from column in Enumerable.Range(0, 2)
                        where Ui.Any(shot, grid.GetCellBounds(row, column), Ui.IsRed)
                        select row + "AB".Substring(column, 1);
            return string.Join(" ", cells);
        }

        /// <summary>
        /// A condition alone reddens its whole matching row. A field name alone reddens that column
        /// in every row. Both together redden only that field in the matching rows.
        /// </summary>
        [Theory]
        [InlineData("A = 'A1'", null, "1A 1B")]
        [InlineData(null, "B", "0B 1B 2B")]
        [InlineData("A = 'A1'", "B", "1B")]
        public void RedFontPaintsMatchingRowsAndFields(string condition, string fields, string red)
        {
            using (Ui.Show(grid, Ui.Table(3, "A", "B")))
            {
                grid.CurrentCell = new DataGridCell(0, 0);
                grid.RedFontCondition = condition;
                grid.RedFontFieldName = fields;

                Assert.Equal(red, RedCells());
            }
        }

        // The grid shows the rows of its view: sorted as by a header click, or filtered.
        [Theory]
        [InlineData("A DESC", "", "0A 0B")]
        [InlineData("", "A <> 'A0'", "1A 1B")]
        public void RedFontPaintsTheRowsWhereTheViewShowsThem(string sort, string filter, string red)
        {
            // The A2 row is at display row 0 when sorted descending and at display row 1 when A0
            // is filtered out, so the red must follow the view's order rather than table index 2.
            DataTable table = Ui.Table(3, "A", "B");
            table.DefaultView.Sort = sort;
            object source = filter == "" ? (object)table : new DataView(table, filter, "", DataViewRowState.CurrentRows);
            using (Ui.Show(grid, source))
            {
                grid.CurrentCell = new DataGridCell(0, 0);
                grid.RedFontCondition = "A = 'A2'";
                // The exports put the table in a DataSet.
                new DataSet().Tables.Add(table);

                // Red is read after the table has joined a DataSet, so painting must still find
                // its rows then.
                Assert.Equal(red, RedCells());
            }
        }

        [Theory]
        [InlineData(0, null)]
        [InlineData(2, "A = 'none'")]
        public void EmptyTableOrViewShowsWithNoMessage(int rows, string filter)
        {
            DataTable table = Ui.Table(rows, "A", "B");
            object source = filter == null ? (object)table : new DataView(table, filter, "", DataViewRowState.CurrentRows);
            // A red condition and row numbers are set first, so painting runs over a source that
            // has no rows to show.
            grid.RedFontCondition = "A = 'A1'";
            grid.IsShowRowNumber = true;
            List<Form> messages = Ui.Answer(() =>
            {
                using (Ui.Show(grid, source))
                    Ui.Shot(grid);
            }, form =>
            {
                // Any form that opens is answered by hiding the grid and closing the form, so an
                // unexpected message cannot block the test before it is counted.
                grid.Visible = false;
                form.DialogResult = DialogResult.OK;
            });

            Assert.Empty(messages);
        }

        [Fact]
        public void RowModeSelectsTheWholeCurrentRow()
        {
            using (Ui.Show(grid, Ui.Table(3, 2)))
            {
                grid.CurrentCell = new DataGridCell(1, 0);
                // In the default mode, moving the current cell selects no row.
                Assert.False(grid.IsSelected(1));

                grid.SelectMode = SelectMode.row;
                // Moving through row 2 to row 1 checks that the selection follows the current row
                // and leaves the row it moved from.
                grid.CurrentCell = new DataGridCell(2, 1);
                grid.CurrentCell = new DataGridCell(1, 1);

                Assert.True(grid.IsSelected(1));
                Assert.False(grid.IsSelected(2));
            }
        }

        [Fact]
        public void AutoColumnWidthFitsTheLongestTextOfEachColumn()
        {
            DataTable table = Ui.Table(2, "A", "Header");
            table.Rows[1][0] = "a much longer value";
            using (Ui.Show(grid, table))
            {
                // Creates a table style mapped to table name T and sets each column to the
                // truncated measured width of its longest text plus 3.
                grid.AutoColumnWidth();

                DataGridTableStyle style = grid.TableStyles[0];
                Assert.Equal("T", style.MappingName);
                using (Graphics g = grid.CreateGraphics())
                {
                    Assert.Equal((int)g.MeasureString("a much longer value", grid.Font).Width + 3, style.GridColumnStyles["A"].Width);
                    // For column Header, the data text Header1 sets the width, not the shorter
                    // header text.
                    Assert.Equal((int)g.MeasureString("Header1", grid.Font).Width + 3, style.GridColumnStyles["Header"].Width);
                }
            }
        }

        [Fact]
        public void MoreThanThreeConditionsAreRefusedAndTheOldOnesKept()
        {
            grid.SelectCondition = new[] { "a" };

            // Four conditions raise a single message box, closed with OK, and the earlier single
            // condition stays in place.
            List<Form> messages = Ui.Answer(() => grid.SelectCondition = new[] { "a", "b", "c", "d" },
                form => form.DialogResult = DialogResult.OK);

            Assert.Single(messages);
            Assert.Equal(new[] { "a" }, grid.SelectCondition);
        }

        [Theory]
        [InlineData("Sales", "Sales")]
        [InlineData("", "NewDataSet")]
        public void ExportXmlWritesTheTableUnderTheTitle(string title, string rootName)
        {
            string file = Ui.TempFile(".Xml");
            grid.Title = title;
            using (Ui.Show(grid, Ui.Table(2, 2)))
                Ui.Answer(grid.ExportXml, Ui.SaveAs(file));

            XElement root = XDocument.Load(file).Root;
            // With no title, the root keeps the DataSet default name NewDataSet; each row is a T
            // element with one child per column.
            Assert.Equal(rootName, root.Name.LocalName);
            Assert.Equal(new[] { "B0", "B1" }, root.Elements("T").Select(row => row.Element("B").Value));
        }

        [Fact]
        public void ExportHtmlWritesTitleConditionsRowsAndFooter()
        {
            string file = Ui.TempFile(".Html");
            DataTable table = Ui.Table(2, 2);
            table.Rows[1][0] = "";
            table.Rows[1][1] = "<b>B1</b>";
            grid.Title = "Sales";
            grid.Man = "Li & Wang";
            // The maker and condition hold characters that HTML must encode.
            grid.SelectCondition = new[] { "Year < 2026" };
            using (Ui.Show(grid, table))
                Ui.Answer(grid.ExportHtml, Ui.SaveAs(file));

            string html = File.ReadAllText(file);
            Assert.Contains("<title>\nSales\n</title>", html.Replace("\r", ""));
            Assert.Contains("Year &lt; 2026", html);
            Assert.Contains("<td>A</td><td>B</td>", html);
            Assert.Contains("<td>A0</td><td>B0</td>", html);
            // An empty cell is written as a non-breaking space, and markup in a cell is encoded
            // rather than rendered.
            Assert.Contains("<td>&nbsp;</td><td>&lt;b&gt;B1&lt;/b&gt;</td>", html);
            Assert.Contains("制表：Li &amp; Wang", html);
        }

        [Fact]
        public void CancelledDialogOrEmptyTableWritesNoFile()
        {
            string file = Ui.TempFile(".Html");
            using (Ui.Show(grid, Ui.Table(2, 2)))
            {
                // For either export, the cancelled save dialog is the only form that opens.
                Assert.Single(Ui.Answer(grid.ExportHtml, Ui.SaveAs(null)));
                Assert.Single(Ui.Answer(grid.ExportXml, Ui.SaveAs(null)));
            }
            myDataGrid empty = new myDataGrid();
            using (Ui.Show(empty, Ui.Table(0, 2)))
                Ui.Answer(empty.ExportHtml, Ui.SaveAs(file));

            Assert.False(File.Exists(file));
        }
    }
}

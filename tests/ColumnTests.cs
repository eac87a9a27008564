/*
 * xUnit tests put each myGrid column style into a real grid and act as a user would. Show builds
 * the two-column table T, with the column under test first and a plain text column second, and
 * passes grid, table and style to Ui.Show. The helpers then move the current cell, or send mouse
 * messages straight into a control's message handler, and pump the message queue. The assertions
 * read what was committed to the DataTable or apply Ui.Any over cell bounds. xUnit builds a new
 * instance for each test, and Dispose disposes that test's form.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace myGrid.Tests
{
    public class ColumnTests : IDisposable
    {
        private readonly myDataGrid grid = new myDataGrid();
        private readonly DataTable table = new DataTable("T");
        private Form form;

        // The grid shows the table through a style of the column under test and a text column.
        private void Show(DataGridColumnStyle column, Type type, params object[] values)
        {
            // The tested column maps to Value, which is grid column 0, and the text column to
            // Text, grid column 1; the other tests address cells by these indexes.
            column.MappingName = "Value";
            table.Columns.Add("Value", type);
            table.Columns.Add("Text");
            foreach (object value in values)
                table.Rows.Add(value, "text");
            DataGridTableStyle style = new DataGridTableStyle { MappingName = "T" };
            style.GridColumnStyles.AddRange(new DataGridColumnStyle[] { column, new DataGridTextBoxColumn { MappingName = "Text" } });
            form = Ui.Show(grid, table, style);
        }

        public void Dispose()
        {
            form.Dispose();
        }

        // The user moves into the cell, edits, then moves on to the next row's text column.
        private void EditThenMoveOn(int row, Action edit)
        {
            // Making the cell current starts its edit. DoEvents lets the grid handle the queued
            // messages so the editing control is in place before edit runs.
            grid.CurrentCell = new DataGridCell(row, 0);
            Application.DoEvents();
            edit();
            // Leaving the row for the next row's text column ends the edit and commits it, so each
            // caller needs a row after the edited one.
            grid.CurrentCell = new DataGridCell(row + 1, 1);
            Application.DoEvents();
        }

        private static DataGridComboBoxColumn Combo(ComboBoxStyle style)
        {
            return new DataGridComboBoxColumn(new[] { "Beijing", "Shanghai", "Guangzhou" }, style, 0);
        }

        [Fact]
        public void ComboBoxColumnCommitsThePickedItem()
        {
            DataGridComboBoxColumn column = Combo(ComboBoxStyle.DropDownList);
            Show(column, typeof(string), "Beijing", "Shanghai");

            // Index 2 is Guangzhou. Row 1 keeps Shanghai although the move passed through it,
            // because only its text column was entered.
            EditThenMoveOn(0, () => column.CBO.SelectedIndex = 2);

            Assert.Equal("Guangzhou", table.Rows[0][0]);
            Assert.Equal("Shanghai", table.Rows[1][0]);
        }

        [Theory]
        [InlineData(ComboBoxStyle.DropDownList, "Nanjing", null)]
        [InlineData(ComboBoxStyle.DropDown, "Beijing", "none")]
        public void ComboBoxStoresDBNullForTextOutsideTheListOrNullText(ComboBoxStyle style, string value, string typed)
        {
            // In the first case Nanjing is not in the list and nothing is typed; in the second the
            // typed text equals NullText. Either way the committed value must be DBNull.
            DataGridComboBoxColumn column = Combo(style);
            column.NullText = "none";
            Show(column, typeof(string), value, "Shanghai");

            EditThenMoveOn(0, () =>
            {
                if (typed != null)
                    column.CBO.Text = typed;
            });

            Assert.Equal(DBNull.Value, table.Rows[0][0]);
        }

        [Fact]
        public void ComboBoxAbortRollsBackAndReadOnlyGridWritesNothing()
        {
            DataGridComboBoxColumn column = Combo(ComboBoxStyle.DropDownList);
            // A third row is needed because the second edit moves on to row 2.
            Show(column, typeof(string), "Shanghai", "Shanghai", "Shanghai");

            EditThenMoveOn(0, () =>
            {
                column.CBO.SelectedIndex = 2;
                // Passing true aborts the edit on row 0, so the picked item is dropped.
                grid.EndEdit(column, 0, true);
            });
            grid.ReadOnly = true;
            EditThenMoveOn(1, () => column.CBO.SelectedIndex = 2);

            Assert.Equal(new object[] { "Shanghai", "Shanghai" }, new[] { table.Rows[0][0], table.Rows[1][0] });
        }

        [Fact]
        public void ComboBoxRowGrowsToEveryLineOnADoubleClickOfItsBorder()
        {
            // myDataGrid keeps its row heights; a plain DataGrid fits the row to its cells.
            DataGrid plain = new DataGrid();
            DataGridComboBoxColumn column = Combo(ComboBoxStyle.DropDown);
            column.MappingName = "Value";
            table.Columns.Add("Value");
            table.Rows.Add("Beijing\r\nShanghai\r\nGuangzhou");
            DataGridTableStyle style = new DataGridTableStyle { MappingName = "T" };
            style.GridColumnStyles.Add(column);
            form = Ui.Show(plain, table, style);

            // The middle of the row header at the first row's bottom edge is the row's resize
            // border, which the two clicks below double-click.
            Point border = new Point(plain.RowHeaderWidth / 2, plain.GetCellBounds(0, 0).Bottom);
            Click(plain, border);
            Click(plain, border, 0x0203);

            Assert.True(plain.GetCellBounds(0, 0).Height >= 3 * plain.Font.Height);
        }

        [Fact]
        public void DateTimePickerColumnCommitsThePickedDateAndOffersNowForNoDate()
        {
            DataGridDateTimePickerColumn column = new DataGridDateTimePickerColumn();
            // The two DBNull rows give a cell with no date to enter and a row to move on to after
            // it.
            Show(column, typeof(DateTime), new DateTime(2026, 1, 2), DBNull.Value, DBNull.Value);

            EditThenMoveOn(0, () =>
            {
                Assert.Equal(new DateTime(2026, 1, 2), column.GetDateTimePicker.Value);
                column.GetDateTimePicker.Value = new DateTime(2026, 5, 6);
            });
            EditThenMoveOn(1, () => { });

            Assert.Equal(new DateTime(2026, 5, 6), table.Rows[0][0]);
            // Row 1 was only entered and left, yet it now holds today's date, the value the picker
            // offers for an empty cell.
            Assert.Equal(DateTime.Today, table.Rows[1][0]);
        }

        [Fact]
        public void PushPinColumnFlipsTheValueWhenTheClickedPinLosesFocus()
        {
            DataGridPushPinColumn column = new DataGridPushPinColumn();
            Show(column, typeof(bool), false, true, false);

            // Row 0 goes from false to true once its pin loses focus to the click on row 1. Row 1
            // flips from true to false when the click on row 2's text column takes focus, and row
            // 2's pin is never clicked.
            ClickCell(0, 0);
            ClickPin();
            ClickCell(1, 0);
            ClickPin();
            ClickCell(2, 1);

            Assert.Equal(new object[] { true, false, false }, table.Rows.Cast<DataRow>().Select(row => row[0]));
            Assert.Empty(grid.Controls.OfType<PushPinControl>());
        }

        private void ClickPin()
        {
            // Single throws unless exactly one pin control is on the grid at that moment.
            Click(grid.Controls.OfType<PushPinControl>().Single(), new Point(5, 5));
        }

        private void ClickCell(int row, int column)
        {
            Rectangle cell = grid.GetCellBounds(row, column);
            Click(grid, new Point(cell.X + cell.Width / 2, cell.Y + cell.Height / 2));
        }

        // A user's left click, as the control's own message handling takes it: focus, then mouse-down.
        // The second click of a double click comes as WM_LBUTTONDBLCLK (0x0203).
        private static void Click(Control control, Point point, int down = 0x0201)
        {
            // WndProc is protected, so reflection calls it. The message is then handled at once
            // without real mouse input, and reading Handle creates the window if it does not exist
            // yet.
            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
            // lParam packs y into the high 16 bits and x into the low ones, so (5, 5) becomes
            // 0x00050005; wParam 1 marks the left button as down.
            IntPtr position = (IntPtr)((point.Y << 16) | point.X);
            wndProc.Invoke(control, new object[] { Message.Create(control.Handle, down, (IntPtr)1, position) });
            // 0x0202 is WM_LBUTTONUP, which completes the click.
            wndProc.Invoke(control, new object[] { Message.Create(control.Handle, 0x0202, IntPtr.Zero, position) });
            Application.DoEvents();
        }

        [Fact]
        public void TextBoxButtonColumnReportsRowAndMappingName()
        {
            DataGridTextBoxButtonColumn column = new DataGridTextBoxButtonColumn();
            Show(column, typeof(string), "a", "b", "c");
            string clicked = null;
            column.Click += (sender, e, rowNum, mappingName) => clicked = rowNum + " " + mappingName;

            grid.CurrentCell = new DataGridCell(1, 0);
            Application.DoEvents();
            // Row 1 is current when the button is pressed and rowNum counts from zero, hence "1
            // Value".
            column.GetButton.PerformClick();

            Assert.Equal("1 Value", clicked);
        }

        [Fact]
        public void TrueColumnPaintsTrueCellsWithItsBrushAndAClickMakesAFalseCellTrue()
        {
            Show(new DataGridTrueColumn(Color.Red), typeof(bool), true, false);
            grid.CurrentCell = new DataGridCell(1, 1);

            Bitmap shot = Ui.Shot(grid);

            Assert.True(Ui.Any(shot, grid.GetCellBounds(0, 0), Ui.IsRed));
            Assert.False(Ui.Any(shot, grid.GetCellBounds(1, 0), Ui.IsRed));

            // The first click makes the cell current, the second toggles it.
            ClickCell(1, 0);
            ClickCell(1, 0);
            // Moving to row 0's text column ends the edit, so the toggled value is committed.
            ClickCell(0, 1);

            Assert.Equal(true, table.Rows[1][0]);
            Assert.True(Ui.Any(Ui.Shot(grid), grid.GetCellBounds(1, 0), Ui.IsRed));
        }

        [Fact]
        public void ImageColumnDrawsImageBytes()
        {
            byte[] bytes;
            using (Bitmap red = new Bitmap(8, 8))
            using (MemoryStream stream = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(red))
                    g.Clear(Color.Red);
                red.Save(stream, ImageFormat.Png);
                bytes = stream.ToArray();
            }
            Bitmap shot = null;
            // Bytes that are no image leave their cell blank, with no message in the paint.
            var messages = Ui.Answer(() =>
            {
                // The rows hold a valid red PNG, DBNull, and three bytes that decode to no image;
                // only row 0 should show red.
                Show(new DataGridImageColumn(), typeof(byte[]), bytes, DBNull.Value, new byte[] { 1, 2, 3 });
                shot = Ui.Shot(grid);
            }, message =>
            {
                grid.Visible = false;
                message.DialogResult = DialogResult.OK;
            });

            Assert.Empty(messages);
            Assert.True(Ui.Any(shot, grid.GetCellBounds(0, 0), Ui.IsRed));
            Assert.False(Ui.Any(shot, grid.GetCellBounds(1, 0), Ui.IsRed));
        }
    }
}

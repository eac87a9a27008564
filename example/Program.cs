/*
 * Builds a window whose grid shows a six-row, in-memory orders table. One table style gives each
 * of the seven columns its own myGrid column style, and the grid's report fields and row options
 * are set after binding. A main menu sends each item straight to one grid call, so printing, page
 * setup, the four exports and column fitting all act on the grid and its bound table. ImageBytes
 * supplies the Photo column's values as PNG bytes.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using myGrid;

namespace Example
{
    /// <summary>
    /// A form with a myDataGrid, its column styles, and a menu item for each of the grid's jobs.
    /// </summary>
    public class MainForm : Form
    {
        private readonly myDataGrid grid = new myDataGrid();

        public MainForm()
        {
            Text = "myGrid example";
            Size = new Size(900, 400);

            DataTable table = new DataTable("Orders");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("City", typeof(string));
            table.Columns.Add("Date", typeof(DateTime));
            table.Columns.Add("Pinned", typeof(bool));
            table.Columns.Add("Paid", typeof(bool));
            table.Columns.Add("Photo", typeof(byte[]));
            table.Columns.Add("Note", typeof(string));
            string[] cities = { "Beijing", "Shanghai", "Guangzhou" };
            Color[] colors = { Color.SteelBlue, Color.OrangeRed, Color.SeaGreen };
            // Row i picks its city and colour by i % 3, so row 4 gets Shanghai and OrangeRed; its
            // date lies 40 days after the first row's, it is pinned because 4 is even, and it is
            // unpaid because 4 % 3 is 1.
            for (int i = 0; i < 6; i++)
                table.Rows.Add("Order " + (i + 1), cities[i % 3], new DateTime(2026, 1, 1).AddDays(i * 10),
                    i % 2 == 0, i % 3 == 0, ImageBytes(colors[i % 3]), "note " + (i + 1));

            DataGridTableStyle style = new DataGridTableStyle();
            // A DataGrid uses a table style only when its MappingName equals the bound table's
            // name. Each column style then binds to the table column whose name equals its own
            // MappingName.
            style.MappingName = table.TableName;
            DataGridTextBoxColumn name = new DataGridTextBoxColumn();
            name.MappingName = "Name";
            name.HeaderText = "Name";
            DataGridComboBoxColumn city = new DataGridComboBoxColumn(cities, ComboBoxStyle.DropDownList, 0);
            city.MappingName = "City";
            city.HeaderText = "City";
            DataGridDateTimePickerColumn date = new DataGridDateTimePickerColumn();
            date.MappingName = "Date";
            date.HeaderText = "Date";
            DataGridPushPinColumn pinned = new DataGridPushPinColumn();
            pinned.MappingName = "Pinned";
            pinned.HeaderText = "Pinned";
            DataGridTrueColumn paid = new DataGridTrueColumn();
            paid.MappingName = "Paid";
            paid.HeaderText = "Paid";
            DataGridImageColumn photo = new DataGridImageColumn();
            photo.MappingName = "Photo";
            photo.HeaderText = "Photo";
            DataGridTextBoxButtonColumn note = new DataGridTextBoxButtonColumn();
            note.MappingName = "Note";
            note.HeaderText = "Note";
            // rowNum counts from zero, so the message adds one; a click in the second row reports
            // Row 2.
            note.Click += (sender, e, rowNum, mappingName) =>
                MessageBox.Show("Row " + (rowNum + 1) + ", column " + mappingName, "Note");
            style.GridColumnStyles.AddRange(new DataGridColumnStyle[] { name, city, date, pinned, paid, photo, note });
            grid.TableStyles.Add(style);

            grid.Dock = DockStyle.Fill;
            grid.DataSource = table;
            grid.Title = "Orders";
            grid.Man = "Zhang San";
            grid.SelectCondition = new string[] { "City: all", "Year: 2026" };
            grid.IsShowRowNumber = true;
            grid.SelectMode = SelectMode.row;
            // In this data the rows whose City is Shanghai are those with i % 3 == 1, that is
            // Order 2 and Order 5.
            grid.RedFontCondition = "City = 'Shanghai'";
            Controls.Add(grid);

            Menu = new MainMenu(new MenuItem[] {
                new MenuItem("Print Preview", (s, e) => grid.PrintPreview()),
                new MenuItem("Print", (s, e) => grid.Print()),
                new MenuItem("Page Setup", (s, e) => grid.PrintPageSetup()),
                new MenuItem("PageSetup.SetPage", (s, e) => { PageSetup.SetPage(); grid.PageSetting = PageSetup.PageSettings; }),
                new MenuItem("Export Excel", (s, e) => grid.ExportExcel()),
                new MenuItem("Export Word", (s, e) => grid.ExportWord()),
                new MenuItem("Export Xml", (s, e) => grid.ExportXml()),
                new MenuItem("Export Html", (s, e) => grid.ExportHtml()),
                new MenuItem("Auto Column Width", (s, e) => grid.AutoColumnWidth()),
            });
        }

        /// <summary>
        /// Fills a 20 by 20 bitmap with one colour and returns its PNG encoding. The Graphics is
        /// disposed before Save so the drawing is complete, and ToArray copies the whole stream
        /// whatever its position.
        /// </summary>
        private static byte[] ImageBytes(Color color)
        {
            using (Bitmap bitmap = new Bitmap(20, 20))
            using (MemoryStream stream = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(color);
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Windows Forms needs its UI thread in a single-threaded apartment for dialogs such as the
        /// print and page setup ones.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}

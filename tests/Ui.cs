using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using myGrid;

namespace myGrid.Tests
{
    /// <summary>
    /// What the tests share: tables, a grid on a shown form, the output of the Office stand-ins,
    /// and answers to the dialogs that a job opens.
    /// </summary>
    static class Ui
    {
        // A table named "T" whose cells read column name + row, e.g. "B1".
        public static DataTable Table(int rows, params string[] columns)
        {
            DataTable table = new DataTable("T");
            foreach (string column in columns)
                table.Columns.Add(column);
            for (int i = 0; i < rows; i++)
                table.Rows.Add(columns.Select(column => (object)(column + i)).ToArray());
            return table;
        }

        public static DataTable Table(int rows, int columns)
        {
            return Table(rows, Enumerable.Range(0, columns).Select(i => ((char)('A' + i)).ToString()).ToArray());
        }

        // The grid on a shown form, so that it lays out and paints as on screen.
        public static Form Show(DataGrid grid, object dataSource, DataGridTableStyle style = null)
        {
            Form form = new Form { Width = 800, Height = 400 };
            grid.Dock = DockStyle.Fill;
            form.Controls.Add(grid);
            if (style != null)
                grid.TableStyles.Add(style);
            grid.DataSource = dataSource;
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static Bitmap Shot(Control control)
        {
            Application.DoEvents();
            Bitmap bitmap = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
            return bitmap;
        }

        public static bool IsRed(Color c)
        {
            return c.R > 200 && c.G < 80 && c.B < 80;
        }

        // Whether any pixel in the rectangle passes the test.
        public static bool Any(Bitmap bitmap, Rectangle rect, Func<Color, bool> test)
        {
            for (int x = rect.Left; x < rect.Right; x++)
                for (int y = rect.Top; y < rect.Bottom; y++)
                    if (test(bitmap.GetPixel(x, y)))
                        return true;
            return false;
        }

        // What the action writes to standard output, as the Office stand-ins show their windows.
        public static string Output(Action action)
        {
            TextWriter old = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(old);
            }
            return writer.ToString();
        }

        public static string[] Lines(string output)
        {
            return output.Replace("\r", "").TrimEnd('\n').Split('\n');
        }

        public static string[][] Sheet(string output)
        {
            return Lines(output).Select(line => line.Split('\t')).ToArray();
        }

        // Runs the action; each modal form it opens is handed to answer, posted to the form's own
        // message loop. Returns the forms that opened.
        public static List<Form> Answer(Action action, Action<Form> answer)
        {
            List<Form> seen = new List<Form>();
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                    if (form.Modal && !seen.Contains(form))
                    {
                        seen.Add(form);
                        form.BeginInvoke(new Action(() => answer(form)));
                    }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            return seen;
        }

        public static void Accept(Form form)
        {
            ((Button)form.AcceptButton).PerformClick();
        }

        // Answers a save dialog with the file name, or cancels it when that is null; message boxes
        // are closed.
        public static Action<Form> SaveAs(string fileName)
        {
            return form =>
            {
                ComboBox name = All<ComboBox>(form).FirstOrDefault(box => box.DropDownStyle == ComboBoxStyle.DropDown);
                if (name == null || fileName == null)
                    form.DialogResult = DialogResult.Cancel;
                else
                {
                    name.Text = fileName;
                    Accept(form);
                }
            };
        }

        public static IEnumerable<T> All<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T)
                    yield return (T)child;
                foreach (T inner in All<T>(child))
                    yield return inner;
            }
        }

        public static string TempFile(string extension)
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
        }
    }
}

/*
 * Tests printing from myDataGrid: the print preview dialog and its export buttons, page setup,
 * printing to a printer, and the number of pages the print document makes. Dialogs are answered
 * through Ui.Answer. Toolbar buttons are clicked by invoking ToolBar's protected OnButtonClick
 * through reflection, which raises ButtonClick as a user click would. The preview is closed with
 * the one Button placed on its toolbar. Page counts come from printing DataGridPrintDocument into
 * a PreviewPrintController, which keeps each page as an image instead of sending it to a printer.
 */
using System;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace myGrid.Tests
{
    public class PrintTests
    {
        private static ToolBar Tools(Form preview)
        {
            return preview.Controls.OfType<ToolBar>().Single();
        }

        private static void Press(ToolBar tools, int button)
        {
            typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(tools, new object[] { new ToolBarButtonClickEventArgs(tools.Buttons[button]) });
        }

        private static void Close(Form preview)
        {
            Tools(preview).Controls.OfType<Button>().Single().PerformClick();
        }

        private static void Landscape(Form pageSetup)
        {
            // A radio's text may carry an ampersand for its access key, so it is removed before
            // the comparison.
            Ui.All<RadioButton>(pageSetup).Single(radio => radio.Text.Replace("&", "") == "Landscape").Checked = true;
            Ui.Accept(pageSetup);
        }

        // The pages the grid's print document makes, as a preview would show them.
        private static Bitmap[] Pages(myDataGrid grid)
        {
            DataGridPrintDocument document = new DataGridPrintDocument(grid);
            PreviewPrintController preview = new PreviewPrintController();
            document.PrintController = preview;
            document.Print();
            // The preview holds one page info per printed page, so the array length is the page
            // count.
            return preview.GetPreviewPageInfo().Select(page => (Bitmap)page.Image).ToArray();
        }

        [Fact]
        public void PrintPreviewOpensWithThreeExportButtonsThatCloseDoesNotCover()
        {
            myDataGrid grid = new myDataGrid();
            using (Ui.Show(grid, Ui.Table(70, 3)))
            {
                ToolBar tools = null;
                int closeLeft = 0;
                var opened = Ui.Answer(grid.PrintPreview, form =>
                {
                    tools = Tools(form);
                    closeLeft = tools.Controls.OfType<Button>().Single().Left;
                    Close(form);
                });

                Assert.IsType<myPrintPreviewDialog>(Assert.Single(opened));
                // The buttons after the first nine are the export buttons, with image indices 7 to
                // 9.
                ToolBarButton[] export = tools.Buttons.Cast<ToolBarButton>().Skip(9).ToArray();
                Assert.Equal(new[] { 7, 8, 9 }, export.Select(button => button.ImageIndex));
                Assert.Equal(new[] { "导出Excel", "导出Word", "导出Xml,Html" }, export.Select(button => button.ToolTipText));
                // The close button must start at or to the right of the last export button's right
                // edge.
                Assert.True(closeLeft >= export.Last().Rectangle.Right);
            }
        }

        [Fact]
        public void PreviewExportButtonsExportTheTable()
        {
            myDataGrid grid = new myDataGrid { Title = "Sales" };
            string xml = Ui.TempFile(".Xml"), html = Ui.TempFile(".Html");
            DataTable table = Ui.Table(2, 2);
            table.Rows[1][1] = "<B1>";
            using (Ui.Show(grid, table))
            {
                string output = Ui.Output(() => Ui.Answer(grid.PrintPreview, form =>
                {
                    if (form is myPrintPreviewDialog)
                    {
                        // Buttons 9 and 10 export to Excel and Word, which write to standard
                        // output. Button 11 is pressed twice, once for each save dialog.
                        Press(Tools(form), 9);
                        Press(Tools(form), 10);
                        Press(Tools(form), 11);
                        Press(Tools(form), 11);
                        Close(form);
                    }
                    else
                        Ui.SaveAs(File.Exists(xml) ? html : xml)(form);
                }));

                string[] lines = Ui.Lines(output);
                Assert.Equal("Sales\t", lines[0]);
                Assert.Equal("A0\tB0", lines[3]);
                Assert.Contains("A\tB", lines.Skip(6));
                Assert.StartsWith("<?xml", File.ReadAllText(xml));
                Assert.Contains("<td>&lt;B1&gt;</td>", File.ReadAllText(html));
            }
        }

        [Fact]
        public void PreviewExportsXmlToALowerCaseXmlNameWithNoTitle()
        {
            myDataGrid grid = new myDataGrid();
            string xml = Ui.TempFile(".xml");
            using (Ui.Show(grid, Ui.Table(2, 2)))
                Ui.Answer(grid.PrintPreview, form =>
                {
                    if (form is myPrintPreviewDialog)
                    {
                        // A lower-case .xml name and no title still produce XML whose rows are
                        // named after table T.
                        Press(Tools(form), 11);
                        Close(form);
                    }
                    else
                        Ui.SaveAs(xml)(form);
                });

            Assert.Equal(new[] { "B0", "B1" }, XDocument.Load(xml).Root.Elements("T").Select(row => row.Element("B").Value));
        }

        [Fact]
        public void PrintConfirmedPutsEveryPageOnThePrinter()
        {
            // The printed job is expected to appear as a new PDF in the PDF folder under the user
            // profile; files already there are excluded.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            Directory.CreateDirectory(folder);
            string[] before = Directory.GetFiles(folder);
            myDataGrid grid = new myDataGrid();
            using (Ui.Show(grid, Ui.Table(70, 3)))
            {
                // Ui.Accept clicks OK in the print dialog. The preview of the same 70 rows makes 2
                // pages, and the printed file must match that.
                Ui.Answer(grid.Print, Ui.Accept);
                Assert.Equal(2, Pages(grid).Length);
            }

            string pdf = null;
            // Polls every half second for up to 120 tries, or 60 seconds, until a new PDF appears.
            for (int i = 0; i < 120 && pdf == null; i++)
            {
                Thread.Sleep(500);
                pdf = Directory.GetFiles(folder, "*.pdf").Except(before).FirstOrDefault();
            }
            Assert.NotNull(pdf);
            // Gives the file one more second before pdfinfo reads it.
            Thread.Sleep(1000);
            Process info = Process.Start(new ProcessStartInfo("pdfinfo", "\"" + pdf + "\"") { RedirectStandardOutput = true, UseShellExecute = false });
            string text = info.StandardOutput.ReadToEnd();
            // The Pages line that pdfinfo prints must read 2.
            Assert.Matches(@"Pages:\s+2\n", text);
        }

        [Fact]
        public void PageSetupKeepsLandscapeOnOkForTheNextPreview()
        {
            myDataGrid grid = new myDataGrid();
            using (Ui.Show(grid, Ui.Table(3, 3)))
            {
                // Cancel leaves the page settings portrait.
                Ui.Answer(grid.PrintPageSetup, form => form.DialogResult = DialogResult.Cancel);
                Assert.False(grid.PageSetting.Landscape);

                Ui.Answer(grid.PrintPageSetup, Landscape);
                bool previewLandscape = false;
                Ui.Answer(grid.PrintPreview, form =>
                {
                    // Reads the orientation of the document the preview opened with, so the
                    // setting must carry over from page setup to the next preview.
                    previewLandscape = ((PrintPreviewDialog)form).Document.DefaultPageSettings.Landscape;
                    Close(form);
                });

                Assert.True(grid.PageSetting.Landscape);
                Assert.True(previewLandscape);
            }
        }

        [Fact]
        public void SetPageKeepsLandscapeInPageSettings()
        {
            try
            {
                Ui.Answer(PageSetup.SetPage, Landscape);

                Assert.True(PageSetup.PageSettings.Landscape);
            }
            finally
            {
                // PageSettings is static, so it is reset to null for the tests that follow.
                PageSetup.PageSettings = null;
            }
        }

        [Fact]
        public void RowsAndColumnBandsRunOverFurtherPages()
        {
            myDataGrid grid = new myDataGrid();
            using (Ui.Show(grid, Ui.Table(70, 3)))
            {
                // 70 rows fill two pages. The filtered view keeps A1 and A10 to A19, 11 rows in
                // all, which fit on one page.
                Assert.Equal(2, Pages(grid).Length);
                // A view that shows fewer rows than its table prints the rows it shows.
                grid.DataSource = new DataView(Ui.Table(70, 3), "A LIKE 'A1*'", "", DataViewRowState.CurrentRows);
                Assert.Single(Pages(grid));

                grid.DataSource = Ui.Table(5, 3);
                // CreateTableStyle makes TableStyles[0] exist before its column widths are
                // changed.
                grid.CreateTableStyle();
                foreach (DataGridColumnStyle column in grid.TableStyles[0].GridColumnStyles)
                    column.Width = 2000;
                Bitmap[] pages = Pages(grid);
                // With the three columns widened to 2000 each and only five rows, the print runs
                // to three pages.
                Assert.Equal(3, pages.Length);
                // Each band's first column starts at the left margin.
                Assert.All(pages, page => Assert.Equal(Color.Black.ToArgb(), page.GetPixel(100, 110).ToArgb()));
            }
        }
    }
}

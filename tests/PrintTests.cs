using System;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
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
            Ui.All<RadioButton>(pageSetup).Single(radio => radio.Text.Replace("&", "") == "Landscape").Checked = true;
            Ui.Accept(pageSetup);
        }

        // The pages the grid's print document makes, as a preview would show them.
        private static int Pages(myDataGrid grid)
        {
            DataGridPrintDocument document = new DataGridPrintDocument(grid);
            PreviewPrintController preview = new PreviewPrintController();
            document.PrintController = preview;
            document.Print();
            return preview.GetPreviewPageInfo().Length;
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
                ToolBarButton[] export = tools.Buttons.Cast<ToolBarButton>().Skip(9).ToArray();
                Assert.Equal(new[] { 7, 8, 9 }, export.Select(button => button.ImageIndex));
                Assert.Equal(new[] { "导出Excel", "导出Word", "导出Xml,Html" }, export.Select(button => button.ToolTipText));
                Assert.True(closeLeft >= export.Last().Rectangle.Right);
            }
        }

        [Fact]
        public void PreviewExportButtonsExportTheTable()
        {
            myDataGrid grid = new myDataGrid { Title = "Sales" };
            string xml = Ui.TempFile(".Xml"), html = Ui.TempFile(".Html");
            using (Ui.Show(grid, Ui.Table(2, 2)))
            {
                string output = Ui.Output(() => Ui.Answer(grid.PrintPreview, form =>
                {
                    if (form is myPrintPreviewDialog)
                    {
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
                Assert.Contains("<td>B1</td>", File.ReadAllText(html));
            }
        }

        [Fact]
        public void PrintConfirmedPutsEveryPageOnThePrinter()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            Directory.CreateDirectory(folder);
            string[] before = Directory.GetFiles(folder);
            myDataGrid grid = new myDataGrid();
            using (Ui.Show(grid, Ui.Table(70, 3)))
            {
                Ui.Answer(grid.Print, Ui.Accept);
                Assert.Equal(2, Pages(grid));
            }

            string pdf = null;
            for (int i = 0; i < 120 && pdf == null; i++)
            {
                Thread.Sleep(500);
                pdf = Directory.GetFiles(folder, "*.pdf").Except(before).FirstOrDefault();
            }
            Assert.NotNull(pdf);
            Thread.Sleep(1000);
            Process info = Process.Start(new ProcessStartInfo("pdfinfo", "\"" + pdf + "\"") { RedirectStandardOutput = true, UseShellExecute = false });
            string text = info.StandardOutput.ReadToEnd();
            Assert.Matches(@"Pages:\s+2\n", text);
        }

        [Fact]
        public void PageSetupKeepsLandscapeOnOkForTheNextPreview()
        {
            myDataGrid grid = new myDataGrid();
            using (Ui.Show(grid, Ui.Table(3, 3)))
            {
                Ui.Answer(grid.PrintPageSetup, form => form.DialogResult = DialogResult.Cancel);
                Assert.False(grid.PageSetting.Landscape);

                Ui.Answer(grid.PrintPageSetup, Landscape);
                bool previewLandscape = false;
                Ui.Answer(grid.PrintPreview, form =>
                {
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
                PageSetup.PageSettings = null;
            }
        }

        [Fact]
        public void RowsAndColumnBandsRunOverFurtherPages()
        {
            myDataGrid grid = new myDataGrid();
            using (Ui.Show(grid, Ui.Table(70, 3)))
            {
                Assert.Equal(2, Pages(grid));

                grid.DataSource = Ui.Table(5, 3);
                grid.CreateTableStyle();
                foreach (DataGridColumnStyle column in grid.TableStyles[0].GridColumnStyles)
                    column.Width = 2000;
                Assert.Equal(3, Pages(grid));
            }
        }
    }
}

/*
 * Extends the print preview dialog with three toolbar buttons that export a DataTable to Excel,
 * Word, or an XML or HTML file. The caller sets DataSource and, if wanted, Title, Man and
 * SelectCondition. These four fields are the class's only state, and each export reads them when
 * its button is clicked. A click goes through tb_ButtonClick, which picks the export by the
 * button's tooltip text and does nothing while no table is set. Excel and Word output is built
 * through ExcelAccess and WordBase, and HTML is written by hand in ExportHtml.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using Excel = Microsoft.Office.Interop.Excel;
using System.IO;
using System.Net;

namespace myGrid
{
    public class myPrintPreviewDialog : PrintPreviewDialog
    {
        DataTable dt;
        string title;
        string man;
        string[] selectCondition;
        /// <summary>
        /// Title and preparer start as empty strings because the exports compare them with "" and
        /// concatenate them. SelectCondition starts null, which every export treats as no
        /// conditions.
        /// </summary>
        public myPrintPreviewDialog()
        {
            title = "";
            man = "";
            dt = null;

            // Expects the dialog's first control to be its toolbar; if it is not, no export
            // buttons are added and the dialog still works as a plain preview.
            if (Controls[0] is ToolBar)//实现添加ToolBar按钮
            {
                ToolBar tb = (ToolBar)Controls[0];

                ToolBarButton excelButton = new ToolBarButton();
                excelButton.ToolTipText = "导出Excel";

                ToolBarButton wordButton = new ToolBarButton();
                wordButton.ToolTipText = "导出Word";

                ToolBarButton xmlHtmlButton = new ToolBarButton();
                xmlHtmlButton.ToolTipText = "导出Xml,Html";


                tb.Buttons.Add(excelButton);
                tb.Buttons.Add(wordButton);
                tb.Buttons.Add(xmlHtmlButton);

                // Each new button gets a copy of the list's third picture, so all three show the
                // same icon. Indices 7, 8 and 9 below point at these copies only if the list held
                // exactly seven images before.
                tb.ImageList.Images.Add(tb.ImageList.Images[2]);
                tb.ImageList.Images.Add(tb.ImageList.Images[2]);
                tb.ImageList.Images.Add(tb.ImageList.Images[2]);

                excelButton.ImageIndex = 7;
                wordButton.ImageIndex = 8;
                xmlHtmlButton.ImageIndex = 9;

                // Any toolbar click reaches this handler, and it falls to the default branch
                // unless its tooltip equals one of the three texts.
                tb.ButtonClick += new ToolBarButtonClickEventHandler(this.tb_ButtonClick);

                // The Close button stands on the toolbar, over the last buttons; it moves right by
                // the three export buttons' width, so that it covers none of them.
                foreach (Control closeButton in tb.Controls)
                    if (closeButton is Button)
                        closeButton.Left = closeButton.Left + 3 * tb.ButtonSize.Width;
            }
        }
        #region 属性

        /// <summary>
        /// 数据源
        /// </summary>
        public DataTable DataSource
        {
            // Null is accepted, and the export buttons then do nothing until a table is set.
            set { dt = value; }
            get { return dt; }
        }

        /// <summary>
        /// 表格标题
        /// </summary>
        public string Title
        {
            set { title = value; }
            get { return title; }
        }
        /// <summary>
        /// 表格制表人
        /// </summary>
        public string Man
        {
            // In the HTML export the "制表" label is written even when this is empty.
            set { man = value; }
            get { return man; }
        }
        public string[] SelectCondition
        {
            // Null is ignored, and more than three conditions are refused with a message. In both
            // cases the previous array stays, so conditions cannot be cleared by setting null. The
            // limit of three matches the layouts every export supports.
            set 
            {
                if (value != null)
                    if (value.Length > 3)
                        MessageBox.Show("设置条件个数不能超过3个！", "设置", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    else
                        selectCondition = value;
            }
            get { return selectCondition; }
        }
        #endregion

        #region 方法
        /// <summary>
        /// The case strings must stay equal to the tooltips set in the constructor. With no data
        /// source the click returns before any cursor change or dialog.
        /// </summary>
        private void tb_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            if (dt == null)
                return;
            switch (e.Button.ToolTipText)
            {
                case "导出Excel":
                    this.Cursor = Cursors.WaitCursor;
                    ExportExcel();
                    this.Cursor = Cursors.Default;
                    break;
                case "导出Word":
                    this.Cursor = Cursors.WaitCursor;
                    ExportWord();
                    this.Cursor = Cursors.Default;
                    break;
                case "导出Xml,Html":
                    this.Cursor = Cursors.WaitCursor;
                    ExportXmlOrHtml();
                     this.Cursor = Cursors.Default ;
                    break;
                default:
                    return;   
            }  
        }

        /// <summary>
        ///  导出Xml或者Html
        /// </summary>
        private void ExportXmlOrHtml()
        {
            if (dt == null)
                MessageBox.Show("无法获取数据源，不能导出Xml或者Html！", "导出Xml或者Html", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
            {
                #region 导出Xml或者Html
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "Xml文件(*.Xml)|*.Xml|Html文件(*.Html)|*.Html";
                // If the user cancels, FileName is empty, and the test below then skips all
                // writing.
                sfd.ShowDialog();
                DataSet ds;
                // An empty table writes nothing and shows no message, even after a file name was
                // picked.
                if (dt.Rows.Count == 0)
                    return;
                // If the table already belongs to a DataSet, that whole set is exported, other
                // tables included. A standalone table is wrapped in a new set, since a table can
                // belong to only one DataSet.
                ds = dt.DataSet;
                if (ds == null)
                {
                    ds = new DataSet();
                    ds.Tables.Add(dt);
                }
                // The extension check ignores case, so "report.Xml" and "report.xml" are both
                // written as XML; any other name goes to the HTML branch.
                if (sfd.FileName != "")
                    if (sfd.FileName.Substring(sfd.FileName.Length - 3).ToLower() == "xml")
                    {
                        // This renames the owning DataSet too, and WriteXml uses that name as the
                        // root element. A DataSet takes no empty name, so without a title the set
                        // keeps its own.
                        if (title != "")
                            ds.DataSetName = title;
                        ds.WriteXml(sfd.FileName);
                        MessageBox.Show("数据已经导出到Xml文件中！");
                    }
                    else
                    {
                        ExportHtml(sfd.FileName, ds);
                        MessageBox.Show("数据已经导出到Html文件中！");
                    }
                #endregion
            }
        }

        /// <summary>
        /// 导出数据到Html文件中
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="ds">数据</param>
        private void ExportHtml(string fileName, DataSet ds)
        {
            FileStream fs;
            BufferedStream bs;
            StreamWriter sw;

            // FileMode.Create replaces any existing file. StreamWriter writes UTF-8 by default,
            // which matches the charset in the meta tag.
            fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            bs = new BufferedStream(fs);
            sw = new StreamWriter(bs);
            //写入Html
            sw.WriteLine("<html>");
            sw.WriteLine("<head>");
            sw.WriteLine("<title>");
            sw.WriteLine(WebUtility.HtmlEncode(title));
            sw.WriteLine("</title>");
            sw.WriteLine("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\">");
            sw.WriteLine("</head>");
            sw.WriteLine("<body>");
            sw.WriteLine("<center><font=宋体 size=6><b>" + WebUtility.HtmlEncode(title) + "</b></font></center><br>");
            // A null array counts as zero conditions and writes nothing. More than three cannot
            // reach this switch, since the setter refuses them. Conditions share one line,
            // separated by twelve non-breaking spaces.
            switch (selectCondition == null ? 0 : selectCondition.Length)
            {
                case 1:
                    sw.WriteLine("<font=宋体 size=4><b>");
                    sw.WriteLine(WebUtility.HtmlEncode(selectCondition[0]));
                    sw.WriteLine("</font></b>");
                    break;
                case 2:
                    sw.WriteLine("<font=宋体 size=4><b>");
                    sw.WriteLine(WebUtility.HtmlEncode(selectCondition[0]) +"&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"+WebUtility.HtmlEncode(selectCondition[1]));
                    sw.WriteLine("</font></b>");
                    break;
                case 3:
                    sw.WriteLine("<font=宋体 size=4><b>");
                    sw.WriteLine(WebUtility.HtmlEncode(selectCondition[0]) + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"
                        + WebUtility.HtmlEncode(selectCondition[1]) + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"+WebUtility.HtmlEncode(selectCondition[2]));
                    sw.WriteLine("</font></b>");
                    break;
            }

            for (int i = 0; i <= ds.Tables.Count - 1; i++)
            {
                sw.WriteLine("<table border=1>");
                sw.WriteLine("<tr>");

                for (int j = 0; j <= ds.Tables[i].Columns.Count - 1; j++)
                    sw.Write("<td>{0}</td>", WebUtility.HtmlEncode(ds.Tables[i].Columns[j].ColumnName));
                sw.WriteLine("</tr>");

                for (int n = 0; n <= ds.Tables[i].Rows.Count - 1; n++)
                {
                    sw.WriteLine("<tr>");
                    
                    for (int m = 0; m <= ds.Tables[i].Columns.Count - 1; m++)
                    {
                        string str = WebUtility.HtmlEncode(ds.Tables[i].Rows[n][m].ToString());
                        // An empty value becomes a non-breaking space, so the bordered cell is
                        // drawn like the others.
                        sw.Write("<td>{0}</td>", str == "" ? "&nbsp;" : str);
                    }
                    sw.WriteLine("</tr>");
                }
                sw.WriteLine("</table>");
                sw.WriteLine("<br>");
                // The footer is written after every table, so a set with several tables repeats
                // it.
                sw.WriteLine("<font=宋体 size=4> <b>");
                sw.WriteLine("制表："+WebUtility.HtmlEncode(man)+"&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;日期："+DateTime.Now.ToLongDateString() );
                sw.WriteLine("</b></font>");
            }

            sw.WriteLine("</body>");
            sw.WriteLine("</html>");
            // Closing the writer flushes and closes the buffered stream and the file stream
            // beneath it.
            sw.Close();
        }

        /// <summary>
        /// 导出Excel
        /// </summary>
        private void ExportExcel()
        {
            if (dt == null)
                MessageBox.Show("无法获取数据源，不能导出Excel！", "导出Excel", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
            {
                #region 导出Excel
                ExcelAccess ea = new ExcelAccess();//new一个对象
                ea.Open();
                ea.MergeCells( 1, 1, 1,dt.Columns.Count, title, "宋体", 20, true);
                if (selectCondition != null)
                {
                    switch (selectCondition.Length)
                    {
                        case 1:
                            ea.MergeCells( 2,1,2,dt.Columns.Count,selectCondition[0],"宋体",12,true);
                            break;
                        case 2:
                            // Two conditions split the columns in half, and the second half takes
                            // the odd column. With 6 columns they span 1–3 and 4–6; with 5 they
                            // span 1–2 and 3–5. A single column holds both, joined by two spaces.
                            if (dt.Columns.Count % 2 == 0)
                            {
                                ea.MergeCells( 2, 1, 2,dt.Columns.Count / 2,selectCondition[0], "宋体", 12, true);
                                ea.MergeCells(2,dt.Columns.Count / 2 + 1,2, dt.Columns.Count, selectCondition[1], "宋体", 12, true);
                            }
                            else
                                if (dt.Columns.Count == 1)
                                    ea.MergeCells(2,1,2,1,selectCondition[0]+"  "+selectCondition[1],"宋体",12,true);
                                else
                                {
                                    ea.MergeCells(2,1,2,dt.Columns.Count / 2,selectCondition[0],"宋体",12,true);
                                    ea.MergeCells(2,dt.Columns.Count / 2 + 1,2,dt.Columns.Count,selectCondition[1],"宋体",12,true);
                                }
                            break;
                        case 3:
                            // With one or two columns, all three conditions share one cell.
                            // Otherwise the columns are split in thirds, and leftover columns go
                            // to the first groups.
                            if (dt.Columns.Count == 1 || dt.Columns.Count == 2)
                                ea.MergeCells(2,1,2,dt.Columns.Count, selectCondition[0] + " " + selectCondition[1] + " " + selectCondition[2], "宋体", 12, true);
                            else
                                if (dt.Columns.Count % 3 == 0)
                                {
                                    // With 9 columns the groups are 1–3, 4–6 and 7–9.
                                    ea.MergeCells(2,1,2,dt.Columns.Count/ 3,selectCondition[0],"宋体",12,true);
                                    ea.MergeCells(2,dt.Columns.Count / 3 + 1, 2,2 * dt.Columns.Count / 3, selectCondition[1], "宋体", 12, true);
                                    ea.MergeCells(2,2 * dt.Columns.Count / 3 + 1,2, dt.Columns.Count, selectCondition[2], "宋体", 12, true);
                                }
                                else if (dt.Columns.Count % 3 == 1)
                                {
                                    // With 7 columns, 7/3 = 2, so the groups are 1–3, 4–5 and 6–7.
                                    ea.MergeCells( 2,1,2,(dt.Columns.Count / 3) + 1,selectCondition[0], "宋体", 12, true);
                                    ea.MergeCells(2,(dt.Columns.Count / 3) + 2,2,2* (dt.Columns.Count / 3) + 1,selectCondition[1], "宋体", 12, true);
                                    ea.MergeCells(2,2* (dt.Columns.Count / 3) + 2,2, dt.Columns.Count,  selectCondition[2], "宋体", 12, true);
                                }
                                else
                                {
                                    // With 8 columns, 8/3 = 2, so the groups are 1–3, 4–6 and 7–8.
                                    ea.MergeCells(2,1, 2, (dt.Columns.Count / 3) + 1,selectCondition[0],"宋体",12,true);
                                    ea.MergeCells(2,(dt.Columns.Count / 3) + 2,2,2 * (dt.Columns.Count / 3) + 2,selectCondition[1],"宋体",12,true);
                                    ea.MergeCells(2,2 * (dt.Columns.Count / 3) + 3, 2, dt.Columns.Count,selectCondition[2],"宋体",12, true);
                                }
                            break;
                    }
                }
                    for (int j = 1; j <= dt.Columns.Count; j++)
                        ea.SetCellText(3, j, dt.Columns[j - 1].ColumnName, true);//设置表格列头：
                    // Data starts at row 4, column 1. If it takes one sheet row per table row, 10
                    // rows fill 4–13, row 14 stays blank, and the footer lands on 15.
                    ea.SetCellText(dt, 4, 1, true);
                    // The preparer is written only when Man is set. Without it, the date alone
                    // spans the whole footer row.
                    if (man != "")
                    {
                        // With four or more columns the preparer spans columns 1–2 and the date
                        // the last two, e.g. 6–7 for seven columns. The columns between stay
                        // empty.
                        if (dt.Columns.Count >= 4)
                        {
                            ea.MergeCells(5 + dt.Rows.Count, 1, 5 + dt.Rows.Count, 2,
                                "制表：" + man, "宋体", 12, true);

                            ea.MergeCells(5 + dt.Rows.Count, dt.Columns.Count - 1, 5 + dt.Rows.Count,
                                dt.Columns.Count, "日期：" + DateTime.Now.ToLongDateString(), "宋体", 12, true);
                        }
                        else
                        {
                            // With three columns, column 2 stays empty. A table with no columns
                            // reaches default and gets no footer.
                            switch (dt.Columns.Count)
                            {
                                case 1:
                                    ea.MergeCells(5 + dt.Rows.Count, 1, 5 + dt.Rows.Count, 1,
                                        "制表：" + man + " 日期：" + DateTime.Now.ToLongDateString(), "宋体", 12, true);
                                    break;
                                case 2:
                                    ea.MergeCells(5 + dt.Rows.Count, 1, 5 + dt.Rows.Count, 1,
                                        "制表：" + man, "宋体", 12, true);
                                    ea.MergeCells(5 + dt.Rows.Count, 2, 5 + dt.Rows.Count, 2,
                                        "日期：" + DateTime.Now.ToLongDateString(), "宋体", 12, true);
                                    break;
                                case 3:
                                    ea.MergeCells(5 + dt.Rows.Count, 1, 5 + dt.Rows.Count, 1,
                                        "制表：" + man, "宋体", 12, true);
                                    ea.MergeCells(5 + dt.Rows.Count, 3, 5 + dt.Rows.Count, 3,
                                        "日期：" + DateTime.Now.ToLongDateString(), "宋体", 12, true);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    else
                        ea.MergeCells(5 + dt.Rows.Count, 1, dt.Rows.Count + 5, dt.Columns.Count,
                             "日期：" + DateTime.Now.ToLongDateString(),
                             "宋体", 12, true);
                
                // Excel is shown only after every cell has been filled.
                ea.ShowExcel();//显示Excel
                #endregion
            }
            
        }

        /// <summary>
        /// 导出Word
        /// </summary>
        private void ExportWord()
        {
            if (dt == null)
                MessageBox.Show("无法获取数据源，不能导出Word！", "导出Word", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
            {
                #region 导出Word
                WordBase wb = new WordBase();
                wb.Open();
                wb.Title = title;
                wb.SelectCondition = selectCondition;
                wb.Man = man;
                wb.FillData(dt);
                wb.ShowWord();
                #endregion 
            }
        }
        
        #endregion
    } 
}

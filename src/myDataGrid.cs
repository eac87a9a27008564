/*
 * Extends the WinForms DataGrid with row numbers in the row header, red redrawing of cells chosen
 * by a filter expression or a field list, optional whole-row selection and column auto-sizing,
 * plus printing, page setup and export to Excel, Word, XML and HTML. The bound data is read from
 * DataSource, which must be a DataTable or DataView, and cached in dt the first time a feature
 * needs it; every later feature reuses that cached table. OnPaint lets the base grid draw first,
 * then paints row numbers and red text on top, and both start from the same estimate of the first
 * row to draw. Title, Man and SelectCondition feed the print document, the preview dialog and
 * every export, so they must be set before those calls. PageSetting is filled by PrintPageSetup or
 * by the caller and is applied only by Print and PrintPreview.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.IO;
using System.Net;

namespace myGrid
{
	public class myDataGrid : System.Windows.Forms.DataGrid
	{
        /// <summary>
        /// When true, OnPaint writes 1-based row numbers into the row header after the base grid
        /// has drawn.
        /// </summary>
        private bool isShowRowNumber;
        /// <summary>
        /// Space-separated column mapping names whose cells are repainted in red; it starts null,
        /// and a null value together with a condition means every column of a matching row.
        /// </summary>
        private string redFontFieldName;
        /// <summary>
        /// Row filter expression passed to DataTable.Select in DrawRedFont; null means no row
        /// filter.
        /// </summary>
        private string redFontCondition;
        private SelectMode selectMode;
        /// <summary>
        /// Row last selected in row mode, kept so the next cell change can unselect it before
        /// selecting the new current row.
        /// </summary>
        private int selectRowIndex;
        private DataGridPrintDocument datagridPrintDocument;
        private string title;
        private string man;
        /// <summary>
        /// Table resolved from DataSource; once it is non-null, painting, sizing and every export
        /// reuse it and do not read DataSource again.
        /// </summary>
        private DataTable dt;
        private SaveFileDialog sfd;
        /// <summary>
        /// Lines of text shown under the title in previews, printouts and exports; the setter
        /// accepts at most three entries.
        /// </summary>
        private string[] selectCondition;
        private bool isPerPagePrintTitle;
        /// <summary>
        /// Index of the first row that row numbers and red text are painted from; recomputed on
        /// every paint.
        /// </summary>
        private int firstRowCount;
        /// <summary>
        /// Pixel top of row 0 as reported by GetCellBounds, the input for the firstRowCount
        /// estimate.
        /// </summary>
        private int intFirstRowTop;
        /// <summary>
        /// Stays null until the caller sets it or PrintPageSetup creates one; while null, the print
        /// document keeps its own default page settings.
        /// </summary>
        private PageSettings pageSetting;

        public myDataGrid()
        {
            pageSetting = null;
            intFirstRowTop = 0;
            firstRowCount = 0;
            selectCondition = null;
            dt = null;
            datagridPrintDocument = null;
            sfd = null;
            title = "";
            man = "";
            isShowRowNumber = false;
            selectMode = SelectMode.cell;
            selectRowIndex = 0;
            isPerPagePrintTitle = false;
            // Every move of the current cell goes through SelectCellOrRow, which is what makes row
            // selection mode highlight the whole row.
            this.CurrentCellChanged += new EventHandler(SelectCellOrRow);
        }
        /// <summary>
        /// 打印标题
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }
        /// <summary>
        /// 打印用户
        /// </summary>
        public string Man
        {
            get
            {
                return man;
            }
            set
            {
                man = value;
            }
        }
        /// <summary>
        /// 让DataGrid显示行标
        /// </summary>
        public bool IsShowRowNumber
        {
            get
            {
                return isShowRowNumber;
            }
            set
            {
                isShowRowNumber = value;
            }
        }
        /// <summary>
        /// 红色文字显示的字段：利用此属性中设置要作为特殊打印的字段
        /// </summary>
        public string RedFontFieldName
        {
            get
            {
                return redFontFieldName;
            }
            set
            {
                redFontFieldName = value;
                // Forces an immediate repaint so the red text follows the new field list.
                Refresh();
            }
        }
        /// <summary>
        /// 红色文字显示的条件：利用此属性中设置要作为特殊打印的过滤条件
        /// </summary>
        public string RedFontCondition
        {
            get
            {
                return redFontCondition;
            }
            set
            {
                redFontCondition = value;
                // Forces an immediate repaint so the red rows follow the new condition.
                Refresh();
            }
        }
        /// <summary>
        /// 选择模式：选定行/单个单元格
        /// </summary>
        public SelectMode SelectMode
        {
            get
            {
                return selectMode;
            }
            set
            {
                selectMode = value;
            }
        }
        /// <summary>
        /// 条件设置
        /// </summary>
        public string[] SelectCondition
        {
            get
            {
                return selectCondition;
            }
            set
            {
                // A null value is ignored and keeps the previous array, so the property cannot be
                // reset to null; an array longer than three shows an error and is discarded too,
                // while arrays of zero to three entries are stored.
                if (value != null)
                    if (value.Length > 3)
                        MessageBox.Show("条件设置不能超出3个！", "设置", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    else
                        selectCondition = value;
            }
        }
        /// <summary>
        /// 是否每一个打印页面都打印标题
        /// </summary>
        public bool IsPerPagePrintTitle
        {
            get
            {
                return isPerPagePrintTitle;
            }
            set
            {
                isPerPagePrintTitle = value;
            }
        }
        /// <summary>
        /// 获取或设置PaperSize,Margins...
        /// </summary>
        public PageSettings PageSetting
        {
            get
            {
                return pageSetting;
            }
            set
            {
                pageSetting = value;
            }
        }
        /// <summary>
        /// 禁止调整行高
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {

            // A hit on the border between two rows returns before the base handler runs, so the
            // user cannot drag row heights; every other click reaches the base grid unchanged.
            DataGrid.HitTestInfo hitTest = HitTest(e.X, e.Y);
            if (hitTest.Type == HitTestType.RowResize)
                return;
            base.OnMouseDown (e);
        }
        /// <summary>
        /// 方法AutoColumnWidth 自动调整列宽
        /// </summary>
        public void AutoColumnWidth()
        {
            //如果TableStyles集合为空,则创建一个
            if (this.TableStyles.Count == 0)
                this.CreateTableStyle();
            //如果集合中仍然为空则返回
            if (this.TableStyles.Count == 0)
                return;
            //如果dataTable无效,则获取该DataGrid中的数据源
            if (dt == null)
                if (this.DataSource is DataTable)
                    dt = (DataTable)this.DataSource;
                else if (this.DataSource is DataView)
                    dt = ((DataView)this.DataSource).Table;
                else
                    dt = null;
            //如果取得数据源仍无效则返回
            if (dt == null)
                return;
            // Widths are measured with this control's Graphics and Font, so they match how the
            // grid renders text; the Graphics is released after the loop.
            Graphics g = this.CreateGraphics();
            // Only the first table style is sized. Each column width becomes the widest of its
            // header text and every cell text plus 3 pixels; a header of 40.5 and a longest cell
            // of 72.9 give (int)72.9 + 3 = 75.
            for(int j=0;j<this.TableStyles[0].GridColumnStyles.Count;j++)
            {
                //获取列表头文字长度
                float headlength = g.MeasureString(dt.Columns[this.TableStyles[0].GridColumnStyles[j].MappingName].ColumnName,this.Font).Width;
                //比较列表头文字长度取大者
                float maxlength = headlength;
                // Every row of the table is measured, including rows a DataView filter hides, so
                // the cost grows with rows times columns.
                for(int i=0;i<dt.Rows.Count;i++)
                {
                    //获取列表单元格文字长度
                    float templength = g.MeasureString(dt.Rows[i][this.TableStyles[0].GridColumnStyles[j].MappingName].ToString(),this.Font).Width;
                    //比较列表头与每一行列单元格文字长度都取大者
                    maxlength = Math.Max(maxlength,templength);
                }
                //设置列宽：列宽取能容纳列单元格文字的最大长度
                this.TableStyles[0].GridColumnStyles[j].Width = (int)maxlength+3;
            }
            g.Dispose();
        }
        /// <summary>
        /// 方法CreateTableStyle 创建一个表格样式
        /// </summary>
        /// <returns>返回表格样式</returns>
        public DataGridTableStyle CreateTableStyle()
        {
            // One text-box column style is built per table column, in table order, with the column
            // name as both mapping name and header.
            DataGridTableStyle ts = new DataGridTableStyle();
            DataTable dt;
            //如果数据源是DataTable
            if (this.DataSource is DataTable)
            {
                dt = (DataTable)this.DataSource;
            }
            else if (this.DataSource is DataView)//如果数据源是DataView
                dt = ((DataView)this.DataSource).Table;
            else//既非DataTable又非DataView则返回空
            {
                // For any other source type the method returns null and leaves TableStyles
                // untouched; callers notice this by checking TableStyles.Count again.
                dt = null;
                return null;
            }

            for (int i = 0; i < dt.Columns.Count; i++)
            {
                DataGridTextBoxColumn cs = new DataGridTextBoxColumn();
                cs.MappingName = dt.Columns[i].ColumnName;
                cs.HeaderText = dt.Columns[i].ColumnName;
                // DBNull values are displayed as blank cells instead of the grid's default null
                // text.
                cs.NullText = "";
                ts.GridColumnStyles.Add(cs);
            }
            //设置表格样式名
            ts.MappingName = dt.TableName;
            //先清除原有的所有样式
            this.TableStyles.Clear();
            //再添加新创建的表格样式
            this.TableStyles.Add(ts);
            //返回设置的结果
            return ts;
        }
        /// <summary>
        /// 方法OnPaint 绘制行号和红色显示
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The base grid paints first so numbers and red text land on top of the finished
            // cells.
            base.OnPaint (e);
            if (isShowRowNumber)
                DrawRowNumber(e);
            // Because redFontFieldName starts null and null differs from "", this test holds even
            // when nothing is configured; DrawRedFont then may create a table style but paints
            // nothing, since both of its branches need a non-null value.
            if (redFontCondition!=null||redFontFieldName!="")
                DrawRedFont(e);
        }
        /// <summary>
        /// 在OnPaint中绘出行号
        /// </summary>
        /// <param name="e"></param>
        private void DrawRowNumber(PaintEventArgs e)
        {
            //如果没有数据源则返回
            if (dt == null)
                if (this.DataSource is DataTable)
                    dt = (DataTable)this.DataSource;
                else if (this.DataSource is DataView)
                    dt = ((DataView)this.DataSource).Table;
                else
                    dt = null;
            // Without a DataTable or DataView source no numbers are drawn.
            if (dt == null)
                return;

            int rowCount;
            // The grid's rows are those of its view, which a filter may make fewer than the table's.
            if (this.DataSource == null || BindingContext[this.DataSource, this.DataMember].Count == 0)
                return;
            else
                rowCount = BindingContext[this.DataSource, this.DataMember].Count;
            //获取第1行数据上边沿与DataGrid顶边距离，以下语句主要解决：行号对不齐的问题（这种现象的出现是因为Collection没有包括CaptionText和表头栏的高度）
            intFirstRowTop = this.GetCellBounds(0, 0).Top;
            //获取在显示当前行号时需要计算或减少的行数
            firstRowCount = (int)Math.Round(intFirstRowTop / ((double)(this.GetCellBounds(rowCount - 1, 0).Top - intFirstRowTop + this.GetCellBounds(0, 0).Height) / rowCount));
            // A visible caption takes one more off the estimate than a hidden one: 2 - 2 = 0 with
            // a caption, -3 - 2 = -5 for the second case.
            if (this.CaptionVisible)
                firstRowCount -= 2;
            else
                firstRowCount -= 1;
            // Only a negative result is kept, as its magnitude, so -5 starts drawing at row 5;
            // zero or a positive value starts at row 0.
            if (firstRowCount < 0)
                firstRowCount = -firstRowCount;
            else
                firstRowCount = 0;
            //显示可视区域内的DataGrid
            for (int i = firstRowCount; i < rowCount; i++)
            {
                // The 2-pixel offset moves the number down from the top edge of the cell.
                int intRowTop = GetCellBounds(i, 0).Top + 2;

                int intRow = i + 1;
                // The number is measured with RowHeaderWidth as the layout width so its width can
                // be compared with the header's.
                int RowNumberWidth = (int)e.Graphics.MeasureString(intRow.ToString(), Font, RowHeaderWidth).Width;
                // The number is centred when the header has more than 4 pixels to spare; a
                // 35-pixel header and a 14-pixel number give x = (35 - 14) / 2 + 2 = 12.
                if (RowHeaderWidth > RowNumberWidth + 4)
                {
                    e.Graphics.DrawString(intRow.ToString(), Font, Brushes.Black, ((RowHeaderWidth - RowNumberWidth) / 2)+2, intRowTop);
                }
                else
                {
                    // Otherwise the row header is widened to the measured width and the number is
                    // drawn flush at x 0.
                    RowHeaderWidth = RowNumberWidth;
                    e.Graphics.DrawString(intRow.ToString(), Font, Brushes.Black, 0, intRowTop);
                }
            }
        }
        /// <summary>
        /// 在OnPaint中绘出是否要显示红色的行
        /// </summary>
        /// <param name="e"></param>
        private void DrawRedFont(PaintEventArgs e)
        {
            // A table style is required to map grid column k to a data column by mapping name; if
            // none can be created there is nothing to repaint.
            if (TableStyles.Count == 0)
                CreateTableStyle();
            if (TableStyles.Count == 0)
                return;
            // Any exception while repainting, such as an invalid filter expression rejected by
            // Select, is shown in a message box instead of leaving OnPaint; as this runs on each
            // paint, the box can appear again on each repaint.
            try
            {
                DataRow[] rows;
                Rectangle rect = new Rectangle();
                DataView dv;
                // dv is taken from the grid's CurrencyManager list and cast to DataView, both on
                // first resolution and when dt is already cached.
                if (dt == null)
                    if (DataSource is DataTable)
                    {
                        dt = (DataTable)DataSource;
                        dv = (DataView)((CurrencyManager)BindingContext[DataSource, DataMember]).List;
                    }
                    else if (DataSource is DataView)
                    {
                        dt = ((DataView)DataSource).Table;
                        dv = (DataView)DataSource;
                    }
                    else
                    {
                        // With neither a table nor a view both stay null, and the check below
                        // tests dt first, so dv.Count is never read on a null view.
                        dt = null;
                        dv = null;
                    }
                else
                    dv = (DataView)((CurrencyManager)BindingContext[DataSource, DataMember]).List;
                // dv is the view the grid shows, sorted and filtered, so grid row j is dv[j]. The
                // table's DefaultView may be another: Mono makes a new one when the table joins a
                // DataSet, as the exports do.
                if (dt == null || dv.Count == 0)
                    return;
                intFirstRowTop = GetCellBounds(0, 0).Top;
                // This is the same start-row estimate as in DrawRowNumber, after the same
                // zero-row check.
                firstRowCount = (int)Math.Round(intFirstRowTop / ((double)(GetCellBounds(dv.Count - 1, 0).Top - intFirstRowTop + GetCellBounds(0, 0).Height) / dv.Count));
                if (CaptionVisible)
                    firstRowCount -= 2;
                else
                    firstRowCount -= 1;
                if (firstRowCount < 0)
                    firstRowCount = -firstRowCount;
                else
                    firstRowCount = 0;
                //先处理整行变化后的红色现实
                if (redFontCondition != null)
                {
                    // Select runs on the underlying table rather than the view. The loop below
                    // matches each result by reference against the view's rows and uses that
                    // index j as the grid row in GetCellBounds.
                    rows = dv.Table.Select(redFontCondition);
                    //检查是否有满足条件的行
                    for (int i = 0; i < rows.Length; i++)
                    {
                        //查找DataGrid中相应的行，使它能以红色文字显示
                        for (int j = firstRowCount; j < dv.Count; j++)
                            if (dv[j].Row == rows[i])
                            {
                                //处理当前行
                                for (int k = 0; k < TableStyles[0].GridColumnStyles.Count; k++)
                                {
                                    // With no field list the whole matching row is repainted: each
                                    // cell is filled with BackColor to hide the base text, then
                                    // its value is drawn in red 2 pixels below the cell top.
                                    if (redFontFieldName == null)
                                    {
                                        rect = this.GetCellBounds(j, k);
                                        // A single brush per cell is used twice, first for the
                                        // background fill, then recoloured red for the text, and
                                        // disposed afterwards.
                                        SolidBrush brush = new SolidBrush(this.BackColor);
                                        e.Graphics.FillRectangle(brush, rect);
                                        brush.Color = Color.Red;
                                        RectangleF rectF = new RectangleF(rect.X, rect.Y + 2, rect.Width, rect.Height - 2);
                                        // The text is read from the view row by the column's
                                        // mapping name, so it shows the same value the grid bound
                                        // to that column.
                                        e.Graphics.DrawString(dv[j][TableStyles[0].GridColumnStyles[k].MappingName].ToString(), this.Font, brush, rectF);
                                        brush.Dispose();
                                    }
                                    else if (redFontFieldName != null)
                                    {
                                        // With a field list only columns whose mapping name equals
                                        // one of the names are repainted; "Price Qty" selects
                                        // Price and Qty. Names must be separated by single spaces,
                                        // because a double space yields an empty entry that
                                        // matches no column.
                                        string[] strFields = redFontFieldName.Split(' ');
                                        for (int m = 0; m < strFields.Length; m++)
                                            if (TableStyles[0].GridColumnStyles[k].MappingName == strFields[m])
                                            {
                                                rect = this.GetCellBounds(j, k);
                                                SolidBrush brush = new SolidBrush(this.BackColor);
                                                e.Graphics.FillRectangle(brush, rect);
                                                brush.Color = Color.Red;
                                                RectangleF rectF = new RectangleF(rect.X, rect.Y + 2, rect.Width, rect.Height - 2);
                                                e.Graphics.DrawString(dv[j][TableStyles[0].GridColumnStyles[k].MappingName].ToString(), this.Font, brush, rectF);
                                                brush.Dispose();
                                                break;//不再检查后续字段
                                            }
                                    }
                                }
                                // A DataRow reference appears once in the view, so the search stops
                                // at the first match.
                                break;//不再检查后续行
                            }
                    }
                }
                else if (redFontFieldName != null)
                {
                    //用此法改变字体：用红色打印功能只打印特定条件下的特定列，而且用红色打印，最好用两个属性表明信息。
                    //处理行变化且符合特定列
                    for (int i = firstRowCount; i < dv.Count; i++)
                        for (int j = 0; j < TableStyles[0].GridColumnStyles.Count; j++)
                        {
                            // The list is split again for every cell, so changes to
                            // RedFontFieldName take effect on the next paint.
                            string[] strFields = redFontFieldName.Split(' ');
                            for (int k = 0; k < strFields.Length; k++)
                                if (TableStyles[0].GridColumnStyles[j].MappingName == strFields[k])
                                {
                                    // Here the loop index i is the grid row and j the column, the
                                    // reverse of the condition branch above.
                                    rect = this.GetCellBounds(i, j);
                                    SolidBrush brush = new SolidBrush(this.BackColor);
                                    e.Graphics.FillRectangle(brush, rect);
                                    brush.Color = Color.Red;
                                    RectangleF rectF = new RectangleF(rect.X, rect.Y + 2, rect.Width, rect.Height - 2);
                                    e.Graphics.DrawString(dv[i][TableStyles[0].GridColumnStyles[j].MappingName].ToString(), this.Font, brush, rectF);
                                    brush.Dispose();
                                    break;//不再检查后续字段：一行数据不会有归属2个字段
                                }
                        }
                }
            }
            catch(Exception ue)
            {
                // Only the exception message is shown; the grid keeps whatever was painted before
                // the failure.
                MessageBox.Show(ue.Message);
            }
        }
        /// <summary>
        /// 捕获单元格过改变的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectCellOrRow(object sender, EventArgs e)
        {
            // In cell mode nothing is done and the grid's normal cell selection stands.
            if (this.selectMode == SelectMode.row)
            {
                // Moving to a different row unselects the one recorded in selectRowIndex and
                // records the new row.
                if (this.CurrentRowIndex != selectRowIndex)
                {
                    this.UnSelect(selectRowIndex);
                    selectRowIndex = CurrentRowIndex;
                }
                // Select runs on every cell change, including moves within the same row, so the
                // current row stays selected however the cell moves inside it.
                this.Select(selectRowIndex);
            }
        }
        /// <summary>
        /// 得到数据源
        /// </summary>
        private void GetDataTable()
        {
            // Any other source, such as a DataSet with a DataMember, leaves dt null, which every
            // caller reports as an unavailable data source.
            if (this.DataSource is DataTable)
                dt = (DataTable)this.DataSource;
            else if (this.DataSource is DataView)
                dt = ((DataView)this.DataSource).Table;
            else
                dt = null;

        }
        /// <summary>
        /// 方法PrintPreview 打印预览
        /// </summary>
        public void PrintPreview()
        {
            // A cached dt skips the lookup, so a DataSource assigned after the first resolution is
            // not picked up here.
            if (dt == null)
                GetDataTable();
            if (dt == null)
                MessageBox.Show("数据源无法获取，不能预览！", "打印预览", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
            {
                // A new print document is built from this grid on each call and given the current
                // title, author, conditions and per-page title flag.
                datagridPrintDocument = new DataGridPrintDocument(this);
                datagridPrintDocument.Title = title;
                datagridPrintDocument.Man = man;
                datagridPrintDocument.SelectCondition = selectCondition;
                datagridPrintDocument.PerPagePrintTitle = isPerPagePrintTitle;
                // Page settings are applied only when PageSetting has been set; otherwise the
                // document keeps its defaults.
                if (pageSetting != null)
                    datagridPrintDocument.DefaultPageSettings = pageSetting;

                // The preview dialog receives the same table, title, author and conditions as the
                // document and opens maximized and modal.
                myPrintPreviewDialog ppd = new myPrintPreviewDialog();
                ppd.DataSource = dt;
                ppd.Title = title;
                ppd.Man = man;
                ppd.SelectCondition = selectCondition;
                ppd.Document = datagridPrintDocument;
                ppd.WindowState = FormWindowState.Maximized;
                ppd.ShowDialog();
            }
        }
        /// <summary>
        /// 方法Print 打印
        /// </summary>
        public void Print()
        {
            if (dt == null)
                GetDataTable();
            if (dt == null)
                MessageBox.Show("数据源无法获取，不能打印！", "打印", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
            {
                // Built the same way as in PrintPreview, so preview and printout share the same
                // settings.
                datagridPrintDocument = new DataGridPrintDocument(this);
                datagridPrintDocument.Title = title;
                datagridPrintDocument.Man = man;
                datagridPrintDocument.SelectCondition = selectCondition;
                datagridPrintDocument.PerPagePrintTitle = isPerPagePrintTitle;
                if (pageSetting != null)
                    datagridPrintDocument.DefaultPageSettings = pageSetting;
                PrintDialog pd = new PrintDialog();
                pd.Document = datagridPrintDocument;
                // Printing starts only if the user confirms the print dialog; cancelling discards
                // the document.
                if (pd.ShowDialog() == DialogResult.OK)
                    datagridPrintDocument.Print();
            }
        }
        /// <summary>
        /// 方法PrintPageSetup 页面设置
        /// </summary>
        public void PrintPageSetup()
        {
            PageSetupDialog psd = new PageSetupDialog();
            // The dialog needs a PageSettings object to edit, so one is created on first use and
            // kept in the field.
            if (pageSetting == null)
            {
                this.pageSetting = new PageSettings();
            }
            psd.PageSettings = pageSetting;
            // On OK the dialog's settings replace the field; on cancel the field is not
            // reassigned.
            if (psd.ShowDialog() == DialogResult.OK)
                pageSetting = psd.PageSettings;
            psd.Dispose();
        }
        /// <summary>
        /// 方法ExportExcel 导出Excel
        /// </summary>
        public void ExportExcel()
        {
            if (dt == null)
                GetDataTable();
            if (dt == null)
                MessageBox.Show("数据源无法获取，不能导出Excel！", "导出Excel", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
            {
                // The wait cursor is reset to the default only at the end of this branch.
                this.Cursor = Cursors.WaitCursor;
                ExcelAccess ea = new ExcelAccess();
                ea.Open();
                // Row 1 holds the title merged across all data columns in 20-point bold.
                ea.MergeCells(1, 1, 1, dt.Columns.Count, title, "宋体", 20, true);
                if (selectCondition != null)
                {
                    // Row 2 holds the conditions, each merged over a roughly equal group of
                    // columns; an empty array writes nothing in row 2.
                    switch (selectCondition.Length)
                    {
                        case 1:
                            ea.MergeCells(2, 1, 2, dt.Columns.Count, selectCondition[0], "宋体", 12, true);
                            break;
                        case 2:
                            // An even column count splits in half: 6 columns give columns 1–3 and
                            // 4–6.
                            if (dt.Columns.Count % 2 == 0)
                            {
                                ea.MergeCells(2, 1, 2, dt.Columns.Count / 2, selectCondition[0], "宋体", 12, true);
                                ea.MergeCells(2, (dt.Columns.Count / 2) + 1, 2, dt.Columns.Count, selectCondition[1], "宋体", 12, true);
                            }
                            else
                                if (dt.Columns.Count == 1)
                                    ea.MergeCells(2, 1, 2, 1, selectCondition[0] + "  " + selectCondition[1], "宋体", 12, true);
                                else
                                {
                                    ea.MergeCells(2, 1, 2, dt.Columns.Count / 2, selectCondition[0], "宋体", 12, true);
                                    ea.MergeCells(2, (dt.Columns.Count / 2) + 1, 2, dt.Columns.Count, selectCondition[1], "宋体", 12, true);
                                }
                            break;
                        case 3:
                            // With one or two columns all three conditions share one merged span.
                            if (dt.Columns.Count == 1 || dt.Columns.Count == 2)
                                ea.MergeCells(2, 1, 2, dt.Columns.Count, selectCondition[0] + " " + selectCondition[1] + " " + selectCondition[2], "宋体", 12, true);
                            else
                            {
                                // A multiple of three splits evenly: 9 columns give 1–3, 4–6 and
                                // 7–9.
                                if (dt.Columns.Count % 3 == 0)
                                {
                                    ea.MergeCells(2, 1, 2, dt.Columns.Count / 3, selectCondition[0], "宋体", 12, true);
                                    ea.MergeCells(2, (dt.Columns.Count / 3) + 1, 2, 2 * dt.Columns.Count / 3, selectCondition[1], "宋体", 12, true);
                                    ea.MergeCells(2, (2 * dt.Columns.Count / 3) + 1, 2, dt.Columns.Count, selectCondition[2], "宋体", 12, true);
                                }
                                else
                                    if (dt.Columns.Count % 3 == 1)
                                    {
                                        ea.MergeCells(2, 1, 2, (dt.Columns.Count / 3) + 1, selectCondition[0], "宋体", 12, true);
                                        ea.MergeCells(2, (dt.Columns.Count / 3) + 2, 2, 2 * (dt.Columns.Count / 3) + 1, selectCondition[1], "宋体", 12, true);
                                        ea.MergeCells(2, 2 * (dt.Columns.Count / 3) + 2, 2, dt.Columns.Count, selectCondition[2], "宋体", 12, true);
                                    }
                                    else
                                    {
                                        ea.MergeCells(2, 1, 2, (dt.Columns.Count / 3) + 1, selectCondition[0], "宋体", 12, true);
                                        ea.MergeCells(2, (dt.Columns.Count / 3) + 2, 2, 2 * (dt.Columns.Count / 3) + 2, selectCondition[1], "宋体", 12, true);
                                        ea.MergeCells(2, 2 * (dt.Columns.Count / 3) + 3, 2, dt.Columns.Count, selectCondition[2], "宋体", 12, true);
                                    }
                            }
                            break;
                    }
                }
                // Row 3 holds the column names in bold, one per column.
                for (int i = 1; i <= dt.Columns.Count; i++)
                    ea.SetCellText(3, i, dt.Columns[i - 1].ColumnName, true);
                // The data starts in row 4, column 1, which is why the footer row is computed from
                // Rows.Count.
                ea.SetCellText(dt, 4, 1, true);
                // The footer sits at Rows.Count + 5, leaving one blank row after the data. With 10
                // rows, data fills rows 4–13 and the footer is row 15. Author and date appear only
                // when Man is set; otherwise the date spans every column.
                if (man != "")
                {
                    // With four or more columns the author label spans columns 1–2 and the date
                    // the last two; 6 columns give 1–2 and 5–6.
                    if (dt.Columns.Count >= 4)
                    {
                        ea.MergeCells(dt.Rows.Count + 5, 1, dt.Rows.Count + 5, 2, "制表：" + man, "宋体", 12, true);
                        ea.MergeCells(dt.Rows.Count + 5, dt.Columns.Count - 1, dt.Rows.Count + 5, dt.Columns.Count, "日期：" + DateTime.Now.ToLongDateString(), "宋体", 12, true);
                    }
                    else
                        switch (dt.Columns.Count)
                        {
                            // One column holds author and date together in a single cell.
                            case 1:
                                ea.MergeCells(dt.Rows.Count + 5, 1, dt.Rows.Count + 5, 1, "制表：" + man + " 日期：" + DateTime.Now.ToLongDateString(), "宋体", 12, true);
                                break;
                            case 2:
                                ea.MergeCells(dt.Rows.Count + 5, 1, dt.Rows.Count + 5, 1, "制表：" + man, "宋体", 12, true);
                                ea.MergeCells(dt.Rows.Count + 5, 2, dt.Rows.Count + 5, 2, "日期：" + DateTime.Now.ToLongDateString(), "宋体", 12, true);
                                break;
                            // With three columns the author sits in column 1 and the date in
                            // column 3, leaving column 2 empty.
                            case 3:
                                ea.MergeCells(dt.Rows.Count + 5, 1, dt.Rows.Count + 5, 1, "制表：" + man, "宋体", 12, true);
                                ea.MergeCells(dt.Rows.Count + 5, 3, dt.Rows.Count + 5, 3, "日期：" + DateTime.Now.ToLongDateString(), "宋体", 12, true);
                                break;
                        }
                }
                else
                    ea.MergeCells(dt.Rows.Count + 5, 1, dt.Rows.Count + 5, dt.Columns.Count, "日期：" + DateTime.Now.ToLongDateString(), "宋体", 12, true);
                // The workbook is shown to the user rather than saved to a file here.
                ea.ShowExcel();
                this.Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// 方法ExportWord 导出Word
        /// </summary>
        public void ExportWord()
        {
            if (dt == null)
                GetDataTable();
            if (dt == null)
                MessageBox.Show("数据源无法获取，不能导出Word！", "导出Word", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
            {
                this.Cursor = Cursors.WaitCursor;
                // WordBase is opened first, then given title, conditions and author before
                // FillData writes the table, and finally shown.
                WordBase wb = new WordBase();
                wb.Open();
                wb.Title = title;
                wb.SelectCondition = selectCondition;
                wb.Man = man;
                wb.FillData(dt);
                wb.ShowWord();
                this.Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// 方法ExportXml 导出Xml
        /// </summary>
        public void ExportXml()
        {
            if (dt == null)
                GetDataTable();
            if (dt == null)
                MessageBox.Show("数据源无法获取，不能导出Xml！", "导出Xml", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
            {
                this.Cursor = Cursors.WaitCursor;
                sfd = new SaveFileDialog();
                sfd.Filter = "Xml文件(*.Xml)|*.Xml";
                // The save dialog is shown before the empty-table check, so with no rows the user
                // still picks a file but nothing is written and no message appears.
                sfd.ShowDialog();
                DataSet ds;
                if (dt.Rows.Count == 0)
                {
                    this.Cursor = Cursors.Default;
                    return;
                }
                // A table that already belongs to a DataSet is exported together with every other
                // table in that set, since WriteXml writes the whole set.
                ds = dt.DataSet;//如果数据源为DataSet
                if (ds == null)//其他形式的数据源
                {
                    // A standalone table is adopted by a new DataSet; from then on dt.DataSet is
                    // that set, so later XML and HTML exports reuse it.
                    ds = new DataSet();
                    ds.Tables.Add(dt);
                }
                // Cancelling the dialog leaves FileName empty, so nothing is written.
                if (sfd.FileName != "")
                {
                    // WriteXml uses DataSetName as the root element name. A DataSet takes no empty
                    // name, so without a title the set keeps its own.
                    if (title != "")
                        ds.DataSetName = title;
                    ds.WriteXml(sfd.FileName);
                    MessageBox.Show("数据已经导出到Xml文件中！");
                }
                this.Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// 方法ExportHtml 导出Html
        /// </summary>
        public void ExportHtml()
        {
            if (dt == null)
                GetDataTable();
            if (dt == null)
                MessageBox.Show("数据源无法获取，不能导出Html！", "导出Html", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
            {
                this.Cursor = Cursors.WaitCursor;
                sfd = new SaveFileDialog();
                sfd.Filter = "Html文件(*.Html)|*.Html";
                // As with XML, the file dialog comes first and an empty table returns afterwards
                // without writing or reporting.
                sfd.ShowDialog();
                DataSet ds;
                if (dt.Rows.Count == 0)
                {
                    this.Cursor = Cursors.Default;
                    return;
                }
                // Every table of the DataSet is written to the HTML, not only the grid's table.
                ds = dt.DataSet;//如果数据源为DataSet
                if (ds == null)//其他形式的数据源
                {
                    ds = new DataSet();
                    ds.Tables.Add(dt);
                }
                // Cancelling the dialog leaves FileName empty and skips MakeHtml and its message.
                if (sfd.FileName != "")
                {
                    MakeHtml(sfd.FileName, ds);
                    MessageBox.Show("数据已经导出到Html文件中！");
                }
                this.Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// 生成Html文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="ds"></param>
        private void MakeHtml(string fileName, DataSet ds)
        {
            // FileMode.Create overwrites an existing file of the same name.
            FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            BufferedStream bs = new BufferedStream(fs);
            // The writer's default encoding is UTF-8, matching the charset declared in the meta
            // tag below.
            StreamWriter streamWriter = new StreamWriter(bs);
            streamWriter.WriteLine("<html>");
            streamWriter.WriteLine("<head>");
            streamWriter.WriteLine("<title>");
            // Title, conditions, column names, values and author are HTML-encoded so characters
            // like < and & show as text.
            streamWriter.WriteLine(WebUtility.HtmlEncode(title));
            streamWriter.WriteLine("</title>");
            streamWriter.WriteLine("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\">");
            streamWriter.WriteLine("</head>");
            streamWriter.WriteLine("<body>");
            streamWriter.WriteLine("<center><font=宋体 size=6><b>" + WebUtility.HtmlEncode(title) + "</b></font></center><br>");
            // All conditions go into one bold line, separated by twelve non-breaking spaces each;
            // an empty array writes nothing.
            if (this.selectCondition != null)
            {
                switch (selectCondition.Length)
                {
                    case 1:
                        streamWriter.WriteLine("<font=宋体 size=4><b>");
                        streamWriter.WriteLine(WebUtility.HtmlEncode(selectCondition[0]));
                        streamWriter.WriteLine("</font></b>");
                        break;
                    case 2:
                        streamWriter.WriteLine("<font=宋体 size=4><b>");
                        streamWriter.WriteLine(WebUtility.HtmlEncode(selectCondition[0]) + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + WebUtility.HtmlEncode(selectCondition[1]));
                        streamWriter.WriteLine("</font></b>");
                        break;
                    case 3:
                        streamWriter.WriteLine("<font=宋体 size=4><b>");
                        streamWriter.WriteLine(WebUtility.HtmlEncode(selectCondition[0]) + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + WebUtility.HtmlEncode(selectCondition[1]) + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + WebUtility.HtmlEncode(selectCondition[2]));
                        streamWriter.WriteLine("</font></b>");
                        break;
                }
            }
            int d;
            // Each table gets its own bordered table followed by its own author and date footer,
            // so a set with two tables yields two footers.
            for (d = 0; d <= ds.Tables.Count - 1; d++)
            {
                streamWriter.WriteLine("<table border=1>");
                streamWriter.WriteLine("<tr>");
                int c;
                int i;
                // i keeps the last column index and is reused as the bound of the cell loop for
                // every row.
                for (c = 0, i = ds.Tables[d].Columns.Count - 1; c <= i; c++)
                    streamWriter.Write("<td>{0}</td>", WebUtility.HtmlEncode(ds.Tables[d].Columns[c].ColumnName));
                streamWriter.WriteLine("</tr>");
                for (int r = 0, j = ds.Tables[d].Rows.Count - 1; r <= j; r++)
                {
                    streamWriter.WriteLine("<tr>");
                    for (c = 0; c <= i; c++)
                    {
                        string strValue;
                        strValue = WebUtility.HtmlEncode(ds.Tables[d].Rows[r][c].ToString());
                        // Empty values become &nbsp; so the cell keeps its border when rendered.
                        streamWriter.Write("<td>{0}</td>", (strValue == "" ? "&nbsp;" : strValue));
                    }
                    streamWriter.WriteLine("</tr>");
                }
                streamWriter.WriteLine("</table>");
                streamWriter.WriteLine("<br>");
                streamWriter.WriteLine("<font=宋体 size=4> <b>");
                // The footer always shows the author label, even when Man is empty, and the date
                // in the current culture's long date format.
                streamWriter.WriteLine("制表：" + WebUtility.HtmlEncode(man) + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;日期：" + DateTime.Now.ToLongDateString());
                streamWriter.WriteLine("</b></font>");
            }
            streamWriter.WriteLine("</body>");
            streamWriter.WriteLine("</html>");
            // Closing the writer flushes the buffered text and closes the buffered and file
            // streams beneath it.
            streamWriter.Close();
        }
    }
}

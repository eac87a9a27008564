/*
 * Drives Word through COM to turn a DataTable into a printable report: a centred title, up to
 * three query-condition strings, a table whose first row holds column names, and a footer with the
 * preparer and print date. The constructor starts Word at once. Open or Open(fileName) must then
 * create the document before FillData, SaveAs, PrintPreview or Print can use it. FillData stores
 * the data table it builds in the table field, which the SetColumnWidth methods then resize. Close
 * quits Word without saving and clears the application reference, so it must come last.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Data;
using System.Windows.Forms;

namespace myGrid
{
    /// <summary>
    /// 调用Word操作的类
    /// </summary>
    public class WordBase
    {
        //定义Word应用程序的Application对象
        #region "字段"
        private Word.Application wordApp;
        //定义其他变量
        private object missing = Missing.Value;//默认变量
        /// <summary>
        /// Read only by Print. PrintPreview always makes Word visible, whatever this holds.
        /// </summary>
        private bool printIsVisibleWord;//打印时Word是否可见
        private string formCaption;//Word工作簿标题
        private Word.Document document;//Word.Document对象
        /// <summary>
        /// table is the data grid built by FillData. table2 is a one-cell table that holds the
        /// conditions, created only when both a title and conditions are set.
        /// </summary>
        private Word.Table table;
        private Word.Table table2;
        private string title;//表的标题
        /// <summary>
        /// FillData reads this to align the data table's paragraphs. The constructor starts it at
        /// Center.
        /// </summary>
        private Alignment alignment;//表内容排列方式,默认为居中

        private string man;//制表人
        /// <summary>
        /// Holds at most three strings, a limit the SelectCondition setter enforces. FillData joins
        /// them onto one line.
        /// </summary>
        private string[] selectCondition;//查询条件
        #endregion

        #region "构造函数"
        /// <summary>
        /// 缺省的构造函数
        /// </summary>
        public WordBase()
        {
            this.selectCondition = null;
            this.title = "";
            this.printIsVisibleWord = false;
            this.formCaption = "打印预览";
            this.table = null;
            this.table2 = null;
            this.document = null;
            this.alignment = myGrid.Alignment.Center;
            this.man = "";
            // Word is launched here, so just constructing the object needs Word available. Any
            // failure is rethrown as ExceptionWordCreateInstance carrying the original message.
            try
            {
                this.wordApp = new Word.ApplicationClass();
            }
            catch (System.Exception e)
            {
                throw new ExceptionWordCreateInstance("创建Word类实例时错误，详细信息：" + e.Message);
            }
            // Turns off Word's alert dialogs so later automation calls do not stop on a prompt.
            this.wordApp.DisplayAlerts = Word.WdAlertLevel.wdAlertsNone;//不保存
        }
        #endregion

        #region "属性"
        /// <summary>
        /// 取得或设置创建的Word对象
        /// </summary>
        public Word.Application Application
        {
            get
            {
                return this.wordApp;
            }
            set
            {
                this.wordApp = value;
            }
        }

        /// <summary>
        /// 取得或设置打印时Word是否可见
        /// </summary>
        public bool PrintIsVisibleWord
        {
            get
            {
                return this.printIsVisibleWord;
            }
            set
            {
                this.printIsVisibleWord = value;
            }
        }

        /// <summary>
        /// 取得或设置工作表的标题
        /// </summary>
        public string FormCaption
        {
            get
            {
                return this.formCaption;
            }
            set
            {
                this.formCaption = value;
            }
        }

        /// <summary>
        /// 取得或设置当前的Word文档对象
        /// </summary>
        public Word.Document Document
        {
            get
            {
                return this.document;
            }
            set
            {
                // Assigning a document here lets FillData, SaveAs and printing work on a document
                // obtained some other way than Open.
                this.document = value;
            }
        }

        /// <summary>
        /// 取得或设置当前Word的表格对象
        /// </summary>
        public Word.Table Table
        {
            get
            {
                return this.table;
            }
            set
            {
                // The SetColumnWidth methods act on whatever table is assigned here. FillData
                // overwrites it with the table it creates.
                this.table = value;
            }
        }

        /// <summary>
        /// 取得或设置列的对齐方式,默认为Centre
        /// </summary>
        public Alignment Alignment
        {
            get
            {
                return this.alignment;
            }

            set
            {
                this.alignment = value;
            }
        }

        /// <summary>
        /// 取得或设置Word的标题
        /// </summary>
        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }

        /// <summary>
        /// 取得或设置制表人
        /// </summary>
        public string Man
        {
            get
            {
                return this.man;
            }
            set
            {
                this.man = value;
            }
        }

        /// <summary>
        /// 取得或设置Word的查询条件
        /// </summary>
        public string[] SelectCondition
        {
            get
            {
                return this.selectCondition;
            }
            set
            {
                // A null value is ignored and the previous conditions stay. More than three shows
                // an error box and also keeps the previous value, since FillData lays out only one
                // to three strings.
                if (value != null)
                    if (value.Length > 3)
                        MessageBox.Show("设置的条件个数不能超过3个！", "设置", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    else
                        this.selectCondition = value;
            }
        }
        #endregion

        #region "基本的方法"
        /// <summary>
        /// 缺省打开Word方法
        /// </summary>
        public void Open()
        {
            try
            {
                // Adds a new blank document. Passing missing leaves every optional argument at
                // Word's default.
                this.document = this.wordApp.Documents.Add(ref this.missing, ref this.missing, ref this.missing, ref this.missing);
            }
            catch (System.Exception e)
            {
                throw new ExceptionWordOpen("打开Word时错误，详细信息：" + e.Message);
            }
        }

        /// <summary>
        /// 按指定名称打开Word方法
        /// </summary>
        /// <param name="fileName"></param>
        public void Open(object fileName)
        {
            // A path that does not exist is not an error: the method falls back to a new blank
            // document instead.
            if (System.IO.File.Exists(fileName.ToString()))
            {
                try
                {
                    this.document = this.wordApp.Documents.Open(ref fileName, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing);
                }
                catch (System.Exception e)
                {
                    throw new ExceptionWordOpen("打开Word时错误，详细信息：" + e.Message);
                }
            }
            else
            {
                this.Open();
            }
        }

        /// <summary>
        /// 关闭Word方法
        /// </summary>
        public void Close()
        {
            //保存是false
            object saveChanges = false;
            // Quits with saveChanges false, so unsaved edits are discarded. The application
            // reference is then cleared, so this instance cannot open, save or print again.
            this.wordApp.Quit(ref saveChanges, ref this.missing, ref this.missing);
            this.wordApp = null;
            this.missing = null;
            // Forces a collection so the dropped COM reference is finalized promptly.
            System.GC.Collect();
        }

        /// <summary>
        /// Word另存为方法
        /// </summary>
        /// <param name="fileName">另存为文件名</param>
        /// <param name="isReplace">如果文档存在是否直接覆盖</param>
        public void SaveAs(object fileName, bool isReplace)
        {
            // An existing file is overwritten only when isReplace is true; otherwise the method
            // returns without saving and without reporting anything. A path with no file is always
            // saved. For example, SaveAs("a.doc", false) with a.doc already present leaves it
            // untouched.
            if (System.IO.File.Exists(fileName.ToString()))
            {
                if (isReplace)
                    this.document.SaveAs(ref fileName, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing);
                else
                    return;
            }
            else
                this.document.SaveAs(ref fileName, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing);
        }

        /// <summary>
        /// 显示Word
        /// </summary>
        public void ShowWord()
        {
            this.wordApp.Visible = true;
        }
        /// <summary>
        /// 打印预览 
        /// </summary>
        public void PrintPreview()
        {
            // The caption and visibility are set first because the preview appears in Word's own
            // window.
            this.wordApp.Caption = this.formCaption;
            this.wordApp.Visible = true;
            try
            {
                // Errors are shown in a message box and not rethrown, so the caller gets no
                // failure signal. Print handles errors the same way.
                this.document.PrintPreview();
            }
            catch (System.Exception e)
            {
                MessageBox.Show("预览出现错误！", e.Message);
            }
        }

        /// <summary>
        /// 打印内容
        /// </summary>
        public void Print()
        {
            this.wordApp.Caption = this.formCaption;
            // Unlike PrintPreview, visibility here follows PrintIsVisibleWord, so printing can run
            // with Word hidden.
            this.wordApp.Visible = this.printIsVisibleWord;
            try
            {
                this.document.PrintOut(ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing, ref this.missing,
                    ref this.missing, ref this.missing);
            }
            catch (System.Exception e)
            {
                MessageBox.Show("打印出现错误！", e.Message);
            }
        }
        #endregion
        #region "设置表方法"
        /// <summary>
        /// 设置表格列宽
        /// </summary>
        /// <param name="width"></param>
        public void SetColumnWidth(float width)
        {
            // A non-positive width or a missing table is ignored silently. The width is applied to
            // every cell with wdAdjustNone, so the other cells are not resized to compensate.
            if (width > 0)
            {
                if (this.table != null)
                    this.table.Range.Cells.SetWidth(width, Word.WdRulerStyle.wdAdjustNone);
            }
        }
        /// <summary>
        /// 设置表格某列宽度
        /// </summary>
        /// <param name="i">列</param>
        /// <param name="width">宽度</param>
        public void SetColumnWidth(int i, float width)
        {
            // The column index is 1-based, like Word's Columns collection. An index of 0 or less,
            // a non-positive width or no table makes the call do nothing.
            if (i > 0 && width > 0)
            {
                if (this.table != null)
                    this.table.Range.Columns.Item(i).Width = width;
            }
        }
        #endregion
        #region "数据处理方法"
        /// <summary>
        /// 往Word表格中填充数据
        /// </summary>
        /// <param name="dt">DataTable</param>
        public void FillData(DataTable dt)
        {
            // Needs Open to have run first, since document is null until then. The layout takes
            // one of three forms: title present, conditions only, or neither. Each form inserts
            // the data table right after the leading text.
            object start;

            if (this.title != "")
            {
                start = 0;
                this.document.Paragraphs.First.Range.Text = this.title;
                //设置标题的字体粗体
                this.document.Paragraphs.First.Range.Font.Size = 20;
                this.document.Paragraphs.First.Range.Font.Name = "宋体";
                this.document.Paragraphs.First.Range.Bold = 2;
                this.document.Paragraphs.First.Range.ParagraphFormat.Alignment = Word.WdParagraphAlignment.wdAlignParagraphCenter;
                // The data table goes right after the title: for a four-character title, start is
                // 4 and the table is inserted at that character position. It gets dt.Rows.Count +
                // 1 rows so that row 1 is free for column names.
                start = this.title.Length;
                Word.Range wordrange = this.document.Range(ref start, ref start);  //确定位置并设置插入表格
                this.table = this.document.Tables.Add(wordrange, dt.Rows.Count + 1, dt.Columns.Count, ref this.missing, ref this.missing);
                if (this.selectCondition != null)
                {
                    // The condition table is added at the same range as the data table. The
                    // formatting below treats Tables.Item(1) as this condition table and Item(2)
                    // as the data grid.
                    this.table2 = this.document.Tables.Add(wordrange, 1, 1, ref this.missing, ref this.missing);
                    // A length outside 1 to 3, such as an empty array, leaves the condition cell
                    // blank. Two conditions are separated by a wider run of spaces than three are.
                    switch (this.selectCondition.Length)
                    {
                        case 1:
                            table2.Cell(1, 1).Range.Text = this.selectCondition[0];
                            break;
                        case 2:
                            table2.Cell(1, 1).Range.Text = this.selectCondition[0] + "                               " + this.selectCondition[1];
                            break;
                        case 3:
                            table2.Cell(1, 1).Range.Text = this.selectCondition[0] + "         " + this.selectCondition[1] + "         " + this.selectCondition[2];
                            break;
                    }
                    //设置查询条件为和表同样的对齐
                    this.document.Tables.Item(1).Range.ParagraphFormat.Alignment = Word.WdParagraphAlignment.wdAlignParagraphCenter;
                }
            }
            else//标题不存在
            {
                // Without a title, the conditions become the first paragraph's text and the table
                // goes at its end. An empty array is handled the same as no conditions.
                if (this.selectCondition != null && this.selectCondition.Length > 0)
                {
                    switch (this.selectCondition.Length)
                    {
                        case 1:
                            this.document.Paragraphs.First.Range.Text = this.selectCondition[0];
                            // start is the length of the text just written, so the table begins
                            // right after it. The other cases apply the same rule to the joined
                            // string.
                            start = this.selectCondition[0].Length;
                            Word.Range wordrange = this.document.Range(ref start, ref start);  //确定位置并设置插入表格
                            this.table = this.document.Tables.Add(wordrange, dt.Rows.Count + 1, dt.Columns.Count, ref this.missing, ref this.missing);
                            break;
                        case 2:
                            this.document.Paragraphs.First.Range.Text = this.selectCondition[0] + "                               " + this.selectCondition[1];
                            start = (this.selectCondition[0] + "                               " + this.selectCondition[1]).Length;
                            wordrange = this.document.Range(ref start, ref start);  //确定位置并设置插入表格
                            this.table = this.document.Tables.Add(wordrange, dt.Rows.Count + 1, dt.Columns.Count, ref this.missing, ref this.missing);
                            break;
                        case 3:
                            this.document.Paragraphs.First.Range.Text = this.selectCondition[0] + "         " + this.selectCondition[1] + "         " + this.selectCondition[2];
                            start = (this.selectCondition[0] + "         " + this.selectCondition[1] + "         " + this.selectCondition[2]).Length;
                            wordrange = this.document.Range(ref start, ref start);  //确定位置并设置插入表格
                            this.table = this.document.Tables.Add(wordrange, dt.Rows.Count + 1, dt.Columns.Count, ref this.missing, ref this.missing);
                            break;
                    }
                    
                    // Styling is applied after the table is inserted, so it lands on the first
                    // paragraph, which holds the condition line.
                    this.document.Paragraphs.First.Range.Font.Size = 12;
                    this.document.Paragraphs.First.Range.Font.Name = "宋体";
                    this.document.Paragraphs.First.Range.Bold = 2;
                    this.document.Paragraphs.First.Range.ParagraphFormat.Alignment = Word.WdParagraphAlignment.wdAlignParagraphCenter;
                }
                else
                {
                    // With neither a title nor conditions, the table is placed at the very start
                    // of the document.
                    start = 0;
                    Word.Range wordrange = this.document.Range(ref start, ref start);  //确定位置并设置插入表格
                    this.table = this.document.Tables.Add(wordrange, dt.Rows.Count + 1, dt.Columns.Count, ref this.missing, ref this.missing);
                }

            }
            // Only the title-plus-conditions layout has two tables. There the condition table gets
            // 12-point text and the data table 10-point text with Bold 0. In every other layout
            // the single data table gets the 10-point style.
            if (this.selectCondition != null && this.title != "")//数据表的格式和查询条件的格式不同
            {
                this.document.Tables.Item(1).Range.Font.Name = "宋体";
                this.document.Tables.Item(1).Range.Font.Size = 12;
                this.document.Tables.Item(1).Range.Font.Bold = 2;
                this.document.Tables.Item(2).Range.Font.Size = 10;
                this.document.Tables.Item(2).Range.Font.Name = "宋体";
                this.document.Tables.Item(2).Range.Font.Bold = 0;

            }
            else
            {
                this.document.Tables.Item(1).Range.Font.Size = 10;
                this.document.Tables.Item(1).Range.Font.Name = "宋体";
                this.document.Tables.Item(1).Range.Font.Bold = 0;
            }
            //设置数据格式和对齐方式
            if (this.selectCondition != null && this.title != "")
            {
                // Alignment is applied to the data table, which is Item(2) in the two-table
                // layout. A value other than Center, Left or Right leaves Word's alignment
                // unchanged.
                switch (this.alignment)
                {
                    case Alignment.Center:
                        this.document.Tables.Item(2).Range.ParagraphFormat.Alignment = Word.WdParagraphAlignment.wdAlignParagraphCenter;
                        break;
                    case Alignment.Left:
                        this.document.Tables.Item(2).Range.ParagraphFormat.Alignment = Word.WdParagraphAlignment.wdAlignParagraphLeft;
                        break;
                    case Alignment.Right:
                        this.document.Tables.Item(2).Range.ParagraphFormat.Alignment = Word.WdParagraphAlignment.wdAlignParagraphRight;
                        break;
                }
            }
            else
            {
                switch (this.alignment)
                {
                    case Alignment.Center:
                        this.document.Tables.Item(1).Range.ParagraphFormat.Alignment = Word.WdParagraphAlignment.wdAlignParagraphCenter;
                        break;
                    case Alignment.Left:
                        this.document.Tables.Item(1).Range.ParagraphFormat.Alignment = Word.WdParagraphAlignment.wdAlignParagraphLeft;
                        break;
                    case Alignment.Right:
                        this.document.Tables.Item(1).Range.ParagraphFormat.Alignment = Word.WdParagraphAlignment.wdAlignParagraphRight;
                        break;
                }
            }

            int i, j, k;

            // Word cells are 1-based, so column i takes its name from dt.Columns[i - 1]. Row 1 is
            // the header.
            for (i = 1; i <= dt.Columns.Count; i++)
            {
                table.Cell(1, i).Range.Text = dt.Columns[i - 1].ColumnName;
            }


            // Data row j goes into table row j + 1, below the header. For a DataTable with 3 rows
            // and 2 columns, its first row fills table row 2 and its last fills table row 4.
            // Values are written with ToString, so a DBNull becomes an empty string.
            for (j = 1; j <= dt.Rows.Count; j++)
            {
                for (k = 1; k <= dt.Columns.Count; k++)
                    table.Cell(j + 1, k).Range.Text = dt.Rows[j - 1][k - 1].ToString();
            }
            // The footer replaces the text of the document's last paragraph. The date uses the
            // current culture's long date format.
            if (this.man != "")
            {
                this.document.Paragraphs.Last.Range.Text = "制表：" + this.man + "                   打印日期：" + DateTime.Now.ToLongDateString();
                this.document.Paragraphs.Last.Range.ParagraphFormat.Alignment = Word.WdParagraphAlignment.wdAlignParagraphCenter;
            }
            else
            {
                //表尾
                this.document.Paragraphs.Last.Range.Text = "打印日期：" + DateTime.Now.ToLongDateString();
                this.document.Paragraphs.Last.Range.ParagraphFormat.Alignment = Word.WdParagraphAlignment.wdAlignParagraphCenter;
            }
            // The footer gets 12-point 宋体, the same size and face as the condition line in the
            // layout without a title.
            this.document.Paragraphs.Last.Range.Font.Size = 12;
            this.document.Paragraphs.Last.Range.Font.Name = "宋体";
            this.document.Paragraphs.Last.Range.Font.Bold = 2;

        }
        #endregion
    }
}

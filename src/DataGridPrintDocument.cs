/*
 * Prints the rows of a DataGrid's table page by page as bordered cells, with a column-name header,
 * query conditions above, a maker and date line below, and page numbers. Columns too wide for one
 * page are printed in bands: each band runs through all rows over several pages, then the next
 * band starts again from row 0 with page numbering restarted. curRow, curCol, nextFirstCol,
 * printPageCount and isColHasMore carry this position from one OnPrintPage call to the next.
 * OnBeginPrint resets the first four at the start of each print job.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.IO;
namespace myGrid
{
	public class DataGridPrintDocument:PrintDocument
	{
		/// <summary>
		/// First table column of the band being printed.
		/// </summary>
		private int curCol;
		/// <summary>
		/// Row where the next page starts printing.
		/// </summary>
		private int curRow;
		private myDataGrid grid;
		private Font headerFont;
		/// <summary>
		/// First column of the next band, or 0 when the current band reaches the last column.
		/// </summary>
		private int nextFirstCol;
		/// <summary>
		/// Pages printed in the current band; a page stops at row printPageCount × rows per page.
		/// </summary>
		private int printPageCount;
		private DataTable dt;
		private Font printFont;
		private string title; 
		private bool perPagePrintTitle;
		private string man;
		/// <summary>
		/// Up to three lines drawn above the top margin.
		/// </summary>
		private string [] selectCondition;
		/// <summary>
		/// True once a second column band has begun; after that a row page break keeps curCol
		/// instead of returning to column 0.
		/// </summary>
		private bool isColHasMore = false;
		public DataGridPrintDocument (myDataGrid pGrid):base()
		{
			selectCondition = null;
			grid = pGrid;
			// Only a DataTable or a DataView's table can be printed; any other source leaves dt
			// null and OnPrintPage draws nothing.
			if (grid.DataSource is DataTable)
				dt = (DataTable)grid.DataSource;
			else if (grid.DataSource is DataView)
				dt = ((DataView)grid.DataSource).Table;
			else
				dt = null;
			curCol =0;
			curRow =0;
			headerFont =grid.HeaderFont ;
			nextFirstCol = 0;
			printPageCount = 0;
			printFont = grid.Font;
			title="";
			perPagePrintTitle = false;
			man="";
		}
		/// <summary>
		/// 打印使用的数据
		/// </summary>
		public DataTable DataSource {
			get {
				return dt;
			}
		}

		/// <summary>
		/// 设置是否每页打印表头．
		/// 不是每页打印表头的情况下，应用程序只在第一页打印的表头等命令，
		/// 可以自定义实现．
		/// </summary>
		public bool PerPagePrintTitle 
		{
			get {
				return this.perPagePrintTitle;
			}
			set {
				this.perPagePrintTitle = value;
			}
		}

		/// <summary>
		/// 与打印内容相关的标题．
		/// </summary>
		public string Title
		{
			get {
				return this.title;
			}
			set {
				this.title =value;
			}
		}

		/// <summary>
		/// 制表人
		/// </summary>
		public string Man 
		{
			get {
				return man;
			}
			set {
				man =value;
			}
		}
	
		/// <summary>
		/// 查询条件
		/// </summary>
		public string [] SelectCondition
		{
			get {
				return selectCondition;
			}
			set {
				// A null value is ignored; more than three entries show an error box and keep the
				// previous array.
				if (value !=null)
				{
					if (value.Length>3)
					  MessageBox.Show("设置的条件个数不能超过3个！","设置",MessageBoxButtons.OK,MessageBoxIcon.Error );
					else
					  selectCondition =value;
				}
			}
		}
		/// <summary>
		/// Runs once per print job, so a second print starts again at the first row, column and
		/// page.
		/// </summary>
		protected override void OnBeginPrint (PrintEventArgs e)
		{
			base.OnBeginPrint(e);
			//初始化变量．
			curCol = 0;
			nextFirstCol = 0;
			curRow=0;
			printPageCount = 0;
		}
        /// <summary>
        /// 进行打印
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            if (dt == null)
                return;
            // Widths and names come from the first table style, so one is created when the grid
            // has none.
            if (grid.TableStyles.Count == 0)
                grid.CreateTableStyle();
            if (grid.TableStyles.Count == 0)
                return;

            Graphics g = e.Graphics;
            printPageCount++;

            int col;
            int wide;
            //打印起点，与页面边界的左与上．
            int curX = e.MarginBounds.Left;
            int curY = e.MarginBounds.Top;
            //打印列名处的行高度
            int rowHeaderHeight = grid.PreferredRowHeight;
            //计算每页打印行数
            int perPagerowNum = e.MarginBounds.Height / (rowHeaderHeight + 2) - 1;
            //打印内容的行高度．
            int rowHeight = rowHeaderHeight + 2;
            //每次打印一个Cell的X，Y坐标。
            int x = curX, y = curY;
            StringFormat centerFormat = new StringFormat();
            centerFormat.Alignment = StringAlignment.Center;
            Font columnFont = new Font("宋体", 10, FontStyle.Bold);

            //打印列名
            for (col = curCol; col < dt.Columns.Count; col++)
            {
                // Columns of width 0 are not printed. The table column index is also used as the
                // style index, so the first table style must list its column styles in the table's
                // column order.
                if (grid.TableStyles[0].GridColumnStyles[col].Width == 0)
                {
                    continue;
                }
                // x moves by the previous column's width; the band's first column starts at the
                // left margin.
                if (col != curCol)
                    x += grid.TableStyles[0].GridColumnStyles[col - 1].Width;
                wide = grid.TableStyles[0].GridColumnStyles[col].Width;
                // A column moves to the next band only when its left edge is already past the
                // right margin and it is not the band's first column, so each page prints at least
                // one column.
                if (x > e.MarginBounds.Right && curCol != col)
                {
                    nextFirstCol = col;
                    break;
                }
                g.FillRectangle(Brushes.White, x, y, wide, rowHeight);
                // Headers show each style's MappingName.
                g.DrawString(grid.TableStyles[0].GridColumnStyles[col].MappingName,
                    columnFont, Brushes.Blue,
                    new Rectangle(x, y + 2, wide, rowHeight), centerFormat);
                g.DrawRectangle(Pens.Black, x, y, wide, rowHeight);
            }


            //打印正文．
            int rowId = curRow;
            y = curY;
            wide = 0;
            //每行的输出
            // Rows are counted as the grid shows them, sorted and filtered, since grid[rowId, col]
            // reads them there.
            int rowCount = grid.BindingContext[grid.DataSource, grid.DataMember].Count;
            for (; rowId <= rowCount - 1; rowId++)
            {
                // Page break: with 49 rows per page, page 1 stops at row 49 and page 2 at row 98.
                // In the first band curCol returns to 0; in later bands it stays, so the next page
                // continues the same band. Clearing nextFirstCol delays the band change until the
                // band's last page.
                if (rowId >= printPageCount * perPagerowNum)
                {
                    if (!isColHasMore)
                    {
                        e.HasMorePages = true;
                        nextFirstCol = 0;
                        curCol = 0;
                        break;
                    }
                    else
                    {
                        e.HasMorePages = true;
                        nextFirstCol = 0;
                        break;
                    }
                }
                //初始化为打印每一页的X坐标。
                x = curX;
                //跟新Y坐标再打印第一行
                y = y + rowHeight;
                //对一行进行输出，列输出
                for (col = curCol; col < dt.Columns.Count; col++)
                {
                    if (grid.TableStyles[0].GridColumnStyles[col].Width == 0)
                    {
                        continue;
                    }
                    if (col != curCol)
                        x += grid.TableStyles[0].GridColumnStyles[col - 1].Width;
                    wide = grid.TableStyles[0].GridColumnStyles[col].Width;
                    // Uses the same cut-off as the header, so each row stops at the same column as
                    // the names.
                    if (x > e.MarginBounds.Right && col != curCol)
                    {
                        break;
                    }
                    // A byte array is drawn as an image stretched to the cell; every other value
                    // is drawn as centred text 3 pixels down.
                    if (grid[rowId, col].ToString() == "System.Byte[]")
                    {
                        MemoryStream mStream = new MemoryStream((byte[])(grid[rowId, col]));
                        System.Drawing.Image image = System.Drawing.Image.FromStream(mStream);
                        g.DrawImage(image, new Rectangle(x, y, wide, rowHeight));
                        image.Dispose();
                        mStream.Close();
                    }
                    else
                        g.DrawString(grid[rowId, col].ToString(), printFont,
                            Brushes.Black, new Rectangle(x, y + 3, wide, rowHeight),
                            centerFormat);
                    g.DrawRectangle(Pens.Black, x, y, wide, rowHeight);
                }
            }
            // After a page break rowId is the first row not yet printed, where the next page
            // begins.
            curRow = rowId;
            Font infoFont = new Font("宋体", 12, FontStyle.Bold);
            StringFormat farFormat = new StringFormat();
            farFormat.Alignment = StringAlignment.Far;
            StringFormat nearFormat = new StringFormat();
            nearFormat.Alignment = StringAlignment.Near;
            //打印查询信息
            if (selectCondition != null)
            {
                // One condition goes left, two go left and right, and three go left, centre and
                // right, all in the 25-pixel strip above the top margin.
                switch (selectCondition.Length)
                {
                    case 1:
                        g.DrawString(selectCondition[0], infoFont, Brushes.Blue,
                            new Rectangle(e.MarginBounds.Left, e.MarginBounds.Top - 25, e.MarginBounds.Width, 25), nearFormat);
                        break;
                    case 2:
                        g.DrawString(selectCondition[0], infoFont, Brushes.Blue,
                            new Rectangle(e.MarginBounds.Left, e.MarginBounds.Top - 25, e.MarginBounds.Width, 25), nearFormat);
                        g.DrawString(selectCondition[1], infoFont, Brushes.Blue,
                            new Rectangle(e.MarginBounds.Left, e.MarginBounds.Top - 25, e.MarginBounds.Width, 25), farFormat);
                        break;
                    case 3:
                        g.DrawString(selectCondition[0], infoFont, Brushes.Blue,
                            new Rectangle(e.MarginBounds.Left, e.MarginBounds.Top - 25, e.MarginBounds.Width, 25), nearFormat);
                        g.DrawString(selectCondition[1], infoFont, Brushes.Blue,
                            new Rectangle(e.MarginBounds.Left, e.MarginBounds.Top - 25, e.MarginBounds.Width, 25), centerFormat);
                        g.DrawString(selectCondition[2], infoFont, Brushes.Blue,
                            new Rectangle(e.MarginBounds.Left, e.MarginBounds.Top - 25, e.MarginBounds.Width, 25), farFormat);
                        break;

                    default:
                        break;
                }
            }
            // The footer sits 5 pixels below the last printed row; y is that row's top, so
            // rowHeight is added.
            if (man != "")
            {
                g.DrawString("制表：" + man, infoFont, Brushes.Black,
                    new Rectangle(e.MarginBounds.Left, y + rowHeight + 5, e.MarginBounds.Width, 25), nearFormat);
                g.DrawString("日期：" + DateTime.Now.ToLongDateString(), infoFont, Brushes.Black,
                    new Rectangle(e.MarginBounds.Left, y + rowHeight + 5, e.MarginBounds.Width, 25), farFormat);
            }
            else
            {
                g.DrawString("日期：" + DateTime.Now.ToLongDateString(), infoFont, Brushes.Black,
                    new Rectangle(e.MarginBounds.Left, y + rowHeight + 5, e.MarginBounds.Width, 25), centerFormat);
            }
            // Ceiling division per band. Example: 100 rows at 49 per page gives 2 full pages plus
            // 2 rows, so 3.
            int pageTotal = (rowCount % perPagerowNum == 0) ? (rowCount / perPagerowNum) :
                ((rowCount / perPagerowNum) + 1);
            string pageText = "第" + printPageCount.ToString() + "页,共" + pageTotal.ToString() + "页";
            g.DrawString(pageText, printFont, Brushes.Black,
                new Rectangle(e.MarginBounds.Left, e.MarginBounds.Bottom + 25, e.MarginBounds.Width, 25), centerFormat);
            Font titleFont = new Font("宋体", 18, FontStyle.Bold);
            // An empty title takes the grid caption and keeps it for later pages and print jobs.
            if (title == "" && grid.CaptionText != "")
                title = grid.CaptionText;
            if (title != "")
                if (perPagePrintTitle)
                    g.DrawString(title, titleFont, Brushes.Blue,
                        new Rectangle(e.MarginBounds.Left, e.MarginBounds.Top - 70, e.MarginBounds.Width, 50), centerFormat);
                else
                {
                    // printPageCount restarts with each column band, so the title is drawn on the
                    // first page of every band.
                    if (printPageCount == 1)
                        g.DrawString(title, titleFont, Brushes.Blue,
                            new Rectangle(e.MarginBounds.Left, e.MarginBounds.Top - 70, e.MarginBounds.Width, 50), centerFormat);
                }
            //如果有多的列需要输出
            if (nextFirstCol != 0)
            {
                // Reached only on a band's last page, because page breaks clear nextFirstCol; the
                // next page starts the following band at row 0 as page 1.
                curCol = nextFirstCol;
                isColHasMore = true;
                e.HasMorePages = true;
                //这里必须初始化，因为下一次打印还需要
                nextFirstCol = 0;
                //数据从起始行打印
                curRow = 0;
                printPageCount = 0;

            }

            titleFont.Dispose();
            infoFont.Dispose();
            columnFont.Dispose();
            centerFormat.Dispose();
            farFormat.Dispose();
            nearFormat.Dispose();
        }
	}
}

using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
namespace myGrid
{
	/// <summary>
	/// 用于显示image
	/// </summary>
	public class DataGridImageColumn:DataGridColumnStyle
	{	
		/// <summary>
		/// Display-only column whose cells hold image bytes. Abort, Commit and Edit do nothing, and
		/// Commit returns true so leaving a cell never fails.
		/// </summary>
		public DataGridImageColumn():base()
		{		
		}
        /// <summary>
        /// 将二进制流转为Image
        /// </summary>
        /// <param name="imageByte">二进制流</param>
		private Image ToImage(byte[] imageByte)
		{
			try
			{
				// The stream stays open, as the image reads from it for as long as it lives.
				MemoryStream mStream = new MemoryStream(imageByte);
				return Image.FromStream(mStream);
			}
			catch
			{
				// Bytes that are not a readable image give a blank cell. No message is shown, as
				// closing it would repaint the cell and show it again.
				return null;
			}
		}

        /// <summary>
        /// 绘制单元格
        /// </summary>
		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
		{
			
			Image image;
			try
			{
				// DBNull or any value that is not a byte array fails the cast and leaves the cell
				// blank.
				image = ToImage((byte[])this.GetColumnValueAtRow(source,rowNum));
			} 
			catch
			{
				image = null;
			}
			
			// The background is filled first so a blank cell still covers old content.
			g.FillRectangle(backBrush,bounds);
			
			// Draw image
			if (image!=null)
			{
				g.DrawImage(image,bounds);
				image.Dispose();
			}
		}

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum)
        {
            Paint(g, bounds, source, rowNum, false);
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, bool alignToRight)
		{
			// Background is always white here, not the table style colour.
			Brush backBrush=Brushes.White;
			Paint(g, bounds, source, rowNum, backBrush, backBrush, alignToRight);
		}

		protected override int GetMinimumHeight()
		{
			return 22;
		}

		protected override int GetPreferredHeight(Graphics g, object value)
		{
			return 22;
		}

		protected override Size GetPreferredSize(Graphics g, object Value)
		{
			// Fixed at 60 by 22 whatever the image size.
			return new Size(60, 22);
		}

		protected override void Abort(int rowNum)
		{
		}

		protected override bool Commit(CurrencyManager dataSource, int rowNum)
		{
			return true;
		}

		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
		{
		}
	}
}

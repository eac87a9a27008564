using System;
using System.Windows.Forms;
using System.Drawing;

namespace myGrid
{
	/// <summary>
	/// Summary description for DataGridTrueColumn.
	/// </summary>
	public class DataGridTrueColumn : DataGridBoolColumn
	{
		private SolidBrush sb;

		public DataGridTrueColumn():this(Color.Red)
		{
		}

		public DataGridTrueColumn(Color trueColor)
		{
			// The cell never enters the null state: a click toggles between true and false, and
			// only a true value gets the highlight.
			AllowNull = false;
			FalseValue = false;
			TrueValue = true;
			sb = new SolidBrush(trueColor);
		}

		public SolidBrush SolidBrush
		{
			get
			{
				return sb;
			}
			set
			{
				sb = value;
			}
		}

		protected override void Paint(Graphics g,Rectangle bounds,
			CurrencyManager source,int rowNum,Brush backBrush,Brush foreBrush,bool alignToRight)
		{
			// The highlight brush replaces the background brush; with no brush set, the cell
			// paints normally.
			if(GetColumnValueAtRow(source,rowNum).Equals(true) && sb != null)
				base.Paint(g,bounds,source,rowNum,sb,foreBrush,alignToRight);
			else
				base.Paint(g,bounds,source,rowNum,backBrush,foreBrush,alignToRight);
		}

		public void Dispose()
		{
			// The brush is disposed here, including one set through the property.
			if(sb != null)
				sb.Dispose();
			base.Dispose ();
		}
	}
}

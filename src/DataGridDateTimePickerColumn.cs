/*
 * Hosts one shared DateTimePicker in a DataGrid column for editing date cells and paints cells as
 * plain text otherwise. Edit reads the cell into oldValue, using 1900/1/1 when the cell is DBNull,
 * and RollBack loads that date into the picker, or the current time for 1900/1/1. Commit writes
 * the picker's date back as a short date string, but only when Edit has set isEdit; EndEdit clears
 * the flag. SetDataGridInColumn must run before the picker can appear, as it adds the picker to
 * the grid's controls.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
namespace myGrid
{
	/// <summary>
	/// 存储日期时间的DataGridColumn．
	/// </summary>
	public class DataGridDateTimePickerColumn:DataGridColumnStyle
	{
		/// <summary>
		/// One picker is reused for every cell and hidden between edits.
		/// </summary>
		private DateTimePicker dtp;
		private bool isEdit;
		/// <summary>
		/// Cell date at the start of the edit, or 1900/1/1 when the cell was DBNull.
		/// </summary>
		private DateTime oldValue;
		public DataGridDateTimePickerColumn (): base ()
		{
			dtp = new DateTimePicker();
			// Short format shows the date only, matching the short date string Commit stores.
			dtp.Format=DateTimePickerFormat.Short;
			isEdit = false;
		}

		public DateTimePicker GetDateTimePicker 
		{
			get {
				return this.dtp;
			}
		}

		public int DataGridTableLineWidth
		{
			get
			{
				if (this.DataGridTableStyle.GridLineStyle ==DataGridLineStyle.Solid)
					return 1;
				else
					return 0;
			}
		}

		private void HideDateTimePicker ()
		{
			dtp.Visible =false;
		}

		private void RollBack ()
		{
			// 1900/1/1 is read as no value, so a cell that really holds 1900/1/1 also opens
			// showing the current time.
			if (oldValue == DateTime.Parse ("1900/1/1"))
				dtp.Value = DateTime.Now;
			else
				dtp.Value = oldValue;
		}

		private void EndEdit ()
		{
			isEdit = false;
			Invalidate ();
		}

		protected override void Abort (int rowNum)
		{
			RollBack ();
			HideDateTimePicker ();
			EndEdit ();
		}

		protected override bool Commit (CurrencyManager dataSource, int rowNum)
		{
			HideDateTimePicker ();
			if (isEdit)
			{
				try
				{
					if (DataGridTableStyle.DataGrid.ReadOnly != true)
						this.SetColumnValueAtRow (dataSource, rowNum, dtp.Value.ToShortDateString()) ;
				}
				catch (Exception ex)
				{
					// On failure isEdit stays set and false is returned, leaving the edit open.
					MessageBox.Show (ex.Message);
					RollBack ();
					return false;
				}
				EndEdit ();
			}
			return true;
		}

		protected override void Edit (CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
		{
			// These steps run before the try, so a value Convert.ToDateTime cannot read makes Edit
			// throw rather than show a message.
			object value = this.GetColumnValueAtRow (source, rowNum);
			// A cell without a date is recorded as 1900/1/1, the 'no value' that RollBack knows.
			if (value == System.DBNull.Value)
				oldValue = DateTime.Parse ("1900/1/1");
			else
				oldValue = Convert.ToDateTime (value);
			try
			{
				// Read-only or hidden cells still show the picker, but disabled.
				if (!cellIsVisible || ReadOnly == true)
					dtp.Enabled =false;
				else
					dtp.Enabled =true;
				dtp.Visible =true;
				dtp.Bounds = bounds;
				// The picker shows the cell's date, or now when there is none.
				RollBack ();
				dtp.Focus ();
				DataGridTableStyle.DataGrid.Invalidate (bounds);
				// Commit writes only after this is set; a failure inside the try leaves it
				// unchanged.
				isEdit = true;
			}
			catch (Exception ex)
			{
				RollBack ();
				MessageBox.Show (ex.Message);
			}
		}

		protected override void SetDataGridInColumn (DataGrid value)
		{
			base.SetDataGridInColumn (value);
			// The picker leaves its previous grid; a null grid only removes it, and a new grid
			// gets it hidden until Edit.
			if (dtp.Parent != value && dtp.Parent != null)
				dtp.Parent.Controls.Remove (dtp);
			if (value != null)
			{
				dtp.Visible =false;
				value.Controls.Add (dtp);
			}		
		}

		protected override void ConcedeFocus ()
		{
			dtp.Visible =false;
		}

		protected override void Paint (System.Drawing.Graphics g, System.Drawing.Rectangle bounds, CurrencyManager source, int rowNum)
		{
			// Brushes made from the table style colours are disposed by using once painting ends.
			using (Brush backBrush = new SolidBrush (DataGridTableStyle.BackColor), foreBrush = new SolidBrush (DataGridTableStyle.ForeColor))
				this.Paint (g,bounds,source,rowNum,backBrush,foreBrush,false);
		}

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, bool alignToRight)
        {
			using (Brush backBrush = new SolidBrush (DataGridTableStyle.BackColor), foreBrush = new SolidBrush (DataGridTableStyle.ForeColor))
				this.Paint (g,bounds,source,rowNum,backBrush,foreBrush,alignToRight);
		}

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            System.Drawing.StringFormat format = new StringFormat();
            if (alignToRight)
                format.FormatFlags = StringFormatFlags.DirectionRightToLeft;

            // Set horizontal alignment of the column text
            switch (this.Alignment)
            {
                case HorizontalAlignment.Left:
                    format.Alignment = System.Drawing.StringAlignment.Near;
                    break;
                case HorizontalAlignment.Right:
                    format.Alignment = System.Drawing.StringAlignment.Far;
                    break;
                case HorizontalAlignment.Center:
                    format.Alignment = System.Drawing.StringAlignment.Center;
                    break;
            }

            // Do not wrap the text.
            format.FormatFlags |= StringFormatFlags.NoWrap;

            string text;
            // DBNull shows NullText; any other value shows its ToString form, so the text depends
            // on the value's type and the current culture.
            if (GetColumnValueAtRow(source, rowNum) == System.DBNull.Value)
                text = NullText;
            else
                text = GetColumnValueAtRow(source, rowNum).ToString();

            // Draw the cell text
            g.FillRectangle(backBrush, bounds);
            g.DrawString(text, this.DataGridTableStyle.DataGrid.Font, foreBrush, bounds, format);
            format.Dispose();
        }

        protected override int GetPreferredHeight(Graphics g, object value)
        {
            // Every row gets the picker's preferred height, whatever the value.
            return dtp.PreferredHeight;
        }

        protected override int GetMinimumHeight()
        {
            return dtp.PreferredHeight;
        }

        protected override Size GetPreferredSize(Graphics g, object value)
        {
            // Size follows the picker's current bounds, which Edit sets to the last edited cell,
            // plus the grid-line width.
            return new Size()
            {
                Height = dtp.Bounds.Height,
                Width = dtp.Bounds.Width + DataGridTableLineWidth
            };
        }
    }
}

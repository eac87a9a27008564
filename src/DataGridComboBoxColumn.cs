/*
 * Hosts one shared ComboBox inside a DataGrid column so a cell can be edited by picking or typing
 * a value, and draws cells as plain text when they are not being edited. The constructors fill the
 * list, SetDataGridInColumn puts the combo on the grid, Edit places it over the cell and loads the
 * cell's text, and Commit or Abort ends the edit. The isEdit flag, set by Edit and cleared by
 * EndEdit, decides whether Commit writes back. oldValue is captured at the start of Edit and is
 * what RollBack restores after Abort or a failed write.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
namespace myGrid
{
	public class DataGridComboBoxColumn:DataGridColumnStyle
	{
		/// <summary>
		/// One combo is reused for every cell of the column; it sits in the grid's Controls once
		/// SetDataGridInColumn has run.
		/// </summary>
		private ComboBox cbo;
		private bool isEdit;
		/// <summary>
		/// Text the combo showed when Edit began, before the cell's value was loaded into it.
		/// </summary>
		private string oldValue;
		private int defaultSelectIndex;
		public DataGridComboBoxColumn (string[] str, ComboBoxStyle cboS,int defaultselectIndex): base ()
		{
			isEdit = false;
			oldValue = "";
			cbo = new ComboBox ();
			cbo.DropDownStyle = cboS;
			cbo.Items.Clear ();
			for (int i = 0; i < str.Length; i++)
				cbo.Items.Add (str[i]);
			defaultSelectIndex = defaultselectIndex;
			// An index of -1 leaves nothing selected; an index outside the item list makes the
			// SelectedIndex setter throw.
			cbo.SelectedIndex = defaultSelectIndex;
		}

		public DataGridComboBoxColumn (DataTable dt, string fieldName, ComboBoxStyle cboS, int defaultselectIndex): base ()
		{
			isEdit = false;
			oldValue = "";
			cbo = new ComboBox ();
			cbo.DropDownStyle = cboS;
			cbo.Items.Clear ();
			// Each row's fieldName value is added in its string form, so DBNull cells add an empty
			// item and repeated values add repeated items.
			for (int i = 0; i < dt.Rows.Count; i++)
        		cbo.Items.Add (dt.Rows[i][fieldName].ToString());
			defaultSelectIndex = defaultselectIndex;
			cbo.SelectedIndex = defaultSelectIndex;
		}

		public ComboBox CBO {
			get {
				return cbo;
			}
		}

		/// <summary>
		/// 1 when the table style draws solid grid lines, else 0; GetPreferredSize adds it to the
		/// measured width.
		/// </summary>
		public int DataGridTableLineWidth {
			get {
				if (this.DataGridTableStyle.GridLineStyle ==DataGridLineStyle.Solid)
					return 1;
				else
					return 0;
			}
		}

		/// <summary>
		/// In DropDownList style only a listed item can be shown, so the old text is matched
		/// against the items and an unlisted one clears the selection; other styles take the text
		/// directly.
		/// </summary>
		public void RollBack ()
		{
			if (cbo.DropDownStyle == ComboBoxStyle.DropDownList)
			{
				if (cbo.Items.Contains (oldValue))
					cbo.SelectedIndex = cbo.Items.IndexOf (oldValue);
				else
					cbo.SelectedIndex = -1;
			}
			else
				cbo.Text = oldValue;

		}

		/// <summary>
		/// DBNull maps to the column's NullText, which Commit later turns back into DBNull; null
		/// gives an empty string.
		/// </summary>
		public string GetText (object value)
		{
			if (value == System.DBNull.Value)
				return NullText;
			else if (value != null)
				return value.ToString ();
			else
				return string.Empty;
		}

		public void HideComboBox ()
		{
			cbo.Visible =false;
		}

		public void EndEdit ()
		{
			isEdit = false;
			Invalidate ();
		}

		/// <summary>
		/// Clearing isEdit last means a later Commit for this edit writes nothing.
		/// </summary>
		protected override void Abort (int rowNum)
		{
			RollBack ();
			HideComboBox ();
			EndEdit ();
		}

		protected override bool Commit (CurrencyManager dataSource, int rowNum)
		{
			// The combo is hidden first, so it disappears even when no edit was started.
			HideComboBox ();
			if (isEdit)
			{
				try
				{
					object newValue;
					// An empty DropDownList selection becomes NullText so the next step stores
					// DBNull. Typed text equal to NullText in a DropDown-style combo is stored as
					// DBNull too.
					if (cbo.DropDownStyle == ComboBoxStyle.DropDownList &&
					    cbo.SelectedIndex == -1)
                        newValue = NullText;
					else
						newValue = cbo.Text;
					if (this.NullText.Equals (newValue))
						newValue = System.Convert.DBNull;
					// On a read-only grid the edit ends without writing, and Commit still returns
					// true.
					if (DataGridTableStyle.DataGrid.ReadOnly != true)
						this.SetColumnValueAtRow (dataSource, rowNum, newValue);
				}
				catch (Exception ex)
				{
					// The combo goes back to oldValue and isEdit stays set, so the edit remains
					// open when false is returned.
					RollBack ();
					MessageBox.Show (ex.Message);
					return false;
				}
				EndEdit ();
			}
			return true;
		}

		protected override void ConcedeFocus ()
		{
			cbo.Visible =false;
		}

		protected override void Edit (CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
		{
			// Read before the cell's text is loaded below, so it holds what the combo last showed;
			// RollBack restores it.
			oldValue = cbo.Text;
			try
			{
				// Whether the combo is enabled is decided by visibility and the column's ReadOnly
				// property; in both branches it is shown at the cell bounds.
				if (!cellIsVisible || ReadOnly == true) 
				{
					cbo.Enabled =false;
					cbo.Visible =true;
					cbo.Bounds = bounds;
				}
				else
				{
					cbo.Enabled =true;
					cbo.Visible =true;
					cbo.Bounds = bounds;
				}

		        
				string text;
				// When the grid passes instantText, that text is shown instead of the stored
				// value.
				if (instantText!=null)
					text = instantText;
				else
					text = this.GetText (this.GetColumnValueAtRow (source, rowNum));
				if (cbo.DropDownStyle == ComboBoxStyle.DropDownList)
				{
					if (cbo.Items.Contains (text))
						cbo.SelectedIndex = cbo.Items.IndexOf (text);
					else
						cbo.SelectedIndex = -1;
				}
				else
					cbo.Text = text; 
		        	                        
				cbo.RightToLeft = DataGridTableStyle.DataGrid.RightToLeft;
				cbo.Focus ();
				// Without typed text the whole value is selected so typing replaces it; with typed
				// text the caret goes to the end so typing continues after it.
				if (instantText == null)
					cbo.SelectAll ();
				else 
					cbo.Select (cbo.Text.Length,0);
		                                   
				if (cbo.Visible)
					DataGridTableStyle.DataGrid.Invalidate (bounds);
					// Set whenever the steps above succeed, whether or not the combo is visible;
					// Commit writes only when it is set.
					isEdit = true;
			}
			catch (Exception ex)
			{
				// On failure isEdit keeps the value it had before this call.
				RollBack ();
				MessageBox.Show (ex.Message);
				return;
			}              
		}

		/// <summary>
		/// Brushes come from the table style colours and are disposed once drawing ends.
		/// </summary>
		private void PaintText(Graphics g, string text, Rectangle rect, bool alignToRight)
		{
			Brush backBrush = new SolidBrush (this.DataGridTableStyle.BackColor);
			Brush foreBrush = new SolidBrush (DataGridTableStyle.ForeColor);
			PaintText(g, text,rect, backBrush, foreBrush, alignToRight);
			backBrush.Dispose();
			foreBrush.Dispose();
		}

		private void PaintText(Graphics g, string text, Rectangle rect, Brush backBrush, Brush foreBrush, bool alignToRight)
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

           	// Draw the cell text, moved down 3 pixels.
           	g.FillRectangle(backBrush, rect);
           	// rect is a copy of the caller's struct, so the 3-pixel shift moves only the text, not
           	// the filled background or the caller's bounds.
           	rect.Offset (0,3);
           	g.DrawString (text, this.DataGridTableStyle.DataGrid.Font, foreBrush, rect, format);
           	format.Dispose();
       	}

        /// <summary>
        /// Passes alignToRight false, which leads to the overload that paints with the table style
        /// colours.
        /// </summary>
        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum)
        {
            Paint(g, bounds, source, rowNum, false);
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
			string text;
			text = GetText (GetColumnValueAtRow (source, rowNum));
			PaintText (g,text,bounds,backBrush, foreBrush, alignToRight);
		}

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, bool alignToRight)
        {
			string text;
			text = GetText (GetColumnValueAtRow (source,rowNum));
			PaintText (g,text,bounds,alignToRight);
		}

		/// <summary>
		/// One pixel less than the combo's own preferred height.
		/// </summary>
		protected override int GetMinimumHeight ()
		{
			return cbo.PreferredHeight-1;
		}

		protected override int GetPreferredHeight (Graphics g, object value)
		{
			// Each search starts 2 characters after the last line break found, so -2 starts at 0.
			int lineBreakIndex =-2;
			int lineNum=0;
			string text =GetText (value);
			while (lineBreakIndex != -1)
			{
				lineBreakIndex = text.IndexOf ("\r\n",lineBreakIndex + 2);
				lineNum++;
			}
            // Each line takes the font height, and PaintText draws the text 3 pixels down.
            return lineNum * this.DataGridTableStyle.DataGrid.Font.Height + 3;
		}

		protected override Size GetPreferredSize (Graphics g, object value)
		{
			// Size.Ceiling rounds the measured float size up to whole pixels before the grid-line
			// width is added.
			Size size= Size.Ceiling (g.MeasureString (this.GetText (value),this.DataGridTableStyle.DataGrid.Font));
			size.Width +=this.DataGridTableLineWidth ;
			size.Height -=1;
			return size;
		}

		protected override void SetDataGridInColumn (DataGrid value)
		{
			base.SetDataGridInColumn (value);
			// The combo leaves its previous parent when the column moves to another grid or to
			// none, and is added hidden to a new grid so it only shows during Edit.
			if (cbo.Parent != value && cbo.Parent!= null)
		        cbo.Parent.Controls.Remove (cbo);
			if (value != null)
			{
				cbo.Visible =false;
				value.Controls.Add (cbo);
			}
		}

        /// <summary>
        /// Applies the same loading rule as Edit, but without showing or focusing the combo and
        /// without touching oldValue or isEdit.
        /// </summary>
        protected override void UpdateUI(CurrencyManager source, int rowNum, string instantText)
        {
			string text;
			if (instantText!=null)
				text =instantText;
			else
				text = GetText(GetColumnValueAtRow (source, rowNum));
			if (cbo.DropDownStyle == ComboBoxStyle.DropDownList)
			{
				if (cbo.Items.Contains (text))
					cbo.SelectedIndex = cbo.Items.IndexOf (text);
				else
					cbo.SelectedIndex = -1;
			}
			else
				cbo.Text = text;
		}
    }
}

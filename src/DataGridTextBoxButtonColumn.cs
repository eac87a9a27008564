using System;
using System.Windows.Forms;
using System.Drawing;

namespace myGrid
{
	/// <summary>
	/// Summary description for DataGridTextBoxButtonColumn.
	/// </summary>
	public class DataGridTextBoxButtonColumn : DataGridTextBoxColumn 
	{
		private Button btn;
		private bool isEdit;
		private int rowIndex;

		// public event click event
		public delegate void ClickEventHandler(object sender,EventArgs e,int rowNum,string mappingName);
		// event accessor
		public event ClickEventHandler Click;

		public DataGridTextBoxButtonColumn():base()
		{
			btn = new Button();
			btn.Click +=new EventHandler(this.DoClick);
			isEdit = false;
			btn.BackColor = Color.DarkGoldenrod;
			btn.Text = "...";
		}

		// return corresponding button
		public Button GetButton
		{
			get
			{
				return btn;
			}
		}

		// return width if grid line in current grid use GridLineStyle.Solid and 0 if use GridLineStyle.none
		public int DataGridTableLineWidth
		{
			get
			{
				if(DataGridTableStyle.GridLineStyle == DataGridLineStyle.Solid)
					return 1;
				else
					return 0;
			}
		}

		// hide button
		void HideButton()
		{
			btn.Visible = false;
		}

		// don't change data
		void RollBack()
		{
			btn.Visible = false;
		}

		// end change data
		void EndEdit()
		{
			isEdit = false;
			this.Invalidate();
		}

		#region rewrite event

		protected override void Abort(int rowNum) 
		{
			HideButton();
			RollBack();
			EndEdit();
		}

		protected override bool Commit(CurrencyManager dataSource,int rowNum)
		{
			// Only hides the button when an edit is open; commit itself never fails.
			if(isEdit)
			{
				HideButton();
				EndEdit();
			}
			return true;
		}

		protected override void Edit(CurrencyManager source,int rowNum,Rectangle bounds,
			bool readOnly,string instantText,bool cellIsVisible)
		{
			Rectangle r = new Rectangle();
			r.Y = bounds.Y;
			r.Height = bounds.Height;
			// Kept so a later button click reports the row that was last edited, not the one under
			// the mouse.
			rowIndex = rowNum;
			
			// The button is at most 25 pixels wide and sits at the right edge of the cell; a 100
			// wide cell at X 10 gives a button from X 85 to 110.
			if(bounds.Width <= 25)
				r.Width = bounds.Width;
			else
				r.Width = 25;

			r.X = bounds.X + bounds.Width - r.Width;

			if(cellIsVisible && !readOnly)
			{
				btn.Visible = true;
				btn.Bounds = r;
			}
			else
				btn.Visible = false;

			// redraw the button area of the grid
			if(btn.Visible)
				DataGridTableStyle.DataGrid.Invalidate(r);

			isEdit = true;
		}

		// lose focus
		protected override void ConcedeFocus() 
		{
			btn.Visible = false;
		}

		// return the height better minimum
		protected override int GetMinimumHeight() 
		{
			return btn.Height;
		}

		// return preferred height
		protected override int GetPreferredHeight(Graphics g,object value) 
		{
			return btn.Height;
		}

		// return desired size
		protected override Size GetPreferredSize(Graphics g,object value) 
		{
			Size size = new Size();
			size.Height = btn.Height;
			// Adds one pixel when solid grid lines are drawn, so the cell keeps room for its line.
			size.Width = Width + DataGridTableLineWidth;
			return size;
		}

		// connect button with grid control. need remove or add button
		protected override void SetDataGridInColumn(DataGrid value) 
		{
			// Takes the button off its old grid before adding it to the new one, so a single
			// button never belongs to two grids.
			if(btn.Parent != value && btn.Parent != null)
				btn.Parent.Controls.Remove(btn);
			if(value != null) 
			{
				// Stays hidden until Edit shows it on a writable, visible cell.
				btn.Visible = false;
				value.Controls.Add(btn);
			}
		}

		#endregion
		// handle button click
		void DoClick (object sender,EventArgs e)
		{
			// Nothing is raised when no handler is attached.
			if(Click != null)
				Click(sender,e,rowIndex,MappingName);
		}
	}
}

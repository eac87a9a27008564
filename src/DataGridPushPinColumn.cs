/*
 * A DataGrid column for boolean values that draws one of two images in each cell and, for the row
 * being edited, lays a PushPinControl over the cell. Edit only records the row and invalidates.
 * The next Paint of that row creates the control, adds it to the grid and hooks CurrentCellChanged
 * and Scroll, so moving to another cell or scrolling removes it. CommitEdit and Abort also clear
 * editRow and dispose the control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace myGrid
{

    public class DataGridPushPinColumn : DataGridBoolColumn
    {
        /// <summary>
        /// The overlay control for the edited row, or null when none is shown; Paint creates one
        /// only while this is null, so there is at most one at a time.
        /// </summary>
        PushPinControl ppc;
        /// <summary>
        /// The value read by the last Paint, handed to a newly created control.
        /// </summary>
        bool val;
        // Images for the true and false states of the column value
        ImageList imgL = new ImageList();

        // Current edit row for highlighting, etc.
        int editRow;

        public DataGridPushPinColumn()
        {

            this.FalseValue = false;
            this.TrueValue = true;
            ppc = null;

            // Index 0 holds the true image and index 1 the false one, matching Paint's lookup;
            // Image.FromFile throws if a file is missing, so construction fails.
            Image trueImage = Image.FromFile(Application.StartupPath + "/tb/true.ico");
            Image falseImage = Image.FromFile(Application.StartupPath + "/tb/false.ico");
            imgL.Images.Add(trueImage);
            imgL.Images.Add(falseImage);


            // -1 means no row is in edit, since row numbers start at 0.
            editRow = -1;
            imgL.TransparentColor = Color.Transparent;
                      
        }
        public ImageList ImageList
        {
            get { return imgL; }
            set { imgL = value; }
        }

        protected override void Abort(int rowNum)
        {
            if (ppc != null)
            {
                DataGridTableStyle.DataGrid.Controls.Remove(ppc);
                ppc.Dispose();
                ppc = null;
            }

            editRow = -1;
        }

        /// <summary>
        /// Reports success without writing anything; values are stored by CommitEdit or SetValue
        /// instead.
        /// </summary>
        protected override bool Commit(CurrencyManager dataSource, int rowNum)
        {
            return true;
        }

        /// <summary>
        /// Shows nothing itself; the invalidation makes Paint build the overlay for editRow.
        /// </summary>
        protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
        {
            editRow = rowNum;
            Invalidate();
        }

        protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText)
        {
            Edit(source, rowNum, bounds, readOnly, instantText, false);
        }

        protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly)
        {
            Edit(source, rowNum, bounds, readOnly, "", false);
        }

        /// <summary>
        /// Clearing editRow first keeps later paints from creating the overlay again.
        /// </summary>
        public void CommitEdit(CurrencyManager source, int rowNum, bool val)
        {
            editRow = -1;
            SetColumnValueAtRow(source, rowNum, val);
            if (ppc != null)
            {
                DataGridTableStyle.DataGrid.Controls.Remove(ppc);
                ppc.Dispose();
                ppc = null;
            }
        }	
        public new void Dispose()
        {
            base.Dispose();
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum)
        {
           
                // Both brushes are white, so this path ignores the grid's own colors.
                Brush b = Brushes.White;
                Paint(g, bounds, source, rowNum, b, b, false);
           
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, bool alignToRight)
        {

                Brush b = Brushes.White;
                Paint(g, bounds, source, rowNum, b, b, alignToRight);
            
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum,Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            
            Image img;
            // Any value other than true, such as DBNull, shows the false image.
            if (GetColumnValueAtRow(source, rowNum).Equals(true))
            {
                this.val = true;
                img = imgL.Images[0];
            }
            else
            {
                this.val = false;
                img = imgL.Images[1];
            }



            g.FillRectangle(backBrush, bounds);
            // Width is capped at 20 pixels and height is the cell height minus 4; for a 60 by 24
            // cell the image is 20 by 20 at offsets 20 and 2.
            int width = 20;
            if (bounds.Width < 20)
                width = bounds.Width;
            int height = bounds.Height - 4;
            g.DrawImage(img,
                bounds.Left + (bounds.Width - width) / 2,// Horizontal center in cell
                bounds.Top + (bounds.Height - height) / 2,// Vertical center in cell
                width, height);
            // The image list hands out a new copy of the image on each read.
            img.Dispose();

            // The overlay is built here because the cell bounds are only known at paint time.
            if ((editRow == rowNum) && (ppc == null))
            {
                ppc = new PushPinControl(val, this, source, rowNum);
                ppc.Bounds = bounds;
                DataGridTableStyle.DataGrid.Controls.Add(ppc);

                // Hide edit control in some conditions
                DataGridTableStyle.DataGrid.CurrentCellChanged += new EventHandler(HidePushPinControl);

                DataGridTableStyle.DataGrid.Scroll += new EventHandler(HidePushPinControl);
            }


        }

        /// <summary>
        /// Writes the value without ending the edit or removing the overlay.
        /// </summary>
        public void SetValue(CurrencyManager dataSource, int rowNum, bool val)
        {
            SetColumnValueAtRow(dataSource, rowNum, val);
        }

        // Handler to hide push pin control
        private void HidePushPinControl(object sender, EventArgs e)
        {
            // Unregister events
            DataGridTableStyle.DataGrid.CurrentCellChanged -=
                new EventHandler(HidePushPinControl);
            // Handlers are removed so a later move or scroll does not run this again for a control
            // already gone.
            DataGridTableStyle.DataGrid.Scroll -=
                new EventHandler(HidePushPinControl);

            if (ppc != null)
            {
                DataGridTableStyle.DataGrid.Controls.Remove(ppc);
                ppc.Dispose();
                ppc = null;
            }
            // Ends the edit, so the next paint of that row does not add the control again.
            editRow = -1;
            // Repaints the column so the cell shows its image without the overlay.
            Invalidate();
        }

 
    }
}

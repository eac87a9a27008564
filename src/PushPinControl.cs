using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace myGrid
{
	/// <summary>
	/// Grid cell editor that shows a true or false icon and toggles it on click.
	/// </summary>
	public class PushPinControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ImageList imgL;
        private System.Windows.Forms.ToolTip tt;
		private bool val=false;

		private System.ComponentModel.IContainer components;

		private DataGridPushPinColumn dppc;
		private CurrencyManager dataSource;
		private int rowNum;
		private Image trueImage,falseImage;

		public PushPinControl(bool Pval,DataGridPushPinColumn pdppc, CurrencyManager pdataSource, 
			int prowNum)
		{
			dataSource=pdataSource;
			rowNum=prowNum;
			dppc=pdppc;
			components = new System.ComponentModel.Container();

			// Both icons load from the tb folder beside the executable; a missing file throws
			// here.
			trueImage=Image.FromFile(Application.StartupPath + "/tb/true.ico");
			falseImage=Image.FromFile(Application.StartupPath + "/tb/false.ico");

			val=Pval;

			imgL=new ImageList();

			// Order matters: index 0 is the true icon and index 1 the false icon, as OnPaint
			// expects.
			imgL.Images.Add(trueImage);
			imgL.Images.Add(falseImage);

			imgL.TransparentColor=Color.Transparent;

            this.tt = new System.Windows.Forms.ToolTip(this.components);

            if(val)
                this.tt.SetToolTip(this,"True");
            else
                this.tt.SetToolTip(this,"False");

			this.Name="PushPinControl";
            
			this.Click += new System.EventHandler(this.DoClick);
			this.Leave +=new System.EventHandler(this.DoLeave);
		}

		// The image list draws from the loaded icons for as long as it is used, so they are
		// released with the control.
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				imgL.Dispose();
				trueImage.Dispose();
				falseImage.Dispose();
			}
			base.Dispose(disposing);
		}

		public ImageList ImageList{
			get{ return imgL; }
			set{ imgL=value; }
		}

		public ToolTip ToolTip
		{
			get{ return this.tt; }
			set{ this.tt=value; }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Brush brush=Brushes.MidnightBlue;

			Image image=null;

			if(val)
				image=imgL.Images[0];
			else
				image=imgL.Images[1];

			int width=20;

			if(width>Bounds.Width)
				width=Bounds.Width;

			// Leaves a 2-pixel margin top and bottom, e.g. a 24-pixel cell draws a 20-pixel icon
			// at y=2.
			int height=Bounds.Height-4;

			e.Graphics.FillRectangle(brush,0,0,Bounds.Width,Bounds.Height);

			e.Graphics.DrawImage(image,(Bounds.Width-20)/2,2,
				width,height);
			// The image list hands out a new copy of the image on each read.
			image.Dispose();
		}

		private void DoClick(object sender, System.EventArgs e)
		{
            // Only local state changes here; the row is written when focus leaves.
            val=(!val);

            if(val)
                 this.tt.SetToolTip(this,"True");
             else
                 this.tt.SetToolTip(this,"False");

            this.Invalidate();
        }
        
		private void DoLeave(object sender, System.EventArgs e)
		{
			Visible=false;
			// Without a column the toggled value is never saved.
			if(dppc!=null)
				dppc.CommitEdit(dataSource,rowNum,val);
		}
	}
}

/*
 * Shows a 256-color palette as a 32 by 8 grid of swatches. As the mouse moves over it, the list
 * shows the hovered index and its RGB value. If an EPF file is given, it also shows how many bytes
 * of each valid frame hold that index. The constructor builds the list rows in a fixed order, and
 * the mouse handler later fills them by position.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
namespace EPFTool
{
	/// <summary>
	/// Summary description for PaletteWindow.
	/// </summary>
	public class PaletteWindow : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		
		private ColorDialog colorDialog;
		private PictureBox paletteBox;
		private ListView listDetails;
		private ColumnHeader nameColumn;
		private ColumnHeader valueColumn;
		
		private Palette256 palette;
		private EPFFile epf;
		/// <summary>
		/// Starts at -1 so the first hover always fills the list.
		/// </summary>
		private int mouseOverIndex = -1;
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if (components != null)
					components.Dispose();
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.colorDialog = new System.Windows.Forms.ColorDialog();
			this.paletteBox = new System.Windows.Forms.PictureBox();
			this.listDetails = new System.Windows.Forms.ListView();
			this.nameColumn = new System.Windows.Forms.ColumnHeader();
			this.valueColumn = new System.Windows.Forms.ColumnHeader();
			((System.ComponentModel.ISupportInitialize)(this.paletteBox)).BeginInit();
			this.SuspendLayout();
			//
			// colorDialog
			//
			this.colorDialog.AnyColor = true;
			this.colorDialog.FullOpen = true;
			this.colorDialog.SolidColorOnly = true;
			//
			// paletteBox
			//
			this.paletteBox.Location = new System.Drawing.Point(4, 4);
			this.paletteBox.Name = "paletteBox";
			this.paletteBox.Size = new System.Drawing.Size(290, 74);
			this.paletteBox.TabIndex = 0;
			this.paletteBox.TabStop = false;
			this.paletteBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.paletteBox_MouseMove);
			this.paletteBox.Paint += new System.Windows.Forms.PaintEventHandler(this.paletteBox_Paint);
			//
			// listDetails
			//
			this.listDetails.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.nameColumn,
				this.valueColumn});
			this.listDetails.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listDetails.Location = new System.Drawing.Point(4, 84);
			this.listDetails.Name = "listDetails";
			this.listDetails.Size = new System.Drawing.Size(288, 104);
			this.listDetails.TabIndex = 1;
			this.listDetails.UseCompatibleStateImageBehavior = false;
			this.listDetails.View = System.Windows.Forms.View.Details;
			//
			// nameColumn
			//
			this.nameColumn.Text = "Field Name";
			this.nameColumn.Width = 120;
			//
			// valueColumn
			//
			this.valueColumn.Text = "Value";
			this.valueColumn.TextAlign = HorizontalAlignment.Center;
			this.valueColumn.Width = 120;
			//
			// PaletteWindow
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(298, 193);
			this.Controls.Add(this.listDetails);
			this.Controls.Add(this.paletteBox);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PaletteWindow";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Palette";
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.PaletteWindow_Paint);
			((System.ComponentModel.ISupportInitialize)(this.paletteBox)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
		
		public Palette256 Palette {
			get { return this.palette; }
			set { this.palette = value; }
		}
		
		public PaletteWindow(Palette256 p, EPFFile file)
		{
			this.palette = p;
			this.epf = file;
			InitializeComponent();
			this.Text = "Palette - [" + Path.GetFileName(p.FileName) + "]";
			
			// Rows 0 and 1 hold the index and the color, and each valid frame then gets one row
			// from row 2 on, in frame order. The mouse handler walks the frames the same way, so
			// both loops must skip the same frames. Frame numbers also count invalid frames, so
			// the labels can jump from Frame 1 to Frame 3.
			this.listDetails.BeginUpdate();
			this.listDetails.Items.Clear();
			ListViewItem i = null;
			// Add the palette items first
			i = this.listDetails.Items.Add("Palette Index");
			i.SubItems.Add("");
			
			i = this.listDetails.Items.Add("Color Value");
			i.SubItems.Add("");
			
			// Add the epf items now
			if(file != null) {
				int frameCounter = 1;
				foreach (EPFFrame frame in file.Frames) {
					if(frame.IsValid) {
						i = this.listDetails.Items.Add("Frame " + frameCounter + " References");
						i.SubItems.Add("");
					}
					frameCounter++;
				}
			}
			this.listDetails.EndUpdate();
		}
		
		#region Event Handlers
		private void paletteBox_Paint(object sender, PaintEventArgs e)
		{	
			Pen p = new Pen(System.Drawing.Color.Black);
			// Each cell is 9 pixels: a 9 by 9 black border with an 8 by 8 fill one pixel inside
			// it. Cell (x, y) shows color y*32+x, and the whole grid spans 288 by 72 pixels of the
			// 290 by 74 box.
			for(int y = 0; y < 8; y++) {
				for(int x = 0; x < 32; x++) {
					// Draw the color fill rectangle first
					SolidBrush fill = new SolidBrush(palette[(y*32)+x]);
					e.Graphics.FillRectangle(
						fill,
						new Rectangle((x*9)+1, (y*9)+1, 8, 8)
					);
					fill.Dispose();
					
					// Draw the border rectangle second
					e.Graphics.DrawRectangle(
						p,
						new Rectangle((x*9), (y*9), 9, 9)
					);
				}
			}
			p.Dispose();
		}
		
		private void PaletteWindow_Paint(object sender, PaintEventArgs e)
		{
			this.paletteBox.Invalidate();
		}
		
		private void paletteBox_MouseMove(object sender, MouseEventArgs e)
		{
			// Example: a pointer at (50, 20) gives column 5, row 2 and index 2*32+5 = 69.
			int xIndex = e.X / 9;
			int yIndex = e.Y / 9;
			int index = (yIndex * 32) + xIndex;
			
			// Counting pixels walks every valid frame, so this only runs when the hovered cell
			// changes. Positions right of the grid give column 32 or more, below it 256 or more.
			if(xIndex >= 32 || index >= 256 || index == this.mouseOverIndex) return;
			
			this.listDetails.Items[0].SubItems[1].Text = index.ToString();
			this.listDetails.Items[1].SubItems[1].Text = palette[index].R.ToString() + ", " + palette[index].G.ToString() +
				"," + palette[index].B.ToString();
			
			if(epf != null) {
				int itemIndex = 2;
				foreach (EPFFrame frame in epf.Frames) {
					if(frame.IsValid) {
						int pixels = 0;
						foreach (byte dataByte in frame.RawData) {
							if(dataByte == (byte)index) {
								pixels++;
							}
						}
						this.listDetails.Items[itemIndex].SubItems[1].Text = pixels.ToString() + " Pixels";
						itemIndex++;
					}
				}
			}
			this.mouseOverIndex = index;
		}
		#endregion
	}
}

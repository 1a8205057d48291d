/*
 * Lets the user browse an archive's .EPF images and .PAL palettes, preview a chosen frame through
 * a chosen palette, and optionally cycle frames on a timer. The constructor sorts archive entries
 * into two list boxes. Picking a list item loads that image or palette from the archive file by
 * its byte position, and picking an image refills the frame combo with its valid frames. Every
 * preview goes through RenderFrame or DrawErrorBox, and both swap a new bitmap into the picture
 * box. OK records the selected entries' text for the caller and closes with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace EPFTool
{
    public class ArchiveExplorer : Form
    {
        /// <summary>
        /// Created here rather than through components, so Dispose releases it separately; its Tick
        /// drives the animation.
        /// </summary>
        Timer animationTimer = new Timer();
        private System.ComponentModel.IContainer components;
        private TabControl tabControl;
        private TabPage imageTab;
        private TabPage paletteTab;
        private ListBox imagesListing;
        private ListBox palettesListing;
        private CheckBox imagePreviewCheck;
        private CheckBox palettePreviewCheck;
        private PictureBox paletteBox;
        private PictureBox pictureBox;
        private ComboBox frameCombo;
        private CheckBox animateCheck;
        private Button okButton;
        private Button cancelButton;
        /// <summary>
        /// Supplies the archive file name that images and palettes are read from; the constructor
        /// sets it before any listing event can fire.
        /// </summary>
        private ArchiveTable selectedArchive;
        private Palette256 selectedPalette;
        private EPFFile selectedImage;
        /// <summary>
        /// Position in frameCombo's items for the next timer tick, not a frame number; it wraps to
        /// 0 once it passes the last item.
        /// </summary>
        int animationIndex;
        /// <summary>
        /// Filled only by OK; it stays null if the dialog closes another way.
        /// </summary>
        private string imageFile = null;
        private string paletteFile = null;

        /// <summary>
        /// Disposes the timer as well, since it was never added to components.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            if ( disposing )
            {
                animationTimer.Dispose();
            }
            base.Dispose( disposing );
        }

		private void InitializeComponent()
		{
            this.tabControl = new System.Windows.Forms.TabControl();
            this.imageTab = new System.Windows.Forms.TabPage();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.imagePreviewCheck = new System.Windows.Forms.CheckBox();
            this.imagesListing = new System.Windows.Forms.ListBox();
            this.paletteTab = new System.Windows.Forms.TabPage();
            this.paletteBox = new System.Windows.Forms.PictureBox();
            this.palettePreviewCheck = new System.Windows.Forms.CheckBox();
            this.palettesListing = new System.Windows.Forms.ListBox();
            this.frameCombo = new System.Windows.Forms.ComboBox();
            this.animateCheck = new System.Windows.Forms.CheckBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.tabControl.SuspendLayout();
            this.imageTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.paletteTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.paletteBox)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.imageTab);
            this.tabControl.Controls.Add(this.paletteTab);
            this.tabControl.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabControl.Location = new System.Drawing.Point(4, 4);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(466, 327);
            this.tabControl.TabIndex = 0;
            // 
            // imageTab
            // 
            this.imageTab.Controls.Add(this.animateCheck);
            this.imageTab.Controls.Add(this.frameCombo);
            this.imageTab.Controls.Add(this.pictureBox);
            this.imageTab.Controls.Add(this.imagePreviewCheck);
            this.imageTab.Controls.Add(this.imagesListing);
            this.imageTab.Location = new System.Drawing.Point(4, 22);
            this.imageTab.Name = "imageTab";
            this.imageTab.Padding = new System.Windows.Forms.Padding(3);
            this.imageTab.Size = new System.Drawing.Size(458, 301);
            this.imageTab.TabIndex = 0;
            this.imageTab.Text = "Images";
            this.imageTab.UseVisualStyleBackColor = true;
            // 
            // pictureBox
            // 
            this.pictureBox.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox.Location = new System.Drawing.Point(180, 36);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(272, 232);
            this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox.TabIndex = 4;
            this.pictureBox.TabStop = false;
            // 
            // imagePreviewCheck
            // 
            this.imagePreviewCheck.AutoSize = true;
            this.imagePreviewCheck.Checked = true;
            this.imagePreviewCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.imagePreviewCheck.Location = new System.Drawing.Point(180, 272);
            this.imagePreviewCheck.Name = "imagePreviewCheck";
            this.imagePreviewCheck.Size = new System.Drawing.Size(114, 17);
            this.imagePreviewCheck.TabIndex = 1;
            this.imagePreviewCheck.Text = "Real-Time Preview";
            this.imagePreviewCheck.UseVisualStyleBackColor = true;
            this.imagePreviewCheck.CheckedChanged += new System.EventHandler(this.imagePreviewCheck_CheckedChanged);
            // 
            // imagesListing
            // 
            this.imagesListing.FormattingEnabled = true;
            this.imagesListing.Location = new System.Drawing.Point(8, 12);
            this.imagesListing.Name = "imagesListing";
            this.imagesListing.Size = new System.Drawing.Size(168, 277);
            this.imagesListing.TabIndex = 0;
            this.imagesListing.SelectedIndexChanged += new System.EventHandler(this.imagesListing_SelectedIndexChanged);
            // 
            // paletteTab
            // 
            this.paletteTab.Controls.Add(this.paletteBox);
            this.paletteTab.Controls.Add(this.palettePreviewCheck);
            this.paletteTab.Controls.Add(this.palettesListing);
            this.paletteTab.Location = new System.Drawing.Point(4, 22);
            this.paletteTab.Name = "paletteTab";
            this.paletteTab.Padding = new System.Windows.Forms.Padding(3);
            this.paletteTab.Size = new System.Drawing.Size(458, 301);
            this.paletteTab.TabIndex = 1;
            this.paletteTab.Text = "Palettes";
            this.paletteTab.UseVisualStyleBackColor = true;
            this.paletteTab.Paint += new System.Windows.Forms.PaintEventHandler(this.paletteTab_Paint);
            // 
            // paletteBox
            // 
            this.paletteBox.Location = new System.Drawing.Point(184, 12);
            this.paletteBox.Name = "paletteBox";
            this.paletteBox.Size = new System.Drawing.Size(268, 256);
            this.paletteBox.TabIndex = 3;
            this.paletteBox.TabStop = false;
            this.paletteBox.Paint += new System.Windows.Forms.PaintEventHandler(this.paletteBox_Paint);
            // 
            // palettePreviewCheck
            // 
            this.palettePreviewCheck.AutoSize = true;
            this.palettePreviewCheck.Checked = true;
            this.palettePreviewCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.palettePreviewCheck.Location = new System.Drawing.Point(184, 272);
            this.palettePreviewCheck.Name = "palettePreviewCheck";
            this.palettePreviewCheck.Size = new System.Drawing.Size(114, 17);
            this.palettePreviewCheck.TabIndex = 2;
            this.palettePreviewCheck.Text = "Real-Time Preview";
            this.palettePreviewCheck.UseVisualStyleBackColor = true;
            this.palettePreviewCheck.CheckedChanged += new System.EventHandler(this.palettePreviewCheck_CheckedChanged);
            // 
            // palettesListing
            // 
            this.palettesListing.FormattingEnabled = true;
            this.palettesListing.Location = new System.Drawing.Point(12, 12);
            this.palettesListing.Name = "palettesListing";
            this.palettesListing.Size = new System.Drawing.Size(168, 277);
            this.palettesListing.TabIndex = 1;
            this.palettesListing.SelectedIndexChanged += new System.EventHandler(this.palettesListing_SelectedIndexChanged);
            // 
            // frameCombo
            // 
            this.frameCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.frameCombo.FormattingEnabled = true;
            this.frameCombo.Location = new System.Drawing.Point(180, 12);
            this.frameCombo.Name = "frameCombo";
            this.frameCombo.Size = new System.Drawing.Size(272, 21);
            this.frameCombo.TabIndex = 5;
            this.frameCombo.SelectedIndexChanged += new System.EventHandler(this.frameCombo_SelectedIndexChanged);
            // 
            // animateCheck
            // 
            this.animateCheck.AutoSize = true;
            this.animateCheck.Location = new System.Drawing.Point(384, 272);
            this.animateCheck.Name = "animateCheck";
            this.animateCheck.Size = new System.Drawing.Size(65, 17);
            this.animateCheck.TabIndex = 6;
            this.animateCheck.Text = "Animate";
            this.animateCheck.UseVisualStyleBackColor = true;
            this.animateCheck.CheckedChanged += new System.EventHandler(this.animateCheck_CheckedChanged);
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(272, 336);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(96, 24);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "&OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(372, 336);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(96, 24);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "&Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // ArchiveExplorer
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(474, 365);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.tabControl);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ArchiveExplorer";
            this.Padding = new System.Windows.Forms.Padding(4);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Archive Explorer";
            this.tabControl.ResumeLayout(false);
            this.imageTab.ResumeLayout(false);
            this.imageTab.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.paletteTab.ResumeLayout(false);
            this.paletteTab.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.paletteBox)).EndInit();
            this.ResumeLayout(false);

        }

        public string PaletteFile
        {
            get
            {
                return this.paletteFile;
            }
            set
            {
                this.paletteFile = value;
            }
        }

        public string ImageFile
        {
            get
            {
                return this.imageFile;
            }
            set
            {
                this.imageFile = value;
            }
        }

        public EPFFile SelectedImage
        {
            get
            {
                return this.selectedImage;
            }
            set
            {
                this.selectedImage = value;
            }
        }

        public Palette256 SelectedPalette
        {
            get
            {
                return this.selectedPalette;
            }
            set
            {
                this.selectedPalette = value;
            }
        }

        public ArchiveTable SelectedArchive
        {
            get
            {
                return this.selectedArchive;
            }
            set
            {
                this.selectedArchive = value;
            }
        }

        /// <summary>
        /// The archive is assigned first so that selection handlers always have a file name.
        /// Entries are routed by a case-insensitive extension check, so "TILE.pal" goes to the
        /// palette list, and entries with other extensions are not listed. BeginUpdate and
        /// EndUpdate keep the lists from repainting on each add.
        /// </summary>
        public ArchiveExplorer(ArchiveTable t)
        {
            this.selectedArchive = t;
            InitializeComponent();
            animationTimer.Tick += new EventHandler(animationTimer_Tick);
            animationTimer.Enabled = false;
            // Read from the shared program options; ResetTimer and animateCheck_CheckedChanged
            // read it again so that a changed delay takes effect.
            animationTimer.Interval = MainWindow.progOptions.AnimateDelay;
            this.imagesListing.BeginUpdate();
            this.palettesListing.BeginUpdate();
            foreach (FileEntry entry in t.Entries)
            {
                if (entry.Name.ToUpper().EndsWith(".PAL"))
                {
                    this.palettesListing.Items.Add(entry);
                }
                else if (entry.Name.ToUpper().EndsWith(".EPF"))
                {
                    this.imagesListing.Items.Add(entry);
                }
            }
            this.imagesListing.EndUpdate();
            this.palettesListing.EndUpdate();
        }

        /// <summary>
        /// Each tick renders the item at animationIndex and then advances the index, leaving the
        /// combo's selection untouched. With three listed frames the index runs 0, 1, 2, and then
        /// the check resets 3 to 0.
        /// </summary>
        void animationTimer_Tick(object sender, EventArgs e)
        {
            if (selectedPalette == null)
            {
                DrawErrorBox("Unable to render.\nNo palette loaded.\n\nSelect a palette from palettes tab.");
                return;
            }

            if (frameCombo.Items.Count < 1 || selectedImage == null)
            {
                return;
            }

            if (animationIndex > frameCombo.Items.Count - 1)
            {
                animationIndex = 0;
            }

            // Items read "Frame N" with N one-based, and invalid frames leave gaps in N, so the
            // frame is recovered from the text: "Frame 4" loses its first five characters, trims
            // to "4" and becomes index 3.
            int selectedFrame = Convert.ToInt32(Convert.ToString(frameCombo.Items[animationIndex]).Remove(0, 5).Trim()) - 1;
            this.RenderFrame(selectedImage[selectedFrame]);
            animationIndex++;
        }

        /// <summary>
        /// Builds a 196 by 96 notice bitmap with centred blue text and puts it in the picture box
        /// in place of a frame.
        /// </summary>
        void DrawErrorBox(string message)
        {
            Bitmap baseImg = new Bitmap(196, 96);
            Graphics g = Graphics.FromImage(baseImg);
            // One pixel smaller than the bitmap so that DrawRectangle's right and bottom edges
            // land inside it.
            Rectangle r = new Rectangle(0, 0, baseImg.Width - 1, baseImg.Height - 1);
            // An angle of 90 makes the gradient run top to bottom, from white to pale blue.
            LinearGradientBrush gradientBrush = new LinearGradientBrush(r, Color.FromArgb(255, 255, 255),
                Color.FromArgb(190, 215, 255), 90);
            g.FillRectangle(gradientBrush, r);
            Pen borderPen = new Pen(Color.FromArgb(60, 95, 165));
            g.DrawRectangle(borderPen, r);
            StringFormat f = new StringFormat();
            f.Alignment = StringAlignment.Center;
            f.LineAlignment = StringAlignment.Center;
            Font messageFont = new Font("Tahoma", 8.0f, FontStyle.Regular);
            g.DrawString(message, messageFont, Brushes.Blue, r, f);
            // The old image is disposed only after the new one is assigned, so the picture box
            // never holds a disposed bitmap.
            Image previous = this.pictureBox.Image;
            this.pictureBox.Image = baseImg;
            if (previous != null)
            {
                previous.Dispose();
            }
            g.Dispose();
            gradientBrush.Dispose();
            borderPen.Dispose();
            f.Dispose();
            messageFont.Dispose();
        }

        /// <summary>
        /// Maps each palette index in the frame's raw data to a colour and writes it straight into
        /// locked bitmap memory. It then turns the result upright and makes the palette's
        /// alpha-index colour transparent.
        /// </summary>
        unsafe void RenderFrame(EPFFrame frame)
        {
            if (!frame.IsValid)
            {
                this.DrawErrorBox("Unable to render.\nInvalid frame data.\n\nChoose another frame.");
                return;
            }
            Bitmap baseImg = new Bitmap(frame.Bounds.Height, frame.Bounds.Width);
            System.Drawing.Imaging.BitmapData bd = baseImg.LockBits(new Rectangle(0, 0, baseImg.Width, baseImg.Height),
                System.Drawing.Imaging.ImageLockMode.WriteOnly, baseImg.PixelFormat);

            for (int y = 0; y < bd.Height; y++)
            {
                // Stride can include padding beyond the pixel bytes, so each row is located by
                // Stride rather than by width.
                byte* row = (byte*)bd.Scan0 + (y * bd.Stride);
                for (int x = 0; x < bd.Width; x++)
                {
                    // The bitmap is the frame's height wide, so each row holds one stored column;
                    // the 90-degree rotate with X flip afterwards puts them in display orientation.
                    int value = frame.RawData[(y * bd.Width) + x];
                    // A Bitmap created from only a width and height uses Format32bppArgb, so this
                    // branch is the one normally taken. Bytes go in B, G, R, A order, which is how
                    // that format lays them out in memory.
                    if (bd.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb)
                    {
                        *(row + (x * 4)) = this.selectedPalette[value].B;
                        *(row + (x * 4 + 1)) = this.selectedPalette[value].G;
                        *(row + (x * 4 + 2)) = this.selectedPalette[value].R;
                        *(row + (x * 4 + 3)) = this.selectedPalette[value].A;
                    }
                    else if (bd.PixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb)
                    {
                        *(row + (x * 3)) = this.selectedPalette[value].B;
                        *(row + (x * 3 + 1)) = this.selectedPalette[value].G;
                        *(row + (x * 3 + 2)) = this.selectedPalette[value].R;
                    }
                    else if (bd.PixelFormat == System.Drawing.Imaging.PixelFormat.Format16bppRgb555)
                    {
                        // Keeps the top five bits of each channel: R=255, G=128, B=64 gives 0x7C00
                        // + 0x200 + 8 = 0x7E08, stored low byte 0x08 first and then 0x7E.
                        int pixelValue = ((this.selectedPalette[value].R & 0xF8) << 7) + ((this.selectedPalette[value].G & 0xF8) << 2)
                            + (this.selectedPalette[value].B >> 3);
                        *(row + (x * 2)) = (byte)(pixelValue % 256);
                        *(row + (x * 2 + 1)) = (byte)(pixelValue / 256);
                    }
                    else if (bd.PixelFormat == System.Drawing.Imaging.PixelFormat.Format16bppRgb565)
                    {
                        // Green keeps six bits here, so the same colour gives 0xF800 + 0x400 + 8 =
                        // 0xFC08.
                        int pixelValue = ((this.selectedPalette[value].R & 0xF8) << 8) + ((this.selectedPalette[value].G & 0xFC) << 3)
                            + (this.selectedPalette[value].B >> 3);
                        *(row + (x * 2)) = (byte)(pixelValue % 256);
                        *(row + (x * 2 + 1)) = (byte)(pixelValue / 256);
                    }
                }
            }

            // The bits must be unlocked before RotateFlip and MakeTransparent can work on the
            // bitmap.
            baseImg.UnlockBits(bd);
            baseImg.RotateFlip(RotateFlipType.Rotate90FlipX);
            // Any pixel whose colour equals the alpha-index entry becomes transparent, whichever
            // index produced it.
            baseImg.MakeTransparent(this.selectedPalette[this.selectedPalette.AlphaIndex]);
            // The picture it replaces is released.
            Image previous = this.pictureBox.Image;
            this.pictureBox.Image = baseImg;
            if (previous != null)
            {
                previous.Dispose();
            }
        }

        /// <summary>
        /// Loads the selected EPF from its byte range in the archive and lists only its valid
        /// frames, keeping their original one-based numbers. If loading returns null, the previous
        /// image and frame list stay in place.
        /// </summary>
        private void imagesListing_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (imagesListing.SelectedIndex < 0)
            {
                return;
            }
            FileEntry toSelect = (FileEntry)this.imagesListing.SelectedItem;
            EPFFile file = EPFFile.FromFile(this.selectedArchive.FileName, toSelect.StartAddress, toSelect.EndAddress);
            if (file != null)
            {
                this.selectedImage = file;
                this.frameCombo.BeginUpdate();
                this.frameCombo.Items.Clear();
                int frameIndex = 1;
                foreach (EPFFrame f in this.selectedImage.Frames)
                {
                    if (f.IsValid)
                    {
                        this.frameCombo.Items.Add("Frame " + frameIndex);
                    }
                    frameIndex++;
                }
                this.frameCombo.EndUpdate();
            }
            // Restarts the animation from the first listed frame, using a fresh delay.
            this.animationIndex = 0;
            this.ResetTimer();
            if (frameCombo.Items.Count > 0)
            {
                // Setting the selection raises frameCombo_SelectedIndexChanged, which also renders
                // when a palette is loaded.
                frameCombo.SelectedIndex = 0;
            }
            else
            {
                this.DrawErrorBox("No renderable frames.\n\nPlease select another image to render.");
                return;
            }
            if (selectedPalette == null)
            {
                DrawErrorBox("Unable to render.\nNo palette loaded.\n\nSelect a palette from palettes tab.");
                return;
            }
            if (selectedImage == null)
            {
                DrawErrorBox("Unable to render.\nNo image loaded.\n\nSelect a file from images tab.");
                return;
            }
            if (imagePreviewCheck.Checked)
            {
                if (frameCombo.Items.Count > 0)
                {
                    int frame = Convert.ToInt32(Convert.ToString(frameCombo.SelectedItem).Remove(0, 5).Trim()) - 1;
                    this.RenderFrame(selectedImage[frame]);
                }
            }
        }

        /// <summary>
        /// Palettes are read from their start address only. A null load keeps the previous palette.
        /// The swatch is always redrawn, and with preview on the current frame is re-rendered in
        /// the new colours.
        /// </summary>
        private void palettesListing_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (palettesListing.SelectedIndex < 0)
            {
                return;
            }
            FileEntry toSelect = (FileEntry)this.palettesListing.SelectedItem;
            Palette256 palette = Palette256.FromFile(this.selectedArchive.FileName, toSelect.StartAddress);
            if (palette != null)
            {
                this.selectedPalette = palette;
            }
            this.paletteBox.Invalidate();
            if (selectedPalette == null)
            {
                DrawErrorBox("Unable to render.\nNo palette loaded.\n\nSelect a palette from palettes tab.");
            }
            else if (imagePreviewCheck.Checked)
            {
                // render current frame
                if (frameCombo.Items.Count > 0)
                {
                    // Parses "Frame N" in the same way as the timer tick.
                    int frame = Convert.ToInt32(Convert.ToString(frameCombo.SelectedItem).Remove(0, 5).Trim()) - 1;
                    this.RenderFrame(selectedImage[frame]);
                }
            }
        }

        /// <summary>
        /// Repainting the tab forces the palette grid to redraw as well.
        /// </summary>
        private void paletteTab_Paint(object sender, PaintEventArgs e)
        {
            this.paletteBox.Invalidate();
        }

        /// <summary>
        /// Draws the 256 colours as a 16 by 16 grid with a 15-pixel pitch, starting 16 pixels from
        /// the left. Entry 17, for example, is row 1, column 1, filled at (32, 16) inside a border
        /// at (31, 15). With no palette, or with preview off, the area is cleared to the control
        /// colour.
        /// </summary>
        private void paletteBox_Paint(object sender, PaintEventArgs e)
        {
            if (this.selectedPalette == null || !this.palettePreviewCheck.Checked)
            {
                e.Graphics.FillRectangle(SystemBrushes.Control, e.ClipRectangle);
                return;
            }
            Pen rectPen = new Pen(Color.Black);
            for (int i = 0; i < 16; i++)
            {
                for (int j = 0; j < 16; j++)
                {
                    SolidBrush cellBrush = new SolidBrush(this.selectedPalette[i * 16 + j]);
                    e.Graphics.FillRectangle(cellBrush,
                        new Rectangle((j * 15) + 17, (i * 15) + 1, 14, 14));
                    cellBrush.Dispose();
                    e.Graphics.DrawRectangle(rectPen, new Rectangle((j * 15) + 16, (i * 15), 15, 15));
                }
            }
            rectPen.Dispose();
        }

        private void palettePreviewCheck_CheckedChanged(object sender, EventArgs e)
        {
            this.paletteBox.Invalidate();
        }

        /// <summary>
        /// Turning preview on renders the selected frame, or shows the no-palette notice, and lets
        /// the animation resume. Turning it off clears the picture, stops the timer and disables
        /// the Animate box.
        /// </summary>
        private void imagePreviewCheck_CheckedChanged(object sender, EventArgs e)
        {
            if (this.imagePreviewCheck.Checked)
            {
                if (this.selectedPalette == null)
                {
                    DrawErrorBox("Unable to render.\nNo palette loaded.\n\nSelect a palette from palettes tab.");
                }
                else if (this.frameCombo.Items.Count > 0)
                {
                    int frame = Convert.ToInt32(Convert.ToString(frameCombo.SelectedItem).Remove(0, 5).Trim()) - 1;
                    this.RenderFrame(this.selectedImage[frame]);
                }
                this.ResetTimer();
                this.animateCheck.Enabled = true;
                return;
            }
            this.pictureBox.Image = null;
            this.animationTimer.Stop();
            this.animateCheck.Enabled = false;
        }

        /// <summary>
        /// Runs on a user selection and also when the image handler selects the first frame.
        /// </summary>
        private void frameCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (selectedPalette == null)
            {
                DrawErrorBox("Unable to render.\nNo palette loaded.\n\nSelect a palette from palettes tab.");
                return;
            }
            if (imagePreviewCheck.Checked)
            {
                int frame = Convert.ToInt32(Convert.ToString(frameCombo.SelectedItem).Remove(0, 5).Trim()) - 1;
                this.RenderFrame(this.selectedImage[frame]);
            }
            else
            {
                this.pictureBox.Image = null;
            }
        }

        /// <summary>
        /// Stops the timer and restarts it only when both Animate and preview are checked, picking
        /// up the current delay.
        /// </summary>
        private void ResetTimer()
        {
            this.animationTimer.Stop();
            this.animationTimer.Interval = MainWindow.progOptions.AnimateDelay;
            if ( animateCheck.Checked && imagePreviewCheck.Checked )
            {
                animationTimer.Start();
            }
        }

        /// <summary>
        /// Starts or stops the timer directly; this box is disabled while preview is off.
        /// </summary>
        private void animateCheck_CheckedChanged(object sender, EventArgs e)
        {
            this.animationTimer.Interval = MainWindow.progOptions.AnimateDelay;
            if ( animateCheck.Checked )
            {
                animationTimer.Start();
            }
            else
            {
                animationTimer.Stop();
            }
        }

        /// <summary>
        /// Stores the list items' ToString text, or an empty string when nothing is selected, then
        /// closes with OK. Cancel is the form's CancelButton, so closing that way leaves these
        /// fields untouched.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            if (this.palettesListing.SelectedItem != null)
            {
                this.paletteFile = this.palettesListing.SelectedItem.ToString();
            }
            else
            {
                this.paletteFile = System.String.Empty;
            }

            if (this.imagesListing.SelectedItem != null)
            {
                this.imageFile = this.imagesListing.SelectedItem.ToString();
            }
            else
            {
                this.imageFile = System.String.Empty;
            }

            this.DialogResult = DialogResult.OK;
            Close();
        }
    }    
}

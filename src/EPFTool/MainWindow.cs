/*
 * Holds at most one EPF image and one 256-colour palette and shows one frame of the image drawn in
 * that palette. Each menu handler gets a path from ChoosePath and passes it to OpenImage,
 * OpenPalette, OpenArchive or ExportFrame. ShowImage refills the frame list and selects its first
 * entry, and that selection change calls DrawFrame; ShowPalette calls DrawFrame directly.
 * DrawFrame draws only once an image, a palette and a frame entry are all present, so the image
 * and palette can be opened in either order. The bitmap left in pictureBox is the one ExportFrame
 * saves.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace EPFTool
{
    /// <summary>
    /// Opens images, palettes and archives, shows one frame of the image in the palette's colours
    /// and exports it.
    /// </summary>
    public class MainWindow : Form
    {
        /// <summary>
        /// The program's one Options; OptionsWindow edits it in place and ArchiveExplorer reads it.
        /// </summary>
        public static Options progOptions = new Options();

        private System.ComponentModel.IContainer components = null;
        private MenuStrip menuStrip;
        private ToolStripMenuItem fileMenu;
        private ToolStripMenuItem openEpfMenuItem;
        private ToolStripMenuItem openPaletteMenuItem;
        private ToolStripMenuItem openArchiveMenuItem;
        private ToolStripMenuItem exportFrameMenuItem;
        private ToolStripSeparator fileSeparator;
        private ToolStripMenuItem exitMenuItem;
        private ToolStripMenuItem toolsMenu;
        private ToolStripMenuItem paletteMenuItem;
        private ToolStripMenuItem optionsMenuItem;
        private ToolStripMenuItem helpMenu;
        private ToolStripMenuItem aboutMenuItem;
        private ComboBox frameCombo;
        private PictureBox pictureBox;
        /// <summary>
        /// Null until the first image is opened; DrawFrame checks for null before it uses this or
        /// palette.
        /// </summary>
        private EPFFile image;
        private Palette256 palette;
        /// <summary>
        /// Both names start empty, so before a palette is loaded the title reads "EPF Tool -
        /// [name.epf, ]".
        /// </summary>
        private string imageName = "";
        private string paletteName = "";

        public MainWindow()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.openEpfMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openPaletteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openArchiveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportFrameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fileSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.paletteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.frameCombo = new System.Windows.Forms.ComboBox();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.menuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenu,
            this.toolsMenu,
            this.helpMenu});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(464, 24);
            this.menuStrip.TabIndex = 0;
            // 
            // fileMenu
            // 
            this.fileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openEpfMenuItem,
            this.openPaletteMenuItem,
            this.openArchiveMenuItem,
            this.exportFrameMenuItem,
            this.fileSeparator,
            this.exitMenuItem});
            this.fileMenu.Name = "fileMenu";
            this.fileMenu.Text = "&File";
            // 
            // openEpfMenuItem
            // 
            this.openEpfMenuItem.Name = "openEpfMenuItem";
            this.openEpfMenuItem.Text = "Open &EPF...";
            this.openEpfMenuItem.Click += new System.EventHandler(this.openEpfMenuItem_Click);
            // 
            // openPaletteMenuItem
            // 
            this.openPaletteMenuItem.Name = "openPaletteMenuItem";
            this.openPaletteMenuItem.Text = "Open &Palette...";
            this.openPaletteMenuItem.Click += new System.EventHandler(this.openPaletteMenuItem_Click);
            // 
            // openArchiveMenuItem
            // 
            this.openArchiveMenuItem.Name = "openArchiveMenuItem";
            this.openArchiveMenuItem.Text = "Open &Archive...";
            this.openArchiveMenuItem.Click += new System.EventHandler(this.openArchiveMenuItem_Click);
            // 
            // exportFrameMenuItem
            // 
            this.exportFrameMenuItem.Name = "exportFrameMenuItem";
            this.exportFrameMenuItem.Text = "Export &Frame...";
            this.exportFrameMenuItem.Click += new System.EventHandler(this.exportFrameMenuItem_Click);
            // 
            // exitMenuItem
            // 
            this.exitMenuItem.Name = "exitMenuItem";
            this.exitMenuItem.Text = "E&xit";
            this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
            // 
            // toolsMenu
            // 
            this.toolsMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.paletteMenuItem,
            this.optionsMenuItem});
            this.toolsMenu.Name = "toolsMenu";
            this.toolsMenu.Text = "&Tools";
            // 
            // paletteMenuItem
            // 
            this.paletteMenuItem.Name = "paletteMenuItem";
            this.paletteMenuItem.Text = "&Palette...";
            this.paletteMenuItem.Click += new System.EventHandler(this.paletteMenuItem_Click);
            // 
            // optionsMenuItem
            // 
            this.optionsMenuItem.Name = "optionsMenuItem";
            this.optionsMenuItem.Text = "&Options...";
            this.optionsMenuItem.Click += new System.EventHandler(this.optionsMenuItem_Click);
            // 
            // helpMenu
            // 
            this.helpMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutMenuItem});
            this.helpMenu.Name = "helpMenu";
            this.helpMenu.Text = "&Help";
            // 
            // aboutMenuItem
            // 
            this.aboutMenuItem.Name = "aboutMenuItem";
            this.aboutMenuItem.Text = "&About";
            this.aboutMenuItem.Click += new System.EventHandler(this.aboutMenuItem_Click);
            // 
            // frameCombo
            // 
            this.frameCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.frameCombo.FormattingEnabled = true;
            this.frameCombo.Location = new System.Drawing.Point(4, 28);
            this.frameCombo.Name = "frameCombo";
            this.frameCombo.Size = new System.Drawing.Size(456, 21);
            this.frameCombo.TabIndex = 1;
            this.frameCombo.SelectedIndexChanged += new System.EventHandler(this.frameCombo_SelectedIndexChanged);
            // 
            // pictureBox
            // 
            this.pictureBox.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox.Location = new System.Drawing.Point(4, 54);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(456, 320);
            this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox.TabIndex = 2;
            this.pictureBox.TabStop = false;
            // 
            // MainWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(464, 378);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.frameCombo);
            this.Controls.Add(this.menuStrip);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MainMenuStrip = this.menuStrip;
            this.MaximizeBox = false;
            this.Name = "MainWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "EPF Tool";
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        public void OpenImage(string path)
        {
            // Only the file name, without its folder, goes to the title.
            this.ShowImage(EPFFile.FromFile(path), Path.GetFileName(path));
        }

        public void OpenPalette(string path)
        {
            this.ShowPalette(Palette256.FromFile(path), Path.GetFileName(path));
        }

        /// <summary>
        /// Shows the archive's explorer; on OK its picked image and palette, where there are any,
        /// replace the loaded ones.
        /// </summary>
        public void OpenArchive(string path)
        {
            // The whole table is read before the explorer appears, so a file that cannot be read
            // never opens the dialog.
            ArchiveExplorer explorer = new ArchiveExplorer(ArchiveTable.FromFile(path));
            if (explorer.ShowDialog(this) == DialogResult.OK)
            {
                // The palette goes first, so the frame that ShowImage selects is drawn in the
                // picked palette; each Show call redraws, so the last draw has both picks.
                if (explorer.SelectedPalette != null)
                {
                    this.ShowPalette(explorer.SelectedPalette, explorer.PaletteFile);
                }
                if (explorer.SelectedImage != null)
                {
                    this.ShowImage(explorer.SelectedImage, explorer.ImageFile);
                }
            }
            // Disposed only after the picked image, palette and their names have been read from
            // it.
            explorer.Dispose();
        }

        /// <summary>
        /// Saves the shown frame as PNG for a .png path, otherwise as a bitmap.
        /// </summary>
        public void ExportFrame(string path)
        {
            // The check ignores case, so "A.PNG" saves as PNG; any other extension, such as
            // ".jpg", gets bitmap data.
            ImageFormat format = path.ToLower().EndsWith(".png") ? ImageFormat.Png : ImageFormat.Bmp;
            // pictureBox.Image is null until a frame is drawn; the menu handler checks this before
            // it calls here.
            this.pictureBox.Image.Save(path, format);
        }

        /// <summary>
        /// Lists each valid frame as "Frame N", N counting every frame as ArchiveExplorer does, and
        /// shows the first.
        /// </summary>
        void ShowImage(EPFFile file, string name)
        {
            this.image = file;
            this.imageName = name;
            this.frameCombo.BeginUpdate();
            // Clearing resets SelectedIndex to -1, so setting it to 0 below raises the change
            // event even when entry 0 was already selected.
            this.frameCombo.Items.Clear();
            // Invalid frames still advance the count, so valid, invalid, valid frames are listed
            // as "Frame 1", "Frame 3"; DrawFrame reads the frame index back from this label.
            int frameIndex = 1;
            foreach (EPFFrame f in this.image.Frames)
            {
                if (f.IsValid)
                {
                    this.frameCombo.Items.Add("Frame " + frameIndex);
                }
                frameIndex++;
            }
            this.frameCombo.EndUpdate();
            this.Text = "EPF Tool - [" + this.imageName + ", " + this.paletteName + "]";
            if (this.frameCombo.Items.Count > 0)
            {
                // Raises frameCombo_SelectedIndexChanged, which draws the frame.
                this.frameCombo.SelectedIndex = 0;
            }
            else
            {
                // With no valid frame, SelectedIndex stays -1 and DrawFrame clears the picture.
                this.DrawFrame();
            }
        }

        void ShowPalette(Palette256 p, string name)
        {
            this.palette = p;
            this.paletteName = name;
            this.Text = "EPF Tool - [" + this.imageName + ", " + this.paletteName + "]";
            this.DrawFrame();
        }

        /// <summary>
        /// Shows the file dialog; returns the chosen path, or null when it is cancelled.
        /// </summary>
        string ChoosePath(FileDialog dialog, string filter)
        {
            // The dialog passed in is disposed here, so each caller creates a new one.
            using (dialog)
            {
                dialog.Filter = filter;
                // FileName is read before the using block disposes the dialog.
                return dialog.ShowDialog(this) == DialogResult.OK ? dialog.FileName : null;
            }
        }

        /// <summary>
        /// Draws the chosen frame in the palette's colours with the alpha index colour keyed out;
        /// the box stays empty until both an image and a palette are loaded.
        /// </summary>
        void DrawFrame()
        {
            if (this.image == null || this.palette == null || this.frameCombo.SelectedIndex < 0)
            {
                this.pictureBox.Image = null;
                return;
            }
            // Turns the label back into a zero-based index: "Frame 3" loses its first five
            // characters, leaving " 3", which trims to 3 and becomes index 2; this needs the label
            // format written by ShowImage.
            int frameNumber = Convert.ToInt32(Convert.ToString(this.frameCombo.SelectedItem).Remove(0, 5).Trim()) - 1;
            EPFFrame frame = this.image[frameNumber];
            Bitmap baseImg = new Bitmap(frame.Bounds.Width, frame.Bounds.Height);
            for (int x = 0; x < baseImg.Width; x++)
            {
                for (int y = 0; y < baseImg.Height; y++)
                {
                    // Each pixel's byte is a palette index, and palette[index] gives its colour.
                    baseImg.SetPixel(x, y, this.palette[frame[x, y]]);
                }
            }
            // Every pixel whose colour equals the alpha index's colour becomes transparent,
            // including pixels at other indices that have the same colour.
            baseImg.MakeTransparent(this.palette[this.palette.AlphaIndex]);
            this.pictureBox.Image = baseImg;
        }

        private void frameCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.DrawFrame();
        }

        private void openEpfMenuItem_Click(object sender, EventArgs e)
        {
            string path = this.ChoosePath(new OpenFileDialog(), "EPF Images (*.epf)|*.epf|All Files (*.*)|*.*");
            if (path != null)
            {
                this.OpenImage(path);
            }
        }

        private void openPaletteMenuItem_Click(object sender, EventArgs e)
        {
            string path = this.ChoosePath(new OpenFileDialog(), "Palettes (*.pal)|*.pal|All Files (*.*)|*.*");
            if (path != null)
            {
                this.OpenPalette(path);
            }
        }

        private void openArchiveMenuItem_Click(object sender, EventArgs e)
        {
            string path = this.ChoosePath(new OpenFileDialog(), "Archives (*.dat)|*.dat|All Files (*.*)|*.*");
            if (path != null)
            {
                this.OpenArchive(path);
            }
        }

        private void exportFrameMenuItem_Click(object sender, EventArgs e)
        {
            // Refused while nothing is drawn, for example when only the image or only the palette
            // is loaded.
            if (this.pictureBox.Image == null)
            {
                MessageBox.Show(this, "No frame is shown. Open an image and a palette first.", "Export Frame");
                return;
            }
            string path = this.ChoosePath(new SaveFileDialog(), "Bitmap (*.bmp)|*.bmp|PNG Image (*.png)|*.png");
            if (path != null)
            {
                this.ExportFrame(path);
            }
        }

        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void paletteMenuItem_Click(object sender, EventArgs e)
        {
            if (this.palette == null)
            {
                MessageBox.Show(this, "No palette loaded. Open a palette first.", "Palette");
                return;
            }
            // The image is passed as it is and may still be null; only the palette is required.
            new PaletteWindow(this.palette, this.image).ShowDialog(this);
        }

        private void optionsMenuItem_Click(object sender, EventArgs e)
        {
            // The shared static instance is passed, so edits made in the dialog reach
            // ArchiveExplorer, which reads progOptions.
            new OptionsWindow(progOptions).ShowDialog(this);
        }

        private void aboutMenuItem_Click(object sender, EventArgs e)
        {
            new AboutBox().ShowDialog(this);
        }
    }
}

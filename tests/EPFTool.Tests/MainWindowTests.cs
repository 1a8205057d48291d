/*
 * Drives MainWindow and the dialogs it opens, using its public methods and its private controls,
 * which Samples.Get finds by name. Sample image, palette and archive bytes come from Samples
 * helpers. WhenShown runs an action that opens a modal window of the given type, and the checks
 * passed with it work on that window while it is open. Because MainWindow.progOptions is static
 * and shared, the options test restores the value it changed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static EPFTool.Tests.Samples;

namespace EPFTool.Tests
{
    public class MainWindowTests
    {
        static MainWindow OpenSamples()
        {
            MainWindow window = new MainWindow();
            // ThreeFrames has valid first and third frames: the first is 4 by 2 with column x at
            // index x, and the third is 2 by 2 with every pixel at index 9.
            window.OpenImage(Write("three.epf", ThreeFrames()));
            window.OpenPalette(Write("plain.pal", Palette()));
            return window;
        }

        [Fact]
        public void OpenImageAndPalette_ListsValidFramesAndShowsTheChosenOneInPaletteColours()
        {
            MainWindow window = new MainWindow();
            window.OpenImage(Write("three.epf", ThreeFrames()));
            ComboBox frames = Get<ComboBox>(window, "frameCombo");
            PictureBox picture = Get<PictureBox>(window, "pictureBox");
            Assert.Equal(new[] { "Frame 1", "Frame 3" }, frames.Items.Cast<string>());
            // There is no palette yet, so nothing is drawn even though a frame is selected.
            Assert.Null(picture.Image);

            window.OpenPalette(Write("plain.pal", Palette()));
            // Index 0 is the palette's alpha index, so column 0 is transparent.
            AssertPixels((Bitmap)picture.Image, 4, 2, (x, y) => x == 0 ? Color.Transparent : Colour(x));

            // The second entry is "Frame 3", the third frame, since the invalid second frame is
            // not listed.
            frames.SelectedIndex = 1;
            AssertPixels((Bitmap)picture.Image, 2, 2, (x, y) => Colour(9));
        }

        [Fact]
        public void ExportFrame_WritesThePictureAsPngOrBitmap()
        {
            MainWindow window = OpenSamples();
            // A unique temporary name keeps runs from overwriting each other's files.
            string png = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            string bmp = Path.ChangeExtension(png, ".bmp");
            window.ExportFrame(png);
            window.ExportFrame(bmp);

            using (Bitmap saved = new Bitmap(png))
            {
                // The PNG keeps the transparent column that the bitmap drew.
                AssertPixels(saved, 4, 2, (x, y) => x == 0 ? Color.Transparent : Colour(x));
            }
            // Each saved file starts with its format's signature: 0x89 'P' for PNG and "BM" for
            // bitmap.
            Assert.Equal(new byte[] { 0x89, (byte)'P' }, new ArraySegment<byte>(File.ReadAllBytes(png), 0, 2));
            Assert.Equal(new byte[] { (byte)'B', (byte)'M' }, new ArraySegment<byte>(File.ReadAllBytes(bmp), 0, 2));
            File.Delete(png);
            File.Delete(bmp);
        }

        [Fact]
        public void OpenArchive_ExplorerListsImagesAndPalettesPreviewsAndHandsItsPicksOn()
        {
            // Not square, column x holding index x + 1, so a turned preview shows.
            byte[] image = Epf(new int[,] { { 4, 2 } }, Columns(4, 2, (x, y) => x + 1));
            string archive = Write("sample.dat", Archive(Tuple.Create("A.EPF", image),
                Tuple.Create("B.PAL", Palette()), Tuple.Create("C.TXT", new byte[5])));
            MainWindow window = new MainWindow();

            WhenShown<ArchiveExplorer>(() => window.OpenArchive(archive), explorer =>
            {
                ListBox images = Get<ListBox>(explorer, "imagesListing");
                ListBox palettes = Get<ListBox>(explorer, "palettesListing");
                PictureBox preview = Get<PictureBox>(explorer, "pictureBox");
                Assert.Equal(new[] { "A.EPF" }, images.Items.Cast<object>().Select(o => o.ToString()));
                Assert.Equal(new[] { "B.PAL" }, palettes.Items.Cast<object>().Select(o => o.ToString()));

                images.SelectedIndex = 0;
                // The "No palette loaded" message box, not the frame.
                Assert.Equal(new Size(196, 96), preview.Image.Size);

                palettes.SelectedIndex = 0;
                // Width 4 and height 2, with column x in colour x + 1, show that the preview is
                // not turned.
                AssertPixels((Bitmap)preview.Image, 4, 2, (x, y) => Colour(x + 1));
                Get<Button>(explorer, "okButton").PerformClick();
            });

            // After OK, the main window shows the picked image in the picked palette, and its
            // title names both.
            AssertPixels((Bitmap)Get<PictureBox>(window, "pictureBox").Image, 4, 2, (x, y) => Colour(x + 1));
            Assert.Equal("EPF Tool - [A.EPF, B.PAL]", window.Text);
        }

        [Fact]
        public void OptionsDelay_ReachesTheExplorersTimer()
        {
            MainWindow window = new MainWindow();
            WhenShown<OptionsWindow>(() => Get<ToolStripMenuItem>(window, "optionsMenuItem").PerformClick(), options =>
            {
                object edited = Get<PropertyGrid>(options, "propertyGrid").SelectedObject;
                // Set through TypeDescriptor, in the same way as the PropertyGrid.
                TypeDescriptor.GetProperties(edited)["AnimateDelay"].SetValue(edited, 250);
            });
            try
            {
                ArchiveTable table = ArchiveTable.FromFile(Write("empty.dat", Archive()));
                ArchiveExplorer explorer = new ArchiveExplorer(table);
                Timer timer = Get<Timer>(explorer, "animationTimer");
                // The interval is taken from progOptions when the explorer is created.
                Assert.Equal(250, timer.Interval);

                // Read again when the animation starts.
                MainWindow.progOptions.AnimateDelay = 40;
                Get<CheckBox>(explorer, "animateCheck").Checked = true;
                Assert.Equal(40, timer.Interval);
                Assert.True(timer.Enabled);
                timer.Stop();
            }
            finally
            {
                // Resets the shared static value so that later tests do not see 250 or 40.
                MainWindow.progOptions.AnimateDelay = 100;
            }
        }

        [Fact]
        public void PaletteWindow_ShowsTheHoveredCellsIndexColourAndPixelsPerValidFrame()
        {
            MainWindow window = OpenSamples();
            WhenShown<PaletteWindow>(() => Get<ToolStripMenuItem>(window, "paletteMenuItem").PerformClick(), palette =>
            {
                // Column 1 of row 0 at the 9 pixel pitch.
                typeof(PaletteWindow).GetMethod("paletteBox_MouseMove", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(palette, new object[] { null, new MouseEventArgs(MouseButtons.None, 0, 12, 4, 0) });
                // Index 1 is hovered; frame 1 has index 1 in its column 1, which gives 2 pixels,
                // and frame 3 is all index 9, which gives 0.
                ListView details = Get<ListView>(palette, "listDetails");
                Assert.Equal(4, details.Items.Count);
                Assert.Equal("1", details.Items[0].SubItems[1].Text);
                Assert.Equal("1, 254,7", details.Items[1].SubItems[1].Text);
                Assert.Equal("Frame 1 References", details.Items[2].Text);
                Assert.Equal("2 Pixels", details.Items[2].SubItems[1].Text);
                Assert.Equal("Frame 3 References", details.Items[3].Text);
                Assert.Equal("0 Pixels", details.Items[3].SubItems[1].Text);
            });
        }
    }
}

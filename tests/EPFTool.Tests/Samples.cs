using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

// The forms share one display; the tests open them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EPFTool.Tests
{
    /// <summary>
    /// Writes small sample files in the layouts the readers document, and drives modal windows.
    /// </summary>
    static class Samples
    {
        static readonly string folder = Path.Combine(Path.GetTempPath(), "epftool-tests-" + Guid.NewGuid().ToString("N"));

        public static string Write(string name, byte[] data)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name);
            File.WriteAllBytes(path, data);
            return path;
        }

        /// <summary>
        /// A frame's bytes column by column: index (x, y) at x * height + y.
        /// </summary>
        public static byte[] Columns(int width, int height, Func<int, int, int> index)
        {
            byte[] data = new byte[width * height];
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                    data[x * height + y] = (byte)index(x, y);
            return data;
        }

        /// <summary>
        /// 12-byte header, the frames' bytes, then the table; offsets stored less the header's 12.
        /// sizes holds each frame's width and height, which may claim more than its bytes.
        /// </summary>
        public static byte[] Epf(int[,] sizes, params byte[][] frames)
        {
            MemoryStream data = new MemoryStream();
            MemoryStream table = new MemoryStream();
            BinaryWriter t = new BinaryWriter(table);
            for (int i = 0; i < frames.Length; i++)
            {
                t.Write((ushort)0); t.Write((ushort)0);
                t.Write((ushort)sizes[i, 0]); t.Write((ushort)sizes[i, 1]);
                t.Write((uint)data.Length);
                data.Write(frames[i], 0, frames[i].Length);
                t.Write((uint)data.Length);
            }
            MemoryStream file = new MemoryStream();
            BinaryWriter w = new BinaryWriter(file);
            w.Write((ushort)frames.Length); w.Write((ushort)0); w.Write((ushort)0); w.Write((ushort)0);
            w.Write((uint)data.Length);
            w.Write(data.ToArray());
            w.Write(table.ToArray());
            return file.ToArray();
        }

        /// <summary>
        /// Frame 1 is 4 wide and 2 tall, column x holding index x; frame 2 claims 4 by 4 with 2
        /// bytes and is invalid; frame 3 is 2 by 2 of index 9.
        /// </summary>
        public static byte[] ThreeFrames()
        {
            return Epf(new int[,] { { 4, 2 }, { 4, 4 }, { 2, 2 } },
                Columns(4, 2, (x, y) => x), new byte[2], Columns(2, 2, (x, y) => 9));
        }

        /// <summary>
        /// Colour of index i in the sample palettes: every index a different colour.
        /// </summary>
        public static Color Colour(int i)
        {
            return Color.FromArgb(i, 255 - i, (i * 7) % 256);
        }

        public static byte[] Palette()
        {
            byte[] data = new byte[768];
            for (int i = 0; i < 256; i++)
            {
                data[i * 3] = Colour(i).R; data[i * 3 + 1] = Colour(i).G; data[i * 3 + 2] = Colour(i).B;
            }
            return data;
        }

        /// <summary>
        /// "DLPalette" in a 38-byte header, then A, R, G, B for each entry.
        /// </summary>
        public static byte[] AlphaPalette(Func<int, Color> colour)
        {
            byte[] data = new byte[38 + 1024];
            Encoding.ASCII.GetBytes("DLPalette").CopyTo(data, 0);
            for (int i = 0; i < 256; i++)
            {
                Color c = colour(i);
                data[38 + i * 4] = c.A; data[39 + i * 4] = c.R; data[40 + i * 4] = c.G; data[41 + i * 4] = c.B;
            }
            return data;
        }

        /// <summary>
        /// A stored count one more than the entries, records of a 4-byte start and a 13-byte name
        /// stepping by 17 bytes, the last end, then the entries' bytes.
        /// </summary>
        public static byte[] Archive(params Tuple<string, byte[]>[] entries)
        {
            MemoryStream file = new MemoryStream();
            BinaryWriter w = new BinaryWriter(file);
            w.Write(entries.Length + 1);
            uint position = (uint)(4 + 17 * entries.Length + 4);
            foreach (Tuple<string, byte[]> entry in entries)
            {
                w.Write(position);
                byte[] name = new byte[13];
                Encoding.ASCII.GetBytes(entry.Item1).CopyTo(name, 0);
                w.Write(name);
                position += (uint)entry.Item2.Length;
            }
            w.Write(position);
            foreach (Tuple<string, byte[]> entry in entries)
                w.Write(entry.Item2);
            return file.ToArray();
        }

        public static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// Runs show, which opens a modal T; once T is up, runs act on it and closes it if act left
        /// it open. A failure inside act is thrown again after show returns.
        /// </summary>
        public static void WhenShown<T>(Action show, Action<T> act) where T : Form
        {
            Exception failure = null;
            bool done = false;
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form is T && form.Visible && !done)
                    {
                        done = true;
                        timer.Stop();
                        try { act((T)form); }
                        catch (Exception e) { failure = e; }
                        if (form.Visible) form.Close();
                        return;
                    }
                }
            };
            timer.Start();
            show();
            timer.Stop();
            Assert.True(done, typeof(T).Name + " was not shown");
            if (failure != null) throw new Exception(typeof(T).Name + ": " + failure.Message, failure);
        }

        /// <summary>
        /// Where expected is fully transparent, only the picture's alpha is compared.
        /// </summary>
        public static void AssertPixels(Bitmap picture, int width, int height, Func<int, int, Color> expected)
        {
            Assert.Equal(new Size(width, height), picture.Size);
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                {
                    Color want = expected(x, y), got = picture.GetPixel(x, y);
                    Assert.Equal(want.A == 0 ? 0 : want.ToArgb(), want.A == 0 ? got.A : got.ToArgb());
                }
        }
    }
}

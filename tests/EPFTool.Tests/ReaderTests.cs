/*
 * Checks the file readers on bytes built in the test. An alpha palette must read the same from its
 * own file and from inside an archive. An EPF whose stored frame end is zero must read the same
 * alone and embedded at an offset.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;
using static EPFTool.Tests.Samples;

namespace EPFTool.Tests
{
    public class ReaderTests
    {
        [Fact]
        public void AlphaPalette_ReadsTheSameFromItsOwnFileAndFromAnArchive()
        {
            // Entry 0 is half transparent, so the check below shows that alpha is kept.
            byte[] alpha = AlphaPalette(i => i == 0 ? Color.FromArgb(128, 10, 20, 30) : Color.FromArgb(255, i, 255 - i, i / 2));
            string archive = Write("alpha.dat", Archive(Tuple.Create("A.PAL", Palette()), Tuple.Create("B.PAL", alpha)));
            ArchiveTable table = ArchiveTable.FromFile(archive);

            Palette256 own = Palette256.FromFile(Write("alpha.pal", alpha));
            // The reader is given the archive path and the entry's start offset within it.
            Palette256 stored = Palette256.FromFile(archive, table[1].StartAddress);

            Assert.IsType<Palette256Alpha>(own);
            Assert.IsType<Palette256Alpha>(stored);
            Assert.Equal(Color.FromArgb(128, 10, 20, 30).ToArgb(), own[0].ToArgb());
            Assert.Equal(own.Colors.Select(c => c.ToArgb()), stored.Colors.Select(c => c.ToArgb()));
            // The plain palette beside it stays plain, three bytes an entry.
            Assert.Equal(Colour(200).ToArgb(), Palette256.FromFile(archive, table[0].StartAddress)[200].ToArgb());
        }

        [Fact]
        public void EpfFile_AStoredEndOfZeroRunsToTheTable_InBothReaders()
        {
            byte[] epf = Epf(new int[,] { { 2, 2 }, { 2, 2 } }, new byte[] { 1, 2, 3, 4 }, new byte[] { 5, 6, 7, 8 });
            // The second table entry's end: header 12, 8 frame bytes, 16 for the first entry, then 12.
            BitConverter.GetBytes(0u).CopyTo(epf, 12 + 8 + 16 + 12);
            // Three bytes before the image and five after it; the reader is given start 3 and end
            // 3 + epf.Length.
            byte[] embedded = new byte[3 + epf.Length + 5];
            epf.CopyTo(embedded, 3);

            foreach (EPFFile file in new[] {
                EPFFile.FromFile(Write("endzero.epf", epf)),
                EPFFile.FromFile(Write("endzero.bin", embedded), 3, 3 + epf.Length) })
            {
                Assert.True(file[1].IsValid);
                // The zeroed end is read as running to the table, so the second frame still gets
                // all four of its bytes.
                Assert.Equal(new byte[] { 5, 6, 7, 8 }, file[1].RawData);
                Assert.Equal(new byte[] { 1, 2, 3, 4 }, file[0].RawData);
            }
        }
    }
}

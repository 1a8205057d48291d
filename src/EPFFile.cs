/*
 * Parses an EPF image file into header fields and a list of frames, either from a whole file or
 * from a byte range inside a larger file. Both FromFile overloads load the bytes into memory, read
 * a 12-byte header, seek to the frame table and read one 16-byte entry per frame. For each entry
 * the reader jumps to the frame's pixel bytes, copies them into the frame and returns to the
 * table. Table entries are therefore read in order, while frame data is read from wherever each
 * entry points. Each frame is then marked valid or not from its bounds and data length.
 */
using System.IO;
using System.Drawing;

/// <summary>
/// Loads an EPF file and stores its information
/// in an accessable structure.
/// </summary>
public class EPFFile
{
    private string fileName;
    public string FileName {
        get { return this.fileName; }
    }
    
    private byte[] rawData;
    public byte[] RawData {
        get { return this.rawData; }
        set { this.rawData = value; }
    }
    
    private int frameCount;
    public int FrameCount {
        get { return this.frameCount; }
        set { this.frameCount = value; }
    }
    
    private int width;
    public int Width {
        get { return this.width; }
        set { this.width = value; }
    }
    
    private int height;
    public int Height {
        get { return this.height; }
        set { this.height = value; }
    }
    
    private int unknown;
    public int Unknown {
        get { return this.unknown; }
        set { this.unknown = value; }
    }
    
    private long tocAddress;
    public long TOCAddress {
        get { return this.tocAddress; }
        set { this.tocAddress = value; }
    }
    
    private EPFFrame[] frames;
    public EPFFrame[] Frames {
        get { return this.frames; }
        set { this.frames = value; }
    }
    
    public EPFFrame this[int index] {
        get { return frames[index]; }
        set { frames[index] = value; }
    }

    public EPFFile() {
    }
    public static EPFFile FromFile(string file) {
        byte[] fileBytes = System.IO.File.ReadAllBytes(file);
        MemoryStream stream = new MemoryStream(fileBytes);
        BinaryReader reader = new BinaryReader(stream);

        EPFFile ret = new EPFFile();
        ret.fileName = file;
        ret.rawData = fileBytes;
        ret.frameCount = reader.ReadUInt16();
        ret.width = reader.ReadUInt16();
        ret.height = reader.ReadUInt16();
        ret.unknown = reader.ReadUInt16();
        // The header is 12 bytes (four 16-bit fields and one 32-bit offset), and stored offsets
        // count from its end, so 12 is added. A stored table offset of 500 gives a seek to byte
        // 512.
        ret.tocAddress = reader.ReadUInt32() + 12;
        reader.BaseStream.Seek(ret.tocAddress, SeekOrigin.Begin);
        ret.frames = new EPFFrame[ret.frameCount];

        // Each table entry is four 16-bit edges and two 32-bit offsets; Rectangle.FromLTRB turns
        // the edges into bounds whose width is right minus left and whose height is bottom minus
        // top.
        for (int i = 0; i < ret.frameCount; i++) {
            ret.frames[i] = new EPFFrame();
            int left = reader.ReadUInt16();
            int top = reader.ReadUInt16();
            int right = reader.ReadUInt16();
            int bottom = reader.ReadUInt16();
            ret[i].Bounds = Rectangle.FromLTRB(left, top, right, bottom);
            ret[i].StartAddress = reader.ReadUInt32() + 12;
            ret[i].EndAddress = reader.ReadUInt32() + 12;
            // A stored end of 0 (12 once offset) means the frame's data runs up to the table.
            if (ret[i].EndAddress == 12) {
                ret[i].EndAddress = ret.TOCAddress;
            }
            // Example: stored start 100 and end 300 become 112 and 312, giving 200 bytes. The
            // table position is saved first so that the next entry is read from where this one
            // ended.
            int length = (int)(ret[i].EndAddress - ret[i].StartAddress);
            long pos = reader.BaseStream.Position;
            reader.BaseStream.Seek(ret[i].StartAddress, SeekOrigin.Begin);
            ret[i].RawData = reader.ReadBytes(length);
            reader.BaseStream.Seek(pos, SeekOrigin.Begin);

            // A frame needs at least one byte per pixel of its bounds: bounds of 10 by 20 need 200
            // bytes, so 150 bytes marks it invalid. A frame with no data is invalid even when its
            // bounds are empty, since 0 > 0 fails and the length check then catches it.
            if (ret[i].Bounds.Width * ret[i].Bounds.Height > ret[i].RawData.Length) {
                ret[i].IsValid = false;
            } else if (ret[i].RawData.Length < 1) {
                ret[i].IsValid = false;
            } else {
                ret[i].IsValid = true;
            }
        }

        reader.Close();
        return ret;
    }

    /// <summary>
    /// Reads only the bytes from startAddress up to endAddress, such as one entry inside a larger
    /// archive, and parses them the same way. All offsets in the header and table are then relative
    /// to the start of that range, not of the whole file.
    /// </summary>
    public static EPFFile FromFile(string file, long startAddress, long endAddress) {
        int length = (int)(endAddress - startAddress);
        FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
        stream.Seek(startAddress, SeekOrigin.Begin);
        byte[] fileBytes = new byte[length];
        stream.Read(fileBytes, 0, length);
        stream.Close();
        MemoryStream memStream = new MemoryStream(fileBytes);
        BinaryReader reader = new BinaryReader(memStream);

        EPFFile ret = new EPFFile();
        ret.fileName = file;
        ret.rawData = fileBytes;
        ret.frameCount = reader.ReadUInt16();
        ret.width = reader.ReadUInt16();
        ret.height = reader.ReadUInt16();
        ret.unknown = reader.ReadUInt16();
        ret.tocAddress = reader.ReadUInt32() + 12;
        reader.BaseStream.Seek(ret.tocAddress, SeekOrigin.Begin);
        ret.frames = new EPFFrame[ret.frameCount];

        for (int i = 0; i < ret.frameCount; i++) {
            ret.frames[i] = new EPFFrame();
            int left = reader.ReadUInt16();
            int top = reader.ReadUInt16();
            int right = reader.ReadUInt16();
            int bottom = reader.ReadUInt16();
            ret[i].Bounds = Rectangle.FromLTRB(left, top, right, bottom);
            ret[i].StartAddress = reader.ReadUInt32() + 12;
            ret[i].EndAddress = reader.ReadUInt32() + 12;
            if (ret[i].EndAddress == 12) {
                ret[i].EndAddress = ret.TOCAddress;
            }
            length = (int)(ret[i].EndAddress - ret[i].StartAddress);
            long pos = reader.BaseStream.Position;
            reader.BaseStream.Seek(ret[i].StartAddress, SeekOrigin.Begin);
            ret[i].RawData = reader.ReadBytes(length);
            reader.BaseStream.Seek(pos, SeekOrigin.Begin);

            if (ret[i].Bounds.Width * ret[i].Bounds.Height > ret[i].RawData.Length) {
                ret[i].IsValid = false;
            } else if (ret[i].RawData.Length < 1) {
                ret[i].IsValid = false;
            } else {
                ret[i].IsValid = true;
            }
        }

        reader.Close();
        return ret;
    }
}

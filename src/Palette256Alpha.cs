/*
 * Loads a 256-color palette from a whole file or from an offset inside a larger file.
 * Palette256.FromFile reads the first nine bytes as ASCII. When they spell DLPalette, it hands the
 * same file and offset to Palette256Alpha; otherwise it reads 768 bytes as 256 color triplets.
 * Palette256Alpha skips a 38-byte header and reads 256 four-byte entries that include alpha. Both
 * fill the same protected 256-entry colors array, which is read back through the indexer.
 */
using System.Drawing;
using System.IO;
using System.Security;

/// <summary>
/// Loads 256 color 24 bit palette files used in Dark Ages
/// into an accessable structure.
/// </summary>
public class Palette256 {
	protected string fileName;
	public string FileName {
		get { return this.fileName; }
		set { this.fileName = value; }
	}
	
	protected Color[] colors = new Color[256];
	public Color[] Colors {
		get { return this.colors; }
		set { this.colors = value; }
	}
	
	protected int alphaIndex;
	public int AlphaIndex {
		get { return this.alphaIndex; }
		set { this.alphaIndex = value; }
	}
	
	public Color this[int index] {
		get { return colors[index]; }
		set { colors[index] = value; }
	}
	
	public Palette256() {
	}

	public static Palette256 FromFile(string file)
	{
		byte[] data = System.IO.File.ReadAllBytes(file);
		//Check for DLCorePaletteFile/DLPalette
		string DLMagic = System.Text.Encoding.ASCII.GetString(data, 0, 9);
		//if we find DLPalette, then we are an alpha palette
		if (DLMagic == "DLPalette") {
			return Palette256Alpha.FromFile(file);
		}
		Palette256 ret = new Palette256();
		ret.fileName = file;
		// The data is read as 256 entries of three bytes each (red, green, blue), so bytes 3 to 5
		// become entry 1. Colors built this way are fully opaque.
		for (int i = 0; i < ret.Colors.Length * 3; i += 3) {
			ret[i / 3] = Color.FromArgb(data[i + 0], data[i + 1], data[i + 2]);
		}
		data = null;
		return ret;
	}
	
	public static Palette256 FromFile(string file, long startAddress)
	{
        FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
        stream.Seek(startAddress, SeekOrigin.Begin);
        // 768 bytes is enough for a plain palette. For a tagged palette only the first nine bytes
        // are used, and the alpha loader reads the file again from startAddress.
        byte[] data = new byte[768];
        stream.Read(data, 0, 768);
        stream.Close();
        //Check for DLCorePaletteFile/DLPalette
        string DLMagic = System.Text.Encoding.ASCII.GetString(data, 0, 9);
        //if we find DLPalette, then we are an alpha palette
        if (DLMagic == "DLPalette") {
            return Palette256Alpha.FromFile(file, startAddress);
        }
        Palette256 ret = new Palette256();
        ret.fileName = file;
        for (int i = 0; i < ret.Colors.Length * 3; i += 3) {
            ret[i / 3] = Color.FromArgb(data[i + 0], data[i + 1], data[i + 2]);
        }
        data = null;
        return ret;
	}
}

public class Palette256Alpha : Palette256 {
    public Palette256Alpha() {

    }
    /// <summary>
    /// The new modifier hides the base methods, since static methods cannot be overridden.
    /// Palette256.FromFile reaches these only by calling them directly after it sees the tag.
    /// </summary>
    public static new Palette256Alpha FromFile(string file) {
        byte[] data = System.IO.File.ReadAllBytes(file);
        Palette256Alpha ret = new Palette256Alpha();
        ret.fileName = file;
        //Skip the first 38 bytes, because we are RGBA
        int skip = 38;
        for (int i = 0; i < ret.Colors.Length * 4; i += 4) {
            // Each four-byte group goes to Color.FromArgb as alpha, red, green and blue, in that
            // order, so entry 1 is built from bytes 42 to 45.
            ret[i / 4] = Color.FromArgb(data[i + 0 + skip], data[i + 1 + skip], data[i + 2 + skip], data[i + 3 + skip]);
        }
        data = null;
        return ret;
    }
    
	public static new Palette256Alpha FromFile(string file, long startAddress)
	{
        FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
        // Skips the same 38-byte header as FromFile(file), then 256 entries of four bytes each.
        stream.Seek(startAddress + 38, SeekOrigin.Begin);
        byte[] data = new byte[1024];
        stream.Read(data, 0, 1024);
        stream.Close();
        Palette256Alpha ret = new Palette256Alpha();
        ret.fileName = file;
        for (int i = 0; i < ret.Colors.Length * 4; i += 4) {
            ret[i / 4] = Color.FromArgb(data[i + 0], data[i + 1], data[i + 2], data[i + 3]);
        }
        data = null;
        return ret;
	}
}

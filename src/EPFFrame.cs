/*
 * Holds one frame's bounds, its pixel bytes and the offsets they were read from, plus a validity
 * flag set by the loader.
 */
using EPFTool;
using System.Drawing;

/// <summary>
/// Holds data for each individual frame.
/// </summary>
public class EPFFrame
{
	private Rectangle bounds;
	public Rectangle Bounds {
		get { return this.bounds; }
		set { this.bounds = value; }
	}
	
	public Point Location {
		get { return this.bounds.Location; }
		// Assigning to Location writes into the bounds field itself and keeps its size.
		set { this.bounds.Location = value; }
	}
	
	private byte[] rawData;
	public byte[] RawData {
		get { return this.rawData; }
		set { this.rawData = value; }
	}
	
	/// <summary>
	/// Pixels are stored column by column: with height 10, pixel (2, 3) is byte 2*10+3 = 23.
	/// </summary>
	public byte this[int x, int y] {
		get { return rawData[(x*bounds.Height)+y]; }
		set { rawData[(x*bounds.Height)+y] = value; }
	}
	
	private long startAddress;
	public long StartAddress {
		get { return this.startAddress; }
		set { this.startAddress = value; }
	}
	
	private long endAddress;
	public long EndAddress {
		get { return this.endAddress; }
		set { this.endAddress = value; }
	}
	
	private bool isValid;
	public bool IsValid {
		get { return this.isValid; }
		set { this.isValid = value; }
	}
}

/// <summary>
/// Stores a individual file's details.
/// </summary>
public class FileEntry
{
	private string name;
	public string Name {
		get { return this.name; }
		set { this.name = value; }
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
	
    /// <summary>
    /// Returns the name, so controls and string formatting that call ToString show the entry by its
    /// name.
    /// </summary>
    public override string ToString()
    {
        return this.name;
    }
}

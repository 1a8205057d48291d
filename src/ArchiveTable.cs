using System;
using System.IO;
using System.Text;

/// <summary>
/// Stores all of the file entries in a TP# archive.
/// </summary>
public class ArchiveTable
{
	private string fileName;
	public string FileName {
		get { return this.fileName; }
		set { this.fileName = value; }
	}
	
	private FileEntry[] entries;
	public FileEntry[] Entries {
		get { return this.entries; }
	}
	
	private int fileCount;
	public int FileCount {
		get { return this.fileCount; }
		set { this.fileCount = value; }
	}
	
	public FileEntry this[int index] {
		get { return entries[index]; }
		set { entries[index] = value; }
	}
	
	public ArchiveTable()
	{
	}
	
	public static ArchiveTable FromFile(string file)
	{
		FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read);
		BinaryReader reader = new BinaryReader(stream);
		
		ArchiveTable table = new ArchiveTable();
		// Closes the file even when a read throws on a short or malformed archive.
		try
		{
			table.fileName = file;
			// The stored count is one more than the number of entries that follow.
			table.fileCount = reader.ReadInt32() - 1;
			table.entries = new FileEntry[table.fileCount];
		
			// Each record is a 4-byte start, a 13-byte name and a 4-byte end. The seek back makes the
			// next record's start the same bytes as this end, so records step by 17 bytes: 4, 21, 38.
			for(int fileIndex = 0; fileIndex < table.fileCount; fileIndex++)
			{
				table[fileIndex] = new FileEntry();
				table[fileIndex].StartAddress = reader.ReadUInt32();
				table[fileIndex].Name = System.Text.Encoding.ASCII.GetString(reader.ReadBytes(13));
				table[fileIndex].EndAddress = reader.ReadUInt32();
			
				// Getting rid of characters after file extension
				int extensionPos = table[fileIndex].Name.IndexOf('.');
				// Keeps the name through the dot plus three characters and drops the padding. A name
				// without a dot keeps its first three characters.
				table[fileIndex].Name = table[fileIndex].Name.Substring(0, extensionPos+4);
			
				reader.BaseStream.Seek(-4, SeekOrigin.Current);
			}
		}
		finally
		{
			reader.Close();
		}
		return table;
	}
}

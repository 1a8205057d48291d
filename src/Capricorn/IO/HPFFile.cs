using System;
using System.IO;

namespace Capricorn.IO
{
	/// <summary>
	/// Stores an HPF file's decoded and encoded data.
	/// </summary>
	public class HPFFile
	{
	    private byte[] encodedData;
	    public byte[] EncodedData {
	        get { return this.encodedData; }
	        set { this.encodedData = value; }
	    }
	    
	    private byte[] decodedData;
	    public byte[] DecodedData {
	        get { return this.decodedData; }
	        set { this.decodedData = value; }
	    }
	    
		/// <summary>
		/// Decompresses a HPF archive file through Huffman compression.
		/// </summary>
		/// <param name="file">A HPF file to return the decompressed data of</param>
		/// <returns>Returns an array of bytes that is the decompressed data of the HPF file</returns>
		public static byte[] Decompress(string file)
		{
		    // Starting at 7 makes the first read move to byte index 4, past the 4-byte header.
		    // Bits are taken lowest first.
		    uint mbit = 7;
		    uint i = 0;
		    uint dad = 0;
		    uint son = 0;
		    uint node = 0;
		    uint k = 0;
		    uint j = 0;
		    uint boovalue = 0;
		    
		    byte[] encoded = File.ReadAllBytes(file);
		    int fsize = encoded.Length;
		    // Output is limited to ten times the compressed size. A longer output throws
		    // IndexOutOfRangeException.
		    byte[] decoded = new byte[fsize*10];
		    
		    uint[] LSonR = new uint[256];
		    uint[] RSonR = new uint[256];
		    // Holds the parent of each node. Nodes 0-255 are internal and 256-512 are leaves.
		    byte[] cusi = new byte[256*2+1];
		    for(node = 0; node < 256; node++)
		    {
		    	LSonR[node] = 2 * node + 1;
		    	RSonR[node] = 2 * node + 2;
		    	cusi[node*2+1] = (byte)node;
		    	cusi[node*2+2] = (byte)node;
		    }
		    
		    while(i != 256)
		    {
		    	i = 0;
		    	// Walks from the root (node 0) until it reaches a leaf, above 255.
		    	while(i <= 255)
		    	{
		    		if(mbit == 7)
		    		{
		    			j++;
		    			mbit = 0;
		    		}
		    		else
		    		{
		    			mbit++;
		    		}
		    		if((encoded[4+j-1] & (1 << (int)mbit)) != 0)
		    		{
		    			i = RSonR[i];
		    		}
		    		else
		    		{
		    			i = LSonR[i];
		    		}
		    	}
		    	
		    	dad = i;
		    	son = cusi[i];
		    	// Walks from the decoded leaf towards the root, swapping each node with its
		    	// parent's sibling. The tree reshapes after every symbol, so each step must run in
		    	// this exact order.
		    	while(dad != 0 && son != 0)
		    	{
		    		node = cusi[son];
		    		k = LSonR[node];
		    		if(k == son)
		    		{
		    			k = RSonR[node];
		    			RSonR[node] = dad;
		    		}
		    		else
		    		{
		    			LSonR[node] = dad;
		    		}
		    		if(LSonR[son] == dad)
		    		{
		    			LSonR[son] = k;
		    		}
		    		else
		    		{
		    			RSonR[son] = k;
		    		}
		    		cusi[dad] = (byte)node;
		    		cusi[k] = (byte)son;
		    		dad = node;
		    		son = cusi[dad];
		    	}
		    	
		    	// Wraps as unsigned, the same as subtracting 256. Leaf 321 gives byte 65, and leaf
		    	// 512 gives 256, which ends decoding.
		    	i += 0xFFFFFF00;
		    	if(i != 256)
		    	{
		    		decoded[boovalue] = (byte)i;
		    		boovalue++;
		    	}
		    }
		    
		    byte[] result = new byte[(int)boovalue];
		    Buffer.BlockCopy(decoded, 0, result, 0, (int)boovalue);
		    return result;
		}
	}
}

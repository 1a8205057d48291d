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
		    uint child = 0;
		    uint parent = 0;
		    uint node = 0;
		    uint uncle = 0;
		    uint j = 0;
		    uint decodedLength = 0;
		    
		    byte[] encoded = File.ReadAllBytes(file);
		    // Output is limited to ten times the compressed size. A longer output throws
		    // IndexOutOfRangeException.
		    byte[] decoded = new byte[encoded.Length*10];
		    
		    uint[] leftChild = new uint[256];
		    uint[] rightChild = new uint[256];
		    // Holds the parent of each node. Nodes 0-255 are internal and 256-512 are leaves.
		    byte[] parents = new byte[256*2+1];
		    for(node = 0; node < 256; node++)
		    {
		    	leftChild[node] = 2 * node + 1;
		    	rightChild[node] = 2 * node + 2;
		    	parents[node*2+1] = (byte)node;
		    	parents[node*2+2] = (byte)node;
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
		    			i = rightChild[i];
		    		}
		    		else
		    		{
		    			i = leftChild[i];
		    		}
		    	}
		    	
		    	child = i;
		    	parent = parents[i];
		    	// Walks from the decoded leaf towards the root, swapping each node with its
		    	// parent's sibling. The tree reshapes after every symbol, so each step must run in
		    	// this exact order.
		    	while(child != 0 && parent != 0)
		    	{
		    		node = parents[parent];
		    		uncle = leftChild[node];
		    		if(uncle == parent)
		    		{
		    			uncle = rightChild[node];
		    			rightChild[node] = child;
		    		}
		    		else
		    		{
		    			leftChild[node] = child;
		    		}
		    		if(leftChild[parent] == child)
		    		{
		    			leftChild[parent] = uncle;
		    		}
		    		else
		    		{
		    			rightChild[parent] = uncle;
		    		}
		    		parents[child] = (byte)node;
		    		parents[uncle] = (byte)parent;
		    		child = node;
		    		parent = parents[child];
		    	}
		    	
		    	// Leaf 321 gives byte 65, and leaf 512 gives 256, which ends decoding.
		    	i -= 256;
		    	if(i != 256)
		    	{
		    		decoded[decodedLength] = (byte)i;
		    		decodedLength++;
		    	}
		    }
		    
		    byte[] result = new byte[(int)decodedLength];
		    Buffer.BlockCopy(decoded, 0, result, 0, (int)decodedLength);
		    return result;
		}
	}
}

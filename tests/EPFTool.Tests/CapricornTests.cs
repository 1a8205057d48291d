/*
 * Tests the Capricorn readers: HPF decompression of data made by an encoder written here, and how
 * HuffmanTree is built from byte counts. HpfEncode keeps its own copy of the decoder's adaptive
 * tree and reshapes it after every symbol in the same way, so the bits it writes decode back to
 * the input. Sample files are written through Samples.Write, which returns their paths.
 */
using System.Collections.Generic;
using System.Linq;
using Capricorn.IO;
using Capricorn.IO.Compression;
using Xunit;
using static EPFTool.Tests.Samples;

namespace EPFTool.Tests
{
    public class CapricornTests
    {
        /// <summary>
        /// Encodes the way HPFFile.Decompress reads: 4 header bytes, then each symbol's path from
        /// the root as bits lowest first, the tree reshaped after each symbol as Decompress does;
        /// leaf 256 + b is byte b and leaf 512 ends the data.
        /// </summary>
        static byte[] HpfEncode(byte[] data)
        {
            // In the starting tree, node n has children 2n + 1 and 2n + 2, so nodes 0 to 255 are
            // inner and 256 to 512 are leaves; a byte is enough for every parent.
            uint[] left = new uint[256];
            uint[] right = new uint[256];
            byte[] parent = new byte[256 * 2 + 1];
            for (uint n = 0; n < 256; n++)
            {
                left[n] = 2 * n + 1;
                right[n] = 2 * n + 2;
                parent[n * 2 + 1] = (byte)n;
                parent[n * 2 + 2] = (byte)n;
            }
            List<bool> bits = new List<bool>();
            // Every data byte is encoded, then symbol 256, which is leaf 512 and ends the data.
            foreach (uint symbol in data.Select(b => (uint)b).Concat(new uint[] { 256 }))
            {
                uint leaf = 256 + symbol;
                List<bool> path = new List<bool>();
                // Walks from the leaf up to root 0, recording for each step whether the node is
                // its parent's right child; the reverse then orders the bits from the root down.
                for (uint node = leaf; node != 0; node = parent[node])
                {
                    path.Add(right[parent[node]] == node);
                }
                path.Reverse();
                bits.AddRange(path);

                // The node swaps places with its parent's sibling, and the walk repeats from the
                // grandparent until it reaches the root, so often-used symbols climb and get
                // shorter paths; any difference from Decompress would garble every later symbol.
                uint dad = leaf;
                uint son = parent[leaf];
                while (dad != 0 && son != 0)
                {
                    uint node = parent[son];
                    uint k = left[node];
                    if (k == son) { k = right[node]; right[node] = dad; }
                    else left[node] = dad;
                    if (left[son] == dad) left[son] = k;
                    else right[son] = k;
                    parent[dad] = (byte)node;
                    parent[k] = (byte)son;
                    dad = node;
                    son = parent[dad];
                }
            }
            // Bits/8 + 1 bytes always covers the last partial byte: 10 bits need 2 bytes.
            byte[] encoded = new byte[4 + bits.Count / 8 + 1];
            encoded[0] = 0x55; encoded[1] = 0xAA; encoded[2] = 0x02; encoded[3] = 0xFF;
            for (int i = 0; i < bits.Count; i++)
            {
                if (bits[i]) encoded[4 + i / 8] |= (byte)(1 << (i % 8));
            }
            return encoded;
        }

        [Fact]
        public void HpfDecompress_ReturnsTheEncodedBytes()
        {
            // All 256 byte values once, then 300 values of i * 7 mod 13 that repeat bytes 0 to 12,
            // so a few leaves are reshaped many times.
            byte[] data = Enumerable.Range(0, 256).Concat(Enumerable.Range(0, 300).Select(i => (i * 7) % 13)).Select(i => (byte)i).ToArray();
            string path = Write("sample.hpf", HpfEncode(data));

            Assert.Equal(data, HPFFile.Decompress(path));
        }

        [Fact]
        public void HuffmanTree_CountsAllBytesAtTheRootAndListsEachDistinctByteOnce()
        {
            // Counts are byte 10 four times, 255 twice and 1 once, so the root holds 7.
            HuffmanTree tree = HuffmanTree.FromData(new byte[] { 10, 10, 10, 255, 255, 1, 10 });
            Assert.Equal(7, tree.RootNode.Frequency);
            Dictionary<string, byte> codes = tree.GetHuffmanCodes();
            Assert.Equal(new[] { "01", "0A", "FF" }, codes.Keys.OrderBy(k => k));
            Assert.All(codes.Values, v => Assert.Equal(0, v));

            // A single distinct byte is never merged, so there is no root.
            HuffmanTree single = HuffmanTree.FromData(new byte[] { 7, 7, 7 });
            Assert.Null(single.RootNode);
            Assert.Equal(new[] { "07" }, single.GetHuffmanCodes().Keys);

            // Four equal counts: the second merge takes two leaves, neither of them the root.
            HuffmanTree equal = HuffmanTree.FromData(new byte[] { 1, 2, 3, 4 });
            Assert.Equal(new[] { "01", "02", "03", "04" }, Leaves(equal.RootNode).OrderBy(k => k));
        }

        /// <summary>
        /// Collects the symbols of unmerged nodes by walking both children; a null node adds
        /// nothing.
        /// </summary>
        static IEnumerable<string> Leaves(HuffmanNode node)
        {
            if (node == null) return new string[0];
            if (!node.IsMergedNode) return new[] { node.Symbol };
            return Leaves(node.LeftNode).Concat(Leaves(node.RightNode));
        }
    }
}

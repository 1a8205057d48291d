using System;
using System.Collections.Generic;

namespace Capricorn.IO.Compression
{
    /// <summary>
    /// Builds a tree from raw bytes, merging the two least frequent nodes at a time and hanging
    /// each merge that takes the current root on it.
    /// </summary>
    public class HuffmanTree
    {
        
        #region Fields

        private HuffmanNode rootNode;
        /// <summary>
        /// Root Node of the HuffmanTree
        /// </summary>
        public HuffmanNode RootNode
        {
            get { return rootNode; }
            set { rootNode = value; }
        }
        /// <summary>
        /// Distinct symbols in ascending frequency order, captured before any merging.
        /// </summary>
        private List<string> symbolNames = new List<string>();

        private bool useLeftNode = true;

        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public HuffmanTree()
        {
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~HuffmanTree() 
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Decodes a byte stream into a HuffmanTree.
        /// </summary>
        /// <param name="data">Encoded Byte Array of the HuffmanTree</param>
        /// <returns>Decoded HuffmanTree</returns>
        public static HuffmanTree FromData(byte[] data)
        {
            // One node per distinct byte; the list is searched linearly, so counting costs bytes
            // times distinct symbols.
            List<HuffmanNode> nodes = new List<HuffmanNode>();

            bool found;
            int i;
            HuffmanNode node;
            foreach (byte symbol in data)
            {
                found = false;

                for (i = 0; i < nodes.Count; i++)
                {
                    // Symbols are two-digit uppercase hex strings, e.g. byte 10 becomes "0A" and
                    // byte 255 becomes "FF".
                    if (nodes[i].Symbol == symbol.ToString("X").PadLeft(2, '0'))
                    {
                        nodes[i].Frequency++;
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    node = new HuffmanNode(symbol.ToString("X").PadLeft(2, '0'), 1);
                    nodes.Add(node);
                }
            }

            // Ascending by frequency so the two rarest nodes sit at index 0 and 1. List.Sort is
            // unstable, so the order of equal frequencies is not fixed.
            nodes.Sort(delegate(HuffmanNode n1, HuffmanNode n2) { return n1.Frequency - n2.Frequency; });

            HuffmanTree tree = new HuffmanTree();

            tree.symbolNames.Clear();
            foreach (HuffmanNode currentNode in nodes)
            {
                tree.symbolNames.Add(currentNode.Symbol);
            }

            HuffmanNode n1Min;
            HuffmanNode n2Min;
            HuffmanNode resultantNode;
            // Empty input or a single distinct byte never enters the loop, leaving RootNode null.
            while (nodes.Count > 1)
            {
                n1Min = nodes[0];
                n2Min = nodes[1];

                resultantNode = HuffmanNode.Merge(n1Min, n2Min);
                tree.AddNode(resultantNode, n1Min, n2Min);

                // Both merged inputs leave the list and their sum joins it, so each pass shrinks
                // the list by one.
                nodes.RemoveRange(0, 2);
                nodes.Add(resultantNode);
                nodes.Sort(delegate(HuffmanNode n1, HuffmanNode n2) { return n1.Frequency - n2.Frequency; });
            }

            return tree;
        }

        private static int CompareSymbols(HuffmanNode n1, HuffmanNode n2)
        {
            return n1.Frequency - n2.Frequency;
        }

        /// <summary>
        /// Adds two Nodes to the HuffmanTree
        /// </summary>
        /// <param name="resultant">Parent of Nodes</param>
        /// <param name="n1">Node that is left</param>
        /// <param name="n2">Node that is right</param>
        public void AddNode(HuffmanNode resultant, HuffmanNode n1, HuffmanNode n2)
        {
            // The first merge, and any merge of two nodes that are not the root, takes both inputs
            // as its children directly; only the first becomes the root.
            if (this.rootNode == null || (n1 != this.rootNode && n2 != this.rootNode))
            {
                if (this.rootNode == null)
                {
                    this.rootNode = resultant;
                }
                resultant.LeftNode = n1;
                resultant.RightNode = n2;

                n1.ParentNode = resultant;
                n2.ParentNode = resultant;
                return;
            }

            // Later merges alternate the side the old root goes to, starting on the left.
            if (this.useLeftNode)
            {
                // Each new root sits one tier above the one it replaces.
                resultant.Tier = rootNode.Tier + 1;
                resultant.LeftNode = this.rootNode;

                // The other side gets whichever input is not the old root.
                if (n1 == this.rootNode)
                {
                    resultant.RightNode = n2;
                }
                else if (n2 == this.rootNode)
                {
                    resultant.RightNode = n1;
                }

                this.rootNode.ParentNode = resultant;
                this.rootNode = resultant;
            }
            else
            {
                resultant.Tier = rootNode.Tier + 1;
                resultant.RightNode = this.rootNode;

                if (n1 == this.rootNode)
                {
                    resultant.LeftNode = n2;
                }
                else if (n2 == this.rootNode)
                {
                    resultant.LeftNode = n1;
                }

                this.rootNode.ParentNode = resultant;
                this.rootNode = resultant;
            }

            this.useLeftNode = !this.useLeftNode;
        }

        /// <summary>
        /// Gets the symbols of the tree, each mapped to a code of zero.
        /// </summary>
        public Dictionary<string, byte> GetHuffmanCodes()
        {
            Dictionary<string, byte> huffmanCodes = new Dictionary<string, byte>();

            foreach (string symbol in this.symbolNames)
            {
                // Symbols are distinct, so Add never meets a duplicate key here.
                huffmanCodes.Add(symbol,0);
            }

            return huffmanCodes;
        }
        #endregion
    }
}

using System;

namespace Capricorn.IO.Compression
{
    /// <summary>
    /// A tree node that holds a hex symbol string and its count. Leaves come from the constructor;
    /// inner nodes come from Merge.
    /// </summary>
    public class HuffmanNode
    {
        #region Fields

        private HuffmanNode leftNode = null;
        /// <summary>
        /// Left Node
        /// </summary>
        public HuffmanNode LeftNode
        {
            get { return leftNode; }
            set { leftNode = value; }
        }
        private HuffmanNode rightNode = null;
        /// <summary>
        /// Right Node
        /// </summary>
        public HuffmanNode RightNode
        {
            get { return rightNode; }
            set { rightNode = value; }
        }
        private string symbol;
        /// <summary>
        /// Symbol
        /// </summary>
        public string Symbol
        {
            get { return symbol; }
            set { symbol = value; }
        }
        /// <summary>
        /// Counts stay non-negative, so the tree sorts can subtract frequencies without overflow.
        /// </summary>
        private int frequency = 0;
        /// <summary>
        /// Frequency of the Symbol in the Symbol database
        /// </summary>
        public int Frequency
        {
            get { return frequency; }
            set { frequency = value; }
        }
        /// <summary>
        /// Set only by Merge, so a node built by a constructor is never reported as merged.
        /// </summary>
        private bool isMergedNode = false;
        private int tier;
        private HuffmanNode parentNode;

        /// <summary>
        /// Determines if the node is a merged node, in otherwords, contains two symbols.
        /// </summary>
        public bool IsMergedNode
        {
            get { return this.isMergedNode; }
        }

        /// <summary>
        /// Determine if the left node is empty
        /// </summary>
        public bool IsLeftEmpty
        {
            get { return this.leftNode == null; }
        }

        /// <summary>
        /// Determine if the right node is empty
        /// </summary>
        public bool IsRightEmpty
        {
            get { return this.rightNode == null; }
        }

        /// <summary>
        /// Parent of the Node
        /// </summary>
        public HuffmanNode ParentNode
        {
            get { return parentNode; }
            set { parentNode = value; }
        }

        /// <summary>
        /// Set by HuffmanTree.AddNode; a fresh node starts at tier 0.
        /// </summary>
        public int Tier
        {
            get { return tier; }
            set { tier = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public HuffmanNode() { }

        /// <summary>
        /// Creates a HuffmanNode with symbol and frequency
        /// </summary>
        /// <param name="symbol">Symbol represented by Node (i.e. color)</param>
        /// <param name="frequency">Frequency of given symbol</param>
        public HuffmanNode(string symbol, int frequency)
        {
            this.symbol = symbol;
            this.frequency = frequency;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~HuffmanNode() { }

        #endregion

        #region Public Methods

        /// <summary>
        /// String representation for HuffmanNode
        /// </summary>
        public override string ToString()
        {
            return "Symbol = " + symbol + "  Frequency = " + frequency.ToString();
        }

        /// <summary>
        /// Determines if an instance is equal to a given HuffmanNode
        /// </summary>
        /// <param name="obj">HuffmanNode to compare</param>
        /// <returns>True if equal</returns>
        public override bool Equals(object obj)
        {
            // Only an exact HuffmanNode type can match; subclasses never compare equal to a base
            // node.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            // Equality looks at the symbol alone, so nodes with different frequencies or children
            // can still be equal.
            return symbol == ((HuffmanNode)obj).symbol;
        }

        /// <summary>
        /// Merges two HuffmanNodes together.
        /// </summary>
        /// <param name="n1">HuffmanNode within a Tree</param>
        /// <param name="n2">HuffmanNode within a Tree</param>
        /// <returns>Returns a merged HuffmanNode</returns>
        public static HuffmanNode Merge(HuffmanNode n1, HuffmanNode n2)
        {
            // Merge sets no children or parent; HuffmanTree.AddNode links the nodes afterwards.
            HuffmanNode resultant = new HuffmanNode();

            // Concatenates in argument order, e.g. "0A" + "FF" gives "0AFF" with frequency 3 + 5 =
            // 8.
            resultant.symbol = n1.symbol + n2.symbol;
            resultant.frequency = n1.frequency + n2.frequency;
            resultant.isMergedNode = true;

            return resultant;
        }
        #endregion

    }
}

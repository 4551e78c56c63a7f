namespace cyvera.Formula
{
    /// <summary>
    /// Syntax item
    /// Syntax tree is tree of this items
    /// </summary>
    internal class SyntaxItem
    {
        /// <summary>
        /// Item type
        /// </summary>
        private SyntaxItemType itemType;
        /// <summary>
        /// Item String value
        /// </summary>
        private string stringValue;
        /// <summary>
        /// Item decimal value
        /// </summary>
        private double decValue;
        /// <summary>
        /// Item integer value (to store function,name int number)
        /// </summary>
        private int intValue;
        /// <summary>
        /// Range value
        /// </summary>
        private SyntaxRangeItem rangeValue;
        /// <summary>
        /// Parent
        /// </summary>
        private SyntaxItem parent;
        /// <summary>
        /// Array of childs items
        /// </summary>
        private SyntaxItem[] children;
        /// <summary>
        /// Count of child items
        /// </summary>
        private int childCount;

        /// <summary>
        /// Constructor default
        /// </summary>
        public SyntaxItem()
        {
            // Children start with room for three and grow by three at a time; childCount, not the
            // array length, says how many slots are in use.
            itemType = SyntaxItemType.SA_NONE;
            childCount = 0;
            children = new SyntaxItem[3];
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">item type</param>
        /// <param name="value">item string value</param>
        public SyntaxItem(SyntaxItemType type, string value) : this()
        {
            itemType = type;
            stringValue = value;
        }

        /// <summary>
        /// Make clone of object
        /// </summary>
        /// <returns>Object copy</returns>
        public SyntaxItem Clone()
        {
            // A copy with zero row and column shift, so every range in the subtree is duplicated
            // with its bounds unchanged.
            return CopyObject(0, 0);
        }

        /// <summary>
        /// Make full copy of object with changing ranges
        /// </summary>
        /// <param name="rowShift">row shift</param>
        /// <param name="colShift">column shift</param>
        /// <returns>Object copy</returns>
        public SyntaxItem CopyObject(int rowShift, int colShift)
        {
            SyntaxItem copy = new SyntaxItem();
            if (rangeValue != null)
            {
                // Only range and name items carry a range value; other item types leave it null
                // and the copy keeps it null.
                copy.rangeValue = rangeValue.CopyObject(rowShift, colShift);
            }
            copy.itemType = itemType;
            copy.stringValue = stringValue;
            copy.decValue = decValue;
            copy.intValue = intValue;
            // Children are indexed from 1 to Count through the indexer, not from 0.
            for (int i = 1; i <= Count; i++)
            {
                // Each child is deep-copied with the same shift and re-parented to the copy by
                // AddChild, so the new tree shares no nodes with the old one.
                copy.AddChild(this[i].CopyObject(rowShift, colShift));
            }
            return copy;
        }

        /// <summary>
        /// Make full copy of object with changing ranges
        /// </summary>
        /// <param name="firstMovedRow">fcrow - first moved row</param>
        /// <param name="firstMovedCol">fccol - first moved column</param>
        /// <param name="lastMovedRow">lcrow - last moved row</param>
        /// <param name="lastMovedCol">lccol - last moved column</param>
        /// <param name="rowOffset">roff - moving to</param>
        /// <param name="colOffset">coff -moving to</param>
        /// <returns>Object copy</returns>
        public SyntaxItem CopyObject(int firstMovedRow, int firstMovedCol, int lastMovedRow, int lastMovedCol, int rowOffset, int colOffset)
        {
            SyntaxItem copy = new SyntaxItem();
            if (rangeValue != null)
            {
                // The moved-block rules are applied by the range itself; this method only walks
                // the tree and copies the scalar fields.
                copy.rangeValue = rangeValue.CopyObject(firstMovedRow, firstMovedCol, lastMovedRow, lastMovedCol, rowOffset, colOffset);
            }
            copy.itemType = itemType;
            copy.stringValue = stringValue;
            copy.decValue = decValue;
            copy.intValue = intValue;
            for (int i = 1; i <= Count; i++)
            {
                copy.AddChild(this[i].CopyObject(firstMovedRow, firstMovedCol, lastMovedRow, lastMovedCol, rowOffset, colOffset));
            }
            return copy;
        }

        /// <summary>
        /// Increase array for childs
        /// </summary>
        private void GrowChildren()
        {
            // Grows by three slots; for example a node with 3 children gets an array of 6 when the
            // fourth is added.
            SyntaxItem[] grown = new SyntaxItem[children.Length + 3];
            System.Array.Copy(children,grown,children.Length);
            children = grown;
        }

        /// <summary>
        /// Parent
        /// </summary>
        public SyntaxItem Parent
        {
            set { parent = value; }
            get { return parent; }
        }

        /// <summary>
        /// Add child item to child items list
        /// </summary>
        /// <param name="child">child item</param>
        public void AddChild(SyntaxItem child)
        {
            // Grow before writing, because childCount can equal the array length when every slot
            // is full.
            if (children.Length <= childCount)
                GrowChildren();
            children[childCount] = child;
            // Adding a child always overwrites its Parent, so a node moved here no longer points
            // at its old parent.
            child.Parent = this;
            childCount++;
        }

        /// <summary>
        /// Delete child item from child items list
        /// </summary>
        /// <param name="index">index of child item</param>
        public void DeleteChild(int index)
        {
            // The index is zero-based here, unlike the 1-based indexer; an index out of range is
            // ignored without error.
            if (index >= 0 && index < childCount)
            {
                for (int i = index + 1; i < childCount; i++)
                {
                    children[i-1] = children[i];
                }
                // The freed last slot is cleared so the array holds no stale reference to the
                // removed child.
                children[childCount - 1] = null;
                childCount--;
            }
        }

        /// <summary>
        /// Add child to child items list to first position
        /// </summary>
        /// <param name="child">child item</param>
        public void PushChild(SyntaxItem child)
        {
            if (children.Length <= childCount)
                GrowChildren();
            // Shifts every child one slot right, starting from the end so no child is overwritten
            // before it is moved.
            for (int i = childCount; i > 0; i--)
            {
                children[i] = children[i-1];
            }
            children[0] = child;
            child.Parent = this;
            childCount++;
        }

        /// <summary>
        /// Count of child items
        /// </summary>
        public int Count
        {
            get { return childCount; }
        }

        /// <summary>
        /// Item String value
        /// </summary>
        public string Value
        {
            set { stringValue = value; }
            get { return stringValue; }
        }

        /// <summary>
        /// Item integer value (to store function, name int number)
        /// </summary>
        public int IntValue
        {
            set { intValue = value; }
            get { return intValue; }
        }

        /// <summary>
        /// Range value
        /// </summary>
        public SyntaxRangeItem RangeValue
        {
            set { rangeValue = value; }
            get { return rangeValue; }
        }

        /// <summary>
        /// Item type
        /// </summary>
        public SyntaxItemType ItemType
        {
            set { itemType = value; }
            get { return itemType; }
        }

        /// <summary>
        /// Item decimal value
        /// </summary>
        public double DecValue
        {
            set { decValue = value; }
            get { return decValue; }
        }

        /// <summary>
        /// Get child item
        /// </summary>
        /// <param name="index">child item number (1..Count)</param>
        /// <returns>child item</returns>
        public SyntaxItem this[int index]
        {
            get
            {
                // Valid indexes are 1 to Count; 0, negative or too large values throw.
                if (index > 0 && index <= Count)
                    return children[index-1];
                throw new System.Exception(t.ani(-1437717065));
            }
        }
    }
}

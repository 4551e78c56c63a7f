/*
 * Groups shared format data into six caches, one per kind of format, and lets each data object
 * count its users. A data object belongs to at most one cache through Owner and removes itself
 * from it when its count drops to zero.
 */
namespace PrivovanSoft.Document
{
    internal sealed partial class FormatCache
    {
        private readonly FormatDataCache character;
        private readonly FormatDataCache paragraph;
        private readonly FormatDataCache listLevel;
        private readonly FormatDataCache tableCell;
        private readonly FormatDataCache tableRow;
        private readonly FormatDataCache table;

        public FormatCache()
        {
            this.character = new FormatDataCache();
            this.paragraph = new FormatDataCache();
            this.listLevel = new FormatDataCache();
            this.tableCell = new FormatDataCache();
            this.tableRow = new FormatDataCache();
            this.table = new FormatDataCache();
        }

        public FormatDataCache Character
        {
            get { return this.character; }
        }

        public FormatDataCache Paragraph
        {
            get { return this.paragraph; }
        }

        public FormatDataCache ListLevel
        {
            get { return this.listLevel; }
        }

        public FormatDataCache TableCell
        {
            get { return this.tableCell; }
        }

        public FormatDataCache TableRow
        {
            get { return this.tableRow; }
        }

        public FormatDataCache Table
        {
            get { return this.table; }
        }
    }

    internal abstract class FormatData
    {
        /// <summary>
        /// Number of current users; AddRef and DeleteRef keep it at zero or above.
        /// </summary>
        int refCount;

        protected FormatData()
        {
            this.refCount = 0;
            this.Owner = null;
        }

        public FormatDataCache Owner { get; set; }

        public void AddRef()
        {
            this.refCount++;
        }

        /// <summary>
        /// The count never goes below zero, and removal also happens when the count is already
        /// zero: data with an owner that was never AddRef'd leaves the cache on its first
        /// DeleteRef, while data AddRef'd twice leaves only on the second DeleteRef.
        /// </summary>
        public void DeleteRef()
        {
            if (this.refCount > 0)
                this.refCount--;

            if (this.refCount == 0 && this.Owner != null)
            {
                this.Owner.Remove(this);
                this.Owner = null;
            }
        }
    }
}

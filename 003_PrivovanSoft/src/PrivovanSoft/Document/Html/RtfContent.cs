using System.Collections.Generic;
using System.Text;

namespace PrivovanSoft.Document.Html
{
    /// <summary>
    /// Wrapper class around List that stores RtfRenderable objects
    /// </summary>
    internal class RtfContent : RtfRenderable, IEnumerable<RtfRenderable> 
	{
        #region Protected Members

        /// <summary>
        /// List that is wrapped
        /// </summary>
		protected internal List<RtfRenderable> content;

        #endregion

        #region Public Properties

        /// <summary>
        /// Fetches or replaces the item at the given index
        /// </summary>
		public RtfRenderable this[int index]
		{
			get { return GetItem(index); }
            // The setter inserts at the index and shifts later items instead of replacing the
            // item, and does nothing when given null.
            set { InsertItem(index, value); }
		}

        /// <summary>
        /// Number of items in the Collection
        /// </summary>
		public int ItemCount 
        {
            get
            {
                return content.Count;
            }
        }

        public RtfRenderable LastItem
        {
            get
            {
                return (ItemCount > 0) ? this[ItemCount - 1] : null;
            }
        }
        
        #endregion

        #region Constructor

        /// <summary>
        /// Creates an instance of RtfContent class
        /// </summary>
		protected internal RtfContent() 
        {
			content = new List<RtfRenderable>();
		}

        #endregion
		
        #region Public Methods

        /// <summary>
        /// Fetches the item at the given index
        /// </summary>
        internal RtfRenderable GetItem(int index)
        {
            return (index > -1 && index < this.ItemCount) ? 
                (RtfRenderable)(content[index]) : null; 
        }

        protected internal void AddItem(RtfRenderable item)
        {
            // Null items are dropped here, so Render never meets a null item.
            if (item != null)
                content.Add(item);
        }

        protected internal void InsertItem(int index, RtfRenderable item)
        {
            if (item != null)
                content.Insert(index, item );
        }

        protected internal void InsertItems(int index, RtfContent items)
        {
            // Inserts the other collection's items themselves, so both collections then share the
            // same objects.
            content.InsertRange(index, items.content);
        }


        protected internal void RemoveItem(int index)
        {
            content.RemoveAt(index);
        }

        /// <summary>
        /// Clears the content
        /// </summary>
		public void Clear() 
        {
			content.Clear();
		}

        #endregion

        #region Rendering

        /// <summary>
        /// Performs the rendition of the collection into RTF document
        /// </summary>
        internal override void Render(RtfState state,StringBuilder sb)
        {
			// Items render in list order, and each one updates the shared state that the next item
			// compares against.
			for(int c=0; c<this.ItemCount; c++)
				this[c].Render(state,sb);
        }

        #endregion

        #region IEnumerable<RtfRenderable> Members

        public IEnumerator<RtfRenderable> GetEnumerator()
        {
            return content.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return content.GetEnumerator();
        }

        #endregion
    }
}

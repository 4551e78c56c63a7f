using System;
using System.Linq;

#pragma warning disable 1591
namespace PrivovanSoft.Document
{
    /// <summary>
    /// Walks the document tree depth-first from start to last, both included. The return value of
    /// each step is the change in depth.
    /// </summary>
    internal sealed class ContentRangeIterator
    {
        #region fields
        private Element current;
        private Element last;
        #endregion

        #region constructors
        public ContentRangeIterator(Element start, Element end, bool errorIfNull)
        {
            // A missing or badly ordered pair gives an empty iterator, unless errorIfNull is set,
            // in which case it throws.
            if (start == null || end == null)
            {
                if (errorIfNull)
                    throw new ArgumentNullException();
                current = null;
                last = null;
            }
            else if (!(ContentRangeValidator.Validate(start, end)))
            {
                if (errorIfNull)
                    throw new InvalidOperationException("Start and end must have the same parent object");
                current = null;
                last = null;
            }
            else
            {
                current = start;
                last = end;
            }
        }
        #endregion

        #region properties
        public Element Current
        {
            get { return current; }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Goes into the first content collection only. Returns +1 when it descends, 0 for a
        /// sibling, or -n after climbing n levels.
        /// </summary>
        public int Next()
        {
			//First try to get a child from current element...
			if (current is IContentElement)
			{
				ElementCollection collection = (current as IContentElement).Content.First();
				if (collection.Count > 0)
				{
					current = collection[0];
					return +1;
				}
			}

            //If there is no children, get iterate horizontally, in that case returns a depth change.
            int depth = 0;
            while (current != null)
            {
                if (current == last)
                {
                    current = null;
                    return depth;
                }

                Element sibling = current.NextSibling;
                if (sibling != null)
                {
                    current = sibling;
                    break;
                }
                
                depth--;
                current = current.Parent;
            }

            // Climbing past the root without meeting last means last was not after start in the
            // same tree.
            if (current == null)
                throw new InvalidOperationException("Start and end must have the same parent object");

            return depth;
        }

		/// <summary>
		/// Like Next, but never goes into children.
		/// </summary>
		public int NextOver()
		{
			//If there is no children, get iterate horizontally, in that case returns a depth change.
			int depth = 0;
			while (current != null)
			{
				if (current == last)
				{
					current = null;
					return depth;
				}

				Element sibling = current.NextSibling;
				if (sibling != null)
				{
					current = sibling;
					break;
				}

				depth--;
				current = current.Parent;
			}

			if (current == null)
				throw new InvalidOperationException("Start and end must have the same parent object");

			return depth;
		}

		public int NextAll()
		{
			// First try to get a child from current element...
			int i;
			if (current is IContentElement)
			{
				ElementCollection collection = (current as IContentElement).Content.First();
				if (collection.Count > 0)
				{
					current = collection[0];
					return +1;
				}
			}

			// If there is no children, get iterate horizontally, in that case returns a depth change.
			int depth = 0;
			while (current != null)
			{
				if (current == last)
				{
					current = null;
					return depth;
				}

				Element sibling = current.NextSibling;
				if (sibling != null)
				{
					current = sibling;
					break;
				}

				Element parent = current.Parent;
				depth--;

				// here starts solution for the very rare, but posseble situation when element can be owned by multiple collections
				// the owner element (parent) of the current element have more than one content collection and 
				// we need to pick the next valid collection instead of parent node for further iteration.
				var parentContent = parent as IContentElement;
				// For a parent with several content collections, the walk moves on to the next
				// non-empty one. Returning depth + 1 counts the climb and the new descent as one
				// level.
				if (parentContent != null && System.Linq.Enumerable.Count(parentContent.Content) > 1)
				{
					ElementCollection coll = current.ParentCollection;
					ElementCollection[] list = parentContent.Content.ToArray();
					for (i = 0; i < list.Length && list[i] != coll; i++) { }
					i++;
					for (; i < list.Length; i++)
					{
						if (list[i].Count > 0)
						{
							current = (Element)list[i][0];
							return depth + 1;
						}
					}
				}

				// continue bubbling up the tree in the next cycle iteration
				current = parent;
			}

			// bubbled up to the node that is not found in parent's parent collections
			if (current == null)
				throw new InvalidOperationException("Start and end must have the same parent object");

			return depth;
		}
		#endregion
	}
}

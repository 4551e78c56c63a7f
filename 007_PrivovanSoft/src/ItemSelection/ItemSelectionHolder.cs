/*
 * Stores an item array and one selected item behind plain getters and setters, with no check that
 * the selection is in the array.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace ItemSelection
{
 	using System.Runtime.CompilerServices; 
 	
	internal class ItemSelectionHolder : HolderBase
	{
		private Item[] items;
		private Item selected;

		public ItemSelectionHolder()
		{
		}

		static ItemSelectionHolder()
		{
		}

		internal Item[] GetItems()
		{
			return items;
		}

		internal void SetItems(Item[] a)
		{
			// Keeps the caller's array reference, so later changes to that array show through
			// GetItems.
			items = a;
		}

		internal Item GetSelected()
		{
			return selected;
		}

		internal void SetSelected(Item a)
		{
			selected = a;
		}
	}
}

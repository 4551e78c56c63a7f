#region
using System.Collections.Generic;
#endregion

namespace PrivovanSoft.Document
{
	public abstract partial class Block : Element
	{
		/// <summary>
		///     Gets the items from current block.
		/// </summary>
		/// <param name="move_recursive_into_tables">if set to <c>true</c> [move_recursive_into_tables].</param>
		/// <returns>IEnumerable&lt;Block&gt;.</returns>
		public IEnumerable<Block> Items(bool move_recursive_into_tables = false)
		{
			// Runs lazily, only when enumerated. The current block is never yielded, and the
			// sequence is empty when no block follows it.
			var cur = this;
			// If recursion is requested, only a TableOfEntries passes the flag on to Down. Other
			// blocks step with Down's default argument instead.
			if (move_recursive_into_tables && !(cur is TableOfEntries))
			{
				var item = cur.Down();
				// Stops at the first null, so a later block after a gap is never reached.
				while (item != null)
				{
					yield return item;
					item = item.Down();
				}
			}
			else
			{
				var item = cur.Down(move_recursive_into_tables);
				while (item != null)
				{
					yield return item;
					item = item.Down(move_recursive_into_tables);
				}
			}
		}

		/// <summary>
		///     Gets items backwards from a current block.
		/// </summary>
		/// <param name="move_recursive_into_tables">if set to <c>true</c> [move_recursive_into_tables].</param>
		/// <returns>IEnumerable&lt;Block&gt;.</returns>
		public IEnumerable<Block> ItemsUp(bool move_recursive_into_tables = false)
		{
			var cur = this;
			// Same split as in Items: only a TableOfEntries passes the flag on to Up.
			if (move_recursive_into_tables && !(cur is TableOfEntries))
			{
				var item = cur.Up();
				while (item != null)
				{
					yield return item;
					item = item.Up();
				}
			}
			else
			{
				var item = cur.Up(move_recursive_into_tables);
				while (item != null)
				{
					yield return item;
					item = item.Up(move_recursive_into_tables);
				}
			}
		}

	}
}

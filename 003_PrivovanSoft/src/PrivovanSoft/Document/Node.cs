using System.Collections.Generic;

namespace PrivovanSoft.Document
{
	#region -- Node (public) --

	internal abstract partial class Node
	{
		#region -- Traversal (public) --

		/// <summary>
		/// Iterates through all parents of this node, optionally including this node.
		/// </summary>
		/// <param name="includeSelf">If true, this node will be included in the iteration.</param>
		public IEnumerable<Node> Ancestors(bool includeSelf)
		{
			// Nothing here runs until the result is enumerated, and it runs again on each new
			// enumeration.
			if (includeSelf)
				yield return this;
			// The walk ends at the first node whose fdc is null. A node with no parent therefore
			// yields nothing, or only itself when includeSelf is true.
			for (Node parent = fdc; parent != null; parent = parent.fdc)
				yield return parent;
		}

		/// <summary>
		/// Returns a System.Collections.Generic.IEnumerable that iterates through the nodes
		/// in pre-order, optionally starting with this node.
		/// </summary>
		/// <param name="includeSelf">If true, this node will be included in the iteration.</param>
		/// <returns>Returns a System.Collections.Generic.IEnumerable that iterates through the nodes in pre-order.</returns>
		public IEnumerable<Node> PreOrder(bool includeSelf)
		{
			// The walk is lazy, so each next node is read from the current one only when the
			// caller asks for it. If the tree is edited during enumeration, the nodes that follow
			// come from the edited links.
			for (Node node = includeSelf ? this : fdl(); node != null; node = node.fdl())
				yield return node;
		}

		/// <summary>
		/// Returns a System.Collections.Generic.IEnumerable that iterates through the nodes
		/// in post-order, optionally starting with this node.
		/// </summary>
		/// <param name="includeSelf">If true, this node will be included in the iteration.</param>
		/// <returns>Returns a System.Collections.Generic.IEnumerable that iterates through the nodes in post-order.</returns>
		public IEnumerable<Node> PostOrder(bool includeSelf)
		{
			// When includeSelf is false and fdi() returns null, the sequence is empty. The loop
			// never yields a null node.
			for (Node node = includeSelf ? this : fdi(); node != null; node = node.fdi())
				yield return node;
		}

		/// <summary>
		/// Iterates over the nodes that comprise this node, optionally including this node.
		/// </summary>
		/// <param name="includeSelf">If true, this node will be included in the iteration.</param>
		public IEnumerable<Node> ComponentChain(bool includeSelf)
		{
			// Each chain stops at its first null link. A cycle in the fdd links would never end,
			// so callers should bound the enumeration.
			for (Node node = includeSelf ? this : fdd; node != null; node = node.fdd)
				yield return node;
		}

		/// <summary>
		/// Iterates towards the very right of this node, optionally including this node.
		/// </summary>
		/// <param name="includeSelf">If true, this node will be included in the iteration.</param>
		public IEnumerable<Node> RightChain(bool includeSelf)
		{
			for (Node node = includeSelf ? this : fde; node != null; node = node.fde)
				yield return node;
		}

		/// <summary>
		/// Iterates towards the very left of this node, optionally including this node.
		/// </summary>
		/// <param name="includeSelf">If true, this node will be included in the iteration.</param>
		public IEnumerable<Node> LeftChain(bool includeSelf)
		{
			for (Node node = includeSelf ? this : fdk(); node != null; node = node.fdk())
				yield return node;
		}

		/// <summary>
		/// Iterates on next siblings of this node, optionally including this node.
		/// </summary>
		/// <param name="includeSelf">If true, this node will be included in the iteration.</param>
		public IEnumerable<Node> NextSiblings(bool includeSelf)
		{
			for (Node node = includeSelf ? this : fdh(); node != null; node = node.fdh())
				yield return node;
		}
		#endregion
	}
	#endregion
}

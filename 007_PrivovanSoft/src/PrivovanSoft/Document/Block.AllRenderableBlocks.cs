/*
 * Lists renderable blocks before or after a block by calling PreviousRenderableBlock or
 * NextRenderableBlock over and over until it returns null. The sequence is lazy, so each step runs
 * only as the caller enumerates.
 */
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    internal abstract partial class Block : Element
	{
		internal IEnumerable<Block> GetAllPreviousRenderableBlocks(bool includeSelf, bool includeFirstInlines = false)
		{
			Block block;
			// The block itself comes first only if it is a paragraph or table, or is not a content
			// element. Otherwise the walk starts at its neighbour.
			if (includeSelf && (this is Paragraph || this is Tables.Table || !(this is IContentElement)))
			{
				block = this;
			}
			else
			{
				block = PreviousRenderableBlock(includeFirstInlines);
			}
			while (block != null)
			{
				yield return block;
				block = block.PreviousRenderableBlock(includeFirstInlines);
			}
		}
		internal IEnumerable<Block> GetAllNextRenderableBlocks(bool includeSelf, bool includeFirstInlines = false)
		{
			Block block;
			if (includeSelf && (this is Paragraph || this is Tables.Table || !(this is IContentElement)))
			{
				block = this;
			}
			else
			{
				block = NextRenderableBlock(includeFirstInlines);
			}
			while (block != null)
			{
				yield return block;
				block = block.NextRenderableBlock(includeFirstInlines);
			}
		}
	}
}

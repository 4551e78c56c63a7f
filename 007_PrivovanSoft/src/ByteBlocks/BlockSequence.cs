/*
 * Returns byte arrays by position, either straight from the array of blocks or through an index
 * table shifted by an offset.
 */
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Resources;
namespace ByteBlocks
{
	[DefaultMember("Item")]
	internal class BlockSequence
	{
		private byte[][] blocks;

		private int[] indices;

		private int offset;
		[SpecialName]
		public byte[] GetBlock(int index)
		{
			if (indices == null)
			{
				return blocks[index];
			}
			// The offset applies only here: index 2 with offset 3 reads blocks[indices[5]].
			return blocks[indices[index + offset]];
		}

		public void Initialize(byte[][] buffers, int[] blockIndices, int indexOffset)
		{
			blocks = buffers;
			indices = blockIndices;
			offset = indexOffset;
		}

		public BlockSequence(byte[][] buf, int[] funnyIndices, int funnyOffset)
		{
			Initialize(buf, funnyIndices, funnyOffset);
		}

		/// <summary>
		/// Fields stay null until Initialize runs, so GetBlock fails before then.
		/// </summary>
		public BlockSequence()
		{
		}
	}
}

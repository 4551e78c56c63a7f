/*
 * Bundles an offset, flag, count, index, int array and tag with no logic beyond GetLength, which
 * returns 0 when Items is null.
 */
using System;

internal sealed class ArrayBlock
{
	public long Offset;

	public byte Flag;

	public int Count;

	public int Index;

	public int[] Items;

	public object Tag;

	public int GetLength()
	{
		if (Items == null)
		{
			return 0;
		}
		return Items.Length;
	}
}

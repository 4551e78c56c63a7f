/*
 * Blob record linking a root record to child records. ThrowIfMissing turns their offsets into a
 * distance from the root and 16-bit gaps between children.
 */
using System.Collections;
using System.IO;

internal sealed class SegmentNode : BinaryBlob
{
	public BiffRecord Root;
	public ArrayList Children = new ArrayList();
	private static ErrorRecord descriptor = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351977760));

	public SegmentNode(int size, BinaryReader reader, BiffRecord parent, Binding2 binding) : base(descriptor, size, reader)
	{
	}
	public SegmentNode() : base(descriptor)
	{
		base.SetBytes(null);
	}
	protected override int MatchArguments(object[] values, object[] arguments, int start)
	{
		// Recovers the child count from the size: 3 children give 4 + 6 = 10 bytes, and (10 - 4) /
		// 2 = 3.
		return (this.Description - 4) / 2;
	}
	protected override int Description
	{
		get
		{
			if (this.Bytes == null)
			{
				return 4 + (this.Children.Count * 2);
			}
			return base.Bytes.Length;
		}
	}
	protected override void ThrowIfMissing()
	{
		if (this.Root == null)
		{
			this.UpdateValues(new object[]
			{
				0u,
				new object[0]
			});
			return;
		}
		BiffRecord next = this;
		// Walking backwards, each empty slot takes the nearest non-null child after it, or this
		// node when none follows.
		for (int i = (this.Children.Count - 1); i >= 0; i--)
		{
			if ((this.Children[i] == null))
			{
				this.Children[i] = next;
			}
			else
			{
				next = (BiffRecord)this.Children[i];
			}
		}
		object[] gaps = new object[this.Children.Count];
		// Gaps are measured from 20 past the root's offset. With the root at 100 and children at
		// 130 and 150, the gaps are 10 and 20.
		int previous = this.Root.Offset + 20;
		for (int i = 0; i < this.Children.Count; i++)
		{
			int offset = ((BiffRecord)this.Children[i]).Offset;
			gaps[i] = (ushort)(offset - previous);
			previous = offset;
		}
		uint distance = (uint)(Offset - this.Root.Offset);
		this.UpdateValues(new object[]
		{
			distance,
			gaps
		});
	}
}

/*
 * Reads and writes a record that is either 10 or 18 bytes long. Both forms start with Kind, Index
 * and Order as unsigned 16-bit values, and only the 18-byte form also carries Length and Size.
 * RecordId and Name come from a registry entry looked up once by name when the class is
 * initialised.
 */
using System;
using System.IO;

internal sealed class TableEntry : BiffRecord
{
	public SheetFlags Kind;

	public int Index;

	public int Order;

	public int Length;

	public int Size;

	private bool isShort;

	private static ErrorRecord recordInfo = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351984154));

	public TableEntry(int size, BinaryReader input, BiffRecord parent, Binding2 binding)
	{
		this.Kind = (SheetFlags)input.ReadUInt16();
		this.Index = input.ReadUInt16();
		this.Order = input.ReadUInt16();
		// The 18-byte layout is the first 6 bytes, two skipped 16-bit values, Length, Size and a
		// skipped 32-bit value; the 10-byte layout is the first 6 bytes plus one skipped 32-bit
		// value.
		if (size == 18)
		{
			this.isShort = false;
			input.ReadUInt16();
			input.ReadUInt16();
			this.Length = input.ReadUInt16();
			this.Size = input.ReadUInt16();
			input.ReadUInt32();
		}
		else
		{
			if (size != 10)
			{
				// Any other size throws after 6 bytes have been consumed. Because isShort is still
				// false at this point, Description includes Length and Size, both 0.
				throw new Exception(EmbeddedStrings.GetString(-1351984172) + this.Description);
			}
			this.isShort = true;
			input.ReadUInt32();
		}
	}

	/// <summary>
	/// Always builds the 18-byte form.
	/// </summary>
	public TableEntry(SheetFlags kind, int index, int order, int length, int size)
	{
		this.isShort = false;
		this.Kind = kind;
		this.Index = index;
		this.Order = order;
		this.Length = length;
		this.Size = size;
	}

	internal override int RecordId
	{
		get
		{
			return recordInfo.Start;
		}
	}

	protected override int DataSize
	{
		get
		{
			if (this.isShort)
			{
				return 10;
			}
			return 18;
		}
	}

	public override string Name
	{
		get
		{
			return recordInfo.Name;
		}
	}

	protected override void WriteFields(BinaryWriter output)
	{
		output.Write((ushort)this.Kind);
		output.Write((ushort)this.Index);
		output.Write((ushort)this.Order);
		// These two fixed values fill the slots the reader skips: the 32-bit skip in the short
		// form, or the two 16-bit skips in the long form. With the early return, the short form
		// writes 10 bytes and the long form 6 + 4 + 4 + 4 = 18, matching DataSize.
		output.Write((ushort)64);
		output.Write((ushort)0);
		if (this.isShort)
		{
			return;
		}
		output.Write((ushort)this.Length);
		output.Write((ushort)this.Size);
		output.Write(0);
	}

	public override string Description
	{
		get
		{
			string text = this.Kind.ToString() + EmbeddedStrings.GetString(-1351984616) + this.Index + EmbeddedStrings.GetString(-1351984631) + this.Order;
			if (!this.isShort)
			{
				text = text + EmbeddedStrings.GetString(-1351984587) + this.Length + EmbeddedStrings.GetString(-1351984549) + this.Size;
			}
			return text;
		}
	}
}

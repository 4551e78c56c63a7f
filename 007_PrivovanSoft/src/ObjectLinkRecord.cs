using System.IO;

/// <summary>
/// A record built in one of two ways: read from a stream, or assembled from its values. Description
/// tells the two apart by whether Bytes() is null.
/// </summary>
internal sealed class ObjectLinkRecord : BinaryBlob
{
	/// <summary>
	/// Taken from value slot 3 when read, and written back to the same slot in ThrowIfMissing.
	/// </summary>
	public SerializableBlock Target;

	/// <summary>
	/// Taken from value slot 1 when read, and written back to the same slot in ThrowIfMissing.
	/// </summary>
	public StatusCode Anchor;

	/// <summary>
	/// Only the value constructor sets this field. ThrowIfMissing reads brl from it, so a record
	/// that was read from a stream leaves it null.
	/// </summary>
	private BiffRecord owner;

	/// <summary>
	/// Initializes a new instance of the <see cref="ObjectLinkRecord" /> class from the specified binary stream.
	/// </summary>
	/// <param name="id">The value that specifies the record type.</param>
	/// <param name="reader">A binary stream towards the record.</param>
	public ObjectLinkRecord(int id, BinaryReader reader, BiffRecord record, Binding2 binding) : base(ObjectLinkRecord.Definition, id, reader)
	{
		// Slot indices follow the layout of Definition: 0 holds the owner's brl, 1 the anchor, 2
		// the sheet kind and 3 the target.
		this.Target = (SerializableBlock)this.Values()[3];
		this.Anchor = (StatusCode)this.Values()[1];
	}

	public ObjectLinkRecord(SerializableBlock target, StatusCode anchor, BiffRecord record) : base(ObjectLinkRecord.Definition)
	{
		// Clearing the bytes makes Description compute the size from the fields.
		this.SetBytes((byte[])null);

		this.Target = target;
		this.Anchor = anchor;

		this.owner = record;
	}

	/// <summary>
	/// Both constructors look up the record layout once by name. The slot order used below depends
	/// on this definition.
	/// </summary>
	private static ErrorRecord Definition = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351972480));

	protected override int Description()
	{
		// A record built from values has no bytes yet, so its size is computed;
		// a record read from a stream uses the length of the bytes read.
		if (this.Bytes() == null)
		{
			// Six fixed bytes come before the target, so a target of 10 bytes gives a size of 16.
			return 6 + this.Target.uKFgZ();
		}
		else
		{
			return base.Bytes().Length;
		}
	}

	/// <summary>
	/// Sets the values of this record from its fields.
	/// </summary>
	protected override void ThrowIfMissing()
	{
		// The owner's brl value is narrowed to uint for slot 0.
		uint @add = (uint)this.owner.brl;

		// The slot order must match Definition and the indices read in the stream constructor.
		this.UpdateValues(
			new object[]
			{
				@add,
				this.Anchor,
				ItemRecord.WorksheetOrDialogSheet,
				this.Target
			});
	}
}

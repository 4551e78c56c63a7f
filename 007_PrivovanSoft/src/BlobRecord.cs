/*
 * Keeps a header block and two binary blobs and writes them as one record body built from their
 * serialized bytes. The constructor clears the base bytes, so Description and WriteBody both go
 * through BuildCache. BuildCache serializes the header and the two blobs once and keeps the
 * result, so setters called after that first build do not change the bytes written. Serialize also
 * hands the three values and the group's current level to the ListGroup.
 */
using System.Collections;
using System.IO;

internal sealed class BlobRecord : FlaggedRecord
{
    private static ErrorRecord recordInfo;
    #region Instance variables and state

    private RecordBlock3 header;

    private byte[] shapePropertySequenceCache;

	private BinaryBlob z_orderAdjustment;
	private BinaryBlob child_z_orderAdjustment;
	#endregion
    #region Construction
    static BlobRecord()
    {
        // Looked up once per type; every instance passes this same record info to the base
        // constructor.
        recordInfo = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351985619));
    }
    public BlobRecord()
		: base(recordInfo, RecordKind.ClientTextbox)
		{
		base.SetBytes(null);
		}

    #endregion
    #region Public instance methods
    public RecordBlock3 Values()
		{
			return this.header;
		}

		public void SetHeader(RecordBlock3 header)
		{
			this.header = header;
		}

		public BinaryBlob GetPrimaryInfo()
		{
			return this.z_orderAdjustment;
		}

		public void SetPrimaryInfo(BinaryBlob info)
		{
			this.z_orderAdjustment = info;
		}

		public BinaryBlob GetHighBits()
		{
			return this.child_z_orderAdjustment;
		}

		public void SetSecondaryInfo(BinaryBlob info)
		{
			this.child_z_orderAdjustment = info;
		}

	#endregion
    #region Protected Methods
    /// <summary>
    /// Reports the body length: the stored base bytes when present, otherwise the length of the
    /// cached concatenation, which this call builds if needed.
    /// </summary>
    protected override int Description()
		{
			if (((BiffRecord)this).Bytes() == null)
			{
				this.BuildCache();
				return this.shapePropertySequenceCache.Length;
			}
			return ((BiffRecord)this).Bytes().Length;
		}

		protected override void WriteBody(BinaryWriter writer)
		{
			this.BuildCache();
			writer.Write(this.shapePropertySequenceCache);
		}
		#endregion
		#region Public Methods
		public override int ReadHeader(BinaryReader reader)
		{
			return base.ReadHeader(reader);
		}

		/// <summary>
		/// Returns the base serialization unchanged. As a side effect, the three values go into the
		/// group's item list and the group's level into its extras.
		/// </summary>
		public override byte[] Serialize(ListGroup group)
		{
			byte[] array = base.Serialize(group);
			ArrayList list = new ArrayList();
			list.AddRange(new BinaryBlob[]
			{
				this.Values(),
				this.GetPrimaryInfo(),
				this.GetHighBits()
			});
			group.Items().Add(list);
			group.Extras().Add(group.Level());
			return array;
		}
		#endregion
		#region Protected Methods
		protected override byte[] BuildBody(ListGroup group)
		{
			return new byte[0];
		}
		#endregion
		#region Internal Methods
		/// <summary>
		/// Lays out the header bytes at offset 0, the first blob right after them, then the second
		/// blob. For example, an 8-byte header and a 12-byte first blob put the second blob at
		/// offset 20. A null header makes WriteTo throw.
		/// </summary>
		private void BuildCache()
		{
			if (this.shapePropertySequenceCache != null)
			{
				return;
			}
			BufferWriter buffer = new BufferWriter();
			MemoryStream memoryStream = new MemoryStream();
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			this.header.WriteTo(binaryWriter);
			byte[] array = memoryStream.ToArray();
			buffer.WriteBytes(memoryStream.ToArray(), 0);
			memoryStream.Close();
			byte[] array2 = DataConvert.SerializeToBytes(this.z_orderAdjustment);
			buffer.WriteBytes(array2, array.Length);
			buffer.WriteBytes(DataConvert.SerializeToBytes(this.child_z_orderAdjustment), array2.Length + array.Length);
			this.shapePropertySequenceCache = buffer.ToByteArray();
		}
        #endregion
    }

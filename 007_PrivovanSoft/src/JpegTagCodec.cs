/*
 * Stores, returns and prints the JPEG-specific tag values kept on the JpegMetadata object in
 * reader.Block, and hands every other tag to the base class. SetTagValues writes a value into the
 * metadata, sets the bit of the matching field found through FindField, and adds the JPEGDATA
 * header flag. GetTagValues packs the same metadata fields into new TagValue arrays, in the order
 * SetTagValues reads them. WriteTags prints only the fields whose bits are set, so what
 * SetTagValues marked decides what is printed.
 */
using System;
using System.IO;

internal sealed class JpegTagCodec : StreamReader2
{
	public JpegTagCodec()
	{
	}

	/// <summary>Sets a single custom value.</summary>
	/// <param name="reader">The image file.</param>
	/// <param name="tag">Custom field to apply.</param>
	/// <param name="values">Value for the custom field.</param>
	/// <returns>Returns true/false for success/failure.</returns>
	public override bool SetTagValues(BufferedStreamReader reader, CompressionOptions tag, TagValue[] values)
	{
		// This metadata object is shared by the three methods: values stored here by SetTagValues
		// are the ones GetTagValues returns and WriteTags prints.
		JpegMetadata metadata = reader.Block as JpegMetadata;
		switch (tag)
		{
		case CompressionOptions.JPEGIFOFFSET:
			metadata.JpegIfOffset = values[0].GetUInt();
			break;
		case CompressionOptions.JPEGIFBYTECOUNT:
			metadata.JpegIfByteCount = values[0].GetUInt();
			break;
		// Subsampling takes two values, horizontal first and vertical second, and copies them into
		// reader.Entries as well so that both places hold the same pair.
		case CompressionOptions.YCBCRSUBSAMPLING:
			metadata.SubsamplingSet = true;
			metadata.HorizontalSubsampling = values[0].GetShort();
			metadata.VerticalSubsampling = values[1].GetShort();
			reader.Entries.YCbCrSubsampling[0] = metadata.HorizontalSubsampling;
			reader.Entries.YCbCrSubsampling[1] = metadata.VerticalSubsampling;
			break;
		case CompressionOptions.JPEGQTABLES:
		{
			// values[0] is the table count and values[1] the offsets; a count of zero stores
			// nothing but still breaks out to the field-bit step, so the call returns true if the
			// field is found.
			uint count = values[0].GetUInt();
			if (count == 0)
			{
				break;
			}
			// Counts above three are rejected before anything is stored, so the metadata and field
			// bits stay unchanged; for example, a count of 4 reports an error and returns false.
			if (count > 3)
			{
				BufferedStreamReader.ReportError(reader, reader.Tag, EmbeddedStrings.GetString(-1352099173), EmbeddedStrings.GetString(-1352099196), Array.Empty<object>());
				return false;
			}
			// The cast to byte cannot lose data because the count is at most three here; only the
			// first count offsets are copied, so a count of 2 copies offsets[0] and offsets[1].
			metadata.QTableCount = (byte)count;
			uint[] offsets = values[1].GetUIntArray();
			for (uint i = 0u; i < count; i++)
			{
				metadata.QTableOffsets[i] = offsets[i];
			}
			break;
		}
		// DC tables follow the same zero and over-three rules as the quantization tables, with
		// their own error text.
		case CompressionOptions.JPEGDCTABLES:
		{
			uint count = values[0].GetUInt();
			if (count == 0)
			{
				break;
			}
			if (count > 3)
			{
				BufferedStreamReader.ReportError(reader, reader.Tag, EmbeddedStrings.GetString(-1352099173), EmbeddedStrings.GetString(-1352099110), Array.Empty<object>());
				return false;
			}
			metadata.DcTableCount = (byte)count;
			uint[] offsets = values[1].GetUIntArray();
			for (uint i = 0u; i < count; i++)
			{
				metadata.DcTableOffsets[i] = offsets[i];
			}
			break;
		}
		// AC tables follow the same rules again.
		case CompressionOptions.JPEGACTABLES:
		{
			uint count = values[0].GetUInt();
			if (count == 0)
			{
				break;
			}
			if (count > 3)
			{
				BufferedStreamReader.ReportError(reader, reader.Tag, EmbeddedStrings.GetString(-1352099173), EmbeddedStrings.GetString(-1352099087), Array.Empty<object>());
				return false;
			}
			metadata.AcTableCount = (byte)count;
			uint[] offsets = values[1].GetUIntArray();
			for (uint i = 0u; i < count; i++)
			{
				metadata.AcTableOffsets[i] = offsets[i];
			}
			break;
		}
		case CompressionOptions.JPEGPROC:
			metadata.JpegProc = values[0].GetShort();
			break;
		case CompressionOptions.JPEGRESTARTINTERVAL:
			metadata.RestartInterval = values[0].GetInt();
			break;
		default:
			// Tags not handled here go to the base class, which skips this method's field-bit and
			// header updates.
			return base.SetTagValues(reader, tag, values);
		}
		// Reached only after a JPEG case has stored its value; if no field is registered for the
		// tag the method returns false, although the metadata has already been changed.
		SourceToken field = reader.FindField(tag);
		if (field != null)
		{
			reader.SetFieldBit((int)field.GetKind());
		}
		else
		{
			return false;
		}
		// The header flag is added only on this successful path.
		reader.Header |= HeaderInfo.JPEGDATA;
		return true;
	}

	/// <summary>Gets a single custom value.</summary>
	/// <param name="reader">The image file.</param>
	/// <param name="tag">The custom field to retrieve.</param>
	/// <returns>The value of the custom field specified.</returns>
	public override TagValue[] GetTagValues(BufferedStreamReader reader, CompressionOptions tag)
	{
		JpegMetadata metadata = reader.Block as JpegMetadata;
		TagValue[] array = null;
		switch (tag)
		{
		case CompressionOptions.JPEGIFOFFSET:
			array = new TagValue[1];
			array[0].Set(metadata.JpegIfOffset);
			break;
		case CompressionOptions.JPEGIFBYTECOUNT:
			array = new TagValue[1];
			array[0].Set(metadata.JpegIfByteCount);
			break;
		case CompressionOptions.YCBCRSUBSAMPLING:
			// The subsampling pair is resolved on the first read if it has not been resolved yet.
			if (!metadata.SubsamplingResolved)
			{
				metadata.ResolveSubsampling();
			}
			array = new TagValue[2];
			array[0].Set(metadata.HorizontalSubsampling);
			array[1].Set(metadata.VerticalSubsampling);
			break;
		case CompressionOptions.JPEGQTABLES:
			// The count comes first and the offsets second, the same order that SetTagValues
			// expects.
			array = new TagValue[2];
			array[0].Set(metadata.QTableCount);
			array[1].Set(metadata.QTableOffsets);
			break;
		case CompressionOptions.JPEGDCTABLES:
			array = new TagValue[2];
			array[0].Set(metadata.DcTableCount);
			array[1].Set(metadata.DcTableOffsets);
			break;
		case CompressionOptions.JPEGACTABLES:
			array = new TagValue[2];
			array[0].Set(metadata.AcTableCount);
			array[1].Set(metadata.AcTableOffsets);
			break;
		case CompressionOptions.JPEGPROC:
			array = new TagValue[1];
			array[0].Set(metadata.JpegProc);
			break;
		case CompressionOptions.JPEGRESTARTINTERVAL:
			array = new TagValue[1];
			array[0].Set(metadata.RestartInterval);
			break;
		default:
			return base.GetTagValues(reader, tag);
		}
		return array;
	}

	/// <summary>Prints the values of the JPEG tags that are set.</summary>
	/// <param name="reader">The image file.</param>
	/// <param name="stream">The stream to write to.</param>
	/// <param name="options">The print options.</param>
	public override void WriteTags(BufferedStreamReader reader, Stream stream, WriteOptions options)
	{
		JpegMetadata metadata = reader.Block as JpegMetadata;
		// Each block prints only when its field bit is set, as SetTagValues does after storing the
		// matching tag.
		if (reader.IsFieldBitSet(66))
		{
			BufferedStreamReader.PrintFormatted(stream, EmbeddedStrings.GetString(-1352104700), metadata.JpegIfOffset);
		}
		if (reader.IsFieldBitSet(67))
		{
			BufferedStreamReader.PrintFormatted(stream, EmbeddedStrings.GetString(-1352104672), metadata.JpegIfByteCount);
		}
		if (reader.IsFieldBitSet(68))
		{
			// Table groups print a heading, one line per stored offset up to the count, and then a
			// closing string.
			BufferedStreamReader.PrintFormatted(stream, EmbeddedStrings.GetString(-1352104586));
			for (byte b = 0; b < metadata.QTableCount; b = (byte)(b + 1))
			{
				BufferedStreamReader.PrintFormatted(stream, EmbeddedStrings.GetString(-1352104605), metadata.QTableOffsets[b]);
			}
			BufferedStreamReader.PrintFormatted(stream, EmbeddedStrings.GetString(-1352016235));
		}
		if (reader.IsFieldBitSet(69))
		{
			BufferedStreamReader.PrintFormatted(stream, EmbeddedStrings.GetString(-1352104554));
			for (byte b = 0; b < metadata.DcTableCount; b = (byte)(b + 1))
			{
				BufferedStreamReader.PrintFormatted(stream, EmbeddedStrings.GetString(-1352104605), metadata.DcTableOffsets[b]);
			}
			BufferedStreamReader.PrintFormatted(stream, EmbeddedStrings.GetString(-1352016235));
		}
		if (reader.IsFieldBitSet(70))
		{
			BufferedStreamReader.PrintFormatted(stream, EmbeddedStrings.GetString(-1352104576));
			for (byte b = 0; b < metadata.AcTableCount; b = (byte)(b + 1))
			{
				BufferedStreamReader.PrintFormatted(stream, EmbeddedStrings.GetString(-1352104605), metadata.AcTableOffsets[b]);
			}
			BufferedStreamReader.PrintFormatted(stream, EmbeddedStrings.GetString(-1352016235));
		}
		if (reader.IsFieldBitSet(71))
		{
			BufferedStreamReader.PrintFormatted(stream, EmbeddedStrings.GetString(-1352104534), metadata.JpegProc);
		}
		if (reader.IsFieldBitSet(72))
		{
			BufferedStreamReader.PrintFormatted(stream, EmbeddedStrings.GetString(-1352104491), metadata.RestartInterval);
		}
	}
}

/*
 * Translates between tag-keyed TagValue arrays and the fields of the image directory held in a
 * BufferedStreamReader's Entries. SetField switches on the tag, checks values that have allowed
 * ranges, and stores each into a named directory field. Other tags the reader knows with kind 65
 * go instead into a growable array of custom entries, whose data is packed as bytes by element
 * size. GetField walks the same mapping in reverse and returns null when nothing applies.
 * Rejections are reported through BufferedStreamReader.ErrorExt and give false, while a successful
 * set records the tag's field bit and marks the directory dirty.
 */
using System;
using System.IO;

internal class StreamReader2
{
    public StreamReader2()
    {
    }

    /// <summary>
    /// Most tags read values[0] and some read two or three entries, so a shorter array throws
    /// IndexOutOfRangeException. A rejected value or failed step returns false. A true result means
    /// the tag's field bit was set and the header gained DirtyDirect.
    /// </summary>
    public virtual bool SetField(BufferedStreamReader reader, CompressionOptions tag, TagValue[] values)
    {
        ImageDirectory directory = reader.Entries;
        int value;
        SourceToken fieldInfo;
        int number, index, paramIndex;
        bool badValue;
        int position, i;
        bool status = true;
        number = 0;
        value = 0;
        int elementSize;
        DataKind sampleFormat;
        byte[] bytes;
        bool badNumber;
        int j, k;
        CompressionKind compression;
        FillOrder fillOrder;
        AnchorPoint orientation;
        PlanarConfiguration planarConfig;
        MeasurementUnit unit;
        // These flags steer the shared tail. finished skips marking the field, while badValue and
        // badNumber each report an error that shows value or number and then return false.
        bool finished = false;
        badValue = false;
        badNumber = false;

        switch (tag)
        {
            // Several tags are kept in directory fields whose names differ from the tag, such as
            // BITSPERSAMPLE in SamplesPerPixel. GetField reads these same fields back, so the two
            // switches must change together.
            case CompressionOptions.SUBFILETYPE:
                directory.Compression = (PageKind)values[0].ToByte();
                break;
            case CompressionOptions.IMAGEWIDTH:
                directory.Width = values[0].ToInt();
                break;
            case CompressionOptions.IMAGELENGTH:
                directory.Height = values[0].ToInt();
                break;
            case CompressionOptions.BITSPERSAMPLE:
                directory.SamplesPerPixel = values[0].ToShort();
                // With Swab set, the read mode follows the width: 16, 24 and 32 pick their own
                // swap mode, 64 and 128 both pick Swap64, and any other width leaves Mode as it
                // was.
                if ((reader.Header & HeaderInfo.Swab) == HeaderInfo.Swab)
                {
                    switch (directory.SamplesPerPixel)
                    {
                        case 16:
                            reader.Mode = BufferedStreamReader.ReadMode.Swap16;
                            break;
                        case 24:
                            reader.Mode = BufferedStreamReader.ReadMode.Swap24;
                            break;
                        case 32:
                            reader.Mode = BufferedStreamReader.ReadMode.Swap32;
                            break;
                        case 64:
                            reader.Mode = BufferedStreamReader.ReadMode.Swap64;
                            break;
                        case 128:
                            reader.Mode = BufferedStreamReader.ReadMode.Swap64;
                            break;
                    }
                }
                break;
            case CompressionOptions.COMPRESSION:
                // Only the low 16 bits count, so an input of 0x10005 selects scheme 5.
                value = values[0].ToInt() & 65535;
                compression = (CompressionKind)value;
                // If field bit 7 is already set and the scheme is unchanged, the case ends with
                // status still true, so the field is marked again without rebuilding anything.
                if (reader.IsFieldSet(7))
                {
                    if (directory.Predictor == compression)
                    {
                        break;
                    }

                    // Before a different scheme is installed, the current block is cleaned up and
                    // CoderSetup is cleared.
                    reader.Block.Cleanup();
                    reader.Header &= ~HeaderInfo.CoderSetup;
                }

                // Predictor is updated only when SetCompressionScheme succeeds, and its result
                // becomes the return value.
                status = reader.SetCompressionScheme(compression);
                if (status)
                {
                    directory.Predictor = compression;
                }
                else
                {
                    status = false;
                }
                break;
            case CompressionOptions.PHOTOMETRIC:
                directory.Photometric = (PhotometricKind)values[0].ToInt();
                break;
            case CompressionOptions.THRESHHOLDING:
                directory.ImageType = (ImageDither)values[0].ToByte();
                break;
            case CompressionOptions.FILLORDER:
                value = values[0].ToInt();
                fillOrder = (FillOrder)value;
                // Only LSB2MSB and MSB2LSB are accepted. Any other value leaves FillOrder
                // unchanged and is shown in the error message.
                if (fillOrder != FillOrder.LSB2MSB && fillOrder != FillOrder.MSB2LSB)
                {
                    badValue = true;
                }
                else
                {
                    directory.FillOrder = fillOrder;
                }
                break;
            case CompressionOptions.ORIENTATION:
                value = values[0].ToInt();
                orientation = (AnchorPoint)value;
                // The orientation must lie in 1 through 8 inclusive, so 0 or 9 is rejected.
                if ((int)orientation < 1 || 8 < (int)orientation)
                {
                    badValue = true;
                }
                else
                {
                    directory.Orientation = orientation;
                }
                break;
            case CompressionOptions.SAMPLESPERPIXEL:
                value = values[0].ToInt();
                // A zero count is rejected. Any other value is narrowed to short and kept in
                // PlanarConfig, which later sizes extra samples, ink names and transfer tables.
                if (value == 0)
                {
                    badValue = true;
                }
                else
                {
                    directory.PlanarConfig = (short)value;
                }
                break;
            case CompressionOptions.ROWSPERSTRIP:
                // Zero rows is rejected. If field bit 2 is not set, StripCount also takes the row
                // count and Depth copies Width, so width 640 with 16 rows gives StripCount 16 and
                // Depth 640.
                number = values[0].ToInt();
                if (number == 0)
                {
                    badNumber = true;
                }
                else
                {
                    directory.ThresholdSetting = number;
                    if (!reader.IsFieldSet(2))
                    {
                        directory.StripCount = number;
                        directory.Depth = directory.Width;
                    }
                }
                break;
            case CompressionOptions.MINSAMPLEVALUE:
                directory.TileWidth = values[0].ToUShort();
                break;
            case CompressionOptions.MAXSAMPLEVALUE:
                directory.TileHeight = values[0].ToUShort();
                break;
            case CompressionOptions.SMINSAMPLEVALUE:
                directory.XResolution = values[0].ToDouble();
                break;
            case CompressionOptions.SMAXSAMPLEVALUE:
                directory.YResolution = values[0].ToDouble();
                break;
            case CompressionOptions.XRESOLUTION:
                directory.XOffset = values[0].ToFloat();
                break;
            case CompressionOptions.YRESOLUTION:
                directory.YOffset = values[0].ToFloat();
                break;
            case CompressionOptions.PLANARCONFIG:
                value = values[0].ToInt();
                planarConfig = (PlanarConfiguration)value;
                // Only CONTIG and SEPARATE are accepted, and they are stored in SampleFormat.
                if (planarConfig != PlanarConfiguration.CONTIG && planarConfig != PlanarConfiguration.SEPARATE)
                {
                    badValue = true;
                }
                else
                {
                    directory.SampleFormat = planarConfig;
                }
                break;
            case CompressionOptions.XPOSITION:
                directory.Gamma = values[0].ToFloat();
                break;
            case CompressionOptions.YPOSITION:
                directory.Contrast = values[0].ToFloat();
                break;
            case CompressionOptions.RESOLUTIONUNIT:
                value = values[0].ToInt();
                unit = (MeasurementUnit)value;
                // The unit must be 1, 2 or 3.
                if ((int)unit < 1 || 3 < (int)unit)
                {
                    badValue = true;
                }
                else
                {
                    directory.ResolutionUnit = unit;
                }
                break;
            case CompressionOptions.PAGENUMBER:
                // Each of these pair tags reads two values, one per array slot.
                directory.Ranges[0] = values[0].ToShort();
                directory.Ranges[1] = values[1].ToShort();
                break;
            case CompressionOptions.HALFTONEHINTS:
                directory.Bounds[0] = values[0].ToShort();
                directory.Bounds[1] = values[1].ToShort();
                break;
            case CompressionOptions.COLORMAP:
                // Each of the three palette arrays takes 1 << SamplesPerPixel entries, so a width
                // of 8 gives 256 entries per channel, read from values[0], values[1] and
                // values[2].
                number = 1 << directory.SamplesPerPixel;
                BufferedStreamReader.SetArray(out directory.Palette[0], values[0].ToShortArray(), number);
                BufferedStreamReader.SetArray(out directory.Palette[1], values[1].ToShortArray(), number);
                BufferedStreamReader.SetArray(out directory.Palette[2], values[2].ToShortArray(), number);
                break;
            case CompressionOptions.EXTRASAMPLES:
                // value is passed by ref, so on failure the error message shows the count that
                // SetExtraSamples read.
                if (!SetExtraSamples(directory, ref value, values))
                {
                    badValue = true;
                }
                break;
            case CompressionOptions.MATTEING:
                // A nonzero flag sets Alignment2 to 1 and a one-element Chunks holding ASSOCALPHA.
                // Zero sets Alignment2 to 0 and leaves Chunks as it was.
                if (values[0].ToShort() != 0)
                {
                    directory.Alignment2 = 1;
                }
                else
                {
                    directory.Alignment2 = 0;
                }

                if (directory.Alignment2 != 0)
                {
                    directory.Chunks = new AlphaMode[1];
                    directory.Chunks[0] = AlphaMode.ASSOCALPHA;
                }
                break;
            case CompressionOptions.TILEWIDTH:
                number = values[0].ToInt();
                // A tile width must be a multiple of 16, for example 100 leaves 4. When
                // EntryNameLength is nonzero the value is rejected before it is stored.
                if (number % 16 != 0)
                {
                    if (reader.EntryNameLength != 0)
                    {
                        badNumber = true;
                        break;
                    }

                    // With EntryNameLength 0 the odd width only raises a warning that carries the
                    // number, and it is still stored.
                    BufferedStreamReader.WarningExt(reader, reader.Tag, reader.EntryName, EmbeddedStrings.GetString(-1352114947), new object[] { number });
                }

                directory.Depth = number;
                // Setting either tile dimension also sets IsTiled in the header.
                reader.Header |= HeaderInfo.IsTiled;
                break;
            case CompressionOptions.TILELENGTH:
                // Tile length follows the same multiple-of-16 rule and is stored in StripCount.
                number = values[0].ToInt();
                if (number % 16 != 0)
                {
                    if (reader.EntryNameLength != 0)
                    {
                        badNumber = true;
                        break;
                    }

                    BufferedStreamReader.WarningExt(reader, reader.Tag, reader.EntryName, EmbeddedStrings.GetString(-1352114420), new object[] { number });
                }

                directory.StripCount = number;
                reader.Header |= HeaderInfo.IsTiled;
                break;
            case CompressionOptions.TILEDEPTH:
                number = values[0].ToInt();
                // Zero tile depth is rejected.
                if (number == 0)
                {
                    badNumber = true;
                }
                else
                {
                    directory.TileDepth = number;
                }
                break;
            case CompressionOptions.DATATYPE:
                value = values[0].ToInt();
                sampleFormat = DataKind.VOID;
                // DATATYPE codes map 0 to VOID, 1 to INT, 2 to UINT and 3 to IEEEFP. Other codes
                // are rejected, and the result shares DataType with SAMPLEFORMAT.
                switch (value)
                {
                    case 0:
                        sampleFormat = DataKind.VOID;
                        break;
                    case 1:
                        sampleFormat = DataKind.INT;
                        break;
                    case 2:
                        sampleFormat = DataKind.UINT;
                        break;
                    case 3:
                        sampleFormat = DataKind.IEEEFP;
                        break;
                    default:
                        badValue = true;
                        break;
                }

                if (!badValue)
                {
                    directory.DataType = sampleFormat;
                }
                break;
            case CompressionOptions.SAMPLEFORMAT:
                value = values[0].ToInt();
                sampleFormat = (DataKind)value;
                // SAMPLEFORMAT accepts 1 through 6 and casts the value directly to DataKind.
                if ((int)sampleFormat < 1 || 6 < (int)sampleFormat)
                {
                    badValue = true;
                }
                else
                {
                    directory.DataType = sampleFormat;
                    // For complex types the swap unit is halved. COMPLEXINT at width 32 moves
                    // Swap32 to Swap16, and either complex type at width 64 moves Swap64 to
                    // Swap32.
                    if (directory.DataType == DataKind.COMPLEXINT && directory.SamplesPerPixel == 32 && reader.Mode == BufferedStreamReader.ReadMode.Swap32)
                    {
                        reader.Mode = BufferedStreamReader.ReadMode.Swap16;
                    }
                    else if (directory.DataType == DataKind.COMPLEXINT || directory.DataType == DataKind.COMPLEXIEEEFP)
                    {
                        if (directory.SamplesPerPixel == 64 && reader.Mode == BufferedStreamReader.ReadMode.Swap64)
                        {
                            reader.Mode = BufferedStreamReader.ReadMode.Swap32;
                        }
                    }
                }
                break;
            case CompressionOptions.IMAGEDEPTH:
                directory.BitsPerSample = values[0].ToInt();
                break;
            case CompressionOptions.SUBIFD:
                // SUBIFD is accepted only while InSubIfd is clear. Otherwise an error is reported
                // and status becomes false.
                if ((reader.Header & HeaderInfo.InSubIfd) != HeaderInfo.InSubIfd)
                {
                    int subIfdCount = values[0].ToInt();
                    var subIfdOffsets = values[1].ToLongArray();
                    // A negative count, or an offset array shorter than a positive count, is
                    // rejected with the count in the message. A count of 0 is accepted even with
                    // no offsets.
                    if (subIfdCount < 0 || (subIfdCount > 0 && (subIfdOffsets == null || subIfdOffsets.Length < subIfdCount)))
                    {
                        value = subIfdCount;
                        badValue = true;
                    }
                    else
                    {
                        directory.Index = subIfdCount;
                        BufferedStreamReader.SetArray(out directory.LongValues, subIfdOffsets, directory.Index);
                    }
                }
                else
                {
                    BufferedStreamReader.ErrorExt(reader, reader.Tag, EmbeddedStrings.GetString(-1352114340), EmbeddedStrings.GetString(-1352114356), new object[] { reader.EntryName });
                    status = false;
                }
                break;
            case CompressionOptions.YCBCRPOSITIONING:
                directory.Placement = (ChromaSiting)values[0].ToShort();
                break;
            case CompressionOptions.YCBCRSUBSAMPLING:
                directory.Limits[0] = values[0].ToShort();
                directory.Limits[1] = values[1].ToShort();
                break;
            case CompressionOptions.TRANSFERFUNCTION:
                // Three tables are filled when PlanarConfig - Alignment2 > 1, so 4 and 1 give
                // three, while 1 and 0 give one. Every table copies the same values[0] array with
                // 1 << SamplesPerPixel entries.
                value = directory.PlanarConfig - directory.Alignment2 > 1 ? 3 : 1;
                for (k = 0; k < value; k++)
                {
                    BufferedStreamReader.SetArray(out directory.Lookup[k], values[0].ToShortArray(), 1 << directory.SamplesPerPixel);
                }
                break;
            case CompressionOptions.REFERENCEBLACKWHITE:
                // ReferenceBlackWhite always takes six floats.
                BufferedStreamReader.SetArray(out directory.FloatValues, values[0].ToFloatArray(), 6);
                break;
            case CompressionOptions.INKNAMES:
                // values[0] is the byte length and values[1] the packed names. CheckInkNames
                // returns how many characters the expected names use, or 0, so status is false
                // whenever 0 comes back.
                value = values[0].ToInt();
                string inkNames = values[1].ToString();
                value = CheckInkNames(reader, value, inkNames);
                status = value > 0;
                if (value > 0)
                {
                    // The kept text is cut to the length CheckInkNames measured, and that length
                    // goes to ByteCount.
                    SetInkNames(out directory.Description, inkNames, value);
                    directory.ByteCount = value;
                }
                break;
            default:
                // Any other tag must be known to the reader with kind 65. An unknown tag, or one
                // of another kind, is reported as an error and status becomes false.
                fieldInfo = reader.FindFieldInfo(tag, CompressionType.NOTYPE);
                if (fieldInfo == null || fieldInfo.GetKind() != 65)
                {
                    BufferedStreamReader.ErrorExt(reader, reader.Tag, EmbeddedStrings.GetString(-1352114340), EmbeddedStrings.GetString(-1352114330), new object[] { reader.EntryName, BufferedStreamReader.IsPseudoTag(tag) ? EmbeddedStrings.GetString(-1352109884) : string.Empty, fieldInfo != null ? fieldInfo.GetText() : EmbeddedStrings.GetString(-1352114257) });
                    status = false;
                }
                else
                {
                    index = -1;
                    // Only the first Version entries are live. If the tag already has one, its
                    // Data is dropped so it can be rebuilt in place.
                    for (j = 0; j < directory.Version; j++)
                    {
                        if (directory.Entries[j].Info.GetToken() == tag)
                        {
                            index = j;
                            directory.Entries[j].Data = null;
                            break;
                        }
                    }

                    byte[] source;
                    if (index == -1)
                    {
                        // A new tag grows Version by one and reallocates Entries to that size, so
                        // a Version of 3 becomes 4 and the new entry sits at index 3 with no data
                        // and count 0.
                        directory.Version++;
                        CustomTagValue[] grown = BufferedStreamReader.ReallocFieldValues(directory.Entries, directory.Version - 1, directory.Version);
                        directory.Entries = grown;
                        index = directory.Version - 1;
                        directory.Entries[index].Info = fieldInfo;
                        directory.Entries[index].Data = null;
                        directory.Entries[index].Count = 0;
                    }

                    // An element size of 0 for the owner type is reported as an error, and
                    // finished keeps the field bit from being set.
                    elementSize = BufferedStreamReader.GetDataSize(fieldInfo.GetOwner());
                    if (elementSize == 0)
                    {
                        status = false;
                        BufferedStreamReader.ErrorExt(reader, reader.Tag, EmbeddedStrings.GetString(-1352114340), EmbeddedStrings.GetString(-1352114271), new object[] { reader.EntryName, fieldInfo.GetOwner(), fieldInfo.GetText() });
                        finished = true;
                    }
                    else
                    {
                        paramIndex = 0;
                        // Escaped fields read their element count from the next value, whichever
                        // column they have, and that value is consumed. Columns -1 and -3 mean 1
                        // element, -2 means PlanarConfig elements, and any other column is itself
                        // the fixed count.
                        if (fieldInfo.IsEscaped())
                        {
                            if (fieldInfo.GetColumn() == -3)
                            {
                                ref CustomTagValue entry = ref directory.Entries[index];
                                entry.Count = values[paramIndex++].ToInt();
                            }
                            else
                            {
                                ref CustomTagValue entry = ref directory.Entries[index];
                                entry.Count = values[paramIndex++].ToInt();
                            }
                        }
                        else if (fieldInfo.GetColumn() == -1 || fieldInfo.GetColumn() == -3)
                        {
                            directory.Entries[index].Count = 1;
                        }
                        else if (fieldInfo.GetColumn() == -2)
                        {
                            directory.Entries[index].Count = directory.PlanarConfig;
                        }
                        else
                        {
                            directory.Entries[index].Count = fieldInfo.GetColumn();
                        }

                        // ASCII fields store the next value's text as Latin-1 bytes and keep the
                        // count set above.
                        if (fieldInfo.GetOwner() == CompressionType.Ascii)
                        {
                            string text;
                            BufferedStreamReader.SetString(out text, values[paramIndex++].ToString());
                            directory.Entries[index].Data = BufferedStreamReader.Latin1.GetBytes(text);
                        }
                        else
                        {
                            // The buffer is element size times count, so 3 elements of size 4 give
                            // 12 zeroed bytes.
                            directory.Entries[index].Data = new byte[elementSize * directory.Entries[index].Count];
                            // Escaped or variable-count fields, and those with more than one
                            // element, take a single byte array from the next value. PAGENUMBER,
                            // HALFTONEHINTS, YCBCRSUBSAMPLING and DOTRANGE are excluded. At most
                            // Data.Length bytes are copied, any shortfall stays zero, and break
                            // leaves the switch before the per-element loop.
                            if (fieldInfo.IsEscaped() || fieldInfo.GetColumn() == -1 || fieldInfo.GetColumn() == -3 || fieldInfo.GetColumn() == -2 || directory.Entries[index].Count > 1)
                            {
                                if (fieldInfo.GetToken() != CompressionOptions.PAGENUMBER && fieldInfo.GetToken() != CompressionOptions.HALFTONEHINTS && fieldInfo.GetToken() != CompressionOptions.YCBCRSUBSAMPLING && fieldInfo.GetToken() != CompressionOptions.DOTRANGE)
                                {
                                    source = values[paramIndex++].ToByteArray();
                                    Buffer.BlockCopy(source, 0, directory.Entries[index].Data, 0, Math.Min(source.Length, directory.Entries[index].Data.Length));
                                    break;
                                }
                            }

                            // Fields that reach this loop read one TagValue per element, so a
                            // non-escaped pair tag with count 2 reads values[0] and values[1].
                            // Each element is written at the next multiple of the element size in
                            // BitConverter's platform byte order.
                            bytes = directory.Entries[index].Data;
                            position = 0;
                            for (i = 0; i < directory.Entries[index].Count; i++, position += elementSize)
                            {
                                switch (fieldInfo.GetOwner())
                                {
                                    case CompressionType.BYTE:
                                    case CompressionType.UNDEFINED:
                                        // BYTE and UNDEFINED take the first byte of a byte array,
                                        // while SBYTE converts through ToByte.
                                        bytes[position] = values[paramIndex + i].ToByteArray()[0];
                                        continue;
                                    case CompressionType.SBYTE:
                                        bytes[position] = values[paramIndex + i].ToByte();
                                        continue;
                                    case CompressionType.SHORT:
                                        Buffer.BlockCopy(BitConverter.GetBytes(values[paramIndex + i].ToShort()), 0, bytes, position, elementSize);
                                        continue;
                                    case CompressionType.SSHORT:
                                        Buffer.BlockCopy(BitConverter.GetBytes(values[paramIndex + i].ToShort()), 0, bytes, position, elementSize);
                                        continue;
                                    case CompressionType.LONG:
                                    case CompressionType.Ifd:
                                        Buffer.BlockCopy(BitConverter.GetBytes(values[paramIndex + i].ToInt()), 0, bytes, position, elementSize);
                                        continue;
                                    case CompressionType.SLONG:
                                        Buffer.BlockCopy(BitConverter.GetBytes(values[paramIndex + i].ToInt()), 0, bytes, position, elementSize);
                                        continue;
                                    // Both rational types are packed as a single float, the same
                                    // as FLOAT.
                                    case CompressionType.RATIONAL:
                                    case CompressionType.SRATIONAL:
                                    case CompressionType.FLOAT:
                                        Buffer.BlockCopy(BitConverter.GetBytes(values[paramIndex + i].ToFloat()), 0, bytes, position, elementSize);
                                        continue;
                                    case CompressionType.DOUBLE:
                                        Buffer.BlockCopy(BitConverter.GetBytes(values[paramIndex + i].ToDouble()), 0, bytes, position, elementSize);
                                        continue;
                                }

                                // An owner type with no case leaves its slot zeroed and makes the
                                // call return false, while the loop goes on to the next element.
                                Array.Clear(bytes, position, elementSize);
                                status = false;
                            }
                        }
                    }
                }
                break;
        }

        // The field bit and DirtyDirect are set only when no flag fired and status is still true,
        // including the early exit for an unchanged compression scheme.
        if (!finished && !badValue && !badNumber)
        {
            if (status)
            {
                reader.SetFieldBit(reader.FieldWithTag(tag).GetKind());
                reader.Header |= HeaderInfo.DirtyDirect;
            }
        }

        // Both rejection paths use the same message format. A bad value shows value and a bad
        // number shows number, and neither marks the field.
        if (badValue)
        {
            BufferedStreamReader.ErrorExt(reader, reader.Tag, EmbeddedStrings.GetString(-1352114340), EmbeddedStrings.GetString(-1352114183), new object[] { reader.EntryName, value, reader.FieldWithTag(tag).GetText() });
            return false;
        }

        if (badNumber)
        {
            BufferedStreamReader.ErrorExt(reader, reader.Tag, EmbeddedStrings.GetString(-1352114340), EmbeddedStrings.GetString(-1352114183), new object[] { reader.EntryName, number, reader.FieldWithTag(tag).GetText() });
            return false;
        }

        return status;
    }

    /// <summary>
    /// Reads back the directory fields that SetField writes for the same tags. Most tags give a
    /// one-element array, pair tags give two, and the palette and transfer tags give three. Null
    /// comes back when no case fills the result.
    /// </summary>
    public virtual TagValue[] GetField(BufferedStreamReader reader, CompressionOptions tag)
    {
        TagValue[] result;
        ImageDirectory directory = reader.Entries;
        result = null;

        switch (tag)
        {
            case CompressionOptions.SUBFILETYPE:
                result = new TagValue[1];
                result[0].Set(directory.Compression);
                break;
            case CompressionOptions.IMAGEWIDTH:
                result = new TagValue[1];
                result[0].Set(directory.Width);
                break;
            case CompressionOptions.IMAGELENGTH:
                result = new TagValue[1];
                result[0].Set(directory.Height);
                break;
            case CompressionOptions.BITSPERSAMPLE:
                result = new TagValue[1];
                result[0].Set(directory.SamplesPerPixel);
                break;
            case CompressionOptions.COMPRESSION:
                result = new TagValue[1];
                result[0].Set(directory.Predictor);
                break;
            case CompressionOptions.PHOTOMETRIC:
                result = new TagValue[1];
                result[0].Set(directory.Photometric);
                break;
            case CompressionOptions.THRESHHOLDING:
                result = new TagValue[1];
                result[0].Set(directory.ImageType);
                break;
            case CompressionOptions.FILLORDER:
                result = new TagValue[1];
                result[0].Set(directory.FillOrder);
                break;
            case CompressionOptions.ORIENTATION:
                result = new TagValue[1];
                result[0].Set(directory.Orientation);
                break;
            case CompressionOptions.SAMPLESPERPIXEL:
                result = new TagValue[1];
                result[0].Set(directory.PlanarConfig);
                break;
            case CompressionOptions.ROWSPERSTRIP:
                result = new TagValue[1];
                result[0].Set(directory.ThresholdSetting);
                break;
            case CompressionOptions.MINSAMPLEVALUE:
                result = new TagValue[1];
                result[0].Set(directory.TileWidth);
                break;
            case CompressionOptions.MAXSAMPLEVALUE:
                result = new TagValue[1];
                result[0].Set(directory.TileHeight);
                break;
            case CompressionOptions.SMINSAMPLEVALUE:
                result = new TagValue[1];
                result[0].Set(directory.XResolution);
                break;
            case CompressionOptions.SMAXSAMPLEVALUE:
                result = new TagValue[1];
                result[0].Set(directory.YResolution);
                break;
            case CompressionOptions.XRESOLUTION:
                result = new TagValue[1];
                result[0].Set(directory.XOffset);
                break;
            case CompressionOptions.YRESOLUTION:
                result = new TagValue[1];
                result[0].Set(directory.YOffset);
                break;
            case CompressionOptions.PLANARCONFIG:
                result = new TagValue[1];
                result[0].Set(directory.SampleFormat);
                break;
            case CompressionOptions.XPOSITION:
                result = new TagValue[1];
                result[0].Set(directory.Gamma);
                break;
            case CompressionOptions.YPOSITION:
                result = new TagValue[1];
                result[0].Set(directory.Contrast);
                break;
            case CompressionOptions.RESOLUTIONUNIT:
                result = new TagValue[1];
                result[0].Set(directory.ResolutionUnit);
                break;
            case CompressionOptions.PAGENUMBER:
                result = new TagValue[2];
                result[0].Set(directory.Ranges[0]);
                result[1].Set(directory.Ranges[1]);
                break;
            case CompressionOptions.HALFTONEHINTS:
                result = new TagValue[2];
                result[0].Set(directory.Bounds[0]);
                result[1].Set(directory.Bounds[1]);
                break;
            case CompressionOptions.COLORMAP:
                result = new TagValue[3];
                result[0].Set(directory.Palette[0]);
                result[1].Set(directory.Palette[1]);
                result[2].Set(directory.Palette[2]);
                break;
            // The strip and tile variants of each tag return the same array.
            case CompressionOptions.STRIPOFFSETS:
            case CompressionOptions.TILEOFFSETS:
                result = new TagValue[1];
                result[0].Set(directory.StripOffsets);
                break;
            case CompressionOptions.STRIPBYTECOUNTS:
            case CompressionOptions.TILEBYTECOUNTS:
                result = new TagValue[1];
                result[0].Set(directory.StripByteCounts);
                break;
            case CompressionOptions.MATTEING:
                result = new TagValue[1];
                // MATTEING reports true only when exactly one extra sample is set and it is
                // ASSOCALPHA.
                result[0].Set(directory.Alignment2 == 1 && directory.Chunks[0] == AlphaMode.ASSOCALPHA);
                break;
            case CompressionOptions.EXTRASAMPLES:
                result = new TagValue[2];
                result[0].Set(directory.Alignment2);
                result[1].Set(directory.Chunks);
                break;
            case CompressionOptions.TILEWIDTH:
                result = new TagValue[1];
                result[0].Set(directory.Depth);
                break;
            case CompressionOptions.TILELENGTH:
                result = new TagValue[1];
                result[0].Set(directory.StripCount);
                break;
            case CompressionOptions.TILEDEPTH:
                result = new TagValue[1];
                result[0].Set(directory.TileDepth);
                break;
            case CompressionOptions.DATATYPE:
                // The DataKind is mapped back to the DATATYPE codes 0 through 3. Kinds set only
                // through SAMPLEFORMAT leave the result null.
                switch (directory.DataType)
                {
                    case DataKind.UINT:
                        result = new TagValue[1];
                        result[0].Set((short)2);
                        break;
                    case DataKind.INT:
                        result = new TagValue[1];
                        result[0].Set((short)1);
                        break;
                    case DataKind.IEEEFP:
                        result = new TagValue[1];
                        result[0].Set((short)3);
                        break;
                    case DataKind.VOID:
                        result = new TagValue[1];
                        result[0].Set((short)0);
                        break;
                }
                break;
            case CompressionOptions.SAMPLEFORMAT:
                result = new TagValue[1];
                result[0].Set(directory.DataType);
                break;
            case CompressionOptions.IMAGEDEPTH:
                result = new TagValue[1];
                result[0].Set(directory.BitsPerSample);
                break;
            case CompressionOptions.SUBIFD:
                result = new TagValue[2];
                result[0].Set(directory.Index);
                result[1].Set(directory.LongValues);
                break;
            case CompressionOptions.YCBCRPOSITIONING:
                result = new TagValue[1];
                result[0].Set(directory.Placement);
                break;
            case CompressionOptions.YCBCRSUBSAMPLING:
                result = new TagValue[2];
                result[0].Set(directory.Limits[0]);
                result[1].Set(directory.Limits[1]);
                break;
            case CompressionOptions.TRANSFERFUNCTION:
                // The array always has three slots. Slots 1 and 2 are filled only under the same
                // PlanarConfig - Alignment2 > 1 test that SetField used, and otherwise keep their
                // default TagValue.
                result = new TagValue[3];
                result[0].Set(directory.Lookup[0]);
                if (directory.PlanarConfig - directory.Alignment2 > 1)
                {
                    result[1].Set(directory.Lookup[1]);
                    result[2].Set(directory.Lookup[2]);
                }
                break;
            case CompressionOptions.REFERENCEBLACKWHITE:
                // If no reference values were stored, the result stays null.
                if (directory.FloatValues != null)
                {
                    result = new TagValue[1];
                    result[0].Set(directory.FloatValues);
                }
                break;
            case CompressionOptions.INKNAMES:
                result = new TagValue[1];
                result[0].Set(directory.Description);
                break;
            default:
                // Custom tags go through the same lookup and kind-65 check as in SetField. A tag
                // the reader knows but this directory never stored leaves the result null.
                SourceToken fieldInfo = reader.FindFieldInfo(tag, CompressionType.NOTYPE);
                if (fieldInfo == null || fieldInfo.GetKind() != 65)
                {
                    BufferedStreamReader.ErrorExt(reader, reader.Tag, EmbeddedStrings.GetString(-1352114672), EmbeddedStrings.GetString(-1352114330), new object[] { reader.EntryName, BufferedStreamReader.IsPseudoTag(tag) ? EmbeddedStrings.GetString(-1352109884) : string.Empty, fieldInfo != null ? fieldInfo.GetText() : EmbeddedStrings.GetString(-1352114257) });
                    result = null;
                }
                else
                {
                    result = null;
                    CustomTagValue entry;
                    int i, position;
                    byte[] data;
                    int j = 0;
                    for (; j < directory.Version; j++)
                    {
                        entry = directory.Entries[j];
                        if (entry.Info.GetToken() == tag)
                        {
                            // Escaped fields return the count followed by the raw data bytes.
                            if (fieldInfo.IsEscaped())
                            {
                                result = new TagValue[2];
                                if (fieldInfo.GetLine() == -3)
                                {
                                    result[0].Set(entry.Count);
                                }
                                else
                                {
                                    result[0].Set(entry.Count);
                                }

                                result[1].Set(entry.Data);
                                break;
                            }

                            // ASCII, variable-count and multi-element fields, apart from the four
                            // pair tags, return their data as one value.
                            if (fieldInfo.GetOwner() == CompressionType.Ascii || fieldInfo.GetLine() == -1 || fieldInfo.GetLine() == -3 || fieldInfo.GetLine() == -2 || entry.Count > 1)
                            {
                                if (fieldInfo.GetToken() != CompressionOptions.PAGENUMBER && fieldInfo.GetToken() != CompressionOptions.HALFTONEHINTS && fieldInfo.GetToken() != CompressionOptions.YCBCRSUBSAMPLING && fieldInfo.GetToken() != CompressionOptions.DOTRANGE)
                                {
                                    result = new TagValue[1];
                                    byte[] trimmed = entry.Data;
                                    // A trailing zero byte is dropped from ASCII data, so the
                                    // stored bytes 'a', 'b', 0 come back as two bytes.
                                    if (fieldInfo.GetOwner() == CompressionType.Ascii && entry.Data.Length != 0 && entry.Data[entry.Data.Length - 1] == 0)
                                    {
                                        trimmed = new byte[Math.Max(entry.Data.Length - 1, 0)];
                                        Buffer.BlockCopy(entry.Data, 0, trimmed, 0, trimmed.Length);
                                    }

                                    result[0].Set(trimmed);
                                    break;
                                }
                            }

                            // Any other field is decoded into one TagValue per element, stepping
                            // by the element size of the entry's owner type.
                            result = new TagValue[entry.Count];
                            data = entry.Data;
                            position = 0;
                            for (i = 0; i < entry.Count; i++, position += BufferedStreamReader.GetDataSize(entry.Info.GetOwner()))
                            {
                                switch (fieldInfo.GetOwner())
                                {
                                    case CompressionType.BYTE:
                                    case CompressionType.SBYTE:
                                    case CompressionType.UNDEFINED:
                                        result[i].Set(data[position]);
                                        continue;
                                    case CompressionType.SHORT:
                                    case CompressionType.SSHORT:
                                        result[i].Set(BitConverter.ToInt16(data, position));
                                        continue;
                                    case CompressionType.LONG:
                                    case CompressionType.SLONG:
                                    case CompressionType.Ifd:
                                        result[i].Set(BitConverter.ToInt32(data, position));
                                        continue;
                                    case CompressionType.RATIONAL:
                                    case CompressionType.SRATIONAL:
                                    case CompressionType.FLOAT:
                                        result[i].Set(BitConverter.ToSingle(data, position));
                                        continue;
                                    case CompressionType.DOUBLE:
                                        result[i].Set(BitConverter.ToDouble(data, position));
                                        continue;
                                }

                                result = null;
                            }

                            // Only the first entry matching the tag is used.
                            break;
                        }
                    }
                }
                break;
        }

        return result;
    }

    /// <summary>
    /// The body is empty, so nothing is written unless a subclass overrides it.
    /// </summary>
    public virtual void PrintDirectory(BufferedStreamReader reader, Stream stream, WriteOptions options)
    {
    }

    /// <summary>
    /// Reads the count from values[0] and the per-sample type bytes from values[1], then replaces
    /// Alignment2 and Chunks only if every check passes. On failure count still holds what was
    /// read, so the caller can report it.
    /// </summary>
    private static bool SetExtraSamples(ImageDirectory directory, ref int count, TagValue[] values)
    {
        count = values[0].ToInt();
        // The count must lie in 0 through PlanarConfig, so with PlanarConfig 3 a count of 4 is
        // rejected.
        if (count < 0 || count > directory.PlanarConfig)
        {
            return false;
        }

        byte[] types = values[1].GetBytes();
        // A positive count needs at least that many type bytes.
        if (count > 0 && (types == null || types.Length < count))
        {
            return false;
        }

        for (int i = 0; i < count; i++)
        {
            // Types 0, 1 and 2 pass as they are. A larger byte that is not the last is accepted
            // only if the two bytes from that index read as Int16 999, and it is then rewritten to
            // 2 in types before copying. A larger last byte always fails.
            if (types[i] > 2)
            {
                if (i < count - 1)
                {
                    if (BitConverter.ToInt16(types, i) == 999)
                    {
                        types[i] = 2;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        // On success the count becomes Alignment2 and each type byte becomes one AlphaMode entry.
        directory.Alignment2 = (short)count;
        directory.Chunks = new AlphaMode[directory.Alignment2];
        for (int j = 0; j < directory.Alignment2; j++)
        {
            directory.Chunks[j] = (AlphaMode)types[j];
        }

        return true;
    }

    /// <summary>
    /// Expects one zero-terminated name for each of PlanarConfig samples within the first
    /// min(length, names.Length) characters. It returns the number of characters used, or 0 after
    /// reporting an error.
    /// </summary>
    private static int CheckInkNames(BufferedStreamReader reader, int length, string names)
    {
        bool failed = false;
        // remaining counts down the names still to find, so PlanarConfig - remaining is how many
        // were found when an error is raised.
        short remaining = reader.Entries.PlanarConfig;
        if (length > 0 && names != null)
        {
            int end = Math.Min(length, names.Length);
            int position = 0;
            // For "C\0M\0" with PlanarConfig 2, the first name ends at 1 and the second at 3, so
            // position ends at 4. A third expected name would run past the end and fail with 2
            // found.
            for (; remaining > 0; remaining--)
            {
                for (; ; position++)
                {
                    if (position >= end)
                    {
                        failed = true;
                        break;
                    }

                    if (names[position] == 0)
                    {
                        break;
                    }
                }

                if (failed)
                {
                    break;
                }

                // The terminator is stepped over, so the next name starts after it and the
                // returned length includes every terminator.
                position++;
            }

            // When PlanarConfig is 0 or less no name is sought, so 0 is returned here without an
            // error being reported.
            if (!failed)
            {
                return position;
            }
        }

        // A non-positive length or null names also ends up here, with remaining still equal to
        // PlanarConfig, so the message reports 0 names found.
        BufferedStreamReader.ErrorExt(reader, reader.Tag, EmbeddedStrings.GetString(-1352114627), EmbeddedStrings.GetString(-1352114648), new object[] { reader.EntryName, reader.Entries.PlanarConfig, reader.Entries.PlanarConfig - remaining });
        return 0;
    }

    /// <summary>
    /// length never exceeds names.Length, because CheckInkNames limits its scan to the shorter of
    /// the two.
    /// </summary>
    private static void SetInkNames(out string target, string names, int length)
    {
        target = names.Substring(0, length);
    }
}

/*
 * Holds one column's autofilter settings (a join value, a top-N mode and count, and up to two
 * conditions) and converts them to and from a binary record body. ParseData fills the fields by
 * reading each fixed 10-byte condition slot with ReadCondition and then any trailing strings.
 * GetData rebuilds the record only while Active: it writes a header, a flag word, both slots via
 * WriteCondition, and then the string payloads via WriteConditionString. For a condition whose
 * DataType is 6, Value holds the string length during parsing and is then replaced by the text
 * itself. Shape is only stored and returned here and is not written by GetData.
 */
using System;

using cyvera.Core.Escher;

namespace cyvera.Core
{
    class XLSAutofilterItem
    {
        private MSOShapeContainer shape;
        /// <summary>
        /// Low two bits of the flag word; GetData ORs it back unchanged.
        /// </summary>
        private byte join;
        /// <summary>
        /// Two-bit mode taken from bits 4 and 5 of the flag word; a nonzero value makes the item
        /// Active even with no conditions.
        /// </summary>
        private byte topMode;
        /// <summary>
        /// Nine-bit count from bits 7 to 15 of the flag word; the constructor defaults it to 10.
        /// </summary>
        private UInt16 topCount;
        private XLSAutofilterDOPER firstCondition;
        private XLSAutofilterDOPER secondCondition;

        public XLSAutofilterItem()
        {
            shape = null;
            firstCondition = null;
            secondCondition = null;

            join = 0;
            topMode = 0;
            topCount = 10;
        }

        /// <summary>
        /// Returns null when not Active. size is the body length: 24 bytes cover the column word,
        /// the flag word and the two 10-byte condition slots, plus each text condition's payload.
        /// That payload is one byte per character for xlExcel5, otherwise a 1-byte flag plus two
        /// bytes per character; e.g. text "abc" in a non-Excel5 format adds 1 + 6 = 7, giving size
        /// 31 and a 35-byte blob with the 4-byte header.
        /// </summary>
        public Blob GetData(int column, XlFileFormat format)
        {
            Blob result;
            if (Active)
            {
                int size = 24;
                if (firstCondition != null && firstCondition.DataType == 6)
                {
                    string firstText = (string)firstCondition.Value;
                    if (format == XlFileFormat.xlExcel5)
                    {
                        size += firstText.Length;
                    }
                    else
                    {
                        size += 1 + firstText.Length * 2;
                    }
                }
                if (secondCondition != null && secondCondition.DataType == 6)
                {
                    string secondText = (string)secondCondition.Value;
                    if (format == XlFileFormat.xlExcel5)
                    {
                        size += secondText.Length;
                    }
                    else
                    {
                        size += 1 + secondText.Length * 2;
                    }
                }
                // The two words ahead of the body are the record id and the body size counted
                // above, so the counting must match what the Write calls emit.
                Blob blob = new Blob(4 + size);
                blob.AddWord(158);
                blob.AddWord(size);
                blob.AddWord(column);
                UInt16 flags = 0;
                UInt16 firstSimple = 0;
                UInt16 secondSimple = 0;
                flags |= join;
                // A condition sets its bit only when it has a nonzero DataType and grbitSgn equals
                // 2; the first condition uses bit 2 and the second bit 3.
                if (firstCondition != null && firstCondition.DataType != 0)
                {
                    if (firstCondition.grbitSgn == 2)
                    {
                        firstSimple = 1;
                    }
                }
                if (secondCondition != null && secondCondition.DataType != 0)
                {
                    if (secondCondition.grbitSgn == 2)
                    {
                        secondSimple = 1;
                    }
                }
                flags |= (UInt16)(firstSimple << 2 | secondSimple << 3);
                // Top-N bits are written only for xlExcel97; other formats drop topMode and
                // topCount from the flag word. topCount is masked to nine bits, so a count of 600
                // would be stored as 600 & 511 = 88.
                if (format == XlFileFormat.xlExcel97)
                {
                    flags |= (UInt16)(topMode << 4);
                    if (topMode != 0)
                    {
                        flags |= (UInt16)(topCount << 7 & 0xff80);
                    }
                }
                blob.AddWord(flags);
                // Both fixed slots precede all string payloads, and ParseData reads the strings
                // back in the same first-then-second order.
                this.WriteCondition(blob, firstCondition);
                this.WriteCondition(blob, secondCondition);
                this.WriteConditionString(blob, firstCondition, format);
                this.WriteConditionString(blob, secondCondition, format);
                result = blob;
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// True when a top-N mode is set or the first condition has a nonzero DataType; a second
        /// condition on its own never makes the item active.
        /// </summary>
        public bool Active
        {
            get
            {
                bool result;
                bool flag = topMode != 0;
                if (!flag && firstCondition != null)
                {
                    flag = (firstCondition.DataType != 0);
                }
                result = flag;
                return result;
            }
        }

        public MSOShapeContainer Shape
        {
            get
            {
                return shape;
            }
            set
            {
                shape = value;
            }
        }

        /// <summary>
        /// Writes a slot of DataType byte, grbitSgn byte and value bytes; for the types handled in
        /// the switch, and for a null condition, the slot totals 10 bytes.
        /// </summary>
        private void WriteCondition(Blob blob, XLSAutofilterDOPER condition)
        {
		    if (condition != null)
		    {
			    blob.AddByte(condition.DataType);
			    blob.AddByte(condition.grbitSgn);
			    switch (condition.DataType)
			    {
			    case 0:
			    case 0xc:
				    blob.AddLong(0);
				    blob.AddLong(0);
				    break;
			    case 2:
			    {
				    uint longValue = (uint)condition.Value;
				    blob.AddLong((uint)longValue);
				    blob.AddLong(0);
				    break;
			    }
			    case 4:
			    {
				    double doubleValue = (double)condition.Value;
				    blob.AddDouble(doubleValue);
				    break;
			    }
			    // Text stores its character count in the fifth value byte, where ReadCondition
			    // looks for it; the characters follow later through WriteConditionString, and the
			    // cast keeps only the low 8 bits of the length.
			    case 6:
			    {
				    blob.AddLong(0);
				    string text = (string)condition.Value;
				    blob.AddByte((byte)text.Length);
				    blob.AddWord(0);
				    blob.AddByte(0);
				    break;
			    }
			    // The value sits in the second value byte, matching ReadCondition's read at offset
			    // + 3.
			    case 8:
				    blob.AddByte(0);
				    blob.AddByte(Convert.ToByte(condition.Value));
				    blob.AddLong(0);
				    blob.AddWord(0);
				    break;
			    case 14:
				    blob.AddLong(0);
				    blob.AddLong(0);
				    break;
			    }
		    }
		    else
		    {
			    blob.AddLong(0);
			    blob.AddLong(0);
			    blob.AddWord(0);
		    }
        }

        /// <summary>
        /// Writes nothing unless the condition is text. Excel5 gets the raw ANSI string; other
        /// formats get a flag byte of 1 followed by UTF-16 text, matching the size GetData counted.
        /// </summary>
        private void WriteConditionString(Blob blob, XLSAutofilterDOPER condition, XlFileFormat format)
        {
            if (condition != null)
            {
                if (condition.DataType == 6)
                {
                    string text = (string)condition.Value;
                    if (format == XlFileFormat.xlExcel5)
                    {
                        blob.AddAnsiString(text);
                    }
                    else
                    {
                        blob.AddByte(1);
                        blob.AddWideString(text);
                    }
                }
            }
        }

        /// <summary>
        /// data is the record body without its header: offset 2 holds the flag word, offsets 4 and
        /// 14 hold the two condition slots, and strings start at 24. ReadCondition always returns
        /// an object, so neither condition is null afterwards. When version is 1280, strings have
        /// no flag byte; otherwise a flag of 1 selects UTF-16 and any other value 8-bit characters.
        /// Always returns 1.
        /// </summary>
        internal int ParseData(Blob data, UInt16 version)
        {
            uint offset = 4U;
            UInt16 word = data.GetWord(2U);
            join = (byte)(word & 3);
            topMode = (byte)(word >> 4 & 3);
            topCount = (UInt16)((word & 0xff80) >> 7);
            firstCondition = null;
            secondCondition = null;
            firstCondition = this.ReadCondition(data, offset, version);
            offset += 10U;
            secondCondition = this.ReadCondition(data, offset, version);
            offset += 10U;
            if (firstCondition.DataType == 6)
            {
                // At this point Value still holds the uint length set by ReadCondition; it is
                // overwritten with the decoded string below.
                uint firstLength = (uint)firstCondition.Value;
                string value;
                if (version == 1280)
                {
                    value = data.GetAnsiString(offset, firstLength);
                    offset += firstLength;
                }
                else if (data.GetByte(offset) == 1)
                {
                    value = data.GetWideString(offset + 1U, firstLength * 2U);
                    offset += 1U + firstLength * 2U;
                }
                else
                {
                    value = data.GetAnsiString(offset + 1U, firstLength);
                    offset += 1U + firstLength;
                }
                firstCondition.Value = value;
            }
            if (secondCondition.DataType == 6)
            {
                uint secondLength = (uint)secondCondition.Value;
                string value2;
                if (version == 1280)
                {
                    value2 = data.GetAnsiString(offset, secondLength);
                    offset += secondLength;
                }
                else if (data.GetByte(offset) == 1)
                {
                    value2 = data.GetWideString(offset + 1U, secondLength * 2U);
                    offset += 1U + secondLength * 2U;
                }
                else
                {
                    value2 = data.GetAnsiString(offset + 1U, secondLength);
                    offset += 1U + secondLength;
                }
                secondCondition.Value = value2;
            }
            return 1;
        }

        /// <summary>
        /// Reads one 10-byte slot at offset. Types other than 2, 4, 6 and 8 keep the default value
        /// 0U, and for type 6 the value is the uint length, not the text yet.
        /// </summary>
        private XLSAutofilterDOPER ReadCondition(Blob data, uint offset, UInt16 version)
        {
            byte dataType = data.GetByte(offset);
            byte grbitSgn = data.GetByte(offset + 1U);
            object value = 0U;
            switch (dataType)
            {
                case 2:
                    value = data.GetLong(offset + 2U);
                    break;
                case 4:
                    value = data.GetDouble(offset + 2U);
                    break;
                case 6:
                    value = (uint)data.GetByte(offset + 2U + 4U);
                    break;
                case 8:
                    value = (uint)data.GetByte(offset + 2U + 1U);
                    break;
            }
            return new XLSAutofilterDOPER(dataType, grbitSgn, value);
        }
    }
}

/*
 * Fills a signature field's reserved Contents area in an output stream after the document has been
 * written. Patch finds the field dictionary's offset through the session writer's slot table. In
 * computeOnly mode it scans tokens to find the existing Contents value. Otherwise it rewrites the
 * dictionary in place with a computed ByteRange, padded to the old length. The signer's bytes are
 * then written as hex digits at that position, and the dictionary and contents are updated and
 * marked complete. The stream must be seekable, and the dictionary must already have been written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed partial class SectionPatcher
{
	private readonly CadesSigner signer;

	private readonly bool computeOnly;

	public SectionPatcher(CadesSigner signer, SignatureField source, bool computeOnly)
	{
		this.computeOnly = computeOnly;
		this.signer = signer;
		dfu = source;
	}

	public CadesSigner GetStream()
	{
		return signer;
	}

	public SignatureField GetSource()
	{
		return dfu;
	}

	public void Patch(OutputSession session)
	{
		if (session == null)
		{
			throw ExceptionFactory.InvalidOperationEnded();
		}
		BitPacker writer = null;
		ScriptArray contents = GetSource().GetContents();
		if (contents == null)
		{
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1351764358));
		}
		HashDictionary dictionary = ElementExtensions2.AsYhElement((DeferredBase)contents);
		byte[] array = null;
		long offset;
		if (((ClonableNode)dictionary).GetEmpty() != null)
		{
			// The slot is keyed by the reference's width and must hold this very dictionary; its
			// key is the dictionary offset, relative to the session's bytes written.
			SlotTable.Slot slot = session.GetWriter()[((ClonableNode)dictionary).GetEmpty().Info().GetWidth()];
			if ((object)((LazyNode)slot.Value).EnsureValue() != dictionary)
			{
				throw new InvalidOperationException(EmbeddedStrings.GetString(-1351764347));
			}
			offset = slot.Key;
		}
		else
		{
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1351764260));
		}
		long position = 0L;
		if (computeOnly)
		{
			// LengthFinder returns the absolute position just past the '<' of Contents, which is
			// then made relative to the session.
			position = new LengthFinder(session.GetStream(), offset + session.GetBytesWritten()).CurrentKind();
			if (position == -1)
			{
				throw new InvalidOperationException(EmbeddedStrings.GetString(-1351764255));
			}
			position -= session.GetBytesWritten();
			// In this mode the signature is taken over the contents' own data stream, not over
			// byte ranges.
			array = GetStream().Sign(contents.GetDataStream());
		}
		else
		{
			// Rewrites the object header (the reference's width and height, then the Obj symbol)
			// and every entry at the original offset.
			session.GetStream().Seek(offset + session.GetBytesWritten(), SeekOrigin.Begin);
			writer = new BitPacker(session.GetStream());
			writer.WriteText(((ClonableNode)dictionary).GetEmpty().Info().GetWidth().ToString());
			writer.WriteSpace();
			writer.WriteText(((ClonableNode)dictionary).GetEmpty().Info().GetHeight().ToString());
			writer.WriteSpace();
			Symbol.Obj.Visit(writer);
			writer.WriteLine(false);
			writer.WriteNewLine();
			long reserved = -1L;
			IEnumerator<NamedValue3> enumerator = dictionary.GetEntryEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					NamedValue3 current = enumerator.Current;
					// ByteRange is not written here; only the length of its old serialized value
					// is measured, and that many bytes are kept for the new value written after
					// the loop.
					if (current.Key().Equals(Symbol.ByteRange))
					{
						using (MemoryStream memoryStream = new MemoryStream())
						{
							current.Value().Visit(new BitPacker(memoryStream));
							reserved = memoryStream.Length;
						}
						continue;
					}
					current.Key().Visit(writer);
					if (!current.Value().CanMerge())
					{
						writer.WriteSpace();
					}
					if (current.Key().Equals(Symbol.Contents))
					{
						// The +1 steps past the '<', so position is the first hex digit.
						position = session.GetStream().Position - session.GetBytesWritten() + 1;
					}
					current.Value().Visit(writer);
				}
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
			if (reserved == -1)
			{
				throw new InvalidOperationException(EmbeddedStrings.GetString(-1351765671));
			}
			// num5 is the first byte after the closing '>': two hex digits per reserved byte plus
			// one. For position 100 with 8 reserved bytes, that is 117.
			long num5 = position + contents.GetReservedLength() * 2 + 1;
			// These are two (offset, length) pairs: everything before the '<', and everything from
			// num5 to the end of the stream.
			long[] ranges = new long[4]
			{
				0L,
				position - 1,
				num5,
				session.GetStream().Length - session.GetBytesWritten() - num5
			};
			NodeList2 newV = NodeList2.FromItems<IntegerValue>(from value in ranges
				select IntegerValue.Create((int)value));
			dictionary[Symbol.ByteRange] = newV;
			Symbol.ByteRange.Visit(writer);
			using (MemoryStream memoryStream2 = new MemoryStream())
			{
				newV.Visit(new BitPacker(memoryStream2));
				// The new ByteRange text is padded with spaces (byte 32) to the old length, so no
				// later offset moves; if it is longer, reserved becomes negative and
				// Enumerable.Repeat throws.
				reserved -= memoryStream2.Length;
				writer.WriteBytes(memoryStream2.ToArray());
			}
			writer.WriteRaw();
			writer.WriteByteSequence(Enumerable.Repeat((byte)32, (int)reserved));
			session.FlushStream();
			// The flush comes first so that the signer reads the bytes just written through the
			// two ranges.
			array = GetStream().Sign(new ByteRangeStream(session.GetStream(), session.GetBytesWritten(), ranges));
		}
		// A signature shorter than the reserved space leaves the remaining placeholder digits
		// unchanged.
		if (array.Length > contents.GetReservedLength())
		{
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1351765618));
		}
		session.GetStream().Seek(position + session.GetBytesWritten(), SeekOrigin.Begin);
		byte[] array2 = array;
		foreach (byte b in array2)
		{
			// High nibble first: 0xA7 is written as the digit for 10 and then 7.
			session.GetStream().WriteByte(BitPacker.ToHexDigit((b >> 4) & 0xF));
			session.GetStream().WriteByte(BitPacker.ToHexDigit(b & 0xF));
		}
		session.FlushStream();
		dictionary[Symbol.Contents] = StringValue.Create(array, StringFormat.Hex);
		((ClonableNode)dictionary).GetEmpty().SetLocked(false);
		contents.MarkComplete();
	}

	private sealed class LengthFinder : TokenReader
	{
		public LengthFinder(Stream stream, long offset) : base(stream)
		{
			Seek2(offset);
		}

		/// <summary>
		/// No objects are built while scanning for Contents.
		/// </summary>
		protected override VisitableNode ReadObject(Size2 size)
		{
			return null;
		}

		public new long CurrentKind()
		{
			// num is the dictionary depth. Only a name at depth 1 matches Contents, and the scan
			// stops when the outer dictionary closes.
			int num = 0;
			while (ReadNext())
			{
				if (base.CurrentKind() == TokenReader.TokenKind.DictionaryStart)
				{
					num++;
				}
				else if (base.CurrentKind() == TokenReader.TokenKind.DictionaryEnd)
				{
					num--;
					if (num <= 0)
					{
						break;
					}
				}
				else
				{
					if (num != 1 || base.CurrentKind() != TokenReader.TokenKind.Name || !GetBufferBytes().SequenceEqual(Symbol.Contents.GetBytes()))
					{
						continue;
					}
					int num2;
					int num3;
					do
					{
						num3 = ReadRawByte();
						num2 = num3;
					}
					while (num3 != -1 && TokenReader.IsWhitespace(num2, true));
					// After optional whitespace, the next byte must be '<' (60); anything else,
					// including end of stream, returns -1.
					if (num2 != 60)
					{
						return -1L;
					}
					return Position();
				}
			}
			return -1L;
		}
	}
}

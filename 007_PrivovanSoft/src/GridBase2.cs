/*
 * Base for a record located in a BinaryStreamBase at a start offset. The constructor passes start
 * to the stream, hands it an 8-byte span of a buffer, takes a big-endian length from the buffer's
 * first four bytes, and derives dataStart and end from start and length. A nested table maps
 * integer codes to embedded messages; it is filled once by its static constructor and read by
 * GetMessage and GetErrorMessage, which uses the static errorCode shared by every instance. The
 * parameterless constructor always throws.
 */
using System;
using System.Collections;

internal abstract class GridBase2
{
	protected internal sealed class MessageTable : Hashtable
	{
		private static Hashtable messages;

		static MessageTable()
		{
			// The synchronized wrapper lets several threads read and write the table at once.
			messages = Hashtable.Synchronized(new Hashtable());
			Register(1651532643, EmbeddedStrings.GetString(-1352121203));
			Register(1919251299, EmbeddedStrings.GetString(-1352121170));
			Register(1667523942, EmbeddedStrings.GetString(-1352121133));
			Register(1668246642, EmbeddedStrings.GetString(-1352121100));
			Register(1668112752, EmbeddedStrings.GetString(-1352120553));
			Register(1785737827, EmbeddedStrings.GetString(-1352120517));
			Register(1919251300, EmbeddedStrings.GetString(-1352120485));
			Register(1718909296, EmbeddedStrings.GetString(-1352120460));
			Register(1768449138, EmbeddedStrings.GetString(-1352120480));
			Register(1685074537, EmbeddedStrings.GetString(-1352120437));
			Register(1785737832, EmbeddedStrings.GetString(-1352120405));
			Register(1783636000, EmbeddedStrings.GetString(-1352120364));
			Register(1885564018, EmbeddedStrings.GetString(-1352120324));
			Register(1919251232, EmbeddedStrings.GetString(-1352120342));
			Register(1970433056, EmbeddedStrings.GetString(-1352120809));
			Register(1970628964, EmbeddedStrings.GetString(-1352120823));
			Register(1969843814, EmbeddedStrings.GetString(-1352120776));
			Register(1969451892, EmbeddedStrings.GetString(-1352120796));
			Register(2020437024, EmbeddedStrings.GetString(-1352120752));
		}

		private static void Register(int code, string message)
		{
			messages[code] = message;
		}

		/// <summary>
		/// Returns null for a code that was never registered, as the Hashtable indexer yields null
		/// for a missing key.
		/// </summary>
		public static string Find(int code)
		{
			return (string)messages[code];
		}
	}

	/// <summary>
	/// Static, so setting it on one record changes what GetErrorMessage returns for all of them.
	/// </summary>
	public static int errorCode;

	public int length;

	protected internal BinaryStreamBase stream;

	protected internal int start;

	protected internal int end;

	protected internal int dataStart;

	public static readonly string NewLine = Environment.NewLine;

	public GridBase2()
	{
		try
		{
			// Any call to this constructor fails: the exception is thrown, its stack trace written
			// to standard error, and then thrown again.
			throw new ContentException(EmbeddedStrings.GetString(-1352120766));
		}
		catch (ContentException ex)
		{
			ByteHelper.WriteStackTrace(ex, Console.Error);
			throw ex;
		}
	}

	public GridBase2(BinaryStreamBase stream, int start)
	{
		byte[] array = new byte[16];
		this.stream = stream;
		this.start = start;
		this.stream.WriteInt2(this.start);
		this.stream.WriteBytes(array, 0, 8);
		// The payload starts right after the 8-byte header.
		dataStart = start + 8;
		length = RecordHeader4.ReadBigEndianInt32(array, 0);
		// The length is counted from start, so it includes the header: start 100 and length 24
		// give dataStart 108 and end 124.
		end = start + length;
		if (length == 1)
		{
			throw new ContentException(EmbeddedStrings.GetString(-1352120733));
		}
	}

	public static string GetMessage(int code)
	{
		return MessageTable.Find(code);
	}

	public virtual string GetErrorMessage()
	{
		return MessageTable.Find(errorCode);
	}
}

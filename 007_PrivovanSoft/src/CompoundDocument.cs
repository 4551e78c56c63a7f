/*
 * Loads a document from a file or stream of at least 512 bytes with a CompoundFileReader, and
 * saves one by constructing a CompoundFileWriter over the target stream. Opening with keepOpen
 * keeps the reader, and Dispose (also reached through Close) closes its stream only when OpenFile
 * flagged it. Without keepOpen, the lazily created diagnostics container is visited instead. Three
 * fixed-length byte fields of 16, 10 and 4 bytes are set through length checks and read back as
 * zero-filled arrays when unset.
 */
using System;
using System.IO;
using System.Text;

sealed class CompoundDocument : IDisposable
{
	private CompoundFileReader reader;
	internal ContainerNode2 diagnostics;
	private byte[] identifier;
	private byte[] reserved;
	private byte[] flags;

	internal ushort MinorVersion = 62;
	internal ushort MajorVersion = 3;

	public CompoundDocument()
	{
	}

	public void Close()
	{
		this.Dispose();
	}

	public void Dispose()
	{
		if (reader != null)
		{
			// isLoaded is set only by OpenFile with keepOpen, so a stream that a caller passed
			// straight to OpenStream is left open here.
			if (reader.isLoaded)
			{
				reader.stream.Close();
			}
			reader = null;
		}
	}

	public void OpenFile(string path, bool keepOpen)
	{
		FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
		bool opened = false;
		try
		{
			this.OpenStream(fileStream, keepOpen);
			opened = true;
		}
		finally
		{
			// With keepOpen the file must outlive this call for the retained reader, and it is
			// flagged so Dispose closes it. Otherwise, or if loading fails, it is closed as soon as loading returns.
			if (keepOpen && opened)
			{
				if (reader != null)
				{
					reader.isLoaded = true;
				}
			}
			else
			{
				fileStream.Close();
			}
		}
	}
	public void OpenStream(Stream stream, bool keepOpen)
	{
		if (stream == null)
		{
			throw new ProcessingException2(EmbeddedStrings.GetString(-1351976633));
		}
		if (stream.Length < 512L)
		{
			throw new ProcessingException2(EmbeddedStrings.GetString(-1351748476));
		}
		// Releases any reader kept from an earlier open before a new one is built, so reopening
		// also closes a file that OpenFile had kept open.
		this.Dispose();
		CompoundFileReader fileReader = new CompoundFileReader(this, stream);
		if (keepOpen)
		{
			reader = fileReader;
			return;
		}
		GetDiagnostics().VisitAll();
	}

	public void SaveFile(string path)
	{
		FileStream fileStream = new FileStream(path, FileMode.Create);
		try
		{
			this.SaveStream(fileStream);
		}
		finally
		{
			fileStream.Dispose();
		}
	}
	public void SaveStream(Stream stream)
	{
		if (stream == null)
		{
			throw new ProcessingException2(EmbeddedStrings.GetString(-1351976633));
		}
		new CompoundFileWriter(this, stream);
	}

	public ContainerNode2 GetDiagnostics()
	{
		if (diagnostics == null)
		{
			diagnostics = new ContainerNode2(EmbeddedStrings.GetString(-1351748407));
		}
		return diagnostics;
	}
	internal byte[] GetIdentifier()
	{
		return CompoundDocument.ArrayOrNew(this.identifier, 16);
	}

	internal void SetIdentifier(byte[] value)
	{
		CompoundDocument.AssignChecked(value, 16, ref this.identifier);
	}

	internal byte[] GetReserved()
	{
		return CompoundDocument.ArrayOrNew(this.reserved, 10);
	}

	internal void SetReserved(byte[] value)
	{
		CompoundDocument.AssignChecked(value, 10, ref this.reserved);
	}

	internal byte[] GetFlags()
	{
		return CompoundDocument.ArrayOrNew(this.flags, 4);
	}

	internal void SetFlags(byte[] value)
	{
		CompoundDocument.AssignChecked(value, 4, ref this.flags);
	}

	/// <summary>
	/// Returns the stored array itself, or a new zero-filled array of the requested length; that
	/// fallback is not stored, so writes into it are lost.
	/// </summary>
	internal static byte[] ArrayOrNew(byte[] value, int length)
	{
		if (value != null)
		{
			return value;
		}
		return new byte[length];
	}

	/// <summary>
	/// Only an exact length passes; for example, a 15-byte value for the 16-byte identifier throws.
	/// A null value throws NullReferenceException at the length check, and the reference is kept
	/// rather than copied.
	/// </summary>
	internal static void AssignChecked(byte[] value, int length, ref byte[] target)
	{
		if (value.Length != length)
		{
			throw new ProcessingException2(EmbeddedStrings.GetString(-1351748362));
		}
		target = value;
	}
}

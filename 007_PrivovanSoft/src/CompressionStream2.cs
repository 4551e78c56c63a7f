/*
 * Exposes a program DeflateStream as a forward-only Stream. Reads, writes, flushes and settings
 * pass straight to the wrapped transform, and seeking and length throw NotSupportedException. Most
 * members throw ObjectDisposedException after disposal. The static helpers push whole strings or
 * byte arrays through a fresh instance over a MemoryStream, compressing at BESTCOMPRESSION or
 * inflating with the default level.
 */
using System;
using System.IO;
using System.Security.Cryptography;

sealed class CompressionStream2 : Stream, IDisposable {
	/// <summary>
	/// Created once in the four-argument constructor, which the other constructors chain to, and
	/// closed by Dispose.
	/// </summary>
	internal DeflateStream transform;
	private bool disposed;

	public Dictionary2 GetMode() {
		return transform.C;
	}

	public void SetMode( Dictionary2 value ) {
		if ( disposed ) {
			throw new ObjectDisposedException( EmbeddedStrings.GetString(-1351909312) );
		}
		transform.C = value;
	}

	public int GetBufferSize() {
		return transform.M;
	}

	/// <summary>
	/// The size can change only while transform.t is still null and must be at least 1024, so 512
	/// throws and 1024 is accepted.
	/// </summary>
	public void SetBufferSize( int value ) {
		if ( disposed ) {
			throw new ObjectDisposedException( EmbeddedStrings.GetString(-1351909312) );
		}
		if ( transform.t != null ) {
			throw new ProcessingException( EmbeddedStrings.GetString(-1351902902) );
		}
		if ( value < 1024 ) {
			throw new ProcessingException( String.Format(
			  EmbeddedStrings.GetString(-1351902877), value, 1024 ) );
		}
		transform.M = value;
	}

	public long GetBytesOut() {
		return transform.cgz.hrb;
	}

	public long GetBytesIn() {
		return transform.cgz.t;
	}

	public CompressionStream2( Stream baseStream, CompressionMode2 mode )
	  : this( baseStream, mode, CompressionLevel.DEFAULTCOMPRESSION, false ) {
	}

	public CompressionStream2( Stream baseStream, CompressionMode2 mode, CompressionLevel level )
	  : this( baseStream, mode, level, false ) {
	}

	public CompressionStream2( Stream baseStream, CompressionMode2 mode, bool leaveOpen )
	  : this( baseStream, mode, CompressionLevel.DEFAULTCOMPRESSION, leaveOpen ) {
	}

	/// <summary>
	/// The shorter overloads default to DEFAULTCOMPRESSION and leaveOpen false; leaveOpen is handed
	/// to the transform together with the BufferSize.ixv size.
	/// </summary>
	public CompressionStream2( Stream baseStream, CompressionMode2 mode, CompressionLevel level, bool leaveOpen ) {
		transform = new DeflateStream( baseStream, mode, level, BufferSize.ixv, leaveOpen );
	}

	/// <summary>
	/// Closes the transform only on the first explicit dispose. base.Dispose runs in finally, so it
	/// still executes if Close throws, but disposed then stays false.
	/// </summary>
	protected override void Dispose( bool disposing ) {
		try {
			if ( !disposed ) {
				if ( disposing && (transform != null) ) {
					transform.Close();
				}
				disposed = true;
			}
		} finally {
			base.Dispose( disposing );
		}
	}

	public override bool CanRead {
		get {
			if ( disposed ) {
				throw new ObjectDisposedException( EmbeddedStrings.GetString(-1351909312) );
			}
			return transform.m.CanRead;
		}
	}

	public override bool CanSeek {
		get {
			return false;
		}
	}

	public override bool CanWrite {
		get {
			if ( disposed ) {
				throw new ObjectDisposedException( EmbeddedStrings.GetString(-1351909312) );
			}
			return transform.m.CanWrite;
		}
	}

	public override void Flush() {
		if ( disposed ) {
			throw new ObjectDisposedException( EmbeddedStrings.GetString(-1351909312) );
		}
		transform.Flush();
	}

	public override long Length {
		get {
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Position is a byte count, not a seek offset. In deflate mode it equals GetBytesIn (cgz.t),
	/// in inflate mode it equals GetBytesOut (cgz.hrb), and otherwise it is 0. Unlike most members,
	/// it does not check disposal.
	/// </summary>
	public override long Position {
		get {
			if ( transform.cha == DeflateStream.DeflateMode.deflate ) {
				return transform.cgz.t;
			}

			if ( transform.cha == DeflateStream.DeflateMode.inflate ) {
				return transform.cgz.hrb;
			}

			return 0;
		}

		set {
			throw new NotSupportedException();
		}
	}

	public override int Read( byte[] buffer, int offset, int count ) {
		if ( disposed ) {
			throw new ObjectDisposedException( EmbeddedStrings.GetString(-1351909312) );
		}
		return transform.Read( buffer, offset, count );
	}

	public override long Seek( long offset, SeekOrigin origin ) {
		throw new NotSupportedException();
	}

	public override void SetLength( long value ) {
		throw new NotSupportedException();
	}

	public override void Write( byte[] buffer, int offset, int count ) {
		if ( disposed ) {
			throw new ObjectDisposedException( EmbeddedStrings.GetString(-1351909312) );
		}
		transform.Write( buffer, offset, count );
	}

	/// <summary>
	/// The result is read from the MemoryStream right after DeflateStream.Z returns, before the
	/// using block disposes it.
	/// </summary>
	public static byte[] CompressString( string s ) {
		using ( var ms = new MemoryStream() ) {
			Stream gz = new CompressionStream2( ms, CompressionMode2.DEFLATE, CompressionLevel.BESTCOMPRESSION );
			DeflateStream.Z( s, gz );
			return ms.ToArray();
		}
	}

	public static byte[] CompressBytes( byte[] GZipBuff ) {
		using ( var ms = new MemoryStream() ) {
			Stream gz = new CompressionStream2( ms, CompressionMode2.DEFLATE, CompressionLevel.BESTCOMPRESSION );
			DeflateStream.Z( GZipBuff, gz );
			return ms.ToArray();
		}
	}

	/// <summary>
	/// The input array backs the MemoryStream and is also passed to DeflateStream.jxb along with
	/// the inflating stream.
	/// </summary>
	public static string DecompressToString( byte[] GZipBuff ) {
		using ( var ms = new MemoryStream( GZipBuff ) ) {
			Stream gz = new CompressionStream2( ms, CompressionMode2.INFLATE );
			return DeflateStream.jxb( GZipBuff, gz );
		}
	}

	public static byte[] DecompressBytes( byte[] GZipBuff ) {
		using ( var ms = new MemoryStream( GZipBuff ) ) {
			Stream gz = new CompressionStream2( ms, CompressionMode2.INFLATE );
			return DeflateStream.jxc( GZipBuff, gz );
		}
	}
}

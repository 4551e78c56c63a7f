/*
 * Named value backed by an optional file, whose name and Z7 property are passed to a visitor and
 * whose Z7 stream can be searched line by line.
 */
using System;

sealed class TextSearchableSource : NamedValueBase {
	readonly IFile file;

	public TextSearchableSource( string name, IFile source, string value )
	  : base( name, value ) {
		file = source;
	}

	public string HasName() {
		if ( file != null ) {
			return file.Name ?? string.Empty;
		}
		return string.Empty;
	}

	public string GetFallback() {
		if ( file is Z7 z7 ) {
			return z7.u ?? AttributeValues.p;
		}
		return AttributeValues.p;
	}

	public override bool TryProcess( string text, System.Text.Encoding encoding )
	{
		bool found = false;
		// The search runs only when the file is a Z7 whose stream can seek. It starts at the
		// stream's current position, leaves the stream open, and rewinds it to 0 afterwards.
		System.IO.Stream oU = (file as Z7)?.Z7FgZ();
		if ( oU != null && oU.CanSeek ) {
			using ( System.IO.StreamReader streamReader = new System.IO.StreamReader( oU, encoding, false, 4096, true ) ) {
				while ( streamReader.Peek() != -1 ) {
					string line = streamReader.ReadLine();
					if ( line.Contains( text ) ) {
						found = true;
						break;
					}
				}
			}
			oU.Seek( 0L, System.IO.SeekOrigin.Begin );
		}
		return found;
	}

	public override void Process( EntryVisitor visitor ) {
		visitor.G3FgZ( this, HasName(), GetFallback(), file );
	}
}

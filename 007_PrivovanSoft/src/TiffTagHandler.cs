/// <summary>
/// Handles a set of JPEG and fax tags for a TIFF reader whose codec state lives in an AD block, and
/// delegates every other tag to the base handler. The setter stores values in AD fields; for the
/// tags that break out of the switch, it then marks the tag as set through lmb and lme and sets the
/// CALLBACK header flag. The getter packs those fields into TagValue arrays, and the print method
/// writes a field only when lmd reports its number as marked.
/// </summary>
sealed class TiffTagHandler : StreamReader2
{
	public TiffTagHandler()
	{
	}

	public override bool xDFgZ( BufferedStreamReader tiff, CompressionOptions tag, TagValue[] value )
	{
		AD sgi = tiff.Block as AD;
		SourceToken info = null;
		switch ( tag ) {
			case CompressionOptions.JPEGTABLES: {
				int n = value[0].kob();
				// A zero count stores nothing and returns false; otherwise count bytes are copied
				// from the second value into bhf.
				if ( n == 0 ) {
					return false;
				}
				sgi.bhf = new byte[n];
				System.Buffer.BlockCopy( value[1].u(), 0, sgi.bhf, 0, n );
				sgi.bhg = n;
				// 66 is the same number the print method tests before writing bhg.
				tiff.lme( 66 );
				break;
			}

			// This tag, like JPEGCOLORMODE and JPEGTABLESMODE, returns before the lmb lookup, so
			// it neither marks a field nor sets CALLBACK.
			case CompressionOptions.JPEGQUALITY:
				sgi.bhh = value[0].kob();
				return true;

			case CompressionOptions.JPEGCOLORMODE:
				sgi.bhi = (LD)value[0].knz();
				sgi.u();
				return true;

			case CompressionOptions.PHOTOMETRIC: {
				bool r = base.xDFgZ( tiff, tag, value );
				sgi.u();
				return r;
			}
			case CompressionOptions.JPEGTABLESMODE:
				sgi.bhj = (aD)value[0].knz();
				return true;

			case CompressionOptions.YCBCRSUBSAMPLING:
				sgi.bhk = true;
				return base.xDFgZ( tiff, tag, value );

			case CompressionOptions.FAXRECVPARAMS:
				sgi.bhl = value[0].kob();
				break;

			case CompressionOptions.FAXSUBADDRESS:
				BufferedStreamReader.Z( out sgi.bhm, value[0].ToString() );
				break;

			case CompressionOptions.FAXRECVTIME:
				sgi.bhn = value[0].kob();
				break;

			case CompressionOptions.FAXDCS:
				BufferedStreamReader.Z( out sgi.I, value[0].ToString() );
				break;

			default:
				return base.xDFgZ( tiff, tag, value );
		}
		// A tag with no info from lmb returns false even though its value was already stored.
		info = tiff.lmb( tag );
		if ( info != null ) {
			tiff.lme( info.GetKind() );
		} else {
			return false;
		}
		tiff.Header |= HeaderInfo.CALLBACK;
		return true;
	}

	public override TagValue[] xDFgZ( BufferedStreamReader tiff, CompressionOptions tag )
	{
		AD sgi = tiff.Block as AD;
		TagValue[] result = null;
		switch ( tag ) {
			case CompressionOptions.JPEGTABLES: {
				result = new TagValue[2];
				result[0].Z( sgi.bhg );
				result[1].Z( sgi.bhf );
				break;
			}

			case CompressionOptions.JPEGQUALITY:
				result = new TagValue[1];
				result[0].Z( sgi.bhh );
				break;

			case CompressionOptions.JPEGCOLORMODE:
				result = new TagValue[1];
				result[0].Z( sgi.bhi );
				break;

			case CompressionOptions.JPEGTABLESMODE:
				result = new TagValue[1];
				result[0].Z( sgi.bhj );
				break;

			case CompressionOptions.YCBCRSUBSAMPLING:
				// InitYCbCrSubsampling may write the subsampling tag before the base handler reads
				// it.
				InitYCbCrSubsampling( tiff );
				return base.xDFgZ( tiff, tag );

			case CompressionOptions.FAXRECVPARAMS:
				result = new TagValue[1];
				result[0].Z( sgi.bhl );
				break;

			case CompressionOptions.FAXSUBADDRESS:
				result = new TagValue[1];
				result[0].Z( sgi.bhm );
				break;

			case CompressionOptions.FAXRECVTIME:
				result = new TagValue[1];
				result[0].Z( sgi.bhn );
				break;

			case CompressionOptions.FAXDCS:
				result = new TagValue[1];
				result[0].Z( sgi.I );
				break;

			default:
				return base.xDFgZ( tiff, tag );
		}
		return result;
	}

	public override void xDFgZ( BufferedStreamReader tiff, System.IO.Stream refOut, WriteOptions mode )
	{
		AD sgi = tiff.Block as AD;
		if ( tiff.lmd( 66 ) ) {
			BufferedStreamReader.Z( refOut, EmbeddedStrings.GetString(-1352100263), sgi.bhg );
		}
		if ( tiff.lmd( 67 ) ) {
			BufferedStreamReader.Z( refOut, EmbeddedStrings.GetString(-1352095342), sgi.bhl );
		}
		if ( tiff.lmd( 68 ) ) {
			BufferedStreamReader.Z( refOut, EmbeddedStrings.GetString(-1352095317), sgi.bhm );
		}
		if ( tiff.lmd( 69 ) ) {
			BufferedStreamReader.Z( refOut, EmbeddedStrings.GetString(-1352095284), sgi.bhn );
		}
		if ( tiff.lmd( 70 ) ) {
			BufferedStreamReader.Z( refOut, EmbeddedStrings.GetString(-1352095256), sgi.I );
		}
	}

	/// <summary>
	/// Returns early unless sgi.bhc.SmFgZ() is true, bhk is false and the photometric kind is
	/// YCBCR; setting bhk keeps it from running twice. lok chooses between U(0) and y(0), and a
	/// false result from either returns before the tag is written from bhd and bhe and EntryIndex
	/// is reset to -1.
	/// </summary>
	private static void InitYCbCrSubsampling( BufferedStreamReader tiff )
	{
		AD sgi = tiff.Block as AD;
		sgi.Z( false, false );
		if ( !sgi.bhc.SmFgZ() ||
		  sgi.bhk || tiff.Entries.k != PhotometricKind.YCBCR ) {
			return;
		}

		sgi.bhk = true;
		if ( tiff.lok() ) {
			if ( !tiff.U( 0 ) ) {
				return;
			}
		} else {
			if ( !tiff.y( 0 ) ) {
				return;
			}
		}
		tiff.Z( CompressionOptions.YCBCRSUBSAMPLING, sgi.bhd, sgi.bhe );
		tiff.EntryIndex = -1;
	}
}

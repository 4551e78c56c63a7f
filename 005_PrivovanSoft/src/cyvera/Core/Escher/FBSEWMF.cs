/*
 * Holds fields that other code fills. The constructor allocates a 16-byte uidOfFirstSig, so that
 * field is never null after construction.
 */
namespace cyvera.Core.Escher
{
	public class FBSEWMF
	{
		internal ushort fBitsSize1ByteRGB;
		internal short xMapMode;
		internal short yMapMode;
		internal short xExtent;
		internal short yExtent;
		internal uint totalSizeofMF;
		internal uint numofMFBits;
		internal ushort cbLimitingMetafile;
		internal byte optionsByte1;
		internal byte optionsByte2;
		internal byte[] uidOfFirstSig;
		public FBSEWMF() { uidOfFirstSig = new byte[16]; }
	}
}

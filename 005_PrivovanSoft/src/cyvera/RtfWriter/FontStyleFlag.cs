/*
 * Font style bits are powers of two so that they can be combined with OR; for example Bold |
 * Italic gives 3.
 */
namespace cyvera.RtfWriter {
	public enum FontStyleFlag 
	{
		Bold     = 1,
		Italic   = 2,
		Underline= 4,
		Super    = 8,
		Sub      = 16,
		Scaps    = 32,
		Strike   = 64,
		UnderlineDouble   = 128
	}
}

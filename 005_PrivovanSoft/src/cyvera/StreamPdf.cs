/*
 * Builds a PDF stream object. Dictionary entries are appended to s, and ToBytes emits the object
 * opening, the dictionary, then the raw contents between stream and endstream markers, then
 * endobj.
 */
using cyvera;
using PdfMetamorphosis;
using cyvera.Attr;

namespace cyvera
{
	public class StreamPdf: CustomObject
	{
		public ByteClass contents;
		
		
		
		public StreamPdf(XRef xref):base(xref)
		{
            type = ObjectType.Stream;
		}
		public void WriteLength()
		{
			// Reads contents.len, so contents must be set before this is called.
			s.Add("/Length ");
			s.Add(contents.len.ToString());
			s.Add("\r");
		}
		public void WriteLengthWithEncode(int sizeOriginal)
		{
			// /Length is the size of contents as stored; /Length1 is the size the caller passes as
			// the original.
			s.Add("/Filter/FlateDecode/Length ");
            s.Add(contents.len.ToString());
			s.Add(" /Length1 ");
			s.Add(sizeOriginal.ToString());
			s.Add("\r");
		}
		public override ByteClass ToBytes()
		{
            ByteClass d;
            d = new ByteClass();
			d.Add(StrBegin());
			d.Add(s);
			// len grows by the size of each part appended below.
			len+=s.len;
            d.Add(">>\r");
			len+=">>\r".Length;
            d.Add("stream\r");
            len += "stream\r".Length;
            d.Add(contents);
			len+=contents.len;
            d.Add("endstream\r");
			len+="endstream\r".Length;
            d.Add("endobj\r");
			len+="endobj\r".Length;
			return d;

		}
	}
}

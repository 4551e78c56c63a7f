/*
 * Builds the PDF trailer dictionary. Each Write method appends one entry to s in call order, and
 * ToBytes wraps them between trailer, << and >> lines.
 */
using cyvera;
using PdfMetamorphosis;

namespace cyvera
{
	public class Trailer
	{
		protected ByteClass s;
		protected Errors err;
		public Trailer(XRef xref)
		{
			err = new Errors();
			s = new ByteClass();
            

		}
		public void WriteSize(XRef xref)
		{
			s.Add("/Size ");
			// One more than the number of xref items.
			s.Add((xref.Items.Count+1).ToString());
			s.Add("\r");
		}
		
		public void WriteRoot(XRef xref)
		{
			s.Add("/Root ");
			// The catalog object must already be registered in xref for its reference to be
			// written.
			CustomObject obj   = xref.FindObject(ObjectType.Catalog);
			s.Add(obj.GetRef());
			s.Add("\r");
		}
		
		public void WriteInfo(XRef xref)
		{
			s.Add("/Info ");
			CustomObject obj   = xref.FindObject(ObjectType.Info);
			s.Add(obj.GetRef());
			s.Add("\r");
		}

		public ByteClass ToBytes()
		{
			ByteClass ret  = new ByteClass();
			ret.Add("trailer");
			ret.Add("\r");
			ret.Add("<<");
			ret.Add("\r");
			ret.Add(s);
			ret.Add(">>");
			ret.Add("\r");
			return ret;
		}
	}
}

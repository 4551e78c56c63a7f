/*
 * Builds a PDF catalog object. The constructor writes the /Type /Catalog entry, creates the root
 * Pages object and writes a reference to it. CreatePageTree later fills that page tree.
 */
using System;

namespace cyvera
{
	public class Catalog : CustomObject
	{

		private Pages pages;

		public Catalog(XRef xref, PdfMetamorphosis.CPageStyle ps): base(xref)
		{

			type = cyvera.ObjectType.Catalog;
			s.Add("/Type /Catalog" + "\r");
			pages = new Pages(xref, ps);
			WritePages();

		}

		public void WritePages()
		{
			s.Add("/Pages ");
			s.Add(pages.GetRef());
			s.Add("\r");
		}


		/// <summary>
		/// Runs three steps on the page tree in this order: PageManager gets the RTF bytes and
		/// styles, then WriteKids, then WriteCount.
		/// </summary>
		public void CreatePageTree(XRef xref, ref byte[] rtfByte, PdfMetamorphosis. CTextStyle ts, PdfMetamorphosis.CPageStyle ps, string note)
		{


				pages.PageManager(xref, ref rtfByte, ts, ps, note);
				pages.WriteKids(ps, ts, xref);
				pages.WriteCount();
		}
		
	}
}

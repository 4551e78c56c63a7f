/*
 * Contract for one worksheet in a workbook. It exposes cell ranges, page setup, view and window
 * settings, protection, page breaks, outline, hyperlinks and shapes, and it links to its
 * neighbours through Next and Previous. Save operations come in pairs: one takes a file name and
 * the other an already open TextWriter or Stream.
 */
using System;
using System.IO;
using cyvera;
namespace cyvera
{
	public interface IWorksheet
	{
		void Delete();
		void Activate();
		void Select();
		/// <summary>
		/// The overload with no parameters sits beside this one, which adds a Replace flag.
		/// </summary>
		void Select(bool Replace);
		void Move(System.Object Before, System.Object After);
		void ResetAllPageBreaks();
		/// <summary>
		/// Protect and Unprotect each come in a form without a password and a form with one.
		/// </summary>
		void Protect();
		void Protect(string Password);
		void Unprotect();
		void Unprotect(string Password);
		/// <summary>
		/// The HTML export returns an int, while SaveAs returns a bool.
		/// </summary>
		int SaveAsHTML(string Filename);
		int SaveAsHTML(TextWriter writer);
		/// <summary>
		/// The output format is chosen by an XlFileFormat value.
		/// </summary>
		bool SaveAs(string Filename, XlFileFormat FileFormat);
		bool SaveAs(Stream outputStream, XlFileFormat FileFormat);

		string Name { get; set; }
		IRange Cells { get; }
		/// <summary>
		/// Cells and Range are both read-only IRange properties.
		/// </summary>
		IRange Range {get;}
		IRange Selection { get; }
		int Index { get; }
		IPageSetup PageSetup { get; }
		IRange UsedRange { get; }
		IWorksheet Next { get; }
		IWorksheet Previous { get; }
		INames Names { get; }
		bool DisplayGridlines { get; set; }
		bool DisplayZeros { get; set; }
		int ScrollRow { get; set; }
		int ScrollColumn { get; set; }
		int Zoom { get; set; }
		bool Selected { get; set; }
		/// <summary>
		/// Sheet visibility has three states, including a very hidden state separate from hidden.
		/// </summary>
		XlSheetVisibility Visible { get; set; }
		double StandardHeight { get; set; }
		double StandardWidth { get; set; } 
		IPageBreaks HPageBreaks { get; }
		IPageBreaks VPageBreaks { get; }
		IOutline Outline { get; }
		IHyperlinks Hyperlinks { get; }
		IShapes Shapes { get; }
		IProtection Protection { get; }
		bool Split { get; set; }
		bool FreezePanes { get; set; }
		/// <summary>
		/// The split position is a double, unlike the int properties ScrollRow and ScrollColumn.
		/// </summary>
		double SplitRow { get; set; }
		double SplitColumn { get; set; }
		XlWindowView View { get; set; }
		bool DisplayAutomaticPageBreaks { get; set; }
		bool DisplayRightToLeft { get; set; }
		XlEnableSelection EnableSelection { get; set; }
	}
}

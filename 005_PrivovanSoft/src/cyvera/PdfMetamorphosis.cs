using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Diagnostics;

using ByteArray = System.Byte;

namespace cyvera
{	
	/// <summary>
	/// This class was designed for the conversion RTF or HTML to PDF.
	/// </summary>
	
	public class PdfMetamorphosis
	{
		private CHtmlOptions mHtmlOptions;
		private CTraceOptions mTraceOptions;
		private CUnicodeOptions mUnicodeOptions;

		private HtmlToRtf.HtmlToRtf m_HTML;

		private string m_serial;
		private CTextStyle mTextStyle;
		private CPageStyle mPageStyle;

		/// <summary> 
		/// Footer and Header on every (except first) page
		/// </summary>
		private CHeaderFooter mHeader, mFooter;

		/// <summary> 
		/// Footer and Header only on first page
		/// </summary>
		private CHeaderFooter mHeaderOnFirstPage, mFooterOnFirstPage;
	
		private Exception m_exception;

		/// <summary> 
		/// Creates a new instance of the PdfMetamorphosis.
		/// </summary>
		public PdfMetamorphosis()
		{
			m_HTML = new HtmlToRtf.HtmlToRtf();//for conversion HTML to PDF

			mUnicodeOptions = new CUnicodeOptions();
			mTraceOptions	= new CTraceOptions();
			mHtmlOptions	= new CHtmlOptions();
			mTextStyle		= new CTextStyle();
			mPageStyle		= new CPageStyle(m_HTML);

			// Sets a default serial. SetSerial replaces it, and every RTF-to-PDF call passes it
			// on.
			Serial = "000000000000";

			mHeader = new CHeaderFooter();
			mFooter = new CHeaderFooter();
			mHeaderOnFirstPage = new CHeaderFooter();
			mFooterOnFirstPage = new CHeaderFooter();
		}

		private object HtmlConverter
		{
			set
			{
				m_HTML = (HtmlToRtf.HtmlToRtf)value;
			}
		}

		/// <summary> 
		/// Gets the option Header.
		/// Header and Footer on every (except first) page
		/// </summary>
		public CHeaderFooter Header
		{
			get
			{
				return mHeader;
			}
			set
			{
				mHeader = value;
			}
		}

		/// <summary> 
		/// Gets the option HeaderOnFirstPage.
		/// Header and Footer only on first page
		/// </summary>
		public CHeaderFooter HeaderOnFirstPage
		{
			get
			{
				return mHeaderOnFirstPage;
			}
			set
			{
				mHeaderOnFirstPage = value;
			}
		}

		/// <summary> 
		/// Gets the option Footer.
		/// Header and Footer on every (except first) page
		/// </summary>
		public CHeaderFooter Footer
		{
			get
			{
				return mFooter;
			}
			set
			{
				mFooter = value;
			}
		}

		/// <summary> 
		/// Gets the option FooterOnFirstPage.
		/// Header and Footer only on first page
		/// </summary>
		public CHeaderFooter FooterOnFirstPage
		{
			get
			{
				return mFooterOnFirstPage;
			}
			set
			{
				mFooterOnFirstPage = value;
			}
		}
				
		/// <summary> 
		/// Gets the option PageStyle.
		/// </summary>
		public CPageStyle PageStyle
		{
			get
			{
				return mPageStyle;
			}
			set
			{
				mPageStyle = value;
			}
		}
				
		/// <summary> 
		/// Gets the option TextStyle.
		/// </summary>
		public CTextStyle TextStyle
		{
			get
			{
				return mTextStyle;
			}
			set
			{
				mTextStyle = value;
			}
		}
				
		/// <summary> 
		/// Gets the option HtmlOptions.
		/// </summary>
		public CHtmlOptions HtmlOptions
		{
			get
			{
				return mHtmlOptions;
			}
			set
			{
				mHtmlOptions = value;
			}
		}

		/// <summary> 
		/// Gets the class TraceOptions.
		/// This class contains settings used for the Trace file.
		/// </summary>
		public CTraceOptions TraceOptions
		{
			get
			{
				return mTraceOptions;
			}
			set
			{
				mTraceOptions = value;
			}
		}

		/// <summary> 
		/// Gets the class UnicodeOptions.
		/// This class contains correct unicode symbols settings for the rtf text.
		/// </summary>
		public CUnicodeOptions UnicodeOptions
		{
			get
			{
				return mUnicodeOptions;
			}
			set
			{
				mUnicodeOptions = value;
			}
		}
		public void SetSerial(string s)
		{
			Serial = s;

		}
		public string Serial
		{
			set
			{
				m_serial = value;
			}
		}
		/// <summary> 
		/// Property that returns Exception class if there is an error. Returns null if there is no errors.
		/// </summary>
		private Exception LastException
		{
			get
			{
				return m_exception;
			}
		}
		/// <summary>
		/// Each char becomes exactly one byte holding only its low 8 bits, so 'é' (U+00E9) gives
		/// 0xE9 and characters above U+00FF lose their high byte.
		/// </summary>
		private byte[] MyDigit2Char(string a)
		{
			int e = a.Length;
			byte[] b = new byte[e];
			for (int n = 0; n < e; n++)
			{
				b[n] = (byte)a[n];
			}
			return b;
		}
		/// <summary>
		/// Returns 0 when written, 1 when the data is null (nothing is touched), and 2 when an I/O
		/// error occurred (stored in m_exception).
		/// </summary>
		private int FromByteToFile(string file, byte[] datatowrite)
		{
			try
			{
				if(datatowrite == null)
				{
					return 1;
				}
				// The file is deleted first because File.OpenWrite does not truncate. A shorter
				// new output would otherwise keep the tail of the old file.
				File.Delete(file);
				FileStream a = File.OpenWrite(file);
				a.Write(datatowrite, 0, datatowrite.Length);//write the stream
				a.Close();//close stream
			}
			catch(Exception e)
			{
				if(TraceOptions.CreateTraceFile)
				{
					ByteClass.MyTrace("Point :) (WriteToFile) " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")  + " Message = " + e.Message + "\n", TraceOptions.TraceFilePath);
				}
				m_exception = e;
				return 2;
			}
			return 0;
		}
		/// <summary>
		/// Returns 0 when written, 1 for null, 3 for an empty string (the file is left untouched),
		/// and 2 on an I/O error.
		/// </summary>
		private int FromStringToFile(string file, string datatowrite)
		{
			try
			{
				if (datatowrite == null)
				{
					return 1;
				}
				if (datatowrite == "")
				{
					return 3;
				}
				byte[] a = MyDigit2Char(datatowrite);
				File.Delete(file);
				FileStream b = File.OpenWrite(file);
				b.Write(a, 0, a.Length);//write the stream
				b.Close();//close stream
			}
			catch (Exception e)
			{
				m_exception = e;
				return 2;
			}
			return 0;
		}

		/// <summary>
		/// Serialize the byte array of RTF data to the bytes of PDF data.
		/// </summary>
		/// <param name="inputArrayByte">Byte array that is to be converted.</param>
		public byte[] RtfToPdfConvertByte(byte[] inputArrayByte)
		{		
			PDFMeta m1 = new PDFMeta(PageStyle);//class for serialization

			// The four header/footer RTF strings travel to the PDF writer through TextStyle. They
			// are refreshed on every call, so later changes to Header or Footer take effect.
			TextStyle.Text1 = Header.RtfForHeaderFooter();
			TextStyle.Text2 = HeaderOnFirstPage.RtfForHeaderFooter();
			TextStyle.Text3 = Footer.RtfForHeaderFooter();
			TextStyle.Text4 = FooterOnFirstPage.RtfForHeaderFooter();

			// Check wraps non-RTF input into a minimal RTF document before serialization. A null
			// input stays null.
			byte[] pdf = m1.RTFtoPDF(Check(inputArrayByte), TextStyle, PageStyle, TraceOptions, UnicodeOptions, m_serial);

			return pdf;
		}
		/// <summary>
		/// Serialize the string with RTF data to the bytes of PDF data.
		/// </summary>
		/// <param name="inputString">String that is to be converted.</param>
		public byte[] RtfToPdfConvertByte(string inputString)
		{
			return RtfToPdfConvertByte(MyDigit2Char(inputString));
		}
		/// <summary>
		/// Serialize the string with RTF data to the output file with PDF data.
		/// </summary>
		/// <param name="inputString">String that is to be converted.</param>
		/// <param name="outputFileName">File that is to be written.</param>
		public int RtfToPdfConvertStringToFile(string inputString, string outputFileName)
		{	
			try 
			{
				byte[] pdf = RtfToPdfConvertByte(MyDigit2Char(inputString));
				return FromByteToFile(outputFileName, pdf);
			}
			catch(Exception e)
			{
				m_exception = e;
				return 3;
			}
		}
		/// <summary>
		/// Serialize the rtf file to the bytes of PDF data.
		/// </summary>
		/// <param name="inputFileName">File that is to be converted.</param>
		public byte[] RtfToPdfConvertFileToByte(string inputFileName)
		{
			byte[] RTFinput = null;
			try
			{
				FileStream stream = new FileStream(inputFileName, FileMode.Open, FileAccess.Read, FileShare.Read);//open the stream to read from the file
				RTFinput = new byte[stream.Length];
				stream.Read(RTFinput, 0, (int)stream.Length);//read the stream to the byte array RTFinput
				stream.Close();//close stream
			}
			catch(Exception e)
			{
				m_exception = e;
				return null;
			}
			try
			{
				byte[] pdf = RtfToPdfConvertByte(RTFinput);
				return pdf;
			}
			catch(Exception e)
			{
				m_exception = e;
				return null;
			}
		}
		/// <summary>
		/// Serialize the rtf file with rtf data to the file with pdf data.
		/// </summary>
		/// <param name="inputFileName">File that is to be converted.</param>
		/// <param name="outputFileName">File with pdf data.</param>
		public int RtfToPdfConvertFile(string inputFileName, string outputFileName)
		{
			byte[] RTFinput = null;
			try
			{
				FileStream stream = new FileStream(inputFileName, FileMode.Open, FileAccess.Read, FileShare.Read);//open the stream to read from the file
				RTFinput = new byte[stream.Length];
				stream.Read(RTFinput, 0, (int)stream.Length);//read the stream to the byte array RTFinput
				stream.Close();//close stream
			}
			catch(Exception e)
			{
				m_exception = e;
				return 1;
			}
			try
			{
				return FromByteToFile(outputFileName, RtfToPdfConvertByte(RTFinput));
			}
			catch(Exception e)
			{
				m_exception = e;
				return 3;
			}
		}		
		//	Read from the web
		private string loadWeb1(string a)
		{
			string b = "";
			Stream m = null;
			WebResponse h = null;
			HttpWebRequest d = null;
			try
			{
				d = (HttpWebRequest)WebRequest.Create(a);
				h = d.GetResponse();
				m = h.GetResponseStream();

				StreamReader w = new StreamReader(m);
				b = w.ReadToEnd();
			}
			catch
			{
			}
			return b;
		}
		//	Read from the web
		private string loadWeb(string a)
		{
			try
			{
				Uri b = new Uri(a);
				WebRequest myWebRequest = WebRequest.Create(b);
				WebResponse myWebResponse = myWebRequest.GetResponse();
				Stream ReceiveStream = myWebResponse.GetResponseStream();
				StreamReader sr = new StreamReader(ReceiveStream);

				string c = sr.ReadToEnd();   // To read the whole file
				sr.Close();
				return c;
			}
			catch
			{
				return "";
			}
		}
		//	return true if a is url (http://www.aaaa)
		//	return false if a is windows path (c:\\aaa)
		private bool pathVerification(string a)
		{
			try
			{
				//	if (any path)("ftp://")
				if (a[0] == 'f' || a[0] == 'F')
				{
					if (a[1] == 't' || a[1] == 'T')
					{
						if (a[2] == 'p' || a[2] == 'P')
						{
							return true;
						}
					}
				}
				//	if (any path)("www.")
				if (a[0] == 'w' || a[0] == 'W')
				{
					if (a[1] == 'w' || a[1] == 'W')
					{
						if (a[2] == 'w' || a[2] == 'W')
						{
							if (a[3] == '.' || a[3] == '.')
							{
								return true;
							}
						}
					}
				}
				//	if ("http://" or "https://")
				if (a[0] == 'h' || a[0] == 'H')
				{
					if (a[1] == 't' || a[1] == 'T')
					{
						if (a[2] == 't' || a[2] == 'T')
						{
							if (a[3] == 'p' || a[3] == 'P')
							{
								return true;
							}
						}
					}
				}
			}
			catch { }
			return false;
		}

		/// <summary>
		/// Serialize the html file to the file with PDF data.
		/// </summary>
		/// <param name="inputFileName">File that is to be converted.</param>
		/// <param name="outputFileName">File with PDF data.</param>
		public int HtmlToPdfConvertFile(string inputFileName, string outputFileName)
		{
			string sHtml = "";
		//	First, full verification.
		//  Detect, ia a path windows (c:\\aaa) or a url (http://www.aaaa)
			if (!File.Exists(inputFileName) && !pathVerification(inputFileName))
			{
				m_exception = new Exception("File not found: " + inputFileName);
				return 1;
			}
			try 
			{
				// Every HTML entry point pushes the full option set into the shared m_HTML
				// converter before converting, because that converter keeps state between calls.
				m_HTML.TableCellPadding = 2;

				m_HTML.BorderVisibility = (HtmlToRtf.HtmlToRtf.eBorderVisibility)HtmlOptions.BorderVisibility;

				m_HTML.TraceType = (HtmlToRtf.HtmlToRtf.eTraceType)TraceOptions.TraceType;

				m_HTML.PageStyle.PageHeader.Rtf(Header.RtfForHeaderFooter());
				m_HTML.PageStyle.PageFooter.Rtf(Footer.RtfForHeaderFooter());

				m_HTML.PreserveTables = HtmlOptions.PreserveTables;
				m_HTML.PageStyle.PageOrientation.OrientationNum = PageStyle.PageOrientation.OrientationNum;
				// For file input the base URL is passed on only when non-empty. The string-input
				// variants always assign it.
				if (HtmlOptions.BaseUrl != "")
				{
					m_HTML.BaseURL = HtmlOptions.BaseUrl;
				}
				m_HTML.Serial = "YOUR-HTMLTORTF-SERIAL";
				m_HTML.CreateTraceFile = TraceOptions.CreateTraceFile;
				m_HTML.TraceFilePath = TraceOptions.TraceFilePath;
		
				m_HTML.PageStyle.PageMarginLeft.PageMarginDst = PageStyle.PageMarginLeft.PageMarginNum;
				m_HTML.PageStyle.PageMarginRight.PageMarginDst = PageStyle.PageMarginRight.PageMarginNum;
				sHtml = m_HTML.ConvertFileToString(inputFileName);
				// An empty RTF result from the converter is treated as a parse failure (code 3).
				if (sHtml == "")
				{
					m_exception = new Exception("Html parser");
					return 3;
				}

				// Header and footer were already handed to the HTML converter above. They are
				// blanked while the RTF is turned into PDF so RtfToPdfConvertByte does not add
				// them a second time, and then they are set back.
				String temphead = mHeader.RtfForHeaderFooter();
				String tempfoot = mFooter.RtfForHeaderFooter();
				mHeader.Text("");
				mFooter.Text("");

				// The header and footer are restored only after the write, so both the PDF step
				// and FromByteToFile see the blanked values.
				int sendpdf = FromByteToFile(outputFileName, RtfToPdfConvertByte(sHtml));

				mHeader.Rtf(temphead);
				mFooter.Rtf(tempfoot);

				return sendpdf;

			}
			catch(Exception e)
			{
				m_exception = e;
				return 3;
			}
		}
		/// <summary>
		/// Serialize the html file to the bytes of PDF data.
		/// </summary>
		/// <param name="inputFileName">File that is to be converted.</param>
		public byte[] HtmlToPdfConvertFileToByte(string inputFileName)
			{
			string sHtml = "";
		//	First, full verification.
		//  Detect, ia a path windows (c:\\aaa) or a url (http://www.aaaa)
			if (!File.Exists(inputFileName) && !pathVerification(inputFileName))
			{
				m_exception = new Exception("File not found: " + inputFileName);
				return null;
			}
			try 
			{
				m_HTML.TableCellPadding = 2;

				m_HTML.BorderVisibility = (HtmlToRtf.HtmlToRtf.eBorderVisibility)
					HtmlOptions.BorderVisibility;

				m_HTML.TraceType = (HtmlToRtf.HtmlToRtf.eTraceType)
					TraceOptions.TraceType;

				m_HTML.PageStyle.PageHeader.Rtf(Header.RtfForHeaderFooter());
				m_HTML.PageStyle.PageFooter.Rtf(Footer.RtfForHeaderFooter());

				m_HTML.PreserveTables = HtmlOptions.PreserveTables;
				m_HTML.PageStyle.PageOrientation.OrientationNum
					= PageStyle.PageOrientation.OrientationNum;

				if (HtmlOptions.BaseUrl != "")
					m_HTML.BaseURL = HtmlOptions.BaseUrl;

				m_HTML.Serial = "YOUR-HTMLTORTF-SERIAL";
				m_HTML.CreateTraceFile = TraceOptions.CreateTraceFile;
				m_HTML.TraceFilePath = TraceOptions.TraceFilePath;
		
				m_HTML.PageStyle.PageMarginLeft.PageMarginDst =
					PageStyle.PageMarginLeft.PageMarginNum;
				m_HTML.PageStyle.PageMarginRight.PageMarginDst =
					PageStyle.PageMarginRight.PageMarginNum;

				sHtml = m_HTML.ConvertFileToString(inputFileName);//HTML->RTF

				if (sHtml == "")
				{
					m_exception = new Exception("Html parser");
					return null;
				}

				
				String temphead = mHeader.RtfForHeaderFooter();
				String tempfoot = mFooter.RtfForHeaderFooter();
				mHeader.Text("");
				mFooter.Text("");

				byte[] toReturn = RtfToPdfConvertByte(sHtml);//RTF->PDF

				mHeader.Rtf(temphead);
				mFooter.Rtf(tempfoot);

				return toReturn;//byte array of pdf file

			}
			catch(Exception e)
			{
				m_exception = e;
				return null;
			}		
		}
		private byte[] loadHTML(string s1)
		{
			// get html from site
			try
			{
				if (pathVerification(s1))
				{
					s1 = loadWeb(s1);
				}
			}
			catch (Exception e1)
			{
				m_exception = e1;
			}

			try
			{
				m_HTML.TableCellPadding = 2;

				m_HTML.PageStyle.PageHeader.Rtf(Header.RtfForHeaderFooter());
				m_HTML.PageStyle.PageFooter.Rtf(Footer.RtfForHeaderFooter());

				m_HTML.BorderVisibility = (HtmlToRtf.HtmlToRtf.eBorderVisibility)
					HtmlOptions.BorderVisibility;

				m_HTML.TraceType = (HtmlToRtf.HtmlToRtf.eTraceType)
					TraceOptions.TraceType;

				m_HTML.PreserveTables = HtmlOptions.PreserveTables;
				m_HTML.PageStyle.PageOrientation.OrientationNum
					= PageStyle.PageOrientation.OrientationNum;
				m_HTML.BaseURL = HtmlOptions.BaseUrl;

				m_HTML.Serial = "YOUR-HTMLTORTF-SERIAL";
				m_HTML.CreateTraceFile = TraceOptions.CreateTraceFile;
				m_HTML.TraceFilePath = TraceOptions.TraceFilePath;

				m_HTML.PageStyle.PageMarginLeft.PageMarginDst =
					PageStyle.PageMarginLeft.PageMarginNum;
				m_HTML.PageStyle.PageMarginRight.PageMarginDst =
					PageStyle.PageMarginRight.PageMarginNum;

				s1 = m_HTML.ConvertString(s1);
				if (s1 == "")
				{
					m_exception = new Exception("Html parser");
					return null;
				}

				String temphead = mHeader.RtfForHeaderFooter();
				String tempfoot = mFooter.RtfForHeaderFooter();
				mHeader.Text("");
				mFooter.Text("");

				byte[] pdf = RtfToPdfConvertByte(s1);

				mHeader.Rtf(temphead);
				mFooter.Rtf(tempfoot);

				return pdf;
			}
			catch (Exception e2)
			{
				m_exception = e2;
				return null;
			}
		}
		/// <summary>
		/// Serialize the html string to the bytes of PDF data.
		/// </summary>
		/// <param name="inputString">String that is to be converted.</param>
		public byte[] HtmlToPdfConvertStringToByte(string inputString)
		{
			try
			{
				// A URL-like string is replaced by the downloaded page. Otherwise the string
				// itself is treated as HTML.
				if (pathVerification(inputString))
				{
					inputString = loadWeb(inputString);
				}
			}
			catch (Exception e)
			{
				m_exception = e;
			}

			try
			{
				m_HTML.TableCellPadding = 2;

				m_HTML.BorderVisibility = (HtmlToRtf.HtmlToRtf.eBorderVisibility)
					HtmlOptions.BorderVisibility;

				m_HTML.TraceType = (HtmlToRtf.HtmlToRtf.eTraceType)
					TraceOptions.TraceType;

				m_HTML.PageStyle.PageHeader.Rtf(Header.RtfForHeaderFooter());
				m_HTML.PageStyle.PageFooter.Rtf(Footer.RtfForHeaderFooter());

				m_HTML.PreserveTables = HtmlOptions.PreserveTables;
				m_HTML.PageStyle.PageOrientation.OrientationNum
					= PageStyle.PageOrientation.OrientationNum;
				m_HTML.BaseURL = HtmlOptions.BaseUrl;

				m_HTML.Serial = "YOUR-HTMLTORTF-SERIAL";
				m_HTML.CreateTraceFile = TraceOptions.CreateTraceFile;
				m_HTML.TraceFilePath = TraceOptions.TraceFilePath;
		
				m_HTML.PageStyle.PageMarginLeft.PageMarginDst =
					PageStyle.PageMarginLeft.PageMarginNum;
				m_HTML.PageStyle.PageMarginRight.PageMarginDst =
					PageStyle.PageMarginRight.PageMarginNum;

                inputString = m_HTML.ConvertString(inputString);
				if (inputString == "")
				{
					m_exception = new Exception("Html parser");
					return null;
				}
				
				String temphead = mHeader.RtfForHeaderFooter();
				String tempfoot = mFooter.RtfForHeaderFooter();
				mHeader.Text("");
				mFooter.Text("");

				byte[] temp2ret = RtfToPdfConvertByte(inputString);

				mHeader.Rtf(temphead);
				mFooter.Rtf(tempfoot);

				return temp2ret;
			}
			catch(Exception e)
			{
				m_exception = e;
				return null;
			}
		}
		/// <summary>
		/// Serialize the html string to the file with PDF data.
		/// </summary>
		/// <param name="inputString">String that is to be converted.</param>
		/// <param name="outputFileName">File with PDF data.</param>
		public int HtmlToPdfConvertStringToFile(string inputString, string outputFileName)
		{
			try 
			{	
				m_HTML.TableCellPadding = 2;

				m_HTML.BorderVisibility = (HtmlToRtf.HtmlToRtf.eBorderVisibility)
					HtmlOptions.BorderVisibility;

				m_HTML.TraceType = (HtmlToRtf.HtmlToRtf.eTraceType)
					TraceOptions.TraceType;

				m_HTML.PageStyle.PageHeader.Rtf(Header.RtfForHeaderFooter());
				m_HTML.PageStyle.PageFooter.Rtf(Footer.RtfForHeaderFooter());

				m_HTML.PreserveTables = HtmlOptions.PreserveTables;
				m_HTML.PageStyle.PageOrientation.OrientationNum
					= PageStyle.PageOrientation.OrientationNum;
				m_HTML.BaseURL = HtmlOptions.BaseUrl;

				m_HTML.Serial = "YOUR-HTMLTORTF-SERIAL";
				m_HTML.CreateTraceFile = TraceOptions.CreateTraceFile;
				m_HTML.TraceFilePath = TraceOptions.TraceFilePath;
		
				m_HTML.PageStyle.PageMarginLeft.PageMarginDst =
					PageStyle.PageMarginLeft.PageMarginNum;
				m_HTML.PageStyle.PageMarginRight.PageMarginDst =
					PageStyle.PageMarginRight.PageMarginNum;
				inputString = m_HTML.ConvertString(inputString);
				if (inputString == "")
				{
					m_exception = new Exception("Html parser");
					return 3;
				}
				
				String temphead = mHeader.RtfForHeaderFooter();
				String tempfoot = mFooter.RtfForHeaderFooter();
				mHeader.Text("");
				mFooter.Text("");

				int sendpdf = FromByteToFile(outputFileName, RtfToPdfConvertByte(inputString));

				mHeader.Rtf(temphead);
				mFooter.Rtf(tempfoot);

				return sendpdf;
			}
			catch(Exception e)
			{
				m_exception = e;
				return 3;
			}
		}

		/// <summary>
		/// Extract some pages from the source.pdf file and save to the output directory as .pdf files.
		/// <br> </br>Example 1: source.pdf has 6 pages. This method will extract 6 files to the output directory: source-00001.pdf, source-00002.pdf, source-00003.pdf, source-00004.pdf, source-00005.pdf, source-00006.pdf;
		/// <br> </br>Example 2: source.pdf has 1 page. This method will extract 1 file to the output directory: source-00001.pdf;
		/// If the method is successful then it returns 0, returns 1 if the source file is not found, returns 2 if the output directory is not exist and the program was unable to create it.
		/// </summary>
		/// <param name="SourceFile">Path of source PDF file.</param>
		/// <param name="OutputPath">The directory to store result PDF files.</param>
		public int SplitPDFFileToPDFFolder(string SourceFile, string OutputPath)
		{
			//Test if the output directory is exists
			DirectoryInfo dirInfo = new DirectoryInfo(OutputPath);
			if(dirInfo.Exists == false)
			{
				//Create the directory if it not exists
				try
				{
					dirInfo.Create();
				}
				catch (Exception _Exception)
				{
					// Error. Can not create the directory.
					m_exception = _Exception; // need for exception messsage analizing.
					return 2;
				}
			}

			// Open the source file
			PDFScissors.CPDFDocument document = new PDFScissors.CPDFDocument();

			try
			{
				document.Load(SourceFile);
			}
			catch (Exception _Exception)
			{
				// Error. Can not open a source file.
				m_exception = _Exception; // need for exception messsage analizing.
				return 1;
			}

			// Page numbers are zero-based indexes into the source document.
			int[] arr = document.Pages;

			String pdfName;
			String pdfFullName;
			FileStream fsOut;
			FileStream fsIn;

			PDFMerge.PDFMerge pdfMerge;
			foreach (int pageNum in arr)
			{
				pdfName = Path.GetFileName(document.FullPath);

				// Only a name ending in ".pdf" (any case) gets the page suffix. Page index 0
				// becomes "-00001.pdf" and index 41 becomes "-00042.pdf".
				pdfName = Regex.Replace(pdfName, "\\.pdf$", "-" + (pageNum + 1).ToString("00000") + ".pdf", RegexOptions.IgnoreCase);

				pdfFullName = OutputPath + "\\" + pdfName;
				fsOut = File.Create(pdfFullName);
			
				// Each output file gets its own merger that holds a single page of the source.
				pdfMerge = new PDFMerge.PDFMerge(fsOut);
				
				fsIn = File.OpenRead(document.FullPath);
				pdfMerge.Add(fsIn, new int[] { pageNum });
				pdfMerge.Create();

				fsIn.Close();
				fsOut.Close();
			}

			return 0;
		}
		
		/// <summary>
		/// Read from the sources.pdf files (one or more) some pages and write it to the output.pdf file.
		/// If the output file exists the method will delete this file and create a new.
		/// If the method is successful then it returns 0, returns 1 if a source file can not be opened, returns 2 if the output file can not be created, returns 3 if the final merging fails, returns 4 if a source file can not be loaded.
		/// </summary>
		/// <param name="Files">Array of source PDF file paths.</param>
		/// <param name="DestFile">Output PDF file.</param>
		public int MergePDFFileArrayToPDFFile(string[] Files, string DestFile)
		{
			// Later failures overwrite earlier codes. A load failure (4) skips that file and the
			// loop continues, while an open failure (1) returns at once.
			int error_code = 0;

			Stream outputFS=null;
			try
			{
				// FileMode.Create truncates an existing destination, so its old content is lost
				// even if merging later fails.
				outputFS = new FileStream(DestFile, FileMode.Create, FileAccess.Write);
			}
			catch (Exception _Exception)
			{
				if(TraceOptions.CreateTraceFile)
				{
					ByteClass.MyTrace("Point 1(MergePDFFileArrayToPDFFile) " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " DestFile = " + DestFile + " Message = " + _Exception.Message + "\n", TraceOptions.TraceFilePath);
				}
				m_exception = _Exception;
				error_code = 2;
				return error_code;
			}

			PDFMerge.PDFMerge pdfMerge = new PDFMerge.PDFMerge(outputFS);

			foreach (string PDFFile in Files)
			{
				PDFScissors.CPDFDocument document = new PDFScissors.CPDFDocument();
				try
				{
					document.Load(PDFFile);
				}
				catch (Exception _Exception)
				{
					if(TraceOptions.CreateTraceFile)
					{
						ByteClass.MyTrace("Point 2(MergePDFFileArrayToPDFFile Load) " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " PDFFile = " + PDFFile + " Message = " + _Exception.Message + "\n", TraceOptions.TraceFilePath);
					}
					m_exception = _Exception;
					error_code = 4;
					continue;		
				}

				FileStream fs = null;
				try
				{
					fs = File.OpenRead(document.FullPath);	// opening the loaded file
				}
				catch (Exception _Exception)
				{
					if(TraceOptions.CreateTraceFile)
					{
						ByteClass.MyTrace("Point 3(MergePDFFileArrayToPDFFile OpenRead) " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " path = " + document.FullPath + " Message = " + _Exception.Message + "\n", TraceOptions.TraceFilePath);
					}
					m_exception = _Exception;
					error_code = 1;
					return error_code;
				}

				// Pages are appended in the order of the Files array.
				pdfMerge.Add(fs, document.Pages);
				fs.Close();
			}

			try
			{
				pdfMerge.Create();
			}
			catch (Exception _Exception)
			{
				if(TraceOptions.CreateTraceFile)
				{
					ByteClass.MyTrace("Point 4(MergePDFFileArrayToPDFFile Finish) " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " Message = " + _Exception.Message + "\n", TraceOptions.TraceFilePath);
				}
				// A failed final merge reports 3 but does not set m_exception.
				error_code = 3;
			}
				
			return error_code;
		}

		/// <summary>
		/// Merge the source file and the destination file and write the result to the destination file.
		/// If the method is successful then it returns 0, returns 1 if the source file can not be loaded, returns 2 if the output file can not be written, returns 3 if the final merging fails.
		/// </summary>
		/// <param name="File1Path">Source file path.</param>
		/// <param name="DestFile">The result PDF file.</param>
		public int MergePDFFileToPDFFile(string File1Path, string DestFile)
		{
			if(TraceOptions.CreateTraceFile)
			{
				ByteClass.MyTrace("Point 1(MergePDFFileToPDFFile) " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")  + " File1Path = " + File1Path + " DestFile = " + DestFile + "\n", TraceOptions.TraceFilePath);
			}

			// The result is built in memory because DestFile is read as an input below and is then
			// overwritten with the merged bytes.
			MemoryStream outputStream = new MemoryStream();

			PDFMerge.PDFMerge pdfMerge = new PDFMerge.PDFMerge(outputStream);
			
			PDFScissors.CPDFDocument document = new PDFScissors.CPDFDocument();
			
			try
			{
				document.Load(File1Path);
			}
			catch (Exception _Exception)
			{
				m_exception = _Exception;
				if(TraceOptions.CreateTraceFile)
				{
					ByteClass.MyTrace("Point 2(MergePDFFileToPDFFile Catch Load1) " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " Message = " + _Exception.Message + "\n" ,TraceOptions.TraceFilePath);
				}
				return 1;
			}

			FileStream fileStream = File.OpenRead(document.FullPath);
			// Pages from File1Path come first and the existing pages of DestFile follow them.
			pdfMerge.Add(fileStream, document.Pages);
			
			fileStream.Close();
			
			// If DestFile is missing or unreadable, the error is recorded and the output holds
			// only the pages of File1Path.
			try
			{
				document.Load(DestFile);
				fileStream = File.OpenRead(document.FullPath);
				pdfMerge.Add(fileStream, document.Pages);
				fileStream.Close();

			}
			catch (Exception _Exception)
			{
				if(TraceOptions.CreateTraceFile)
				{
					ByteClass.MyTrace("Point 3(MergePDFFileToPDFFile Catch Load2) " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " Message = " + _Exception.Message + "\n", TraceOptions.TraceFilePath);
				}
				m_exception = _Exception;
			}
			
			try
			{
				pdfMerge.Create();
			}
			catch (Exception _Exception)
			{
				if(TraceOptions.CreateTraceFile)
				{
					ByteClass.MyTrace("Point 4(MergePDFFileToPDFFile Catch Finish) " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " Message = " + _Exception.Message + "\n" , TraceOptions.TraceFilePath);
				}
				return 3;
			}
			// Returns FromByteToFile's code: 0 on success, 2 if the destination cannot be written.
			return FromByteToFile(DestFile, outputStream.ToArray());
		}

		/// <summary>
		/// Read from the sources.pdf files (one or more) some pages and write it to the memory stream.
		/// Return PDF data as byte array.
		/// </summary>
		/// <param name="Files">Array of source PDF file paths.</param>
		public byte[] MergePDFFileArrayToPDFStream(string[] Files)
		{
			MemoryStream outputFS = new MemoryStream();
			PDFMerge.PDFMerge pdfMerge = new PDFMerge.PDFMerge(outputFS);

			// Files that fail to load are skipped. The result holds the pages of the remaining
			// files in array order.
			foreach (string PDFFile in Files)
			{
				PDFScissors.CPDFDocument document = new PDFScissors.CPDFDocument();
				try
				{
					document.Load(PDFFile);
				}
				catch (Exception _Exception)
				{
					if(TraceOptions.CreateTraceFile)
					{
						ByteClass.MyTrace("Point 1(MergePDFFileArrayToPDFStream Load) " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " Message = " + _Exception.Message + "\n", TraceOptions.TraceFilePath);
					}
					m_exception = _Exception;
					continue;		
				}
				FileStream fs = File.OpenRead(document.FullPath);
				pdfMerge.Add(fs, document.Pages);
				fs.Close();
			}
			try
			{
				pdfMerge.Create();
			}
			catch (Exception _Exception)
			{
				if(TraceOptions.CreateTraceFile)
				{
					ByteClass.MyTrace("Point 2(MergePDFFileArrayToPDFStream Finish) " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " Message = " + _Exception.Message + "\n", TraceOptions.TraceFilePath);
				}
				// A failed final merge returns null.
				return null;
			}
			return outputFS.ToArray();
		}

		/// <summary>
		/// Read from the sources.pdfByte (byte[] array) files (one or more) some pages and write it to the memory stream.
		/// Return PDF data as byte array.
		/// </summary>
		/// <param name="pdfBytes">Array of source PDF data as byte arrays.</param>
		public byte[] MergePDFStreamArrayToPDFStream(System.Collections.ArrayList pdfBytes)
		{
			MemoryStream outputFS = new MemoryStream();

			PDFMerge.PDFMerge pdfMerge = new PDFMerge.PDFMerge(outputFS);

			// Every element must be a byte[] holding a whole PDF. Elements that fail to load are
			// skipped.
			for(int i=0; i < pdfBytes.Count;i++)
			{
				PDFScissors.CPDFDocument document = new PDFScissors.CPDFDocument();
				try
				{
					document.Load((byte[])pdfBytes[i]);
				}
				catch (Exception _Exception)
				{
					if(TraceOptions.CreateTraceFile)
					{
						ByteClass.MyTrace("Point 1(MergePDFStreamArrayToPDFStream Load) " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " Message = " + _Exception.Message + "\n", TraceOptions.TraceFilePath);
					}
					m_exception = _Exception;
					continue;		
				}
				// The same bytes are wrapped again as a stream for the merger, since document only
				// supplies the page list.
				MemoryStream fs = new MemoryStream((byte[])pdfBytes[i]);  // open the stream for reading the pdf byte
				pdfMerge.Add(fs, document.Pages);
				fs.Close();
			}

			try
			{
				pdfMerge.Create();
			}
			catch (Exception _Exception)
			{
				if(TraceOptions.CreateTraceFile)
				{
					ByteClass.MyTrace("Point 2(MergePDFStreamArrayToPDFStream Finish) " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " Message = " + _Exception.Message + "\n", TraceOptions.TraceFilePath);
				}
				return null;
			}
			return outputFS.ToArray();
		}

		private byte [] Check(byte[] massiv)
		{
			ByteClass MyByte;

			if(massiv == null)
			{
				return null;
			}

			//if array already a rtf document
			if (massiv.Length > 4)//length > size of "{\rtf"
			{
				// Input that already starts with the five bytes "{\rtf" is passed through
				// unchanged. This needs at least 5 bytes, which is why the length test is "> 4".
				if (massiv[0] == (byte)'{' && massiv[1] == (byte)'\\' && massiv[2] == (byte)'r' && massiv[3] == (byte)'t' && massiv[4] == (byte)'f')
				{
					return massiv;
				}
			}

			// Plain text gets wrapped as RTF. The buffer starts with about 3% headroom for
			// escapes, e.g. 300 input bytes give an initial capacity of 310.
			MyByte = new ByteClass(massiv.Length + massiv.Length / 30);
			MyByte.Clear();
			MyByte.Add("{\\rtf1 ");

			for(int step=0; step < massiv.Length; step++)
			{
				// A newline becomes \par and a tab becomes \tab. Backslash and braces are escaped
				// because they are RTF control characters. Every other byte is copied as is.
				if(massiv[step] == (byte)'\n')
				{
					MyByte.Add("\\par ");
					continue;
				}
				else if(massiv[step] == (byte)'\t')
				{		
					MyByte.Add("\\tab ");
					continue;
				}
				else if(massiv[step] == (byte)'\\')
				{
					MyByte.Add("\\\\");
					continue;
				}
				else if(massiv[step] == (byte)'{')
				{
					MyByte.Add("\\{");
					continue;
				}
				else if(massiv[step] == (byte)'}')
				{
					MyByte.Add("\\}");
					continue;
				}

				MyByte.Add(massiv[step]);
			}

			// This closes the group opened by "{\rtf1 ".
			MyByte.Add("}");

			return MyByte.b;
		}
		private void printPDF(string path)
		{
			try
			{
				// Kills every running process whose name equals the argument, newest index first.
				// Errors are ignored.
				Process [] Pargs= Process.GetProcessesByName(path);
				if(Pargs.Length>0)
				{
					for(int i=Pargs.Length-1 ; i>=0;i--)
					{Pargs[i].Kill();}
				}	
			}
			catch{}
		}
		private void PrintPDFF(string a)
		{
			ProcessStartInfo ProcessS = new ProcessStartInfo("winword");
			//hidden 
			ProcessS.WindowStyle = ProcessWindowStyle.Hidden;
			ProcessS.CreateNoWindow = true;
			ProcessS.Arguments =   " /h /t \"" +  (a ?? "").Replace("\"", "")  +  "\"";
			//create a process 
			Process Pargs = new Process();
			//Port the message 
			Pargs.StartInfo = ProcessS ;
			// start process 
			Pargs.Start(); 
			int prin=120;//2 minutes

			int i, j;
			i = DateTime.Now.Hour;
			j = DateTime.Now.Minute*60 + DateTime.Now.Second;

			System.Threading.Thread.Sleep(2000);
       		
			// The same hour-relative timing as PrintPdf, with a fixed 120 second budget after a 2
			// second start delay.
			while((DateTime.Now.Minute*60 + DateTime.Now.Second) - j < prin)
			{
		
				if(i != DateTime.Now.Hour)
				{
					i = DateTime.Now.Hour;
					j = DateTime.Now.Minute*60 + DateTime.Now.Second;
				}
				System.Threading.Thread.Sleep(400);
				if(Pargs.Responding)
				{
					break;
				}
			}
			Pargs.Kill();
		}
		/// <summary>
		/// Print the PDF file.
		/// For printing PDF files, Adobe Acrobat Reader must be installed to read PDF files by default, not any other software. 
		/// </summary>
		/// <param name="PdfFile">Path of source PDF file.</param>
		/// <param name="timeInSecToLoadAdobeReader">Time in seconds, indicating how long the software should wait for the loading of Adobe Acrobat (You depend on the server performance).</param>
		/// <param name="timeinSecToSendingDocumentOnPrint">Time in seconds, indicating how long the software should wait for the sending of PDF file to the printer (You depend on the server performance).</param>
		public void PrintPdf(string PdfFile, int timeInSecToLoadAdobeReader, int timeinSecToSendingDocumentOnPrint)
		{
			//"AcroRd32" is the alias name for the adobe reader in the system 
			ProcessStartInfo ProcessS = new ProcessStartInfo("AcroRd32");
			//hidden 
			ProcessS.WindowStyle = ProcessWindowStyle.Hidden;
			ProcessS.CreateNoWindow = true;
			// Quotes are removed from the path so it cannot end the quoted argument early. A null
			// path becomes an empty argument.
			ProcessS.Arguments =   " /h /t \"" +  (PdfFile ?? "").Replace("\"", "")  +  "\"";
			//create a process 
			Process Pargs = new Process();
			//Port the message 
			Pargs.StartInfo = ProcessS ;
			// start process 
			Pargs.Start(); 
			int prin = timeinSecToSendingDocumentOnPrint;

			int i, j;
			// Elapsed time is measured as seconds within the current hour (0..3599). When the hour
			// changes the start is reset, so a wait that crosses an hour boundary starts counting
			// again.
			i = DateTime.Now.Hour;
			j = DateTime.Now.Minute*60 + DateTime.Now.Second;

			// This first waits for the reader to load. The wait is in seconds, e.g. 2 gives 2000
			// ms.
			System.Threading.Thread.Sleep(timeInSecToLoadAdobeReader * 1000);
       		
			// Polls every 400 ms until the reader exits or the print budget runs
			// out. A reader still running afterwards is killed.
			while((DateTime.Now.Minute*60 + DateTime.Now.Second) - j < prin)
			{
		
				if(i != DateTime.Now.Hour)
				{
					i = DateTime.Now.Hour;
					j = DateTime.Now.Minute*60 + DateTime.Now.Second;
				}
				System.Threading.Thread.Sleep(400);
				if(Pargs.HasExited)
				{
					break;
				}
			}
			if(!Pargs.HasExited)
			{
				Pargs.Kill();
			}
		}
		/// <summary>
		/// Print the PDF file.
		/// For printing PDF files, Adobe Acrobat Reader must be installed to read PDF files by default, not any other software. 
		/// </summary>
		/// <param name="PdfFile">Path of source PDF file.</param>
		public void PrintPdf(string PdfFile)
		{
			// The defaults are a 2 second load wait and a 120 second print budget.
			PrintPdf(PdfFile, 2, 120);
		}
		private void PrintPDFF(string path1, string path2)
		{
			Process Pargs = Process.Start("AcroRd32", " /h /t " + "\"D:\\TestFiles\\PdfMetamorphosis\\text8.pdf\"");
			int prin=120;//2 minutes

			int i, j;
			i = DateTime.Now.Hour;
			j = DateTime.Now.Minute*60 + DateTime.Now.Second;

			System.Threading.Thread.Sleep(1000);
       		
			while((DateTime.Now.Minute*60 + DateTime.Now.Second) - j < prin)
			{
		
				if(i!=DateTime.Now.Hour)
				{
					i = DateTime.Now.Hour;
					j = DateTime.Now.Minute*60 + DateTime.Now.Second;
				}
				System.Threading.Thread.Sleep(100);
				if(Pargs.Responding)
				{
					break;
				}
			}
			Pargs.Kill();
		}

		public class CHtmlOptions
		{
			private string m_BaseUrl;
			private bool m_bPreserveTables;
			private bool m_bPreserveNestedTables;
			private eBorderVisibility m_nBorderVisibility;

			/// <summary>
			/// Enum for controlling the display of borders in tables.
			/// </summary>
			public enum eBorderVisibility
			{
				/// <summary>
				/// Borders will be always Visible.
				/// </summary>
				Visible,
				/// <summary>
				/// Borders will be always Hidden.
				/// </summary>
				Hidden,
				/// <summary>
				/// Borders will be the same as original HTML.
				/// </summary>
				SameAsOriginalHtml
			};
			
			/// <summary>
			/// Gets or sets the base URL for absolute links.
			/// </summary>
			public string BaseUrl 
			{
				get
				{
					return m_BaseUrl;
				}
				set
				{
					m_BaseUrl = value;	
				}
			}	

			/// <summary>
			/// Show borders around tables and images
			/// </summary>
			
			public eBorderVisibility BorderVisibility
			{
				get
				{
					return m_nBorderVisibility;
				}
				set
				{
					m_nBorderVisibility = value;
				}
			}

			/// <summary>
			/// Preserve tables from original Html page.
			/// </summary>
			public bool PreserveTables
			{
				get
				{
					return m_bPreserveTables;
				}
				set
				{
					m_bPreserveTables = value;
				}
			}

			public bool PreserveNestedTables
			{
				get
				{
					return m_bPreserveNestedTables;
				}
				set
				{
					m_bPreserveNestedTables = value;
				}
			}

			/// <summary>
			/// Creates a new instance of the Options.
			/// </summary>
			public CHtmlOptions()
			{
				//Defaults
				m_BaseUrl = "";
				m_bPreserveTables = true;
				m_bPreserveNestedTables = true;
				m_nBorderVisibility = eBorderVisibility.SameAsOriginalHtml;
			}
		}

		// Class of PageStyle
		public class CPageStyle
		{
			private CPageSize mPageSize;
			private CPageOrientation mPageOrientation;
			private CPageMargin mPageMarginLeft;
			private CPageMargin mPageMarginRight;
			private CPageMargin mPageMarginTop;
			private CPageMargin mPageMarginBottom;

			private string m_PageNumFormat;

			private ArrayList m_WaterMarks;

			public CPageSize PageSize
			{
				get
				{
					return mPageSize;
				}
				set
				{
					mPageSize = value;
				}
			}

			public CPageOrientation PageOrientation
			{
				get
				{
					return mPageOrientation;
				}
				set
				{
					mPageOrientation = value;
				}
			}


			public CPageMargin PageMarginLeft
			{
				get
				{
					return mPageMarginLeft;
				}
				set
				{
					mPageMarginLeft = value;
				}
			}


			public CPageMargin PageMarginRight
			{
				get
				{
					return mPageMarginRight;
				}
				set
				{
					mPageMarginRight = value;
				}
			}

			public CPageMargin PageMarginTop
			{
				get
				{
					return mPageMarginTop;
				}
				set
				{
					mPageMarginTop = value;
				}
			}

			public CPageMargin PageMarginBottom
			{
				get
				{
					return mPageMarginBottom;
				}
				set
				{
					mPageMarginBottom = value;
				}
			}

			public string PageNumFormat
			{
				get
				{
					return m_PageNumFormat;
				}
				set
				{
					m_PageNumFormat = value;
				}
			}

			public ArrayList WaterMarks
			{
				get
				{
					return m_WaterMarks;
				}
				set
				{
					m_WaterMarks = value;
				}
			}

			internal CPageStyle(HtmlToRtf.HtmlToRtf h)
			{
				m_PageNumFormat = "";
				mPageOrientation = new CPageOrientation();
				mPageSize = new CPageSize(h);
				mPageMarginLeft = new CPageMargin();
				mPageMarginRight = new CPageMargin();
				mPageMarginTop = new CPageMargin();
				mPageMarginBottom = new CPageMargin();
				m_WaterMarks = new ArrayList();
			}		
			public class CPageSize
			{
				private HtmlToRtf.HtmlToRtf m_HTML2;
				internal float PageW;
				internal float PageH;

				private float PointPerMillimetr;
				private float PointPerInch;


				internal CPageSize(HtmlToRtf.HtmlToRtf h)
				{
					m_HTML2 = h;
					// Размеры страницы меняются в зависимости от выбранного формата 
					PageW = -1;// -1 - размер выбирается автоматически
					PageH = -1;// -1 - размер выбирается автоматически
				
					// 1 mm = 2.835 pt. PointPerInch is really millimetres per inch, so an inch
					// becomes 25.4 × 2.835 ≈ 72.0 pt.
					PointPerMillimetr = 2.835f;// - 1 миллиметр = 2.835 поинтов 
					PointPerInch= 25.4f;   // - 1 дюйм = 25.4 миллиметра = 25.4 * 2.835 = 72 поинта
				}
				
				public void GetSize(ref float W, ref float H)
				{
					W = PageW;
					H = PageH;
				}
				
				public void Widthmm (float valuePageWidth)
				{
					PageW = valuePageWidth * PointPerMillimetr;
					m_HTML2.PageStyle.PageSize.Widthmm(valuePageWidth);
				}


				public void WidthInch (float valuePageWidth)
				{
					// Inches are turned into points via millimetres, e.g. 8.5 in × 25.4 × 2.835 ≈
					// 612 pt.
					PageW = valuePageWidth * PointPerMillimetr * PointPerInch;
					m_HTML2.PageStyle.PageSize.WidthInch (valuePageWidth);
				}

				public void Heightmm(float valuePageHeigth)
				{
					PageH = valuePageHeigth * PointPerMillimetr;
					m_HTML2.PageStyle.PageSize.Heightmm(valuePageHeigth);
				}

				public void HeightInch(float valuePageHeigth)
				{
					PageH = valuePageHeigth * PointPerMillimetr * PointPerInch;
					m_HTML2.PageStyle.PageSize.HeightInch(valuePageHeigth);
				}
				
				public void Auto()
				{
					PageW = -1;
					PageH = -1;
					m_HTML2.PageStyle.PageSize.Auto ();
				}
				
				/// <summary>
				/// Set Size for A3 format: W x H = 297 mm x 420 mm = 11.69 inches x 16.5 inches
				/// </summary>
				public void A3()
				{
					PageW = 297 * PointPerMillimetr;
					PageH = 420 * PointPerMillimetr;

					m_HTML2.PageStyle.PageSize.A3();
				}

				/// <summary>
				/// Set Size for A4 format: W x H = 210 mm x 297 mm
				/// </summary>
				public void A4()
				{
					// A4 works out to about 595.4 × 842.0 pt.
					PageW = 210 * PointPerMillimetr;
					PageH = 297 * PointPerMillimetr;
					m_HTML2.PageStyle.PageSize.A4();
				}

				/// <summary>
				/// Set Size for A5 format: W x H = 148 mm x 210 mm
				/// </summary>
				public void A5()
				{
					PageW = 148 * PointPerMillimetr;
					PageH = 210 * PointPerMillimetr;
					m_HTML2.PageStyle.PageSize.A5();
				}

				/// <summary>
				/// Set Size for A6 format: W x H = 105 mm x 148 mm
				/// </summary>
				public void A6()
				{
					PageW = 105 * PointPerMillimetr;
					PageH = 148 * PointPerMillimetr;
					m_HTML2.PageStyle.PageSize.A6();
				}
				
				/// <summary>
				/// 	B5 (JIS): W x H = 182 mm x 257 mm
				/// </summary>
				public void B5Jis()
				{
					PageW = 182 * PointPerMillimetr;
					PageH = 257 * PointPerMillimetr;
					m_HTML2.PageStyle.PageSize.B5Jis();
				}

				/// <summary>
				/// 	B5 (ISO): W x H = 176 mm x 250 mm
				/// </summary>
				public void B5Iso()
				{
					PageW = 176 * PointPerMillimetr;
					PageH = 250 * PointPerMillimetr;
					m_HTML2.PageStyle.PageSize.B5Iso();
				}

				/// <summary>
				/// Set Size for B6 format: W x H = 128 mm x 182 mm
				/// </summary>
				public void B6()
				{
					PageW = 128 * PointPerMillimetr;
					PageH = 182 * PointPerMillimetr;
					m_HTML2.PageStyle.PageSize.B6();
				}

				/// <summary>
				/// Set Size for Folio format: W x H = 210 mm x 330 mm
				/// </summary>
				public void Folio()
				{
					PageW = 210 * PointPerMillimetr;
					PageH = 330 * PointPerMillimetr;
					m_HTML2.PageStyle.PageSize.Folio();
				}
				
				/// <summary>
				/// Set Size for Letter format: W x H = 8.5 inches x 11 inches
				/// </summary>
				public void Letter() 
				{
					PageW = 8.5f * PointPerMillimetr * PointPerInch;
					PageH = 11 * PointPerMillimetr * PointPerInch;
					m_HTML2.PageStyle.PageSize.Letter();
				}

				/// <summary>
				/// Set Size for Legal format: W x H = 8.5 inches x 14 inches
				/// </summary>
				public void Legal()
				{
					PageW = 8.5f * PointPerMillimetr * PointPerInch;
					PageH = 14 * PointPerMillimetr * PointPerInch;
					m_HTML2.PageStyle.PageSize.Legal();
				}

				/// <summary>
				/// Set Size for Statement format: W x H = 5.5 inches x 8.5 inches
				/// </summary>
				public void Statement()
				{
					PageW = 5.5f * PointPerMillimetr * PointPerInch;
					PageH = 8.5f * PointPerMillimetr * PointPerInch;
					m_HTML2.PageStyle.PageSize.Statement();
				}

				/// <summary>
				/// Set Size for Executive format: W x H = 7.25 inches x 10.5 inches
				/// </summary>
				public void Executive()
				{
					PageW = 7.25f * PointPerMillimetr * PointPerInch;
					PageH = 10.5f * PointPerMillimetr * PointPerInch;
					m_HTML2.PageStyle.PageSize.Executive();
				}
				
				/// <summary>
				/// Set Size for Oficio2 (Quarto) format: W x H = 8.5 inches x 13 inches
				/// </summary>
				public void Oficio2() 
				{
					PageW = 8.5f * PointPerMillimetr * PointPerInch;
					PageH = 13 * PointPerMillimetr * PointPerInch;
					m_HTML2.PageStyle.PageSize.Oficio2();
				}
			}
			public class CPageMargin
			{
				private float PointPerMillimetr;
				private float PointPerInch;

				internal float PageMarginNum;
				// отступы с каждой из сторон листа
				public CPageMargin()
				{
					// -1 - размер отступов выбирается автоматически
					PageMarginNum=-1;

					PointPerMillimetr = 2.835f;// - 1 миллиметр = 2.835 поинтов 
					PointPerInch= 25.4f;   // - 1 дюйм = 25.4 миллиметра = 25.4 * 2.835 = 72 поинта
				}

				public float GetMarginNum()
				{
					return PageMarginNum;
				}
				
				public void Inch(float valueInchMargin)
				{
					// For example, 1 inch gives 25.4 × 2.835 ≈ 72 pt.
					PageMarginNum = valueInchMargin * PointPerMillimetr * PointPerInch;
				}
				
				public void mm(float valueMmMarning)
				{
					PageMarginNum = valueMmMarning * PointPerMillimetr;
				}

				public void Auto()
				{
					PageMarginNum = -1;
				}
				internal bool IsFree()
				{
					if (PageMarginNum == -1) return true;

					return false;
				}
			}
			public class CPageOrientation
			{
				// ориентация страницы устанавливает в какую сторну будет идти текст (влево, вправо, вверх, вниз)
				// -1 - Устанавливается ориентация страницы Landscape (альбомная ориентация, лист горизонтальный, текст на него пишется слева на право)
				// 1 - Устанавливается ориентация страницы Portrait (портретная ориентация, лист вертикальный, текст снизу на верх)
				// 0 - Авто
				internal int OrientationNum;
				public int GetOrientationNum()
				{
					return OrientationNum;
				}

				public CPageOrientation()
				{
					// The codes are 1 = portrait, -1 = landscape, 0 = automatic. The value is
					// copied to the HTML converter as is.
					OrientationNum   = 0;
				}
				public void Portrait()
				{
					OrientationNum = 1;
				}
				public void Landscape()
				{
					OrientationNum = -1;
				}
				public void Auto()
				{
					OrientationNum = 0;
				}
			}			
		}


		public class CHeaderFooter
		{
			private string m_strRichText;

			private HtmlToRtf.HtmlToRtf m_HTML3;

			public CHeaderFooter()
			{
				m_strRichText = "";
				m_HTML3 = new HtmlToRtf.HtmlToRtf();
				m_HTML3.Serial = "YOUR-HTMLTORTF-SERIAL";
			}

			internal string RtfForHeaderFooter()
			{
				return m_strRichText;
			}

			/// <summary>
			/// This just forwards to FromHtmlFile, so the URL goes straight to the converter's file
			/// loader.
			/// </summary>
			public void FromHtmlURL(string url)
			{
				FromHtmlFile(url);
			}

			public void FromRtfFile(string path)
			{
				// Any read error is swallowed and leaves the previous header/footer text
				// unchanged.
				try
				{
					FileStream fstr_Source = new FileStream(path, FileMode.Open);//open the file to read rtf text

					ByteClass MyByte = new ByteClass((int)(fstr_Source.Length));
					MyByte.Clear();
					// The actual byte count read is recorded, which can be less than the file
					// length.
					MyByte.len = fstr_Source.Read(MyByte.b, 0, (int)fstr_Source.Length);
					fstr_Source.Close();
					m_strRichText = MyByte.ByteToString();
				}
				catch{}
			}
			
			public void FromHtmlFile(string path)
			{	
				m_strRichText = m_HTML3.ConvertFileToString(path);
			}

			public void Html(string html)
			{				
				m_strRichText =  m_HTML3.ConvertString(html);		
			}

			/// <summary>
			/// Text is run through the HTML converter exactly like Html, so markup in it is
			/// interpreted.
			/// </summary>
			public void Text(string text)
			{					
				m_strRichText = m_HTML3.ConvertString(text);								
			}
			
			/// <summary>
			/// The string is stored as RTF without conversion.
			/// </summary>
			public void Rtf(string rtf)
			{
				m_strRichText = rtf;
			}
		}

		public class CTextStyle
		{
			private eCompressionType mCompressionType;

			private string m_Text1, m_Text2, m_Text3, m_Text4;

			private CTextAlignment mTextAligment;

			private int mFontSize;

			private CNumStyle mNumStyle;

			private CFontColor mFontColor;

			private CFontFace mFontFace;
			
			private int mImageQuality;

			internal CTraceOptions m_TraceOptionsClass;
			

			internal CUnicodeOptions m_UnicodeOptionsClass;
			public eCompressionType CompressionType
			{
				get
				{
					return this.mCompressionType;
				}
				set
				{
					mCompressionType = value;
				}
			}
			

			public CTextAlignment TextAligment
			{
				get
				{
					return mTextAligment;
				}
				set
				{
					mTextAligment = value;
				}
			}



			internal	string Text1
			{
				get
				{
					return m_Text1;
				}
				set
				{
					m_Text1 = value;
				}
			}
			internal	string Text2
			{
				get
				{
					return m_Text2;
				}
				set
				{
					m_Text2 = value;
				}
			}
			internal	string Text3
			{
				get
				{
					return m_Text3;
				}
				set
				{
					m_Text3 = value;
				}
			}
			internal	string Text4
			{
				get
				{
					return m_Text4;
				}
				set
				{
					m_Text4 = value;
				}
			}
			
			public int FontSize
			{
				get
				{
					return mFontSize;
				}
				set
				{
					mFontSize = value;
				}
			}

			private CNumStyle NumStyle
			{
				get
				{
					return mNumStyle;
				}
				set
				{
					mNumStyle = value;
				}
			}

			public CFontColor FontColor
			{
				get
				{
					return mFontColor;
				}
				set
				{
					mFontColor = value;
				}
			}
		
			public CFontFace FontFace
			{
				get
				{
					return mFontFace;
				}
				set
				{
					mFontFace = value;
				}
			}

			public int ImageQuality
			{
				get
				{
					return mImageQuality;
				}
				set
				{
					mImageQuality = value;
				}
			}



			///	<summary>
			/// Constructor of the CtextStyle
			/// </summary>
			public CTextStyle()
			{
				m_Text1 = "";
				m_Text2 = "";
				m_Text3 = "";
				m_Text4 = "";
				// The defaults are maximal compression, image quality 100, font size 0 and
				// automatic colour, face and alignment.
				mCompressionType = eCompressionType.Maximal;
				mImageQuality = 100;
				mNumStyle = new CNumStyle();
				mTextAligment = new CTextAlignment();

				mFontSize = 0;
				mFontColor = new CFontColor();
				mFontFace = new CFontFace();
			}
			public enum eCompressionType
			{
				Maximal,
				None
			}

			public class CFontColor
			{	
				internal int Red;
				internal int Green;
				internal int Bleu;

				public CFontColor()
				{
					// -1 in all three channels means automatic colour. Values are not
					// range-checked.
					Red=-1;
					Green=-1;
					Bleu=-1;
				}
				
				public void SetRGB (int R, int G, int B)
				{
					Red=R; Green=G; Bleu=B;
				}
				
				public void GetRGB(ref int R, ref int G, ref int B)
				{
					R = Red;
					G = Green;
					B = Bleu;
				}
				public void Auto()
				{
					Red=-1;
					Green=-1;
					Bleu=-1;
				}
			}
			
			private class CNumStyle{

				internal int NumerStyle;

				public CNumStyle()
				{
					NumerStyle = 0;
				}

				public int GetStyle()
				{
					return NumerStyle;
				}

				public void Regular()
				{
					NumerStyle = 0;
				}
				
				public void Bold()
				{
					NumerStyle = 1;
				}
				
				public void Italic()
				{
					NumerStyle = 2;
				}
			}


			public class CFontFace
			{
				internal int FontNum;
				internal string FontName;
					
				public CFontFace()
				{
					// The codes are -1 automatic, 1/2/3 for the base faces, repeated digits for
					// the private style variants, 9 Symbol, 99 ZapfDingbats, and 1000000 for a
					// named custom font in FontName.
					FontNum = -1;
				}
				
				public int GetFontNum()
				{
					return FontNum;
				}
				
				public void Auto()
				{
					FontNum=-1;
				}
				
				public void Courier()
				{
					FontNum = 1;
				}
				private void Courier_Bold()
				{
					FontNum = 1111;
				}
				private void Courier_Italic()
				{
					FontNum = 11;
				}
				private void Courier_Bold_Italic()
				{
					FontNum = 111;
				}
				
				public void Helvetica()
				{
					FontNum = 2;
				}
				private void Helvetica_Bold()
				{
					FontNum = 2222;
				}
				private void Helvetica_Italic()
				{
					FontNum = 22;
				}
				private void Helvetica_Bold_Italic()
				{
					FontNum = 222;
				}

				public void TimesNewRoman()
				{
					FontNum = 3;
				}
				private void TimesNewRoman_Bold()
				{
					FontNum = 3333;
				}
				private void TimesNewRoman_Italic()
				{
					FontNum = 33;
				}
				private void TimesNewRoman_Bold_Italic()
				{
					FontNum = 333;
				}
				
				public void Symbol()
				{
					FontNum = 9;
				}
				
				public void ZapfDingbats()
				{
					FontNum = 99;
				}
				
				public void Custom(string nameFont)
				{
					FontNum = 1000000;
					FontName = nameFont;
				}

			}
			
			public class CTextAlignment
			{
				public CTextAlignment()
				{
					// The codes are -1 automatic, 1 left, 2 center, 3 right, 4 justify.
					wValue = -1;
				}
				internal int wValue;
				public int GetAlignmentNum()
				{
					return wValue;
				}
				public void Auto()
				{
					wValue = -1;
				}
				public void Left()
				{
					wValue = 1;
				}
				public void Center()
				{
					wValue = 2;
				}
				public void Right()
				{
					wValue = 3;
				}
				public void Justify()
				{
					wValue = 4;
				}
			}

		}


		public class CTraceOptions
		{
			private bool m_bCreateTraceFile;
			private string m_traceFilePath;
			private eTraceType m_TraceType;

			public eTraceType TraceType
			{
				get
				{
					return m_TraceType;
				}
				set
				{
					m_TraceType = value;
				}
			}
			public string TraceFilePath
			{
				get
				{
					return m_traceFilePath;
				}
				set
				{
					m_traceFilePath = value;
				}
			}
			
			public bool CreateTraceFile
			{
				get
				{
					return m_bCreateTraceFile;
				}
				set
				{
					m_bCreateTraceFile = value;
				}
			}

			public CTraceOptions()
			{
				m_traceFilePath = @"c:\trace.txt";
				m_bCreateTraceFile = false;
				m_traceFilePath = @"c:\trace.txt";
				m_TraceType = eTraceType.Full;
			}
			public enum eTraceType
			{
				Full,
				Short,
				Standard
			}
		}


		public class CUnicodeOptions
		{
			private string m_UnicodeFontsPath;
			private eUnicodeDetectFontsDirectory m_DetectFontsDirectory;

			public eUnicodeDetectFontsDirectory DetectFontsDirectory
			{
				get
				{
					return m_DetectFontsDirectory;
				}
				set
				{
					m_DetectFontsDirectory = value;
				}
			}

			public string FontsDirectory
			{
				get
				{
					return m_UnicodeFontsPath;
				}
				set
				{
					m_UnicodeFontsPath = value;
				}
			}
			
			public CUnicodeOptions()
			{
				m_UnicodeFontsPath = "c:\\windows\\fonts\\";
				m_DetectFontsDirectory = eUnicodeDetectFontsDirectory.Auto;
			}
			public enum eUnicodeDetectFontsDirectory
			{
				Auto,
				Custom,
				NotDetect
			}
		}

		/// <summary>
		/// Class allows to apply water marks to your PDF files.
		/// </summary>
		public class WaterMark
		{
			// pagenumber счет страниц ведется с 1 а не с 0			
			private System.Drawing.Image m_img;

			internal float x, y, dx, dy;

			internal float Height, pheight;// for best scalling

			internal int Transparancy;

			internal int[] pages;

			private float PointPerMillimetr;
			private float PointPerInch;
			public System.Drawing.Image Img
			{
				get
				{
					return m_img;
				}
				set
				{
					// A null image is ignored and leaves the current image and heights as they
					// were.
					try
					{
						if(value != null)
						{
							pheight = value.Height;
							Height = value.Height;
							m_img = value;
						}
					}
					catch{}
				}
			}
			
			public WaterMark()
			{
				// Transparancy runs from 0 to 100. Page numbering for watermarks starts at 1.
				Transparancy = 100;//[0-непрозрачно...100-полностью видно]
				PointPerMillimetr = 2.835f;// - 1 миллиметр = 2.835 поинтов 
				PointPerInch = 25.4f;// - 1 дюйм = 25.4 миллиметра
				PageNumAll();
				// верхняя левая точка размещения водяного знака
				x = 1;// может размещаться в промежутке [0;1], 0- совпадает с левой границей страницы, 1 -с правой
				y = 1;// может размещаться в промежутке [0;1], 0- совпадает с верхней границей страницы, 1 -с дольней

				// нижняя правая точка 
				dx = 0;
				dy = 0;

				// высота водного знака
				Height = 0;
			}
			
			public void PositionPixel(float x, float y)
			{
				this.x = x;
				this.y = y;
			}

			public void PositionPixel(float x, float y, float dx, float dy)
			{
				this.x = x;
				this.y = y;
				this.dx = dx;
				this.dy = dy;
			}

			public void PositionMm(float x, float y)
			{
				this.x = x * PointPerMillimetr;
				this.y = y * PointPerMillimetr;
			}
			
			public void PositionMm(float x, float y, float dx, float dy)
			{
				this.x = x * PointPerMillimetr;
				this.y = y * PointPerMillimetr;
				this.dx = dx * PointPerMillimetr;
				this.dy = dy * PointPerMillimetr;
			}
			
			public void PositionInch(float x, float y)
			{
				this.x = x * PointPerMillimetr * PointPerInch;
				this.y = y * PointPerMillimetr * PointPerInch;
			}

			public void PositionInch(float x, float y, float dx, float dy)
			{
				this.x = x * PointPerMillimetr * PointPerInch;
				this.y = y * PointPerMillimetr * PointPerInch;
				this.dx = dx * PointPerMillimetr * PointPerInch;
				this.dy = dy * PointPerMillimetr * PointPerInch;
			}
			
			public void PageNumAll()
			{
				// A single entry with value 0 means all pages. -1 means even pages, -2 odd pages
				// and -3 even pages except the first. Otherwise the entries are explicit page
				// numbers.
				pages = new int[1];
				pages[0] = 0;
			}
			
			public void PageNumEven()
			{
				pages = new int[1];
				pages[0] = -1;
			}
			
			public void PageNumOdd()
			{
				pages = new int[1];
				pages[0] = -2;
			}
			
			public void PageNumEvenNotFirst()
			{
                pages = new int[1];
				pages[0] = -3;
			}
		
			/// <summary>
			/// The caller's array is stored by reference, so later edits to it change which pages
			/// get the watermark.
			/// </summary>
			public void PageNumCustom(int[] pageNum)
			{
				pages = pageNum;
			}
			
			public void Transparency(int t)
			{
				// Values of 100 and above are clamped to 100 and negative values to 0. Exactly 0
				// matches none of the branches, so the previous value stays.
				if (t >= 100) Transparancy = 100;
				if (t < 0) Transparancy = 0;
				if (t > 0 && t < 100) Transparancy = t;
			}
		}
	}
}

/// <summary>
/// PDF versions 1.0 through 2.0 are numbered 0 to 8, and the PDF/A variants are numbered 9 to 18.
/// </summary>
internal enum PdfVersion : int {
 PDF_10 = 0,
 PDF_11 = 1,
 PDF_12 = 2,
 PDF_13 = 3,
 PDF_14 = 4,
 PDF_15 = 5,
 PDF_16 = 6,
 PDF_17 = 7,
 PDF_20 = 8,
 PDF_A1a = 9,
 PDF_A1b = 10,
 PDF_A2a = 11,
 PDF_A2b = 12,
 PDF_A2u = 13,
 PDF_A3a = 14,
 PDF_A3b = 15,
 PDF_A3u = 16,
 PDF_A4e = 17,
 PDF_A4f = 18
}

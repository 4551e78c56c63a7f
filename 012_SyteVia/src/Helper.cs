/*
 * Converts files with two external libraries: PDF to Word, Excel or page images, Word to PDF, and
 * PDF to a compressed, PDF/A or password-protected PDF. Each public converter takes a source path,
 * a target directory prefix and a string-keyed option dictionary. It builds the output name from
 * the target, the source's base name and a fixed extension. Every converter except PdfToImg passes
 * that name through GetUniqueFilename so that it avoids files that already exist. The matching
 * license is set before each library is used. Results are the library's return value or 0, and
 * 1337 when the PDF has no pages or a document-library call throws.
 */
using System.Collections;
using System.Security.Cryptography;
using System.Text.Json;

namespace SyteVia
{
    public static class Helper
    {
        /// <summary>
        /// Read once when the class is first used, and passed to the PDF library's static
        /// SetLicense before every PDF conversion.
        /// </summary>
        private static readonly string PdfLicense = License.PdfFocus;
        /// <summary>
        /// License for the document library, applied by each converter that loads through
        /// DocumentCore.
        /// </summary>
        private static readonly string DocLicense = License.Document;
        public static object PdfToWord(string source, string target, IDictionary<string, object> conversionOptions)
        {
            const string targetFormat = ".docx";
            var sourceNameExt = Path.GetFileNameWithoutExtension(source);
            // The target is concatenated, not combined, so it must end with a directory separator.
            // For example, target "out/" with source "in/report.pdf" gives "out/report.docx", or
            // "out/report (1).docx" if that file exists.
            var targetFile = GetUniqueFilename(target + sourceNameExt + targetFormat);
            var options = conversionOptions;

            PrivovanSoft.PdfFocus privovanSoftFocus = new PrivovanSoft.PdfFocus();

            PrivovanSoft.PdfFocus.SetLicense(PdfLicense);

            privovanSoftFocus.OpenPdf(source);

            // A PDF that fails to open or has no pages skips conversion and falls through to the
            // 1337 return.
            if (privovanSoftFocus.PageCount > 0)
            {
                privovanSoftFocus.WordOptions.Format = PrivovanSoft.PdfFocus.CWordOptions.eWordDocument.Docx;


                // Indexing a missing key throws KeyNotFoundException, and a null value throws on
                // ToString. A mode matching none of the three strings leaves the library's default
                // render mode.
                var conversionMode = options["mode"].ToString(); // flowing, continous, exact

                if (conversionMode == "flowing")
                {
                    privovanSoftFocus.WordOptions.RenderMode = PrivovanSoft.PdfFocus.CWordOptions.eRenderMode.Flowing;
                }
                if (conversionMode == "exact")
                {
                    privovanSoftFocus.WordOptions.RenderMode = PrivovanSoft.PdfFocus.CWordOptions.eRenderMode.Exact;
                }
                if (conversionMode == "continous")
                {
                    privovanSoftFocus.WordOptions.RenderMode = PrivovanSoft.PdfFocus.CWordOptions.eRenderMode.Continuous;
                }

                // Only the exact string "false" turns a feature off. Any other value, including
                // "False" or "0", turns it on. The same rule holds for the next two options.
                if (options["detect_tables"].ToString() == "false")
                {
                    privovanSoftFocus.WordOptions.DetectTables = false;
                }
                else
                {
                    privovanSoftFocus.WordOptions.DetectTables = true;
                }

                if (options["keep_char_scale_spacing"].ToString() == "false")
                {
                    privovanSoftFocus.WordOptions.KeepCharScaleAndSpacing = false;
                }
                else
                {
                    privovanSoftFocus.WordOptions.KeepCharScaleAndSpacing = true;
                }

                if (options["show_invisible_text"].ToString() == "false")
                {
                    privovanSoftFocus.WordOptions.ShowInvisibleText = false;
                }
                else
                {
                    privovanSoftFocus.WordOptions.ShowInvisibleText = true;
                }

                // The library's result is returned unchanged as the method's result.
                return privovanSoftFocus.ToWord(targetFile);
            }

            return 1337;
        }

        public static object PdfToExcel(string source, string target, IDictionary<string, object> conversionOptions)
        {

            const string targetFormat = ".xlsx";
            var sourceNameExt = Path.GetFileNameWithoutExtension(source);
            var targetFile = GetUniqueFilename(target + sourceNameExt + targetFormat);

            PrivovanSoft.PdfFocus privovanSoftFocus = new PrivovanSoft.PdfFocus();

            PrivovanSoft.PdfFocus.SetLicense(PdfLicense);

            privovanSoftFocus.OpenPdf(source);
            if (privovanSoftFocus.PageCount > 0)
            {
                // The options dictionary is not read here, so Excel output always uses these fixed
                // settings.
                privovanSoftFocus.ExcelOptions.ConvertNonTabularDataToSpreadsheet = true;
                privovanSoftFocus.ExcelOptions.PreservePageLayout = true;

                // Set separators for future conversion.
                System.Globalization.CultureInfo en_US = new System.Globalization.CultureInfo("en-US");
                // The en-US culture is reshaped to use a decimal comma and a period group
                // separator, so the number is parsed as "1.234,5" style.
                en_US.NumberFormat.NumberDecimalSeparator = ",";
                en_US.NumberFormat.NumberGroupSeparator = ".";
                privovanSoftFocus.ExcelOptions.CultureInfo = en_US;

                return privovanSoftFocus.ToExcel(targetFile);
            }

            return 1337;
        }

        public static object PdfToImg(string source, string target, IDictionary<string, object> conversionOptions)
        {
            string sourceFile = source;
            var sourceNameExt = Path.GetFileNameWithoutExtension(sourceFile);
            var options = conversionOptions;

            PrivovanSoft.PdfFocus privovanSoftFocus = new PrivovanSoft.PdfFocus();

            PrivovanSoft.PdfFocus.SetLicense(PdfLicense);

            privovanSoftFocus.OpenPdf(sourceFile);

            if (privovanSoftFocus.PageCount > 0)
            {
                var targetImageFormat = options["target_format"].ToString();
                // Throws FormatException if dpi is not an integer. The 70 to 500 range is not
                // enforced here and is passed to the library as given.
                var quality = int.Parse(options["dpi"].ToString()); // 70 - 500

                // JPEG format
                if (targetImageFormat == "jpg")
                {
                    privovanSoftFocus.ImageOptions.ImageFormat = PrivovanSoft.PdfFocus.CImageOptions.ImageFormats.Jpeg;
                }

                // PNG format
                if (targetImageFormat == "png")
                {
                    privovanSoftFocus.ImageOptions.ImageFormat = PrivovanSoft.PdfFocus.CImageOptions.ImageFormats.Png;
                }

                // TIFF format
                if (targetImageFormat == "tiff")
                {
                    privovanSoftFocus.ImageOptions.ImageFormat = PrivovanSoft.PdfFocus.CImageOptions.ImageFormats.Tiff;
                }

                // Quality
                privovanSoftFocus.ImageOptions.Dpi = quality;

                // Pick a base name whose page images do not exist yet.
                var imageExt = targetImageFormat == "tiff" ? "tif" : targetImageFormat;
                var resolvedTarget = Path.TrimEndingDirectorySeparator(target);
                // Reports whether any page image for a candidate base name already exists. For a
                // 3-page PDF and base "report" with jpg, it checks report1.jpg, report2.jpg and
                // report3.jpg under the target.
                Func<string, bool> outputExists = (t) =>
                {
                    for (int n = 1; n <= privovanSoftFocus.PageCount; n++)
                    {
                        if (File.Exists(target + t + n.ToString() + "." + imageExt))
                            return true;
                    }
                    return false;
                };
                var nameWithoutExt = sourceNameExt;
                // If any page of a candidate exists, it tries "report (1)", then "report (2)", and
                // so on until no page file of the candidate is present.
                for (int counter = 1; outputExists(nameWithoutExt); counter++)
                {
                    nameWithoutExt = sourceNameExt + " (" + counter.ToString() + ")";
                }

                // The page files go into the target with a trailing separator removed, named from
                // the base chosen above.
                int result = privovanSoftFocus.ToImages(resolvedTarget, nameWithoutExt, out string[] outputFiles);
                if (result == 0)
                {
                    // A reported success that produced no files is turned into an exception rather
                    // than returned as 0.
                    if (outputFiles == null || outputFiles.Length == 0)
                    {
                        throw new InvalidOperationException("PDF to image produced no files for target_format=" + targetImageFormat);
                    }
                }
                return result;
            }

            return 1337;
        }

        public static object WordToPdf(string source, string target, IDictionary<string, object> conversionOptions)
        {
            var sourceNameExt = Path.GetFileNameWithoutExtension(source);
            const string targetFormat = ".pdf";
            var targetFile = GetUniqueFilename(target + sourceNameExt + targetFormat);

            PrivovanSoft.Document.DocumentCore.SetLicense(DocLicense);

            try
            {

                // A load or save failure is caught, written to standard error with the exception's
                // text, and reported as 1337 instead of being rethrown.
                var doc = PrivovanSoft.Document.DocumentCore.Load(source);

                doc.Save(targetFile);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("{0} Exception caught.", e);
                return 1337;
            }
            return 0;
        }

        public static object CompressPdf(string source, string target, IDictionary<string, object> conversionOptions)
        {
            var sourceNameExt = Path.GetFileNameWithoutExtension(source);
            const string targetFormat = ".pdf";
            var targetFile = GetUniqueFilename(target + sourceNameExt + targetFormat);

            PrivovanSoft.Document.DocumentCore.SetLicense(DocLicense);

            try
            {
                var doc = PrivovanSoft.Document.DocumentCore.Load(source);

                // Compression is the only setting changed. The source can be any format the
                // document library loads, not only PDF.
                doc.Save(targetFile, new PrivovanSoft.Document.PdfSaveOptions
                {
                    Compression = true
                });
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("{0} Exception caught.", e);
                return 1337;
            }
            return 0;
        }

        public static object PDFtoPDFA(string source, string target, IDictionary<string, object> conversionOptions)
        {
            var sourceNameExt = Path.GetFileNameWithoutExtension(source);
            const string targetFormat = ".pdf";
            var targetFile = GetUniqueFilename(target + sourceNameExt + targetFormat);
            var options = conversionOptions;

            PrivovanSoft.Document.DocumentCore.SetLicense(DocLicense);

            // Read before the try block, so a missing pdfa_validation key throws to the caller
            // instead of returning 1337.
            var validationMode = options["pdfa_validation"].ToString();
            try
            {
                // Load  a PDF document from file PDF
                PrivovanSoft.Document.DocumentCore dc = PrivovanSoft.Document.DocumentCore.Load(source);

                // Plain PDF 1.7 is the fallback when the value matches none of the eight PDF/A
                // names below.
                var conversionMode = PrivovanSoft.Document.PdfCompliance.PDF_17;

                if (validationMode == "pdfa1a")
                {
                    conversionMode = PrivovanSoft.Document.PdfCompliance.PDF_A1a;
                }
                if (validationMode == "pdfa1b")
                {
                    conversionMode = PrivovanSoft.Document.PdfCompliance.PDF_A1b;
                }
                if (validationMode == "pdfa2a")
                {
                    conversionMode = PrivovanSoft.Document.PdfCompliance.PDF_A2a;
                }
                if (validationMode == "pdfa2b")
                {
                    conversionMode = PrivovanSoft.Document.PdfCompliance.PDF_A2b;
                }
                if (validationMode == "pdfa2u")
                {
                    conversionMode = PrivovanSoft.Document.PdfCompliance.PDF_A2u;
                }
                if (validationMode == "pdfa3a")
                {
                    conversionMode = PrivovanSoft.Document.PdfCompliance.PDF_A3a;
                }
                if (validationMode == "pdfa3b")
                {
                    conversionMode = PrivovanSoft.Document.PdfCompliance.PDF_A3b;
                }
                if (validationMode == "pdfa3u")
                {
                    conversionMode = PrivovanSoft.Document.PdfCompliance.PDF_A3u;
                }

                // Set option for conversion to PDF/A mode
                PrivovanSoft.Document.PdfSaveOptions so = new PrivovanSoft.Document.PdfSaveOptions
                {
                    Compliance = conversionMode
                };
                dc.Save(targetFile, so);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("{0} Exception caught.", e);
                return 1337;
            }

            return 0;
        }

        public static object ProtectPDF(string source, string target, IDictionary<string, object> conversionOptions)
        {
            var sourceNameExt = Path.GetFileNameWithoutExtension(source);
            const string targetFormat = ".pdf";
            var targetFile = GetUniqueFilename(target + sourceNameExt + targetFormat);
            var options = conversionOptions;

            PrivovanSoft.Document.DocumentCore.SetLicense(DocLicense);

            try
            {
                PrivovanSoft.Document.DocumentCore dc = PrivovanSoft.Document.DocumentCore.Load(source);

                PrivovanSoft.Document.PdfSaveOptions so = new PrivovanSoft.Document.PdfSaveOptions();

                // Enter a password which will be needed by PDF's user to open the document.
                // Note: a user without password won't be able to open such protected PDF.

                var userPassword = options["user_password"].ToString();

                // An empty string leaves that password unset. With both passwords empty, the PDF
                // is saved without either password.
                if (userPassword != "")
                {
                    so.EncryptionDetails.UserPassword = userPassword;
                }

                // Enter a password which will be needed by any user to change permissions for opened PDF.
                // Note: a user without password won't be able to change any permissions,
                // for example, add comments, include / exclude pages, insert / delete pages or change a password.

                var ownerPassword = options["owner_password"].ToString();
                if (ownerPassword != "")
                {
                    so.EncryptionDetails.OwnerPassword = ownerPassword;
                }

                dc.Save(targetFile, so);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("{0} Exception caught.", e);
                return 1337;
            }

            return 0;
        }
        public static string GetUniqueFilename(string fullPath)
        {
            // A relative path is resolved against the process's current directory, so the returned
            // path is always absolute.
            if (!Path.IsPathRooted(fullPath))
                fullPath = Path.GetFullPath(fullPath);
            if (File.Exists(fullPath))
            {
                String filename = Path.GetFileName(fullPath);
                // The directory part is kept with its trailing separator, so Path.Combine below
                // adds nothing between it and the new name.
                String path = fullPath.Substring(0, fullPath.Length - filename.Length);
                String filenameWithoutExtension = Path.GetFileNameWithoutExtension(fullPath);
                String extension = Path.GetExtension(fullPath);
                int n = 1;
                do
                {
                    // Counts upward from 1 until a name is free. For example, with "a.pdf" and "a
                    // (1).pdf" present, the result is "a (2).pdf". The check and the later write
                    // are separate steps, so a file created in between is not detected.
                    fullPath = Path.Combine(path, String.Format("{0} ({1}){2}", filenameWithoutExtension, n++, extension));
                }
                while (File.Exists(fullPath));
            }
            return fullPath;
        }


    }
}

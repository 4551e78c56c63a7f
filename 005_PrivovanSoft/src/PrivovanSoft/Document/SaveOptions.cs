/*
 * Base class for save settings. Each concrete subclass supplies the writer that serializes a
 * document and the content type it produces, and the static members act as factories.
 * GetOptionsByExtension turns a file name's extension into matching options and falls back to Docx
 * settings when nothing matches. Every default property builds a new instance on each read, so
 * changing a returned object never alters later defaults. XPS settings cannot be obtained, because
 * that getter throws.
 */
using System.IO;
using System;
using System.Drawing.Imaging;

namespace PrivovanSoft.Document
{
    using ImageFormat = System.Drawing.Imaging.ImageFormat;


    internal abstract class SaveOptions
    {
        private string fileNameForSave;

        /// <summary>
        /// The constructor is protected, so only subclasses can be created.
        /// </summary>
        protected SaveOptions()
        {
        }
        /// <summary>
        /// Each subclass returns the writer that performs the actual save for its format.
        /// </summary>
        internal abstract IDocumentWriter Writer { get; }

        /// <summary>
        /// Each subclass states the content type of the output it produces.
        /// </summary>
        public abstract string ContentType { get; }

        #region Save options factories
        /// <summary>
        /// Gets an instance of SaveOptions associated to the provided file name.
        /// </summary>
        /// <param name="fileName">File name is checked for supported formats.</param>
        /// <returns>Instance of SaveOptions associated with the extension.</returns>
        internal static SaveOptions GetOptionsByExtension(string fileName)
        {
            // The extension is lower-cased before hashing, which makes the match case-insensitive:
            // an upper-case extension is treated like its lower-case form. A name without an
            // extension gives an empty string, which matches no case and ends in the Docx
            // fallback.
            string extension = Path.GetExtension(fileName).ToLowerInvariant();

            // The hash only narrows the choice to one case. The string comparison inside each case
            // then confirms the extension, because two different extensions could share a hash. If
            // the hash matches but the comparison fails, control breaks out of the switch and
            // falls through to the default.
            switch (StringHash.ComputeStringHash(extension))
            {
                case 71852739u:
                    if (extension == t.afc(946002425))
                        return TxtDefault;
                    break;
                case 1027080323u:
                    if (extension == t.afc(946002310))
                        return RtfDefault;
                    break;
                case 1680899145u:
                    if (extension == t.afc(946002323))
                        return PdfDefault;
                    break;
                case 3534858618u:
                    if (extension == t.afc(946212062))
                        return XmlDefault;
                    break;
                // Two separate extension cases both return the HTML fixed-layout settings.
                case 754654932u:
                    if (extension == t.afc(946007590))
                        return HtmlFixedDefault;
                    break;
                case 2641099312u:
                    if (extension == t.afc(946002328))
                        return HtmlFixedDefault;
                    break;
                // Image extensions build ImageSaveOptions directly with the matching
                // System.Drawing ImageFormat. TIFF and JPEG are each reached through two different
                // extension cases.
                case 3560597182u:
                    if (extension == t.afc(945951050))
                        return new ImageSaveOptions { ImageFormat = ImageFormat.Tiff };
                    break;
                case 4100894060u:
                    if (extension == t.afc(946002354))
                        return new ImageSaveOptions { ImageFormat = ImageFormat.Tiff };
                    break;
                case 4178554255u:
                    if (extension == t.afc(945950884))
                        return new ImageSaveOptions { ImageFormat = ImageFormat.Jpeg };
                    break;
                case 1388056268u:
                    if (extension == t.afc(945950879))
                        return new ImageSaveOptions { ImageFormat = ImageFormat.Jpeg };
                    break;
                case 175576948u:
                    if (extension == t.afc(945951080))
                        return new ImageSaveOptions { ImageFormat = ImageFormat.Bmp };
                    break;
                case 1128223456u:
                    if (extension == t.afc(945950909))
                        return new ImageSaveOptions { ImageFormat = ImageFormat.Png };
                    break;
                case 3620740732u:
                    if (extension == t.afc(945894213))
                        return new ImageSaveOptions { ImageFormat = ImageFormat.Icon };
                    break;
                case 1384894805u:
                    if (extension == t.afc(945950896))
                        return new ImageSaveOptions { ImageFormat = ImageFormat.Gif };
                    break;
                case 1464784447u:
                    if (extension == t.afc(945951062))
                        return new ImageSaveOptions { ImageFormat = ImageFormat.Emf };
                    break;
                case 1928100785u:
                    if (extension == t.afc(945951075))
                        return new ImageSaveOptions { ImageFormat = ImageFormat.Wmf };
                    break;
                // An extension that reaches this case does not get a result back, because reading
                // XpsDefault throws.
                case 3051706166u:
                    if (extension == t.afc(945894225))
                        return XpsDefault;
                    break;
            }
            // Any extension that matched no case, or whose hash matched but whose string did not,
            // ends here with Docx settings.
            return DocxDefault;
        }

        /// <summary>
        /// Default settings for Docx save format.
        /// </summary>
        public static DocxSaveOptions DocxDefault
        {
            // This getter and the ones below all return a new instance, so a caller may change the
            // result without affecting anyone else.
            get { return new DocxSaveOptions(); }
        }

        /// <summary>
        /// Default settings for Rtf save format.
        /// </summary>
        public static RtfSaveOptions RtfDefault
        {
            get { return new RtfSaveOptions(); }
        }

        /// <summary>
        /// Default settings for Txt save format.
        /// </summary>
        public static TxtSaveOptions TxtDefault
        {
            get { return new TxtSaveOptions(); }
        }

        /// <summary>
        /// Default settings for Xml save format.
        /// </summary>
        public static XmlSaveOptions XmlDefault
        {
            get { return new XmlSaveOptions(); }
        }

        /// <summary>
        /// Default settings for Html flowing save format.
        /// </summary>
        public static HtmlFlowingSaveOptions HtmlFlowingDefault
        {
            get { return new HtmlFlowingSaveOptions(); }
        }

        /// <summary>
        /// Default settings for Html fixed save format.
        /// </summary>
        public static HtmlFixedSaveOptions HtmlFixedDefault
        {
            get { return new HtmlFixedSaveOptions(); }
        }

        /// <summary>
        /// Default settings for Pdf save format.
        /// </summary>
        public static PdfSaveOptions PdfDefault
        {
            get { return new PdfSaveOptions(); }
        }

        /// <summary>
        /// Default settings for any image save format.
        /// </summary>
        public static ImageSaveOptions ImageDefault
        {
            get { return new ImageSaveOptions(); }
        }

        /// <summary>
        /// Default settings for Xps save format.
        /// </summary>
        public static XpsSaveOptions XpsDefault
        {
            get
            {
                // There are no options to return here: the getter always throws FormatException,
                // and GetOptionsByExtension passes that exception on for the matching extension.
                throw new FormatException("XPS is deprecated and not supported anymore.")
                {
                    HelpLink = "https://pdfium.googlesource.com/pdfium/+/refs/heads/master/PDFiumShift.md"
                };
            }
        }
        #endregion
        // The path to the file to which the document will be saved.
        internal string FileNameForSave
        {
            get { return this.fileNameForSave; }
            set { this.fileNameForSave = value; }
        }
    }
}

using System;
using System.Drawing;
using System.Text;
using System.IO;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Represents options for saving a document in HTML format.
    /// </summary>
    internal abstract class HtmlSaveOptions : SaveOptions
    {
        /// <summary>Initializes a new instance of the <see cref="HtmlSaveOptions"/> class.</summary>
        protected HtmlSaveOptions() : base()
        {
            // The Encoding setter rejects null, so this assignment makes sure the getter never
            // returns null, even on a fresh instance.
            this.Encoding = Encoding.UTF8;
            this.Version = HtmlVersion.Html5;
            this.CssExportMode = CssExportMode.Inline;
            this.CssFileName = null;
            this.CssStream = null;
            this.KeepCssStreamOpen = false;
            this.EmbedImages = false;
            this.ImagesDirectoryPath = null;
            this.ImagesDirectorySrcPath = null;
            this.ImageSavingCallback = null;
            this.ProduceOnlyHtmlBody = false;
            this.UseNumericCharacterReference = false;
            this.Title = "Word 2003 XML Document";
            // This starts as an empty string rather than null, unlike the size and colour
            // overrides below. Code that tests for "no override" has to treat an empty string as
            // unset.
            this.SingleFontFamily = string.Empty;
            // Null means no single font size is forced. Any value replaces the sizes taken from
            // the document.
            this.SingleFontSize = null;
            this.SingleFontColor = null;
            // The value is stored without a range check. Any clamping to the range a JPEG encoder
            // accepts has to happen where the value is used.
            this.EmbeddedJpegQuality = 90;
            this.EmbeddedImagesFormat = EmbImagesFormat.Auto;
            this.MeasurementUnits = LengthUnit.Point;
        }

        /// <summary>
        /// Gets the internet media type (also known as MIME type, Content type) 
        /// for HTML format.
        /// </summary>
        public override string ContentType
        {
            get { return "text/html"; }
        }

        /// <summary>
        /// When this is non-empty, it names one font family to use for the whole output instead of
        /// the document's own fonts.
        /// </summary>
        public string SingleFontFamily { get; set; }

        /// <summary>
        /// This is nullable so that "not set" can be told apart from a real size. Null keeps the
        /// document's own sizes.
        /// </summary>
        public float? SingleFontSize { get; set; }

        /// <summary>
        /// Null keeps the document's own colours. A value forces one colour for all text.
        /// </summary>
        public Color? SingleFontColor { get; set; }

        /// <summary>Gets or sets the output encoding.</summary>
        /// <value>Output encoding. Default value is the UTF-8.</value>
        public Encoding Encoding
        {
            get { return encoding; }
            set
            {
                // Null is refused here, so writers can rely on a usable encoding. The exception
                // gives no parameter name.
                if (value == null)
                    throw new ArgumentNullException();
                encoding = value;
            }
        }
        Encoding encoding;

        /// <summary>Gets or sets HTML or XHTML output format.</summary>
        /// <value>
        /// HTML or XHTML output format. This property has <see cref="HtmlVersion.Html5"/> value by default.
        /// </value>
        /// <seealso cref="Version"/>
        public HtmlVersion Version { get; set; }

        public LengthUnit MeasurementUnits { get; set; }


        /// <summary>Gets or sets the output CSS mode.</summary>
        /// <value>
        /// Output CSS mode. This property has <see cref="CssExportMode.Inline"/> value by default.
        /// </value>
        public CssExportMode CssExportMode { get; set; }

        #region Using for Export CSS as Separated File

        /// <summary>
        /// Gets or sets the name of CSS file.
        /// </summary>
        /// <value>The name of CSS file.</value>
        /// <remarks>
        /// This property has real meaning only if the <see cref="CssExportMode"/> property is set to <see cref="CssExportMode.SeparatedFile"/>.
        /// </remarks>
        public string CssFileName { get; set; }

        /// <summary>Gets or sets the output stream for CSS information.</summary>
        /// <value>The output stream for CSS information.</value>
        /// <remarks>
        /// This property has real meaning only if the <see cref="CssExportMode"/> property is set to <see cref="CssExportMode.SeparatedFile"/>.
        /// </remarks>
        public Stream CssStream { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates whether to keep
        /// the output stream for CSS information open after finishing of export.
        /// </summary>
        /// <value>
        /// <b>true</b> to keep the output stream for CSS information open after finishing of exporting;
        /// otherwise, <b>false</b>. The default value is <b>false</b>.
        /// </value>
        public bool KeepCssStreamOpen { get; set; }

        #endregion

        #region Using for Export Images

        /// <summary>
        /// Gets or sets a value indicating whether images will be exported as embedded code in generate HTML.
        /// </summary>
        /// <value>
        /// <b>true</b> to return images to HTML as embedded code; <b>false</b> to save images as files.
        /// The default value is <b>false</b>.
        /// </value>
        public bool EmbedImages { get; set; }

        /// <summary>
        /// Gets or sets the file system directory full path for images exported from a document.
        /// </summary>
        /// <value>
        /// The file system directory full path for exported images.
        /// </value>
        /// <remarks>
        /// If path not exist, it will be create automatically.
        /// </remarks>
        public string ImagesDirectoryPath { get; set; }

        /// <summary>
        /// Gets or sets a string to use as the path part of the export image Src property in HTML.
        /// </summary>
        /// <value>
        /// The string to use as the path to exported files specified in img Src property in HTML.
        /// </value>
        public string ImagesDirectorySrcPath { get; set; }

        /// <summary>Gets or sets a callback object that allows control over the exporting of images.</summary>
        /// <value>The object for controlling exporting of images.</value>
        /// <remarks><see cref="ImageSavingCallback"/> have priority over <see cref="ImagesDirectoryPath"/>.</remarks>
        public IHtmlImageSavingCallback ImageSavingCallback { get; set; }

        #endregion


        /// <summary>Gets or sets a value that indicates whether to output only HTML-body on exporting to HTML, XHTML.</summary>
        /// <value>
        /// <b>true</b> to export only HTML-document's body within the &lt;body&gt;...&lt;/body&gt; HTML tags
        /// on exporting to HTML, XHTML; <b>false</b> to export HTML-document as a whole.
        /// The default value is <b>false</b>.
        /// </value>
        public bool ProduceOnlyHtmlBody {get; set;}

        /// <summary>
        /// When this is true, characters are written as numeric references instead of named
        /// entities.
        /// </summary>
        public bool UseNumericCharacterReference { get; set; }

        /// <summary>
        /// This becomes the document title when the whole page is produced. It has no effect on its
        /// own when only the body is written.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets value of JPEG quality.
        /// </summary>
        public int EmbeddedJpegQuality { get; set; }

        /// <summary>
        /// Gets or sets value of embedded images format.
        /// </summary>
        public EmbImagesFormat EmbeddedImagesFormat { get; set; }



        /// <summary>
        /// With Auto, the format for each embedded image is picked per image. Jpeg and Png force
        /// one format for all of them. EmbeddedJpegQuality applies only when JPEG is written.
        /// </summary>
        public enum EmbImagesFormat
        {
            Auto,
            Jpeg,
            Png,
        }

    }
}

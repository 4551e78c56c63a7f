/*
 * Chooses a loading configuration for a file from its extension and exposes factory properties for
 * each supported format. Each concrete options type supplies its IDocumentReader through Reader.
 */
using System;
using System.IO;

namespace PrivovanSoft.Document
{
    internal abstract class LoadOptions
    {
        /// <exclude/>
        internal abstract IDocumentReader Reader { get; }

        /// <exclude/>
        internal static LoadOptions GetOptionsByExtension(string data, LoadOptions DEF_OPT)
        {
            // Path.GetExtension keeps the leading dot, and lower-casing makes the comparisons
            // below case-insensitive.
            string extension = Path.GetExtension(data).ToLowerInvariant();

            if (extension == ALPruebas_6.GetString(ALLoadFromUS.NewString_115))
                return DocDefault;
            if (extension == ALPruebas_6.GetString(ALLoadFromUS.NewString_116))
                return DocxDefault;
            if (extension == ALPruebas_6.GetString(ALLoadFromUS.NewString_117))
                return TxtDefault;
            if (extension == ALPruebas_6.GetString(ALLoadFromUS.NewString_118))
                return RtfDefault;
            if (extension == ALPruebas_6.GetString(ALLoadFromUS.NewString_119))
                return PdfDefault;
            if (extension == ALPruebas_6.GetString(ALLoadFromUS.NewString_120) ||
                extension == ALPruebas_6.GetString(ALLoadFromUS.NewString_121))
                return HtmlDefault;
            // Seven extensions map to image loading and two map to HTML; the first matching test
            // wins.
            if (extension == ALPruebas_6.GetString(ALLoadFromUS.NewString_122) ||
                extension == ALPruebas_6.GetString(ALLoadFromUS.NewString_123) ||
                extension == ALPruebas_6.GetString(ALLoadFromUS.NewString_124) ||
                extension == ALPruebas_6.GetString(ALLoadFromUS.NewString_125) ||
                extension == ALPruebas_6.GetString(ALLoadFromUS.NewString_126) ||
                extension == ALPruebas_6.GetString(ALLoadFromUS.NewString_127) ||
                extension == ALPruebas_6.GetString(ALLoadFromUS.NewString_128))
                return ImageDefault;

            // An unrecognised extension returns the caller's fallback unchanged, which may be
            // null.
            return DEF_OPT;
        }

        protected LoadOptions() { }

        /// <summary>
        /// Each access constructs a new options object; no instance is cached or shared.
        /// </summary>
        public static DocxLoadOptions DocxDefault { get { return new DocxLoadOptions(); } }
        public static DocLoadOptions DocDefault { get { return new DocLoadOptions(); } }
        public static HtmlLoadOptions HtmlDefault { get { return new HtmlLoadOptions(); } }
        public static RtfLoadOptions RtfDefault { get { return new RtfLoadOptions(); } }
        public static TxtLoadOptions TxtDefault { get { return new TxtLoadOptions(); } }
        public static ImageLoadOptions ImageDefault { get { return new ImageLoadOptions(); } }
        public static PdfLoadOptions PdfDefault { get { return new PdfLoadOptions(); } }
    }
}

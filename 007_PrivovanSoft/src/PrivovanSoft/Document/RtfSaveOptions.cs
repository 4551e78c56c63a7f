using System;
using System.Text;
using PrivovanSoft.Document.Rtf;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// RTF save options.
    /// </summary>
    internal sealed class RtfSaveOptions : SaveOptions
    {
        // The encoding of RTF document.
        Encoding encoding;
        // Determines whether to calculate list items.
        bool calculateListItems;
        // Determines the quality of embedded jPEG images.
        int embeddedJpegQuality;

        // Determines the format of embedded images.
        EmbeddedImagesFormat embeddedImageFormat;

        /// <summary>
        /// Determines the format of embedded images.
        /// </summary>
        public enum EmbeddedImagesFormat
        {
            /// <summary>
            /// The format of embedded images in RTF is automatically chosen by the library.
            /// </summary>
            Auto,
            /// <summary>
            /// Force images embedded into RTF as jpeg.
            /// </summary>
            Jpeg,
            /// <summary>
            /// Force images embedded into RTF as png.
            /// </summary>
            Png
        }

        /// <summary>
        /// Initializes the RtfSaveOptions class.
        /// </summary>
        public RtfSaveOptions()
        {            
            // Code page 0 asks the platform for its default encoding; on .NET 6 this returns the
            // default encoding rather than a Windows ANSI code page unless a code page provider is
            // registered.
            this.Encoding = Encoding.GetEncoding(0); // internal (local) encoding of the system
            // Quality is stored unchecked here, so any range limits are left to the code that
            // encodes the image.
            this.EmbeddedJpegQuality = 90;
            // Auto leaves the choice between JPEG and PNG to the writer for each picture.
            this.EmbeddedImageFormat = EmbeddedImagesFormat.Auto;
            // List numbers are calculated by default, so the saved text carries the numbering as
            // it appears.
            this.CalculateListItems = true;
        }

        /// <summary>
        /// The encoding of RTF document.
        /// </summary>
        public Encoding Encoding
        {
            get
            {
                return encoding;
            }
            set
            {
                // Null is rejected because the writer needs an encoding to convert characters; the
                // constructor always sets one, so the field is never null after construction.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                encoding = value;
            }
        }

        /// <summary>
        /// Determines whether to calculate list items.
        /// </summary>
        public bool CalculateListItems
        {
            get
            {
                return calculateListItems;
            }
            set
            {
                calculateListItems = value;
            }
        }

        /// <summary>
        /// Determines the quality of embedded jPEG images.
        /// </summary>
        public int EmbeddedJpegQuality
        {
            set
            {
                this.embeddedJpegQuality = value;
            }
            get
            {
                return this.embeddedJpegQuality;
            }
        }

        /// <summary>
        /// Determines the format of embedded images.
        /// </summary>
        public EmbeddedImagesFormat EmbeddedImageFormat
        {
            get
            {
                return this.embeddedImageFormat;
            }
            set
            {
                this.embeddedImageFormat = value;
            }
        }

        /// <summary>
        /// Document writer.
        /// </summary>
        internal override IDocumentWriter Writer
        {
            get
            {
                // A new writer is created on every read, so callers should fetch it once per save
                // rather than share state through it.
                return new RtfWriter();
            }
        }

        /// <summary>
        /// ContentType
        /// </summary>
        public override string ContentType
        {
            get
            {
                return "application/rtf";
            }
        }
    }
}

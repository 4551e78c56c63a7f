using System;

namespace PrivovanSoft.Document
{
    internal sealed class DocxLoadOptions : LoadOptions
    {
        #region Constructors

        public DocxLoadOptions()
        {
            // An empty string means no password.
            this.Password = String.Empty;
            this.EmbedExternalImages = true;
            this.preserveUnsupportedFeatures = true;
        }

        #endregion Constructors

        internal override IDocumentReader Reader
        {
            // A new reader is created on each access, so no state is kept between loads.
            get { return new DocX.DocXReader(); }
        }

        #region Password

        private string password;

        /// <summary>
        /// Encryption password.
        /// </summary>
        public string Password
        {
            get { return this.password; }
            set { this.password = value; }
        }

        #endregion Password

        #region ConvertExternalImages

        private bool embedExternalImages;

        /// <summary>
        /// Gets or sets a value indicating whether convert all external images of the App.Document
        /// into the local image buffers to use them at DocumentCore.Render and DocumentCore.Load/Save methods.
        /// </summary>
        public bool EmbedExternalImages
        {
            get { return this.embedExternalImages; }
            set { this.embedExternalImages = value; }
        }

        #endregion ConvertExternalImages

        #region PreserveUnsupportedFeatures

        private bool preserveUnsupportedFeatures;

        /// <summary>
        /// Gets or sets a value indicating whether to preserve unsupported content when loading the document.
        /// </summary>
        public bool PreserveUnsupportedFeatures
        {
            get { return this.preserveUnsupportedFeatures; }
            set { this.preserveUnsupportedFeatures = value; }
        }

        #endregion PreserveUnsupportedFeatures
    }
}

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Options for saving the tables of a paginated document as XML.
    /// </summary>
    internal sealed class XmlSaveOptions : SaveOptions
    {
        public XmlSaveOptions()
        {
        }

        public override string ContentType
        {
            get { return "application/xml"; }
        }

        /// <summary>
        /// The XML writer (Xml/XmlWriter.cs) is not in this build, so there is no writer and
        /// DocumentCore.Save throws NotSupportedException.
        /// </summary>
        internal override IDocumentWriter Writer
        {
            get { return null; }
        }
    }
}

namespace PrivovanSoft.Document.Pdf.Writer
{
    /// <summary>
    /// The 'PdfObject' class is a base class for all indirect objects the writer numbers and
    /// renders.
    /// </summary>
    internal abstract class PdfObject
    {
        private int _objectNumber;

        /// <summary>
        /// Gets the number the object is written and referred to under ("N 0 obj", "N 0 R").
        /// </summary>
        public int ObjectNumber
        {
            get { return _objectNumber; }
        }

        /// <summary>
        /// Writes the object, and the objects only it refers to, to the writer's stream.
        /// </summary>
        public abstract void Render(PdfWriter writer);

        protected PdfObject(int objectNumber)
        {
            _objectNumber = objectNumber;
        }
    }
}

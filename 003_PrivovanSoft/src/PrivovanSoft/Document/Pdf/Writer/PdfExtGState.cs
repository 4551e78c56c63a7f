namespace PrivovanSoft.Document.Pdf.Writer
{
    /// <summary>
    /// A graphics state parameter dictionary that sets the stroking or the non-stroking alpha.
    /// Alphas are kept as 0 to 255 (the colour's A) and written as 0 to 1; -1 leaves one unset.
    /// </summary>
    internal class PdfExtGState : PdfObject
    {
        private int _strokingAlpha = -1;
        private int _nonStrokingAlpha = -1;

        public int StrokingAlpha
        {
            get { return _strokingAlpha; }
            set { _strokingAlpha = value; }
        }

        public int NonStrokingAlpha
        {
            get { return _nonStrokingAlpha; }
            set { _nonStrokingAlpha = value; }
        }

        public override void Render(PdfWriter writer)
        {
            writer.BeginObject(ObjectNumber);
            writer.BeginDict();

            writer.WriteLine("/Type /ExtGState");
            if (_strokingAlpha >= 0)
            {
                writer.WriteLine("/CA " + PdfWriter.DoubleToString4(_strokingAlpha / 255.0));
            }
            if (_nonStrokingAlpha >= 0)
            {
                writer.WriteLine("/ca " + PdfWriter.DoubleToString4(_nonStrokingAlpha / 255.0));
            }

            writer.EndDict();
            writer.EndObject();
        }

        public PdfExtGState(int objectNumber)
            : base(objectNumber)
        {
        }
    }
}

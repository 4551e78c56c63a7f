using System.Drawing;

namespace PrivovanSoft.Document.Pdf.Reader
{
    /// <summary>
    /// Implements a pattern color space.
    /// </summary>
    internal class PatternColorSpace : BaseColorSpace
    {
        public BaseColorSpace baseCS = null;
        public BasePattern pattern = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="PatternColorSpace"/> class.
		/// </summary>
		/// <param name="csa">The cs array.</param>
		public PatternColorSpace(PdfArray csa)
		{
			this.pattern = null;
			// Element 1, when present, is the base colour space. Without it baseCS stays null.
			if (csa.Size > 1)
			{
				PdfObject csi = csa.GetDirectObject(1);
				this.baseCS = BaseColorSpace.CreateColorSpace(csi);
			}
			else
				this.baseCS = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PatternColorSpace"/> class.
		/// </summary>
		public PatternColorSpace()
		{
			// The pattern is not known at construction and stays null here.
			this.pattern = null;
			this.baseCS = null;
		}

    }
}

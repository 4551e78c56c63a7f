using System.Text;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pdf.Writer
{
    /// <summary>
    /// A form field of the document (text, check box or drop-down) kept as an AcroForm widget
    /// annotation with the field's name and current value.
    /// </summary>
    internal sealed class PdfFormField : PdfAnnotation
    {
        private Field _field;
        private PdfPage _page;

        public override void Render(PdfWriter writer)
        {
            writer.BeginObject(this.ObjectNumber);
            writer.BeginDict();

            writer.WriteLine("/Type /Annot");
            writer.WriteLine("/Subtype /Widget");
            if (writer.Options.Compliance == PdfCompliance.PDF_A)
                writer.WriteLine("/F 4");
            writer.WriteLine(string.Format("/Rect [{0} {1} {2} {3}]",
                PdfWriter.DoubleToString4(this._rect.Left),
                PdfWriter.DoubleToString4(this._rect.Bottom),
                PdfWriter.DoubleToString4(this._rect.Right),
                PdfWriter.DoubleToString4(this._rect.Top)));
            writer.WriteLine(string.Format("/P {0} 0 R", _page.ObjectNumber));

            string name = _field.FormData.Name;
            writer.WriteLine(string.Format("/T {0}", writer.GetPdfString(string.IsNullOrEmpty(name) ? "Field" + this.ObjectNumber : name)));

            FormCheckBoxData checkBox = _field.FormData as FormCheckBoxData;
            FormDropDownData dropDown = _field.FormData as FormDropDownData;
            if (checkBox != null)
            {
                string state = checkBox.ValueOrDefault != 0 ? "/Yes" : "/Off";
                writer.WriteLine("/FT /Btn");
                writer.WriteLine("/V " + state + " /AS " + state);
            }
            else if (dropDown != null)
            {
                writer.WriteLine("/FT /Ch /Ff 131072");
                writer.WriteString("/Opt [ ");
                foreach (string item in dropDown.Items)
                    writer.WriteString(writer.GetPdfString(item) + " ");
                writer.WriteLine("]");
                writer.WriteLine("/V " + writer.GetPdfString(dropDown.ValueOrDefault ?? ""));
            }
            else
            {
                StringBuilder text = new StringBuilder();
                foreach (Inline inline in _field.ResultInlines)
                    if (inline is Run)
                        text.Append(((Run)inline).Text);
                writer.WriteLine("/FT /Tx");
                writer.WriteLine("/V " + writer.GetPdfString(text.ToString()));
            }

            writer.EndDict();
            writer.EndObject();
        }

        public PdfFormField(int objectNumber, Field field, Rectangle rect, PdfPage page)
            : base(objectNumber, rect)
        {
            _field = field;
            _page = page;
        }
    }
}

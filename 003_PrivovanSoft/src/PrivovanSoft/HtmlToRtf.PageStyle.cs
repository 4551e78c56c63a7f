namespace PrivovanSoft
{
    internal partial class HtmlToRtf
    {
        /// <summary>
        /// A length in points, as the document's PageSetup gives it.
        /// </summary>
        internal sealed class Length
        {
            public double _value;

            public Length(double value)
            {
                this._value = value;
            }
        }

        /// <summary>
        /// Page size, margins and orientation of the RTF. Letter with 1 inch margins until set.
        /// </summary>
        internal sealed class PageStyleSettings
        {
            public PageSizeSettings PageSize = new PageSizeSettings();
            public Length PageMarginTop = new Length(72);
            public Length PageMarginRight = new Length(72);
            public Length PageMarginBottom = new Length(72);
            public Length PageMarginLeft = new Length(72);
            public OrientationSettings PageOrientation = new OrientationSettings();
        }

        internal sealed class OrientationSettings
        {
            internal bool _landscape;

            public void Portrait()
            {
                this._landscape = false;
            }

            public void Landscape()
            {
                this._landscape = true;
            }
        }

        /// <summary>
        /// The presets set the portrait size of the paper: ISO 216/269 and DL in millimetres,
        /// the US sizes in inches.
        /// </summary>
        internal sealed class PageSizeSettings
        {
            public Length Width = new Length(612);
            public Length Height = new Length(792);

            private void Mm(double width, double height)
            {
                this.Width._value = width * 72 / 25.4;
                this.Height._value = height * 72 / 25.4;
            }

            private void In(double width, double height)
            {
                this.Width._value = width * 72;
                this.Height._value = height * 72;
            }

            public void A0() { Mm(841, 1189); }
            public void A1() { Mm(594, 841); }
            public void A2() { Mm(420, 594); }
            public void A3() { Mm(297, 420); }
            public void A4() { Mm(210, 297); }
            public void A5() { Mm(148, 210); }
            public void A6() { Mm(105, 148); }
            public void A7() { Mm(74, 105); }
            public void B0() { Mm(1000, 1414); }
            public void B1() { Mm(707, 1000); }
            public void B2() { Mm(500, 707); }
            public void B3() { Mm(353, 500); }
            public void B4() { Mm(250, 353); }
            public void B5() { Mm(176, 250); }
            public void B6() { Mm(125, 176); }
            public void B7() { Mm(88, 125); }
            public void C0() { Mm(917, 1297); }
            public void C1() { Mm(648, 917); }
            public void C2() { Mm(458, 648); }
            public void C3() { Mm(324, 458); }
            public void C4() { Mm(229, 324); }
            public void C5() { Mm(162, 229); }
            public void C6() { Mm(114, 162); }
            public void C7() { Mm(81, 114); }
            public void EnvelopeC5() { Mm(162, 229); }
            public void EnvelopeC6() { Mm(114, 162); }
            public void EnvelopeDL() { Mm(110, 220); }
            public void Executive() { In(7.25, 10.5); }
            public void LedgerTabloid() { In(11, 17); }
            public void Legal() { In(8.5, 14); }
            public void Letter() { In(8.5, 11); }
            public void Paper11x17() { In(11, 17); }
        }
    }
}

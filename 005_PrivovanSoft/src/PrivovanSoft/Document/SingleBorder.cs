/*
 * Value type that describes a border on one side: style, color, width in points and spacing, with
 * width and spacing kept non-negative. Layout code reads RenderedWidth and RenderedSpacing, which
 * adjust the stored values according to style. Equality, hashing and the merge check compare the
 * stored fields. CompareTo orders borders by a strength score and ranks None and Nil as weakest.
 */
using System;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Represents information about a border on one side of an element or a document.
    /// </summary>
    internal struct SingleBorder : IEquatable<SingleBorder>, IComparable
    {
        private BorderStyle style;
        private Color color;
        private double width;
        private double spacing;

        /// <summary>
        /// Width or spacing below zero throws ArgumentException, while style and color are accepted
        /// as given. A width of exactly 0 is allowed, and None uses it.
        /// </summary>
        public SingleBorder(BorderStyle style, Color color, double width, double spacing)
        {
            this.style = style;
            this.color = color;
            if (width < 0)
                throw new ArgumentException();
            this.width = width;
            if(spacing < 0)
                throw new ArgumentException();
            this.spacing = spacing;
        }

        public SingleBorder(BorderStyle style, Color color, double width)
            : this(style, color, width, 0)
        {
        }
        /// <summary>
        /// Shared empty border with style None, an empty color, and zero width and spacing.
        /// </summary>
        public static readonly SingleBorder None = new SingleBorder(BorderStyle.None, Color.Empty, 0, 0);
        /// <summary>
        /// Gets the border style.
        /// </summary>
        public BorderStyle Style
        {
            get { return this.style; }
        }

        /// <summary>
        /// Gets the border color.
        /// </summary>
        public Color Color
        {
            get { return this.color; }
        }

        /// <summary>
        /// Gets the border width in points.
        /// </summary>
        public double Width
        {
            get { return this.width; }
        }

        /// <summary>
        /// Width actually drawn, in points. Multi-line styles add to the nominal width to cover
        /// their extra lines and gaps, and every result is scaled by 0.7. For example, a Double
        /// border of width 1 renders as 1 * 3 * 0.7 = 2.1, and a style that reaches the default
        /// branch with width 2 renders as 1.4.
        /// </summary>
        internal double RenderedWidth
        {
            get
            {
                switch (this.style)
                {
                    case BorderStyle.ThinThickSmallGap:
                    case BorderStyle.ThickThinSmallGap:
                        // Example: width 1 gives (1 + 2 - 0.8) * 0.7 = 1.54.
                        return (this.width + 2 - 0.8) * 0.7;

                    case BorderStyle.Triple:
                        return (this.width) * 5 * 0.7;

                    case BorderStyle.Double:
                        return (this.width) * 3 * 0.7;

                    case BorderStyle.ThinThickThinSmallGap:
                        // 1 - gap between lines
                        return (this.width + 4 - 1) * 0.7;

                    case BorderStyle.ThinThickMediumGap:
                    case BorderStyle.ThickThinMediumGap:
                        return (this.width) * 2 * 0.7;

                    case BorderStyle.ThinThickThinMediumGap:
                        return (this.width) * 3 * 0.7;

                    case BorderStyle.ThinThickLargeGap:
                    case BorderStyle.ThickThinLargeGap:
                        return (this.width + 3 - 0.8) * 0.7;

                    // Here the width counts twice, so width 1 gives (2 + 4 - 1) * 0.7 = 3.5.
                    case BorderStyle.ThinThickThinLargeGap:
                        // 1 - gap between lines
                        return (this.width * 2 + 4 - 1) * 0.7;

                    // Wave and DoubleWave use the same formula, so width 1 gives (2 + 1.5) * 0.7 =
                    // 2.45 for both.
                    case BorderStyle.Wave:
                        return (this.width * 2 + 1.5) * 0.7;

                    case BorderStyle.DoubleWave:
                        return (this.width * 2 + 1.5) * 0.7;

                    default:
                        return this.width * 0.7;

                }
            }
        }
        public double Spacing
        {
            get { return this.spacing; }
            set
            {
                if (value < 0)
                    throw new ArgumentException();
                this.spacing = value;
            }
        }

        internal double RenderedSpacing
        {
            get
            {
                // This relies on enum order: None, and any style whose numeric value is not above
                // None, draws no spacing. A border that draws no line therefore reserves no gap.
                if (this.Style <= BorderStyle.None)
                    return 0;
                else
                    return this.spacing;
            }
        }
        /// <summary>
        /// Merging needs a visible style (neither None nor Nil) and equal style, width and spacing.
        /// Color is not compared, so borders that differ only in color can still merge.
        /// </summary>
        internal bool IsCanMerge(SingleBorder another)
        {
            return this.Style != BorderStyle.None &&
                this.Style != BorderStyle.Nil &&
                this.Style == another.Style && this.Width == another.Width && this.Spacing == another.Spacing;
        }
        /// <summary>
        /// Unlike IsCanMerge, equality also compares color. Doubles are compared exactly, so widths
        /// that differ only by rounding are unequal.
        /// </summary>
        public static bool operator ==(SingleBorder a, SingleBorder b)
        {
            return (a.Style == b.Style && a.Color == b.Color && a.Width == b.Width && a.Spacing == b.Spacing);
        }

        public static bool operator !=(SingleBorder a, SingleBorder b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return ((obj is SingleBorder) && Equals((SingleBorder)obj));
        }

        public bool Equals(SingleBorder other)
        {
            return (this == other);
        }

        /// <summary>
        /// The hash uses the same four fields that == compares, so equal borders hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return HashUtils.CombineHashCodes(new int[] {
                this.style.GetHashCode(),
                this.color.GetHashCode(),
                this.width.GetHashCode(),
                this.spacing.GetHashCode()
                });
        }

        /// <summary>
        /// Compares this border with another one and determines relation.
        /// </summary>
        /// <param name="obj">A border to compare with.</param>
        /// <returns>
        /// <para>Less than zero if this border is considered weaker than <paramref name="obj"/>.</para>
        /// <para>Zero if borders are considered equal.</para>
        /// <para>Greater than zero if this border is considered stronger than <paramref name="obj"/>.</para>
        /// </returns>
        public int CompareTo(object obj)
        {
            // The cast throws InvalidCastException when obj is not a SingleBorder, and
            // NullReferenceException when obj is null.
            SingleBorder w = this;
            SingleBorder s = (SingleBorder)obj;

            // Ignore None.
            if (w == None || w.Style == BorderStyle.None || w.Style == BorderStyle.Nil)
                return -1;
            else if (s == None || s.Style == BorderStyle.None || s.Style == BorderStyle.Nil)
                return 1;

            // Strength is width times 8 times the style's numeric value, so the position of a
            // style in the enum matters as much as width. Example: width 1 with style value 3
            // scores 24 and beats width 2 with style value 1, which scores 16. Equal scores fall
            // back to the larger style value. The result is 0 only when score and style both
            // match, even if the colors differ.
            double wWidth = w.Width * (8 * (int)(w.Style));
            double sWidth = s.Width * (8 * (int)s.Style);
            if (wWidth > sWidth)
                return 1;
            else if (wWidth < sWidth)
                return -1;
            else if (w.Style > s.Style)
                return 1;
            else if (w.Style < s.Style)
                return -1;

            return 0;
        }
    }
}

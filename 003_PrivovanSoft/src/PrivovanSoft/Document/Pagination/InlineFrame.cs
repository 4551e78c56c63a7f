/*
 * Base for frames placed inside a line, holding the inherited character format, its metrics and
 * the InlineFlags given at construction. The virtual Is* tests all default to false for subclasses
 * to override, while IsAutoUpdate, IsList and IsNote read the flags. OuterBounds grows the frame's
 * Bounds by its character border, sharing that border with neighbours that have the same one.
 */
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
    abstract class InlineFrame : FrameBase
    {
        private InlineFlags _flags;
        private CharacterFormatData _characterFormat;
        protected CharMetrics _metrics;

        #region Properties

        public virtual bool IsTab
        {
            get { return false; }
        }

        public virtual bool IsSpace
        {
            get { return false; }
        }

        public virtual bool IsWhiteSpace
        {
            get { return false; }
        }

        public virtual bool IsZeroWidth
        {
            get { return false; }
        }

        public virtual bool IsTermination
        {
            get { return false; }
        }

        public virtual bool IsFloating
        {
            get { return false; }
        }

        public virtual bool IsRTL
        {
            get { return false; }
        }

        public bool IsAutoUpdate
        {
            get { return _flags.HasFlag(InlineFlags.AutoUpdate); }
        }

        public bool IsList
        {
            get { return _flags.HasFlag(InlineFlags.List); }
        }

        public bool IsNote
        {
            get { return _flags.HasFlag(InlineFlags.Note); }
        }
        #endregion

        public Rectangle OuterBounds
        {
            get
            {
                // Floating and terminating frames get no border space.
                if (this is FloatingFrame || IsTermination)
                    return Bounds;

                // A neighbour that isn't an InlineFrame becomes null and is treated like having no
                // neighbour.
                InlineFrame left = SiblingsBefore(false).FirstOrDefault(f => !(f is FloatingFrame)) as InlineFrame;
                InlineFrame right = SiblingsAfter(false).FirstOrDefault(f => !(f is FloatingFrame)) as InlineFrame;

                double spaceLeft = 0.0;
                // Side space is added only where no neighbour exists or the border changes, while
                // top and bottom always get it; Bounds (10,0,20,12) with border 1, a matching left
                // neighbour and no right one give (10,-1,21,14).
                if (left == null || CharacterFormat.Border != left.CharacterFormat.Border)
                    spaceLeft = CharacterFormat.Border.Value.RenderedWidth;

                double spaceRight = 0.0;
                if (right == null || CharacterFormat.Border != right.CharacterFormat.Border)
                    spaceRight = CharacterFormat.Border.Value.RenderedWidth;

                return new Rectangle(
                    Bounds.Left - spaceLeft,
                    Bounds.Top - CharacterFormat.Border.Value.RenderedWidth,
                    Bounds.Width + spaceLeft + spaceRight,
                    Bounds.Height + CharacterFormat.Border.Value.RenderedWidth * 2);
            }
        }

        public CharacterFormatData CharacterFormat
        {
            get { return _characterFormat; }
        }

        public CharMetrics Metrics
        {
            get { return _metrics; }
        }

        public bool AllowKerning
        {
            // Kerning applies only when its value is positive and no larger than the font size:
            // Kerning 8 allows it at size 10 but not at 6.
            get { return _characterFormat.Kerning.Value > 0 && _characterFormat.Size.Value >= _characterFormat.Kerning.Value; }
        }

        #region Constructor

        public InlineFrame(FramesContainer parent, CharacterFormat format, InlineFlags flags)
            : base(parent)
        {
            _characterFormat = format.GetInheritedData(true, true);
            // Metrics start from the format's ASCII metrics; _metrics is protected, so subclasses
            // can replace it.
            _metrics = _characterFormat.ASCIIMetrics;
            _flags = flags;
        }
        #endregion
    }
}

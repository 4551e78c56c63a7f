/*
 * Holds a shape's text layout settings: anchoring, inner margins, overflow handling, wrapping,
 * direction, auto-fit, rotation with the shape, a default colour, and the list of text blocks.
 * Apart from the margin clamp, the properties are plain fields without validation.
 */
using System;
using System.Collections.Generic;
using SkiaSharp;

namespace PrivovanSoft.Excel.Drawing
{
    public sealed class ShapeText
    {
        private TextAnchoringType _anchoring;
        private Padding _margins;
        private TextHorizontalOverflowType _horzOverflow;
        private TextVerticalOverflowType _vertOverflow;
        private bool _wrapText;
        private TextDirection _textDirection;
        private ShapeAutoFit _autoFit;
        private bool _rotateWithShape;

        private List<Block> _blocks;

        private SKColor _color;

        /// <summary>
        /// Defaults are top anchoring, wrapping on, margins of 0.1 inch left and right and 0.05
        /// inch top and bottom, left-to-right text, no auto-fit, rotation with the shape, and black
        /// text. Both overflow settings keep their enum defaults.
        /// </summary>
        internal ShapeText(ShapeProperty shapeProperty)
        {
            _blocks = new List<Block>();

            Anchoring = TextAnchoringType.Top;
            WrapText = true;
            this.Margins = new Padding(0.1, 0.05, 0.1, 0.05, LengthUnit.Inch);
            this.TextDirection = TextDirection.LeftToRight;

            AutoFit = ShapeAutoFit.NoAutoFit;
            RotateWithShape = true;

            Color = SKColors.Black;
        }

        public TextAnchoringType Anchoring
        {
            get { return _anchoring; }
            set { _anchoring = value; }
        }

        public Padding Margins
        {
            get { return _margins; }
            set
            {
                // Each side is clamped at zero, so a Left of -0.2 becomes 0 while non-negative
                // sides pass through unchanged.
                _margins = new Padding(Math.Max(0.0, value.Left), Math.Max(0.0, value.Top), Math.Max(0.0, value.Right), Math.Max(0.0, value.Bottom));
            }
        }

        public TextHorizontalOverflowType HorizontalOverflow
        {
            get { return _horzOverflow; }
            set { _horzOverflow = value; }
        }

        public TextVerticalOverflowType VerticalOverflow
        {
            get { return _vertOverflow; }
            set { _vertOverflow = value; }
        }

        public bool WrapText
        {
            get { return _wrapText; }
            set { _wrapText = value; }
        }

        public TextDirection TextDirection
        {
            get { return _textDirection; }
            set { _textDirection = value; }
        }

        public ShapeAutoFit AutoFit
        {
            get { return _autoFit; }
            set { _autoFit = value; }
        }

        public bool RotateWithShape
        {
            get { return _rotateWithShape; }
            set { _rotateWithShape = value; }
        }

        /// <summary>
        /// Returns the live list, so callers add and remove blocks on it directly.
        /// </summary>
        public List<Block> Blocks
        {
            get { return _blocks; }
        }

        public SKColor Color
        {
            get { return _color; }
            set { _color = value; }
        }
    }
}

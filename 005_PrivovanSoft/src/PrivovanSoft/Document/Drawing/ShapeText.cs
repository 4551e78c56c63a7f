/*
 * Lays out and draws the text inside a shape. Format builds a TextBlock from Blocks within the
 * shape's size minus margins and outline, formatting it up to three times, and rewrites boundsSize
 * according to AutoFit. Render takes that block and places it by TextDirection, margins and the
 * block's top offset. It then clips the block and, for FitTextToShape, scales it into the shape.
 * For directions other than LeftToRight, both methods swap the shape's width and height, because
 * the lines run along the shape's height. Margins, AutoFit and TextDirection are read by both
 * methods, so changing them between a Format and the Render of its block places a block that was
 * laid out under other settings.
 */
using System;
using PrivovanSoft.Document.Pagination;

namespace PrivovanSoft.Document.Drawing
{
    internal sealed class ShapeText
    {
        TextAnchoringType anchoring;
        Padding margins;
        TextHorizontalOverflowType horizontalOverflow;
        TextVerticalOverflowType verticalOverflow;
        bool wrapText;
        TextDirection textDirection;
        ShapeAutoFit autoFit;
        bool rotateWithShape;
        /// <summary>
        /// Paragraph content of the shape. Its Parent is the owning Shape, which Format and Render
        /// cast in order to read the outline.
        /// </summary>
        BlockCollection blocks;


        internal ShapeText(Shape parent)
        {
            // Created with the owning shape as parent and an empty array of element types.
            this.blocks = new BlockCollection(parent, System.Array.Empty<ElementType>());
            this.Anchoring = TextAnchoringType.Top;
            this.WrapText = true;
            // Goes through the Margins setter, so the default passes the same clamp as any other
            // value.
            this.Margins = new Padding(0.1, 0.05, 0.1, 0.05, LengthUnit.Inch);
            this.TextDirection = TextDirection.LeftToRight;
            this.AutoFit = ShapeAutoFit.NoAutoFit;
            this.RotateWithShape = true;
        }

        /// <summary>
        /// Gets or sets the anchoring type.
        /// </summary>
        /// <remarks>Default: <see cref="TextAnchoringType.Top"/></remarks>
        public TextAnchoringType Anchoring
        {
            get { return this.anchoring; }
            set
            {
                anchoring = value;
            }
        }

        public Padding Margins
        {
            get
            {
                return this.margins;
            }
            set
            {
                // Each negative side becomes zero, so a negative margin can never enlarge the text
                // area in Format. The result is built with the four-value Padding constructor,
                // with no unit argument.
                this.margins = new Padding(Math.Max(0, value.Left), Math.Max(0, value.Top), Math.Max(0, value.Right), Math.Max(0, value.Bottom));
            }
        }

        public TextHorizontalOverflowType HorizontalOverflow
        {
            get { return this.horizontalOverflow; }
            set { this.horizontalOverflow = value; }
        }

        public TextVerticalOverflowType VerticalOverflow
        {
            get { return this.verticalOverflow; }
            set { this.verticalOverflow = value; }
        }

        public bool WrapText
        {
            get { return this.wrapText; }
            set { this.wrapText = value; }
        }

        public TextDirection TextDirection
        {
            get { return this.textDirection; }
            set { this.textDirection = value; }
        }

        public ShapeAutoFit AutoFit
        {
            get { return this.autoFit; }
            set { this.autoFit = value; }
        }

        public bool RotateWithShape
        {
            get { return this.rotateWithShape; }
            set { this.rotateWithShape = value; }
        }

        public BlockCollection Blocks
        {
            get { return this.blocks; }
        }

        internal TextBlock Format(RenderState state, ref Size boundsSize)
        {
            // Shape text is laid out as one unbroken area. Page and column breaks, floating
            // objects and notes are turned off, and text may run past the right edge only when
            // WrapText is false.
            FormatState fstate = new FormatState
            {
                Options = state.Options,
                Document = state.Document,
                Page = state.Page,
                Section = state.Section,
                AutoUpdateFields = state.AutoUpdateFields,
                AllowPageAndColumnBreak = false,
                AllowHorizontalOverflow = !this.WrapText,
                AllowVerticalOverflow = true,
                AllowFloatings = false,
                AllowNotes = false
            };
            fstate.CurrentCollection = this.Blocks;

            TextBlock tb = new TextBlock(null);

            // The outline counts only when its fill is not empty. Its width is then taken once
            // from each dimension of the text area.
            var shapeOutline = (this.blocks.Parent as Shape).Outline;
            var outlineWidth = !shapeOutline.Fill.IsEmpty ? shapeOutline.Width : 0;

            // Width stays zero when text neither wraps nor is fitted, because it will come from
            // the preferred width. Height stays zero for modes such as FitShapeToText, where the
            // shape follows the text. Example: a 200 by 100 shape with margins 7, 4, 7, 4 and a
            // visible outline 2 wide gives a 184 by 90 area under NoAutoFit.
            if (TextDirection == TextDirection.LeftToRight)
            {
                var widthTmp = (this.WrapText || this.AutoFit == ShapeAutoFit.FitTextToShape) ? Math.Max(0, boundsSize.Width - this.margins.Left - this.margins.Right - outlineWidth) : 0;
                var heightTmp = (this.AutoFit == ShapeAutoFit.NoAutoFit || this.AutoFit == ShapeAutoFit.FitTextToShape) ? Math.Max(0, boundsSize.Height - this.margins.Top - this.margins.Bottom - outlineWidth) : 0;

                tb.Bounds = new Rectangle(0, 0, widthTmp, heightTmp);
            }
            else
            {
                // For rotated text, the line length comes from the shape's height less the top and
                // bottom margins, and the text depth comes from its width less the left and right
                // margins.
                var widthTmp = (this.WrapText || this.AutoFit == ShapeAutoFit.FitTextToShape) ? Math.Max(0, boundsSize.Height - this.margins.Top - this.margins.Bottom - outlineWidth) : 0;
                var heightTmp = (this.AutoFit == ShapeAutoFit.NoAutoFit || this.AutoFit == ShapeAutoFit.FitTextToShape) ? Math.Max(0, boundsSize.Width - this.margins.Left - this.margins.Right - outlineWidth) : 0;

                tb.Bounds = new Rectangle(0, 0, widthTmp, heightTmp);
            }

            tb.Format(fstate);

            // Without wrapping, the first pass ran at width zero with horizontal overflow allowed.
            // Its preferred width becomes the real width, and after Clear a second pass lays the
            // text out at that width with overflow off.
            if (!this.WrapText)
            {
                double preferredWidth = tb.CalcPreferredParentWidth();
                tb.Bounds = new Rectangle(0, 0, preferredWidth, tb.Bounds.Height);
                fstate.AllowHorizontalOverflow = false;
                fstate.AllowVerticalOverflow = true;
                // CurrentCollection is set back to Blocks before every pass, so each pass starts
                // from the shape's own content.
                fstate.CurrentCollection = this.Blocks;

                tb.Clear();
                tb.Format(fstate);
            }

            switch (this.autoFit)
            {
                // The shape takes the text's size. The block height becomes the content height,
                // and boundsSize is rebuilt by adding margins and outline back. For rotated text,
                // the block's width and height go to the shape's height and width.
                case ShapeAutoFit.FitShapeToText:
                    {
                        Rectangle cb = tb.GetChildBounds();
                        tb.Bounds = new Rectangle(0, 0, tb.Bounds.Width, cb.Height);
                        if (TextDirection == TextDirection.LeftToRight)
                        {
                            boundsSize = new Size(tb.Bounds.Width + this.margins.Left + this.margins.Right + outlineWidth,
                                     tb.Bounds.Height + this.margins.Top + this.margins.Bottom + outlineWidth);
                        }
                        else
                        {
                            boundsSize = new Size(tb.Bounds.Height + this.margins.Left + this.margins.Right + outlineWidth,
                                    tb.Bounds.Width + this.margins.Top + this.margins.Bottom + outlineWidth);
                        }
                        break;
                    }
                case ShapeAutoFit.FitTextToShape:
                    {
                        // The extremes start inverted so that the first matching frame sets them.
                        var min_x = double.MaxValue;
                        var min_y = double.MaxValue;

                        var max_x = double.MinValue;
                        var max_y = double.MinValue;

                        // If no frame is found, the min and max values stay at their extremes and
                        // the width or height below falls back to zero.
                        foreach (FrameBase item in tb.GetChildFrames(true))
                        {
                            // Inline frames supply the horizontal extent and text regions the
                            // vertical extent, each measured relative to a TextRegion.
                            if (item is InlineFrame)
                            {
                                var chR = item.GetRelativeBounds(fc => fc is TextRegion);
                                min_x = Math.Min(min_x, chR.Left);
                                max_x = Math.Max(max_x, chR.Right);
                            }
                            else if (item is TextRegion)
                            {
                                var chR = item.GetRelativeBounds(fc => fc is TextRegion);
                                min_y = Math.Min(min_y, chR.Top);
                                max_y = Math.Max(max_y, chR.Bottom);
                            }
                        }

                        Rectangle bounds = tb.Bounds;
                        // The block shrinks to the measured extent and is formatted again at that
                        // size. bounds keeps the area from before the shrink. Example: inline
                        // frames spanning 10 to 150 and regions spanning 0 to 60 give a 140 by 60
                        // block.
                        tb.Bounds = new Rectangle(0, 0, max_x >= min_x ? max_x - min_x : 0, max_y >= min_y ? max_y - min_y : 0);
                        fstate.AllowVerticalOverflow = true;
                        fstate.CurrentCollection = this.Blocks;
                        tb.Clear();
                        tb.Format(fstate);

                        // The text-length side of boundsSize gets the pre-shrink width plus
                        // margins and outline, and the other side keeps its incoming value. Render
                        // later scales the 140 by 60 block to the text area.
                        if (TextDirection == TextDirection.LeftToRight)
                        {
                            boundsSize = new Size(bounds.Width + this.margins.Left + this.margins.Right + outlineWidth,
                                boundsSize.Height);
                        }
                        else
                        {
                            boundsSize = new Size(boundsSize.Width, bounds.Width + this.margins.Top + this.margins.Bottom + outlineWidth);
                        }

                        break;
                    }
                case ShapeAutoFit.NoAutoFit:
                    {
                        // The kept height is the smaller of the area and the content. Bottom and
                        // Center move the block down inside the area, and any other anchoring
                        // leaves it at the top. Example: area 90, content 40 and Center give top
                        // 25 and height 40.
                        Rectangle actualBounds = tb.GetChildBounds();
                        double height = Math.Min(tb.Bounds.Height, actualBounds.Height);
                        double top = 0;
                        switch (this.Anchoring)
                        {
                            case TextAnchoringType.Bottom:
                                top = tb.Bounds.Height - height;
                                break;
                            case TextAnchoringType.Center:
                                top = (tb.Bounds.Height - height) / 2;
                                break;
                        }
                        tb.Bounds = new Rectangle(0, top, tb.Bounds.Width, height);

                        if (TextDirection == TextDirection.LeftToRight)
                        {
                            // Only the side along the lines is recomputed from the block width;
                            // the other side of boundsSize is left as passed in.
                            boundsSize = new Size(tb.Bounds.Width + this.margins.Left + this.margins.Right + outlineWidth, boundsSize.Height);
                        }
                        else
                        {
                            boundsSize = new Size(boundsSize.Width, tb.Bounds.Width + this.margins.Top + this.margins.Bottom + outlineWidth);
                        }
                        break;
                    }
            }

            // Bounds.Top of the returned block carries the anchoring offset that Render adds when
            // placing it.
            return tb;
        }

        internal void Render(IRenderer renderer, RenderState state, TextBlock block, Size size, Matrix matrix)
        {
            // The rotations and translations below are applied to the value returned by
            // matrix.Clone(), not to the object that was passed in.
            matrix = matrix.Clone();

            var shapeOutline = (this.blocks.Parent as Shape).Outline;
            // Here half the outline width is used as an inset from the shape edge, whereas Format
            // took the full width off the text area.
            var outlineWidth = !shapeOutline.Fill.IsEmpty ? shapeOutline.Width / 2 : 0;

            // Rotated text turns 90 degrees one way or the other and is translated so that its
            // origin lands inside the margin and outline on the side where lines start.
            // block.Bounds.Top is added along the axis that crosses the lines.
            switch (this.TextDirection)
            {
                case TextDirection.BottomToTop:
                    matrix.Rotate(-90);
                    matrix.Translate(-size.Height + margins.Bottom + outlineWidth,
                        margins.Left + outlineWidth + block.Bounds.Top);
                    break;
                case TextDirection.TopToBottom:
                    matrix.Rotate(90);
                    matrix.Translate(margins.Top + outlineWidth,
                        -size.Width + margins.Right + outlineWidth + block.Bounds.Top);
                    break;
                case TextDirection.LeftToRight:
                    matrix.Translate(margins.Left + outlineWidth,
                        margins.Top + outlineWidth + block.Bounds.Top);
                    break;
            }

            // The clip is a four-point polygon around the block, widened by the block's clip
            // padding and given the same matrix as the block.
            var paddings = block.GetClipPadding();
            var _points = new Point[4]{new Point(-paddings.Left, -paddings.Top),
                                new Point(block.Bounds.Width + paddings.Left + paddings.Right, -paddings.Top),
                                new Point(block.Bounds.Width + paddings.Left + paddings.Right, block.Bounds.Height + paddings.Top + paddings.Bottom),
                                new Point(0.0 - paddings.Left, block.Bounds.Height + paddings.Top + paddings.Bottom)};

            // Fitted text is scaled from its formatted size to the current text area, computed as
            // in Format but with the halved outline width. Example: an area of 180 by 90 and a
            // block of 360 by 90 give a scale of 0.5 by 1.
            if (this.AutoFit == ShapeAutoFit.FitTextToShape)
            {
                var fitBounds = this.TextDirection == TextDirection.LeftToRight
                        ? new Rectangle(0, 0, Math.Max(0, size.Width - this.margins.Left - this.margins.Right - outlineWidth),
                            Math.Max(0, size.Height - this.margins.Top - this.margins.Bottom - outlineWidth))
                        : new Rectangle(0, 0, Math.Max(0, size.Height - this.margins.Top - this.margins.Bottom - outlineWidth),
                            Math.Max(0, size.Width - this.margins.Left - this.margins.Right - outlineWidth));

                // The product is zero when any of the four sides is zero, which skips the scale
                // and its division by zero.
                if (fitBounds.Width * block.Bounds.Width * fitBounds.Height * block.Bounds.Height > 0)
                {
                    matrix.Scale(fitBounds.Width / block.Bounds.Width, fitBounds.Height / block.Bounds.Height);
                }

                block.Bounds = fitBounds;
            }

            // PushClip and PopClip bracket the block's drawing, so the clip applies only to this
            // block.
            renderer.PushClip(_points, matrix);
            block.Render(renderer, state, matrix);
            renderer.PopClip();
        }
    }
}

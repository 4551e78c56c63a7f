/*
 * Holds one section's layout settings and moves them to and from a key/value property stream: six
 * edge values, width, height, alignment, line height, a bold flag, eight style slots and a 1-based
 * list of segments. ApplyProperty takes one key at a time. The reset key restores defaults and
 * loads the edges from context.cbd(). The E7Q9tavycN key picks the current segment, and keys of
 * segment kind go to that segment. WriteTo emits the same keys in replay order, skipping values
 * already matched by context.cbd() or by the styles held in context.cbc(), and updates those
 * styles as it writes. Each style setter also stamps the given StyleValue's cph with a ValueKind
 * tied to its slot.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SectionLayouts
{
    internal class SectionLayout : ElementBase
    {
        private int left;

        private int top;

        private int right;

        private int bottom;

        private int front;

        private int back;

        private int width;

        private int height;

        private Alignment alignment;

        /// <summary>
        /// 1-based index into segments, set by the E7Q9tavycN key. Its value after Reset is 0,
        /// which matches no segment, so segment keys are ignored until an index key arrives.
        /// </summary>
        private int currentSegment;

        private int lineHeight;

        private bool isBold;

        private StyleValue headerStyle;

        private StyleValue bodyStyle;

        private StyleValue footerStyle;

        private StyleValue titleStyle;

        private StyleValue captionStyle;

        private StyleValue borderStyle;

        private StyleValue shadowStyle;

        private StyleValue hoverStyle;

        /// <summary>
        /// Read through GetSegment with 1-based indexes. Reset always leaves exactly one entry
        /// here.
        /// </summary>
        private List<Segment> segments;


        /// <summary>
        /// Styles start null and Reset fills in the rest. Reset does not touch right, bottom, front
        /// or back, so they stay at 0 after construction.
        /// </summary>
        internal SectionLayout()
        {
            segments = new List<Segment>();
            headerStyle = null;
            bodyStyle = null;
            footerStyle = null;
            titleStyle = null;
            captionStyle = null;
            borderStyle = null;
            shadowStyle = null;
            hoverStyle = null;
            // This must come after the list is created, because Reset clears the list and adds to
            // it.
            Reset();
        }


        public int GetLeft()
        {
            return left;
        }


        public void SetLeft(int value)
        {
            left = value;
        }


        public int GetTop()
        {
            return top;
        }


        public void SetTop(int value)
        {
            top = value;
        }


        public int GetRight()
        {
            return right;
        }


        public void SetRight(int value)
        {
            right = value;
        }


        public int GetBottom()
        {
            return bottom;
        }


        public void SetBottom(int value)
        {
            bottom = value;
        }


        public int GetFront()
        {
            return front;
        }


        public void SetFront(int value)
        {
            front = value;
        }


        public int GetBack()
        {
            return back;
        }


        public void SetBack(int value)
        {
            back = value;
        }


        public int GetWidth()
        {
            return width;
        }


        public void SetWidth(int value)
        {
            width = value;
        }


        public int GetHeight()
        {
            return height;
        }


        public void SetHeight(int value)
        {
            height = value;
        }


        public Alignment GetAlignment()
        {
            return alignment;
        }


        public void SetAlignment(Alignment value)
        {
            alignment = value;
        }


        public int GetLineHeight()
        {
            return lineHeight;
        }


        public void SetLineHeight(int value)
        {
            lineHeight = value;
        }


        public bool GetIsBold()
        {
            return isBold;
        }


        public void SetIsBold(bool value)
        {
            isBold = value;
        }


        public int SegmentCount()
        {
            return segments.Count;
        }


        public StyleValue GetHeaderStyle()
        {
            return headerStyle;
        }


        /// <summary>
        /// Besides storing the reference, this stamps the object's cph with ValueKind.QtHVDRJb2.
        /// The StyleValue is shared rather than copied, so passing one object to two style setters
        /// leaves it with the kind set by the later call. A null value empties the slot and stamps
        /// nothing. The other seven setters follow the same pattern, each with its own ValueKind.
        /// </summary>
        public void SetHeaderStyle(StyleValue value)
        {
            headerStyle = value;
            if (value != null)
            {
                value.cph = ValueKind.QtHVDRJb2;
            }
        }


        public StyleValue GetBodyStyle()
        {
            return bodyStyle;
        }


        public void SetBodyStyle(StyleValue value)
        {
            bodyStyle = value;
            if (value != null)
            {
                value.cph = ValueKind.mDR98c79I;
            }
        }


        public StyleValue GetFooterStyle()
        {
            return footerStyle;
        }


        public void SetFooterStyle(StyleValue value)
        {
            footerStyle = value;
            if (value != null)
            {
                value.cph = ValueKind.execA65EF;
            }
        }


        public StyleValue GetTitleStyle()
        {
            return titleStyle;
        }


        public void SetTitleStyle(StyleValue value)
        {
            titleStyle = value;
            if (value != null)
            {
                value.cph = ValueKind.ZZ9ubT9aQ;
            }
        }


        public StyleValue GetCaptionStyle()
        {
            return captionStyle;
        }


        public void SetCaptionStyle(StyleValue value)
        {
            captionStyle = value;
            if (value != null)
            {
                value.cph = ValueKind.DpTBEEEsP;
            }
        }


        public StyleValue GetBorderStyle()
        {
            return borderStyle;
        }


        public void SetBorderStyle(StyleValue value)
        {
            borderStyle = value;
            if (value != null)
            {
                value.cph = ValueKind.Sdh2elwJs;
            }
        }


        public StyleValue GetShadowStyle()
        {
            return shadowStyle;
        }


        public void SetShadowStyle(StyleValue value)
        {
            shadowStyle = value;
            if (value != null)
            {
                value.cph = ValueKind.ImeStDVfY;
            }
        }


        public StyleValue GetHoverStyle()
        {
            return hoverStyle;
        }


        public void SetHoverStyle(StyleValue value)
        {
            hoverStyle = value;
            if (value != null)
            {
                value.cph = ValueKind.t7FZNY32Y;
            }
        }


        /// <summary>
        /// Indexes are 1-based: 1 returns segments[0]. An index of 0, a negative index or one above
        /// SegmentCount returns null instead of throwing.
        /// </summary>
        public Segment GetSegment(int index)
        {
            if (index >= 1 && index <= SegmentCount())
            {
                return segments[index - 1];
            }
            return null;
        }


        /// <summary>
        /// Appends a Segment constructed with null and returns it so the caller can fill it. The
        /// count grows by one.
        /// </summary>
        public Segment AddSegment()
        {
            Segment segment = new Segment(null);
            segments.Add(segment);
            return segment;
        }


        /// <summary>
        /// Restores defaults: width and height 720, alignment mDR98c79I, left and top 0,
        /// currentSegment 0, line height from the bub key's GxLYEelKW(), and bold off. The style
        /// slots and right, bottom, front and back are left as they were.
        /// </summary>
        private void Reset()
        {
            width = 720;
            height = 720;
            alignment = Alignment.mDR98c79I;
            left = 0;
            top = 0;
            currentSegment = 0;
            lineHeight = PropertyKeys.bub.GxLYEelKW();
            isBold = false;
            // Existing Segment objects are dropped and replaced by one fresh segment, so the count
            // is 1 afterwards.
            segments.Clear();
            AddSegment();
        }


        /// <summary>
        /// Uses reference identity only, so two layouts with identical settings are not equal.
        /// WriteTo calls Equals on context.cbc() with this layout as the argument.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Copies the scalar settings and the eight style references through the setters, so each
        /// style object is stamped again with its slot's ValueKind. Segments and currentSegment are
        /// not copied. A null other throws NullReferenceException.
        /// </summary>
        public void CopyFrom(SectionLayout other)
        {
            SetLineHeight(other.GetLineHeight());
            SetIsBold(other.GetIsBold());
            SetAlignment(other.GetAlignment());
            SetLeft(other.GetLeft());
            SetTop(other.GetTop());
            SetRight(other.GetRight());
            SetBottom(other.GetBottom());
            SetFront(other.GetFront());
            SetBack(other.GetBack());
            SetWidth(other.GetWidth());
            SetHeaderStyle(other.GetHeaderStyle());
            SetBodyStyle(other.GetBodyStyle());
            SetFooterStyle(other.GetFooterStyle());
            SetTitleStyle(other.GetTitleStyle());
            SetHeight(other.GetHeight());
            SetCaptionStyle(other.GetCaptionStyle());
            SetBorderStyle(other.GetBorderStyle());
            SetShadowStyle(other.GetShadowStyle());
            SetHoverStyle(other.GetHoverStyle());
        }


        /// <summary>
        /// Applies one decoded key. Branches are tried in order: the reset key first, then any key
        /// whose t7FZNY32Y() is NodeKind.hKIh28LTB, then the named keys. A key of segment kind
        /// therefore never reaches the later branches. Keys that match no branch are ignored.
        /// </summary>
        internal void ApplyProperty(WriteContext context, PropertyKeys key, int value)
        {
            if (key == PropertyKeys.R1A9fqNnor)
            {
                // Reset runs before the edges are loaded, so the context's edge values replace the
                // previous ones. It also drops the segments to one and sets currentSegment to 0.
                Reset();
                SetLeft(context.cbd().hKIh28LTB());
                SetTop(context.cbd().WJFwJZPl7());
                SetRight(context.cbd().axy());
                SetBottom(context.cbd().n6f7GXQPh());
                SetFront(context.cbd().vA3Q2hNl3());
                SetBack(context.cbd().hxxMlSue2());
            }
            else if (key.t7FZNY32Y() == NodeKind.hKIh28LTB)
            {
                // Example: after E7Q9tavycN with value 1, currentSegment is 1 and the key goes to
                // segments[0]. With currentSegment 0, or an index past the end, GetSegment returns
                // null and the key is dropped.
                Segment segment = GetSegment(currentSegment);
                if (segment != null)
                {
                    segment.QtHVDRJb2(key, value);
                }
            }
            else if (key == PropertyKeys.kKJ9L4tnFZ)
            {
                left = value;
            }
            else if (key == PropertyKeys.btz)
            {
                top = value;
            }
            else if (key == PropertyKeys.OER9mathIg)
            {
                right = value;
            }
            else if (key == PropertyKeys.HNP9iiKf3h)
            {
                bottom = value;
            }
            else if (key == PropertyKeys.tSd9Ktofra)
            {
                front = value;
            }
            else if (key == PropertyKeys.YoQ9gA5RvT)
            {
                back = value;
            }
            else if (key == PropertyKeys.OhE9THoGGF)
            {
                width = value;
            }
            else if (key == PropertyKeys.J3y9WRYBLf)
            {
                height = value;
            }
            else if (key == PropertyKeys.HbZ9E8EuuA || key == PropertyKeys.bua || key == PropertyKeys.CHu94HpkmW || key == PropertyKeys.dIQ9C2NXdS || key == PropertyKeys.i9C9qTK39L)
            {
                // These five keys carry no value. The alignment comes from casting the key's own
                // GxLYEelKW() result.
                alignment = (Alignment)key.GxLYEelKW();
            }
            else if (key == PropertyKeys.E7Q9tavycN)
            {
                currentSegment = value;
            }
            else if (key == PropertyKeys.FEB91466jf)
            {
                // The flag is raised whatever value is passed; only Reset clears it.
                isBold = true;
            }
            else if (key == PropertyKeys.bub)
            {
                lineHeight = value;
            }
        }


        /// <summary>
        /// Writes this layout as a key sequence that ApplyProperty can replay. Nothing at all is
        /// written when context.cbc() reports itself equal to this layout.
        /// </summary>
        internal override void WriteTo(WriteContext context, StringBuilder builder)
        {
            if (context.cbc().Equals(this))
            {
                return;
            }
            // The reset key comes first, so a reader starts from defaults and the context's edges
            // before the keys that follow.
            PropertyKeys.R1A9fqNnor.ZZ9ubT9aQ(builder);
            // The edges are written only when at least one differs from context.cbd(); when all
            // six match, the reset key alone reproduces them on read. If even one differs, all six
            // are written.
            if (GetLeft() != context.cbd().hKIh28LTB() || GetTop() != context.cbd().WJFwJZPl7() || GetRight() != context.cbd().axy() || GetBottom() != context.cbd().n6f7GXQPh() || GetFront() != context.cbd().vA3Q2hNl3() || GetBack() != context.cbd().hxxMlSue2())
            {
                PropertyKeys.kKJ9L4tnFZ.QtHVDRJb2(builder, GetLeft(), rdq9YMbLL9L: true);
                PropertyKeys.btz.QtHVDRJb2(builder, GetTop(), rdq9YMbLL9L: true);
                PropertyKeys.OER9mathIg.QtHVDRJb2(builder, GetRight(), rdq9YMbLL9L: true);
                PropertyKeys.HNP9iiKf3h.QtHVDRJb2(builder, GetBottom(), rdq9YMbLL9L: true);
                PropertyKeys.tSd9Ktofra.QtHVDRJb2(builder, GetFront(), rdq9YMbLL9L: true);
                PropertyKeys.YoQ9gA5RvT.QtHVDRJb2(builder, GetBack(), rdq9YMbLL9L: true);
            }
            // Width, height, line height and the bold flag are written every time, even when they
            // equal the Reset defaults.
            PropertyKeys.OhE9THoGGF.mDR98c79I(builder, width);
            PropertyKeys.J3y9WRYBLf.mDR98c79I(builder, height);
            // Alignment.mDR98c79I, the Reset default, has no case here, and neither does any other
            // value not listed, so nothing is written for them. For mDR98c79I, the reader's Reset
            // restores it.
            switch (alignment)
            {
                case Alignment.QtHVDRJb2:
                    PropertyKeys.HbZ9E8EuuA.ZZ9ubT9aQ(builder);
                    break;
                case Alignment.DpTBEEEsP:
                    PropertyKeys.bua.ZZ9ubT9aQ(builder);
                    break;
                case Alignment.execA65EF:
                    PropertyKeys.dIQ9C2NXdS.ZZ9ubT9aQ(builder);
                    break;
                case Alignment.ZZ9ubT9aQ:
                    PropertyKeys.i9C9qTK39L.ZZ9ubT9aQ(builder);
                    break;
            }
            PropertyKeys.bub.mDR98c79I(builder, lineHeight);
            PropertyKeys.FEB91466jf.buj(builder, isBold);
            // Each style is written only when its reference differs from the one context.cbc()
            // holds. The context is updated before writing, so a following layout that uses the
            // same style object skips it. A change to null updates the context but writes nothing.
            // The same holds for the seven styles below.
            if (context.cbc().GetHeaderStyle() != GetHeaderStyle())
            {
                context.cbc().SetHeaderStyle(GetHeaderStyle());
                if (GetHeaderStyle() != null)
                {
                    GetHeaderStyle().WriteTo(context, builder);
                }
            }
            if (context.cbc().GetBodyStyle() != GetBodyStyle())
            {
                context.cbc().SetBodyStyle(GetBodyStyle());
                if (GetBodyStyle() != null)
                {
                    GetBodyStyle().WriteTo(context, builder);
                }
            }
            if (context.cbc().GetFooterStyle() != GetFooterStyle())
            {
                context.cbc().SetFooterStyle(GetFooterStyle());
                if (GetFooterStyle() != null)
                {
                    GetFooterStyle().WriteTo(context, builder);
                }
            }
            if (context.cbc().GetTitleStyle() != GetTitleStyle())
            {
                context.cbc().SetTitleStyle(GetTitleStyle());
                if (GetTitleStyle() != null)
                {
                    GetTitleStyle().WriteTo(context, builder);
                }
            }
            if (context.cbc().GetCaptionStyle() != GetCaptionStyle())
            {
                context.cbc().SetCaptionStyle(GetCaptionStyle());
                if (GetCaptionStyle() != null)
                {
                    GetCaptionStyle().WriteTo(context, builder);
                }
            }
            if (context.cbc().GetBorderStyle() != GetBorderStyle())
            {
                context.cbc().SetBorderStyle(GetBorderStyle());
                if (GetBorderStyle() != null)
                {
                    GetBorderStyle().WriteTo(context, builder);
                }
            }
            if (context.cbc().GetShadowStyle() != GetShadowStyle())
            {
                context.cbc().SetShadowStyle(GetShadowStyle());
                if (GetShadowStyle() != null)
                {
                    GetShadowStyle().WriteTo(context, builder);
                }
            }
            if (context.cbc().GetHoverStyle() != GetHoverStyle())
            {
                context.cbc().SetHoverStyle(GetHoverStyle());
                if (GetHoverStyle() != null)
                {
                    GetHoverStyle().WriteTo(context, builder);
                }
            }
            // The segment count is always written. With a count of 1 or less, no segment data
            // follows.
            PropertyKeys.D1x90EHi1f.mDR98c79I(builder, SegmentCount());
            if (SegmentCount() <= 1)
            {
                return;
            }
            for (int i = 1; i <= SegmentCount(); i++)
            {
                Segment segment = GetSegment(i);
                // Only segments whose DpTBEEEsP() or ZZ9ubT9aQ() is nonzero are written, each
                // preceded by its 1-based index under E7Q9tavycN so ApplyProperty routes the
                // following keys to it. Example: with three segments where only the second has a
                // nonzero value, only index 2 and that segment are written.
                if (segment.DpTBEEEsP() != 0 || segment.ZZ9ubT9aQ() != 0)
                {
                    PropertyKeys.E7Q9tavycN.QtHVDRJb2(builder, i, rdq9YMbLL9L: true);
                    segment.WriteTo(context, builder);
                }
            }
        }
    }
}

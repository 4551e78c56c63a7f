/*
 * Holds paragraph-level formatting: alignment, indents, spacing, table membership, six borders and
 * a list of tab stops. It can be filled through the public setters, copied from another instance
 * with CopyFrom, or built keyword by keyword through ApplyKeyword. ApplyKeyword carries state
 * between calls in currentTab and currentBorder, so a border side keyword must come before that
 * border's property keywords, and tab property keywords pile up until kw_tx or kw_tb closes the
 * tab. blr writes the whole set as one block starting with kw_pard. It skips the block only when
 * the state's paragraph format is this same object.
 */
namespace cyvera.rtf
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class RtfParagraphFormat : RtfRenderable
    {
        internal bool inTable;
        /// <summary>
        /// Kept even when inTable is false; Reset sets it to 1. NestedLevel still reports 0 outside
        /// a table.
        /// </summary>
        internal int nestedLevel;
        internal AlignHorizontal align;
        internal int firstLineIndent;
        internal int leftIndent;
        internal int rightIndent;
        internal bool pageBreakBefore;
        internal int spaceBefore;
        internal int spaceAfter;
        internal bool autoSpacingBefore;
        internal bool autoSpacingAfter;
        internal int spaceBetweenLines;
        internal bool multipleLineSpacing;
        /// <summary>
        /// The tab still being built across ApplyKeyword calls. It is null until a tab property
        /// keyword arrives, and it goes back to null once kw_tx or kw_tb adds it to tabs.
        /// </summary>
        private RtfTabFormat currentTab;
        /// <summary>
        /// Points at one of the six border objects, chosen by the last border side keyword. It is
        /// null after Reset, so border property keywords that arrive before any side keyword are
        /// dropped.
        /// </summary>
        private RtfBorder currentBorder;
        private List<RtfTabFormat> tabs;
        private RtfBorder borderTop;
        private RtfBorder borderBottom;
        private RtfBorder borderLeft;
        private RtfBorder borderRight;
        private RtfBorder borderBar;
        private RtfBorder borderBox;
        static RtfParagraphFormat()
        {
        }

        internal RtfParagraphFormat()
        {
            // The list must exist before Reset runs, because Reset calls tabs.Clear().
            this.tabs = new List<RtfTabFormat>();
            this.Reset();
        }

        /// <summary>
        /// Appends a default tab and returns it so the caller can set it up in place. Tabs are kept
        /// and written in the order they were added, and duplicates are allowed.
        /// </summary>
        public RtfTabFormat AddTab()
        {
            RtfTabFormat item = new RtfTabFormat();
            this.tabs.Add(item);
            return item;
        }

        /// <summary>
        /// Equality is object identity only. Two instances with identical values are not equal, and
        /// blr relies on this when it compares against the state's format.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == (object)this)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Scalar fields are copied directly, which bypasses the PageBreakBefore setter's InTable
        /// guard. Borders are copied into this instance's existing border objects, so references
        /// already handed out through BorderTop and the others stay live. A null argument throws
        /// NullReferenceException at the first field read.
        /// </summary>
        public void CopyFrom(RtfParagraphFormat format)
        {
            this.inTable = format.inTable;
            this.nestedLevel = format.nestedLevel;
            this.align = format.align;
            this.firstLineIndent = format.firstLineIndent;
            this.leftIndent = format.leftIndent;
            this.rightIndent = format.rightIndent;
            this.pageBreakBefore = format.pageBreakBefore;
            this.spaceBefore = format.spaceBefore;
            this.spaceAfter = format.spaceAfter;
            this.autoSpacingBefore = format.autoSpacingBefore;
            this.autoSpacingAfter = format.autoSpacingAfter;
            this.spaceBetweenLines = format.spaceBetweenLines;
            this.multipleLineSpacing = format.multipleLineSpacing;
            this.BorderTop.CopyFrom(format.BorderTop);
            this.BorderBottom.CopyFrom(format.BorderBottom);
            this.BorderLeft.CopyFrom(format.BorderLeft);
            this.BorderRight.CopyFrom(format.BorderRight);
            this.BorderBar.CopyFrom(format.BorderBar);
            this.BorderBox.CopyFrom(format.BorderBox);
            // The tab list is rebuilt with new objects, so later changes to the source's tabs do
            // not reach this copy. The in-progress currentTab and currentBorder are not copied.
            this.tabs.Clear();
            for (int i = 0; i < format.TabCount; i++)
            {
                RtfTabFormat rtfTabFormat = this.AddTab();
                rtfTabFormat.CopyFrom(format.GetTab(i));
            }
        }

        /// <summary>
        /// Returns null rather than throwing when the index is out of range. For example, with two
        /// tabs, indexes -1 and 2 both return null.
        /// </summary>
        public RtfTabFormat GetTab(int index)
        {
            if ((index > -1) && (index < this.TabCount))
            {
                return this.tabs[index];
            }
            return null;
        }

        /// <summary>
        /// Restores every default and drops any half-built tab or border selection. The borders are
        /// replaced with new objects rather than cleared, so a border reference obtained earlier no
        /// longer affects this format.
        /// </summary>
        public void Reset()
        {
            this.inTable = false;
            this.nestedLevel = 1;
            this.align = AlignHorizontal.Left;
            this.firstLineIndent = 0;
            this.leftIndent = 0;
            this.rightIndent = 0;
            this.pageBreakBefore = false;
            this.spaceBefore = 0;
            this.spaceAfter = 0;
            this.autoSpacingBefore = false;
            this.autoSpacingAfter = false;
            this.spaceBetweenLines = 0;
            this.multipleLineSpacing = false;
            this.borderTop = new RtfBorder();
            this.borderBottom = new RtfBorder();
            this.borderLeft = new RtfBorder();
            this.borderRight = new RtfBorder();
            this.borderBar = new RtfBorder();
            this.borderBox = new RtfBorder();
            this.tabs.Clear();
            this.currentTab = null;
            this.currentBorder = null;
        }

        internal override void blr(RtfState state, System.Text.StringBuilder sb)
        {
            // Since Equals compares identity, any format object other than the state's own is
            // written out in full, even one with the same values.
            if (!state.ParagraphFormat.Equals(this))
            {
                // Every property after this is written in absolute form, because kw_pard comes
                // first in the block.
                RtfKeyword.kw_pard.bne(sb);
                // Each side keyword is written just before that border's own output, the same
                // order ApplyKeyword expects when reading back. Borders whose Kind is None are
                // left out entirely.
                if (this.BorderTop.Kind != RtfBorderKind.None)
                {
                    RtfKeyword.kw_brdrt.bne(sb);
                    this.BorderTop.blr(state, sb);
                }
                if (this.BorderBottom.Kind != RtfBorderKind.None)
                {
                    RtfKeyword.kw_brdrb.bne(sb);
                    this.BorderBottom.blr(state, sb);
                }
                if (this.BorderLeft.Kind != RtfBorderKind.None)
                {
                    RtfKeyword.kw_brdrl.bne(sb);
                    this.BorderLeft.blr(state, sb);
                }
                if (this.BorderRight.Kind != RtfBorderKind.None)
                {
                    RtfKeyword.kw_brdrr.bne(sb);
                    this.BorderRight.blr(state, sb);
                }
                if (this.BorderBar.Kind != RtfBorderKind.None)
                {
                    RtfKeyword.kw_brdrbar.bne(sb);
                    this.BorderBar.blr(state, sb);
                }
                if (this.BorderBox.Kind != RtfBorderKind.None)
                {
                    RtfKeyword.kw_box.bne(sb);
                    this.BorderBox.blr(state, sb);
                }
                // The in-table flag is passed as a bool on every write. The nesting level is
                // written only inside a table.
                RtfKeyword.kw_intbl.Q4ocMgnDe(sb, this.inTable);
                if (this.inTable)
                {
                    RtfKeyword.kw_itap.bnd(sb, this.nestedLevel);
                }
                // Left has no case and writes no alignment keyword. In RTF, left alignment is the
                // paragraph default.
                switch (this.align)
                {
                    case AlignHorizontal.Right:
                        RtfKeyword.kw_qr.bne(sb);
                        break;

                    case AlignHorizontal.Center:
                        RtfKeyword.kw_qc.bne(sb);
                        break;

                    case AlignHorizontal.FullyJustify:
                        RtfKeyword.kw_qj.bne(sb);
                        break;

                    case AlignHorizontal.Distributed:
                        RtfKeyword.kw_qd.bne(sb);
                        break;
                }
                // The three indents are written even when they are 0.
                RtfKeyword.kw_fi.bnd(sb, this.firstLineIndent);
                RtfKeyword.kw_li.bnd(sb, this.leftIndent);
                RtfKeyword.kw_ri.bnd(sb, this.rightIndent);
                RtfKeyword.kw_pagebb.Q4ocMgnDe(sb, this.pageBreakBefore);
                // Auto spacing and an explicit spacing value never appear together on output. When
                // the auto flag is set, SpaceBefore is not written even if it is non-zero, and
                // SpaceAfter is handled the same way below.
                if (this.AutoSpacingBefore)
                {
                    RtfKeyword.kw_sbauto.Q4ocMgnDe(sb, this.AutoSpacingBefore);
                }
                else
                {
                    RtfKeyword.kw_sb.bnd(sb, this.SpaceBefore);
                }
                if (this.AutoSpacingAfter)
                {
                    RtfKeyword.kw_saauto.Q4ocMgnDe(sb, this.AutoSpacingAfter);
                }
                else
                {
                    RtfKeyword.kw_sa.bnd(sb, this.SpaceAfter);
                }
                RtfKeyword.kw_sl.bnd(sb, this.spaceBetweenLines);
                RtfKeyword.kw_slmult.Q4ocMgnDe(sb, this.multipleLineSpacing);
                // Tabs are written in list order, each through its own blr.
                for (int i = 0; i < this.TabCount; i++)
                {
                    this.GetTab(i).blr(state, sb);
                }
            }
        }

        /// <summary>
        /// Applies one parsed keyword and its numeric value to this format. The keyword kw_pard
        /// resets everything, including a pending tab and a selected border.
        /// </summary>
        internal void ApplyKeyword(RtfState state, RtfKeyword keyword, int value)
        {
            if (keyword == RtfKeyword.kw_pard)
            {
                this.Reset();
            }
            else if (keyword.Group == RtfKeywordGroup.TabProperty)
            {
                // Every tab property keyword goes into the same pending tab. For example, a tab
                // property keyword followed by kw_tx with its value yields one tab in the list,
                // and the next tab property keyword starts a fresh tab.
                if (this.currentTab == null)
                {
                    this.currentTab = new RtfTabFormat();
                }
                this.currentTab.pOnPYHigs(keyword, value);
                if (keyword == RtfKeyword.kw_tx)
                {
                    this.tabs.Add(this.currentTab);
                    this.currentTab = null;
                }
                else if (keyword == RtfKeyword.kw_tb)
                {
                    this.tabs.Add(this.currentTab);
                    this.currentTab = null;
                }
            }
            else if (keyword.Group == RtfKeywordGroup.BorderProperty)
            {
                // Border properties go to whichever border was last selected. With no selection
                // they are ignored.
                if (this.currentBorder != null)
                {
                    this.currentBorder.blq(state, keyword, value);
                }
            }
            else if (keyword == RtfKeyword.kw_brdrt)
            {
                this.currentBorder = this.borderTop;
            }
            else if (keyword == RtfKeyword.kw_brdrb)
            {
                this.currentBorder = this.borderBottom;
            }
            else if (keyword == RtfKeyword.kw_brdrl)
            {
                this.currentBorder = this.borderLeft;
            }
            else if (keyword == RtfKeyword.kw_brdrr)
            {
                this.currentBorder = this.borderRight;
            }
            else if (keyword == RtfKeyword.kw_brdrbar)
            {
                this.currentBorder = this.borderBar;
            }
            else if (keyword == RtfKeyword.kw_box)
            {
                this.currentBorder = this.borderBox;
            }
            else if (keyword == RtfKeyword.kw_intbl)
            {
                // Sets the flag whatever the value is. Among the branches here, only kw_pard
                // clears it again.
                this.inTable = true;
            }
            else if (keyword == RtfKeyword.kw_itap)
            {
                // The value is stored as it comes, with no range check.
                this.nestedLevel = value;
            }
            else if ((((keyword == RtfKeyword.kw_ql) || (keyword == RtfKeyword.kw_qr)) || ((keyword == RtfKeyword.kw_qc) || (keyword == RtfKeyword.kw_qj))) || (keyword == RtfKeyword.kw_qd))
            {
                // The alignment comes from the keyword's own DefaultValue cast to AlignHorizontal,
                // not from the passed value. The keyword alone therefore decides the alignment.
                this.Align = (AlignHorizontal)keyword.DefaultValue;
            }
            else if (keyword == RtfKeyword.kw_fi)
            {
                this.FirstLineIndent = value;
            }
            else if (keyword == RtfKeyword.kw_li)
            {
                this.LeftIndent = value;
            }
            else if (keyword == RtfKeyword.kw_ri)
            {
                this.RightIndent = value;
            }
            else if (keyword == RtfKeyword.kw_pagebb)
            {
                // This goes through the setter, which ignores the change while in a table. So
                // kw_pagebb after kw_intbl has no effect, while kw_pagebb before it is kept.
                this.PageBreakBefore = true;
            }
            else if (keyword == RtfKeyword.kw_sb)
            {
                // The setter also clears the auto flag. A later kw_sb therefore overrides an
                // earlier kw_sbauto, but kw_sbauto after kw_sb wins on output.
                this.SpaceBefore = value;
            }
            else if (keyword == RtfKeyword.kw_sa)
            {
                this.SpaceAfter = value;
            }
            else if (keyword == RtfKeyword.kw_sbauto)
            {
                // Any non-zero value turns auto spacing on, and zero turns it off.
                this.AutoSpacingBefore = value != 0;
            }
            else if (keyword == RtfKeyword.kw_saauto)
            {
                this.AutoSpacingAfter = value != 0;
            }
            else if (keyword == RtfKeyword.kw_sl)
            {
                this.SpaceBetweenLines = value;
            }
            else if (keyword == RtfKeyword.kw_slmult)
            {
                this.MultipleLineSpacing = value != 0;
            }
        }

        /// <summary>
        /// There is no public setter. The flag changes only through ApplyKeyword, CopyFrom or
        /// Reset.
        /// </summary>
        public bool InTable
        {
            get
            {
                return this.inTable;
            }
        }

        /// <summary>
        /// Returns 0 outside a table even though the stored level defaults to 1.
        /// </summary>
        public int NestedLevel
        {
            get
            {
                if (this.InTable)
                {
                    return this.nestedLevel;
                }
                return 0;
            }
        }

        public AlignHorizontal Align
        {
            get
            {
                return this.align;
            }
            set
            {
                this.align = value;
            }
        }

        public int FirstLineIndent
        {
            get
            {
                return this.firstLineIndent;
            }
            set
            {
                this.firstLineIndent = value;
            }
        }

        public int LeftIndent
        {
            get
            {
                return this.leftIndent;
            }
            set
            {
                this.leftIndent = value;
            }
        }

        public int RightIndent
        {
            get
            {
                return this.rightIndent;
            }
            set
            {
                this.rightIndent = value;
            }
        }

        /// <summary>
        /// The setter silently ignores assignments while InTable is true, and CopyFrom writes the
        /// field directly.
        /// </summary>
        public bool PageBreakBefore
        {
            get
            {
                return this.pageBreakBefore;
            }
            set
            {
                if (!this.InTable)
                {
                    this.pageBreakBefore = value;
                }
            }
        }

        /// <summary>
        /// Setting a value turns off auto spacing before. For example, with AutoSpacingBefore true,
        /// setting SpaceBefore to 240 clears the flag so blr writes kw_sb with 240.
        /// </summary>
        public int SpaceBefore
        {
            get
            {
                return this.spaceBefore;
            }
            set
            {
                this.spaceBefore = value;
                this.AutoSpacingBefore = false;
            }
        }

        /// <summary>
        /// Setting a value turns off auto spacing after, just as SpaceBefore does for the space
        /// before.
        /// </summary>
        public int SpaceAfter
        {
            get
            {
                return this.spaceAfter;
            }
            set
            {
                this.spaceAfter = value;
                this.AutoSpacingAfter = false;
            }
        }

        public bool AutoSpacingBefore
        {
            get
            {
                return this.autoSpacingBefore;
            }
            set
            {
                this.autoSpacingBefore = value;
            }
        }

        public bool AutoSpacingAfter
        {
            get
            {
                return this.autoSpacingAfter;
            }
            set
            {
                this.autoSpacingAfter = value;
            }
        }

        public int SpaceBetweenLines
        {
            get
            {
                return this.spaceBetweenLines;
            }
            set
            {
                this.spaceBetweenLines = value;
            }
        }

        public bool MultipleLineSpacing
        {
            get
            {
                return this.multipleLineSpacing;
            }
            set
            {
                this.multipleLineSpacing = value;
            }
        }

        public int TabCount
        {
            get
            {
                return this.tabs.Count;
            }
        }

        /// <summary>
        /// A null assignment is ignored and the old border stays. A non-null border is stored by
        /// reference, so formats given the same object share later changes to it.
        /// </summary>
        public RtfBorder BorderTop
        {
            get
            {
                return this.borderTop;
            }
            set
            {
                if (value != null)
                {
                    this.borderTop = value;
                }
            }
        }

        public RtfBorder BorderBottom
        {
            get
            {
                return this.borderBottom;
            }
            set
            {
                if (value != null)
                {
                    this.borderBottom = value;
                }
            }
        }

        public RtfBorder BorderLeft
        {
            get
            {
                return this.borderLeft;
            }
            set
            {
                if (value != null)
                {
                    this.borderLeft = value;
                }
            }
        }

        public RtfBorder BorderRight
        {
            get
            {
                return this.borderRight;
            }
            set
            {
                if (value != null)
                {
                    this.borderRight = value;
                }
            }
        }

        public RtfBorder BorderBar
        {
            get
            {
                return this.borderBar;
            }
            set
            {
                if (value != null)
                {
                    this.borderBar = value;
                }
            }
        }

        /// <summary>
        /// The box border follows the same null rule and reference sharing as the other five border
        /// properties.
        /// </summary>
        public RtfBorder BorderBox
        {
            get
            {
                return this.borderBox;
            }
            set
            {
                if (value != null)
                {
                    this.borderBox = value;
                }
            }
        }
    }
}

/*
 * Holds one worksheet's pane settings as a plain mutable record: a pane state, horizontal and
 * vertical split amounts, a top-left cell reference and the active pane. An instance is built
 * either from the five values directly or by copying another instance. Every property can be read
 * or replaced afterwards without validation.
 */
using System.Runtime.CompilerServices;

namespace cyvera.Spreadsheet
{
    /// <summary>
    /// Represents the split or freeze panes on a spreadsheet.
    /// </summary>
    public class WorksheetPanes
    {
        private PanesState state;
        private float xSplit;
        private float ySplit;
        private string topLeftCell;
        private PanePosition activePane;

        /// <summary>
        /// Stores the values unchanged: nothing checks that the splits are non-negative or that
        /// topLeftCell is a valid reference, and null is accepted for it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WorksheetPanes(PanesState state, float xSplit, float ySplit, string topLeftCell, PanePosition activePane)
        {
            this.state = state;
            this.xSplit = xSplit;
            this.ySplit = ySplit;
            this.topLeftCell = topLeftCell;
            this.activePane = activePane;
        }

        /// <summary>
        /// Copies field by field. All fields are value types or immutable strings, so later changes
        /// to either instance leave the other untouched. A null sourcePane throws
        /// NullReferenceException on the first field read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WorksheetPanes(WorksheetPanes sourcePane)
        {
            this.state = sourcePane.state;
            this.xSplit = sourcePane.xSplit;
            this.ySplit = sourcePane.ySplit;
            this.topLeftCell = sourcePane.topLeftCell;
            this.activePane = sourcePane.activePane;
        }

        public PanesState State
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.state; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.state = value; }
        }

        public float XSplit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.xSplit; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.xSplit = value; }
        }

        public float YSplit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.ySplit; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.ySplit = value; }
        }

        public string TopLeftCell
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.topLeftCell; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.topLeftCell = value; }
        }

        public PanePosition ActivePane
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.activePane; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.activePane = value; }
        }
    }
}

using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace cyvera.Spreadsheet
{
    /// <summary>
    /// Represents a hyperlink in the worksheet.
    /// </summary>
    public class SpreadsheetHyperlink
    {
        private string hyperlinkToolTip;
        private string hyperlinkText;
        private bool isExternal;
        private int rowIndex;
        private int columnIndex;

        /// <summary>
        /// Copies the tool tip, location, external flag and cell position.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal SpreadsheetHyperlink(SpreadsheetHyperlink hyperlink)
        {
            // Both strings start empty so a link that is never assigned a value still reads as an
            // empty string.
            this.hyperlinkToolTip = string.Empty;
            this.hyperlinkText = string.Empty;

            this.ToolTip = hyperlink.ToolTip;
            this.Location = hyperlink.Location;
            this.IsExternal = hyperlink.IsExternal;
            this.Row = hyperlink.Row;
            this.Column = hyperlink.Column;
        }

        /// <summary>
        /// Initializes a new instance of the SpreadsheetHyperlink class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal SpreadsheetHyperlink()
        {
            // New links start with an empty tool tip and location rather than null.
            this.hyperlinkToolTip = string.Empty;
            this.hyperlinkText = string.Empty;
        }


        internal int Column
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.columnIndex; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.columnIndex = value; }
        }

        internal int Row
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.rowIndex; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.rowIndex = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this hyperlink refers to an external resource.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is external; otherwise, <c>false</c>.
        /// </value>
        public bool IsExternal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.isExternal; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.isExternal = value; }
        }

        /// <summary>
        /// Gets or sets the tool tip.
        /// </summary>
        /// <value>The tool tip.</value>
        public string ToolTip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.hyperlinkToolTip; }
            // The setter accepts null, which replaces the empty default.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.hyperlinkToolTip = value; }
        }

        /// <summary>
        /// Gets or sets a string (including "mailto:" and "file:///")
        /// that represents the text of the hyperlink.
        /// </summary>
        /// <value>The text.</value>
        public string Location
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.hyperlinkText; }
            // The value is stored as given; its format is not checked.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.hyperlinkText = value; }
        }
    }
}

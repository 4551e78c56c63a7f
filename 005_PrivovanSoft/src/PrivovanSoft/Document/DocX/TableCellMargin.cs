using System;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document.DocX
{
    /// <summary>
    /// Represents cell margin.
    /// </summary>
    internal struct TableCellMargin
    {
        double w;
        /// <summary>
        /// How W is read depends on this unit, so the two values must be kept together.
        /// </summary>
        TableWidthUnit type;

        public TableCellMargin(TableWidthUnit type, double w)
        {
            this.type = type;
            this.w = w;
        }

        /// <summary>
        /// Gets width.
        /// </summary>
        public double W
        {
            // W has no setter; change it by creating a new margin.
            get { return w; }
        }

        /// <summary>
        /// Gets or sets WidthType.
        /// </summary>
        public TableWidthUnit Type
        {
            get { return type; }
            set { type = value; }
        }
    }
}

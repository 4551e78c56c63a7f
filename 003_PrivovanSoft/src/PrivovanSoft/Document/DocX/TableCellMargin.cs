/*
 * Pairs a cell margin width with its unit. The width is fixed at construction, while the unit can
 * be reassigned.
 */
using System;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document.DocX
{
    internal struct TableCellMargin
    {
        double _w;
        TableWidthUnit _type;

        public double W { get { return _w; } }
        public TableWidthUnit Type { get { return _type; } set { _type = value; } }

        public TableCellMargin(TableWidthUnit type, double w)
        {
            _type = type;
            _w = w;
        }
    }
}

/*
 * Represents one worksheet cell whose content is a plain value or a CellFormula. While the cell is
 * part of a merge, its content is a CellRange2 that supplies content, style and hyperlink for it.
 * Most accessors first check for that merged range and forward to it; otherwise they use the
 * cell's own fields. Style, comment and hyperlink objects are created lazily on first read and
 * registered with the worksheet or the document's style table. Static helpers turn a serial number
 * into a DateTime and test whether a value's type is supported.
 */
using System.Collections.Generic;
using System.Text;
using System;
using System.ComponentModel.Design;

namespace PrivovanSoft.Excel
{
    public sealed class ExcelCell : ExcelRange
    {
        private object _value;
        private CellStyle _style;

        private ExcelComment _comment;
        private ExcelHyperlink _hyperlink;

        private string _position;

        internal ExcelCell(ExcelWorksheet owner) : base(owner)
        {
            _position = null;
        }

        /// <summary>
        /// Copies content as the source reports it, including a merged range's content. Style,
        /// comment and hyperlink go through the setters, so new objects are bound to this cell's
        /// worksheet and document.
        /// </summary>
        internal ExcelCell(ExcelWorksheet owner, ExcelCell cell) : base(owner)
        {
            _value = cell.GetContent();
            Style = cell.Style;
            _position = null;

            if (cell._comment != null)
            {
                this.Comment = cell._comment;
            }

            if (cell._hyperlink != null)
            {
                this.Hyperlink = cell._hyperlink;
            }
        }

        /// <summary>
        /// Goes through Style, so a merged cell changes the range's style and an unmerged one
        /// creates its own style if needed.
        /// </summary>
        public override void SetBorders(MultipleBorders multipleBorders, SkiaSharp.SKColor lineColor,
            LineStyle lineStyle)
        {
            Style.Borders.SetBorders(multipleBorders, lineColor, lineStyle);
        }


        public override object Value
        {
            get
            {
                object valueOrFormula = GetContent();

                if (valueOrFormula is CellFormula)
                {
                    valueOrFormula = ((CellFormula) valueOrFormula).GetValue();
                }

                return valueOrFormula;
            }
            // When the cell holds a formula, the value is handed to the formula and the formula is
            // kept. OnValueChanged is raised only in the plain-value branch.
            set
            {
                if (value != null)
                {
                    ExcelDocument.ValidateValueType(value);
                }

                object valueOrFormula = GetContent();

                if (valueOrFormula is CellFormula)
                {
                    ((CellFormula) valueOrFormula).SetValue(value);
                }
                else
                {
                    SetContent(value);
                    base.OnValueChanged(value);
                }
            }
        }

        internal object GetContent()
        {
            if (_value is CellRange2)
            {
                return ((CellRange2) _value).GetContent();
            }
            else
            {
                return _value;
            }
        }

        internal void SetContent(object value)
        {
            // Writes through to the merged range so the cell keeps its link to the merge.
            if (_value is CellRange2)
            {
                ((CellRange2) _value).SetContent(value);
            }
            else
            {
                _value = value;
            }
        }

        public string Position
        {
            get
            {
                // The name is computed once from the worksheet and cached for later reads.
                if (_position == null)
                {
                    _position = GetWorksheet().GetCellName(this);
                }

                return _position;
            }
        }

        public override CellStyle Style
        {
            get
            {
                if (_value is CellRange2)
                {
                    return ((CellRange2) _value).Style;
                }

                // Created lazily and tied to the document's style table. The setter stores a new
                // CellStyle built from the given one, not the given object itself.
                if (_style == null)
                {
                    _style = new CellStyle(GetWorksheet().GetDocument().GetStyleTable());
                }

                return _style;
            }
            set
            {
                if (_value is CellRange2)
                {
                    ((CellRange2) _value).Style = value;
                    return;
                }

                _style = new CellStyle(value, GetWorksheet().GetDocument().GetStyleTable());
            }
        }

        /// <summary>
        /// Looks only at the cell's own style field, never creating one; for a merged cell the
        /// range's style is not consulted.
        /// </summary>
        public override bool IsStyleDefault
        {
            get { return _style == null || _style.IsDefault; }
        }

        public CellRange MergedRange
        {
            get
            {
                if (_value is CellRange2)
                {
                    return (CellRange2) _value;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The cell's content, and its style when not default, move into the range only when the
        /// range has no value yet. This must run before SetMergedRange, which overwrites _value.
        /// </summary>
        internal void AttachMergedRange(CellRange2 value)
        {
            if (value.Value == null && _value != null)
            {
                value.SetContent(_value);

                if (_style != null && !_style.IsDefault)
                {
                    value.Style = _style;
                }
            }

            SetMergedRange(value);
        }

        internal void SetMergedRange(CellRange2 value)
        {
            _value = value;
        }

        /// <summary>
        /// Throws when the cell is not merged. Otherwise it pulls the range's content back and
        /// takes a new style copied from the range's style.
        /// </summary>
        internal void DetachMergedRange()
        {
            CellRange2 cellRange = _value as CellRange2;

            if (cellRange == null)
            {
                throw new Exception(StringTable.GetString(401775878));
            }

            _value = cellRange.GetContent();
            _style = new CellStyle(cellRange.Style, GetWorksheet().GetDocument().GetStyleTable());
        }


        /// <summary>
        /// Splits num into whole days, truncated toward zero, and a fraction converted to
        /// milliseconds, then adds days minus 2 and the milliseconds to the base date. For 2.25
        /// that is the base date plus 0 days and 21,600,000 ms, which is six hours. NaN, infinities
        /// and results outside the DateTime range return the base date.
        /// </summary>
        public static DateTime ConvertNumberToDateTime(double num, bool use1904DateSystem)
        {
            DateTime defaultDate = ExcelDocument.GetBaseDate(use1904DateSystem);

            if (double.IsNaN(num) || double.IsInfinity(num))
            {
                return defaultDate;
            }

            long days = (long) num;
            double milliseconds = (num - days) * 86_400_000;

            DateTime result;
            try
            {
                result = defaultDate.AddDays(days - 2);
                result = result.AddMilliseconds(milliseconds);
            }
            catch (Exception)
            {
                result = defaultDate;
            }

            return result;
        }


        /// <summary>
        /// Tests the runtime type of the given value, not a Type object. Any enum, DBNull, the
        /// numeric primitives, decimal, bool, char, string, StringBuilder, DateTime and RichText
        /// are accepted.
        /// </summary>
        public static bool SupportsType(object type)
        {
            if (type.GetType().IsEnum)
            {
                return true;
            }

            if (type is DBNull ||
                type is byte ||
                type is sbyte ||
                type is short ||
                type is ushort ||
                type is long ||
                type is ulong ||
                type is uint ||
                type is int ||
                type is float ||
                type is double ||
                type is bool ||
                type is Char ||
                type is StringBuilder ||
                type is decimal ||
                type is DateTime ||
                type is string ||
                type is RichText)
            {
                return true;
            }

            return false;
        }

        public override string Formula
        {
            get
            {
                CellFormula container = GetContent() as CellFormula;
                return container?.GetFormulaText();
            }
            set
            {
                // A null or empty formula clears the content, so any stored value is dropped too.
                // Otherwise a new CellFormula bound to this worksheet replaces the content.
                if (value == null || value == string.Empty)
                {
                    SetContent(null);
                    return;
                }

                SetContent(new CellFormula(value, GetWorksheet()));
            }
        }

        internal CellFormula GetFormula()
        {
            object val = GetContent();

            if (val is CellFormula)
            {
                return (CellFormula) val;
            }

            return null;
        }


        public override ExcelComment Comment
        {
            get
            {
                // Reading the property creates and registers an empty comment; HasComment checks
                // without this side effect.
                if (_comment == null)
                {
                    _comment = new ExcelComment(null);
                    GetWorksheet().GetComments().Add(_comment);
                }

                return _comment;
            }
            set
            {
                // When a comment already exists, that object is kept, removed by its anchor and
                // re-added. A new object copying only the text is made only when the cell had
                // none. A null value removes the link and clears the field.
                if (_comment != null)
                {
                    // Remove the comment and opposite comment link.
                    GetWorksheet().GetComments().Remove(_comment.GetAnchor());
                }
                else
                {
                    // Not copy position of comment because comments must look on target cell after copy it.
                    _comment = new ExcelComment(value == null ? null : value._text);
                }

                if (value != null)
                {
                    GetWorksheet().GetComments().Add(_comment, new CellComment(value.GetAnchor()));
                }
                else
                {
                    _comment = null;
                }
            }
        }

        internal bool HasComment()
        {
            return _comment != null;
        }


        public ExcelHyperlink Hyperlink
        {
            get
            {
                // As with Comment, reading creates and registers an empty hyperlink; HasHyperlink
                // avoids that.
                if (GetHyperlink() == null)
                {
                    SetHyperlink(new ExcelHyperlink());
                    GetWorksheet().GetHyperlinks().Add(GetHyperlink());
                }

                return GetHyperlink();
            }
            set
            {
                if (GetHyperlink() != null)
                {
                    // Remove the hyperlink and opposite hyperlink link.
                    GetWorksheet().GetHyperlinks().Remove(GetHyperlink());
                }

                // The given hyperlink is copied, and the worksheet holds the copy, not the
                // caller's object.
                if (value != null)
                {
                    SetHyperlink(new ExcelHyperlink(value));
                    GetWorksheet().GetHyperlinks().Add(GetHyperlink());
                }
                else
                {
                    SetHyperlink(null);
                }
            }
        }

        internal bool HasHyperlink()
        {
            return GetHyperlink() != null;
        }

        /// <summary>
        /// Merged cells share the range's hyperlink, so both this and SetHyperlink route to the
        /// range when one is attached.
        /// </summary>
        internal ExcelHyperlink GetHyperlink()
        {
            if (_value is CellRange2)
            {
                return ((CellRange2) _value).GetHyperlink();
            }
            else
            {
                return _hyperlink;
            }
        }

        internal void SetHyperlink(ExcelHyperlink value)
        {
            if (_value is CellRange2)
            {
                ((CellRange2) _value).SetHyperlink(value);
            }
            else
            {
                _hyperlink = value;
            }
        }
    }
}

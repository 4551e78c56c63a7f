/*
 * Holds a table cell's direct formatting: background, fit and wrap flags, padding, preferred
 * width, text direction and vertical alignment in a TableCellFormatData, plus a set of borders.
 * Direct data can be shared through the document's format cache. Every setter is copy-on-write: it
 * clones the shared data, changes the clone and swaps in the cache's matching instance, adjusting
 * reference counts. Getters resolve each property through GetProperty with a static resolver that
 * reads only direct data, then fall back to a fixed default. Padding and borders go on to the
 * owning cell's table when the cell leaves them unset. EnforceCache keeps the data interned while
 * the format belongs to a document.
 */
using System;
using System.Threading;

namespace PrivovanSoft.Document.Tables
{
    /// <summary>
    /// Specifies direct formatting of a TableCell.
    /// </summary>
    internal sealed class TableCellFormat : Format, IMultipleBordersResolving
    {
        /// <summary>
        /// All border types are supported. Borders is assigned through its property so that the
        /// borders resolve back through this format.
        /// </summary>
        public TableCellFormat()
        {
            this._directdata = new TableCellFormatData();
            this.Borders = new MultipleBorders(MultipleBorderTypes.All);
        }

        internal TableCellFormatData GetDirectData()
        {
            return _directdata;
        }

        /// <summary>
        /// Replaces the direct data wholesale, then interns it into the document cache through
        /// EnforceCache.
        /// </summary>
        internal void SetDirectData(TableCellFormatData data)
        {
            _directdata = data;
            this.EnforceCache();
        }

        /// <summary>
        /// The value is built from the resolving getters, not from direct data, so it holds
        /// effective values, defaults included. With cache on, the first call on a thread stores
        /// the result in a thread-local, and later calls on that thread return the same object.
        /// With cache off, a fresh object is built every time.
        /// </summary>
        internal TableCellFormatData GetInheritedData(bool cache = true)
        {
            TableCellFormatData inheriteddata;
            if (cache)
            {
                if (_inheriteddata.IsValueCreated)
                    return _inheriteddata.Value;
                inheriteddata = new TableCellFormatData();
                _inheriteddata.Value = inheriteddata;
            }
            else inheriteddata = new TableCellFormatData();
            inheriteddata.BackgroundColor = this.BackgroundColor;
            inheriteddata.FitText = this.FitText;
            inheriteddata.Padding = this.Padding;
            inheriteddata.PreferredWidth = this.PreferredWidth;
            inheriteddata.TextDirection = this.TextDirection;
            inheriteddata.VerticalAlignment = this.VerticalAlignment;
            inheriteddata.WrapText = this.WrapText;
            return inheriteddata;
        }

        /// <summary>
        /// Same per-thread caching scheme as GetInheritedData, applied to the borders' inherited
        /// values.
        /// </summary>
        internal SingleBorder[] GetInheritedBorders(bool cache = true)
        {
            SingleBorder[] inheritedborders;
            if (cache)
            {
                if (_inheritedborders.IsValueCreated)
                    return _inheritedborders.Value;
                inheritedborders = this.Borders.GetInheritedBorders();
                _inheritedborders.Value = inheritedborders;
            }
            else inheritedborders = this.Borders.GetInheritedBorders();
            return inheritedborders;
        }

        /// <summary>
        /// Gets borders of the cell.
        /// </summary>
        public MultipleBorders Borders
        {
            get => (_borders);
            // Also points the borders' resolver at this format, so a border not set on the cell
            // can be resolved through GetSingleBorder.
            internal set
            {
                this._borders = value;
                _borders._borderResolving = this;
            }
        }

        /// <summary>
        /// Reads only this format's direct value and reports success only when it is set. The args
        /// are not used.
        /// </summary>
        private static bool _resolvingBackgroundColor(Format format, out Color? value, object[] args)
        {
            value = ((TableCellFormat)format)._directdata.BackgroundColor;
            return value.HasValue;
        }

        /// <summary>
        /// Gets or sets background color of the cell.
        /// </summary>
        public Color BackgroundColor
        {
            // An unset background resolves to Color.Empty.
            get => (GetProperty<Color?>(_resolvingBackgroundColor, new object[] { false }) ?? Color.Empty);
            set
            {
                // While the data is shared through a cache (Owner set), it is never mutated in
                // place, since other formats may hold it. A changed clone is swapped for the
                // cache's equal instance instead. The new reference is added before the old one is
                // released. If GetOrAdd hands back the same instance (value unchanged), its count
                // is therefore raised before it is lowered.
                FormatData cachedData = this._directdata;
                if (cachedData.Owner != null)
                {
                    this._directdata = this._directdata.Clone();
                    _directdata.BackgroundColor = value;
                    _directdata = (TableCellFormatData)cachedData.Owner.GetOrAdd(_directdata);
                    _directdata.AddRef();
                    cachedData.DeleteRef();
                }
                else
                    this._directdata.BackgroundColor = value;
            }
        }

        private static bool _resolvingFitText(Format format, out bool? value, object[] args)
        {
            value = ((TableCellFormat)format)._directdata.FitText;
            return value.HasValue;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to shrink the text of the cell to fit its width.
        /// </summary>
        public bool FitText
        {
            // Resolved as a toggle property; it is false when nothing sets it.
            get => (GetToggleProperty(_resolvingFitText, new object[] { false }) ?? false);
            set
            {
                FormatData cachedData = this._directdata;
                if (cachedData.Owner != null)
                {
                    this._directdata = this._directdata.Clone();
                    _directdata.FitText = value;
                    _directdata = (TableCellFormatData)cachedData.Owner.GetOrAdd(_directdata);
                    _directdata.AddRef();
                    cachedData.DeleteRef();
                }
                else
                    this._directdata.FitText = value;
            }
        }

        /// <summary>
        /// args[0] carries a Padding that builds up as resolution proceeds. Each step merges this
        /// format's direct padding into it and writes the result back to args[0]. The step succeeds
        /// only when no side is left inherited.
        /// </summary>
        private static bool _resolvingPadding(Format format, out Padding value, object[] args)
        {
            value = (Padding)args[0];
            value.Merge(((TableCellFormat)format)._directdata.Padding ?? new Padding());
            args[0] = value;
            return !value.HasInheritedValues;
        }

        /// <summary>
        /// Gets or sets the inner spacing of the table cell (in pt).
        /// </summary>
        public Padding Padding
        {
            get
            {
                // Order of fallbacks: the cell's own chain, then the table format's default cell
                // padding, then the table style's row and cell rules through TryResolveRC. If all
                // of these leave sides inherited, the accumulated padding from args[0] is
                // returned. The same args array is shared by all of these steps, so the partial
                // padding carries through them.
                Object[] args = new Object[] { new Padding() };
                Padding value = this.GetProperty<Padding>(_resolvingPadding, args);
                if (!value.HasInheritedValues)
                    return value;
                //if absent, resolve table
                if (this.Resolving is TableCell &&
                    ((TableCell)this.Resolving).ParentTable != null)
                {
                    TableCell thisCell = (TableCell)this.Resolving;
                    TableRow row = thisCell.Parent;
                    Table table = row.Parent;
                    value = table.TableFormat.GetProperty<Padding>(TableFormat.GetDefaultCellPadding, args);
                    if (!value.HasInheritedValues)
                        return value;
                    else if (table.TryResolveRC(table.TableFormat, TableFormat.GetDefaultCellPadding, row, thisCell, out value, args))
                        return value;
                    else
                        value = (Padding)args[0];
                }
                return value;
            }
            set
            {
                FormatData cachedData = this._directdata;
                if (cachedData.Owner != null)
                {
                    this._directdata = this._directdata.Clone();
                    _directdata.Padding = value;
                    _directdata = (TableCellFormatData)cachedData.Owner.GetOrAdd(_directdata);
                    _directdata.AddRef();
                    cachedData.DeleteRef();
                }
                else
                    this._directdata.Padding = value;
            }
        }

        private static bool _resolvingPreferredWidth(Format format, out TableWidth? value, object[] args)
        {
            value = ((TableCellFormat)format)._directdata.PreferredWidth;
            return value.HasValue;
        }

        /// <summary>
        /// Gets or sets the preferred width of the cell.
        /// </summary>
        public TableWidth PreferredWidth
        {
            // An unset preferred width resolves to TableWidth.Auto.
            get => (GetProperty<TableWidth?>(_resolvingPreferredWidth, new object[] { false }) ?? TableWidth.Auto);
            set
            {
                FormatData cachedData = this._directdata;
                if (cachedData.Owner != null)
                {
                    this._directdata = this._directdata.Clone();
                    _directdata.PreferredWidth = value;
                    _directdata = (TableCellFormatData)cachedData.Owner.GetOrAdd(_directdata);
                    _directdata.AddRef();
                    cachedData.DeleteRef();
                }
                else
                    this._directdata.PreferredWidth = value;
            }
        }

        private static bool _resolvingTextDirection(Format format, out TextDirection? value, object[] args)
        {
            value = ((TableCellFormat)format)._directdata.TextDirection;
            return value.HasValue;
        }

        /// <summary>
        /// Gets or sets text direction within the table cell.
        /// </summary>
        public TextDirection TextDirection
        {
            // Text direction defaults to LeftToRight.
            get => (GetProperty<TextDirection?>(_resolvingTextDirection, new object[] { false }) ?? TextDirection.LeftToRight);
            set
            {
                FormatData cachedData = this._directdata;
                if (cachedData.Owner != null)
                {
                    this._directdata = this._directdata.Clone();
                    _directdata.TextDirection = value;
                    _directdata = (TableCellFormatData)cachedData.Owner.GetOrAdd(_directdata);
                    _directdata.AddRef();
                    cachedData.DeleteRef();
                }
                else
                    this._directdata.TextDirection = value;
            }
        }

        private static bool _resolvingVerticalAlignment(Format format, out VerticalAlignment? value, object[] args)
        {
            value = ((TableCellFormat)format)._directdata.VerticalAlignment;
            return value.HasValue;
        }

        /// <summary>
        /// Gets or sets the vertical text alignment of the table cell.
        /// </summary>
        public VerticalAlignment VerticalAlignment
        {
            // Vertical alignment defaults to Top.
            get => (GetProperty<VerticalAlignment?>(_resolvingVerticalAlignment, new object[] { false }) ?? VerticalAlignment.Top);
            set
            {
                FormatData cachedData = this._directdata;
                if (cachedData.Owner != null)
                {
                    this._directdata = this._directdata.Clone();
                    _directdata.VerticalAlignment = value;
                    _directdata = (TableCellFormatData)cachedData.Owner.GetOrAdd(_directdata);
                    _directdata.AddRef();
                    cachedData.DeleteRef();
                }
                else
                    this._directdata.VerticalAlignment = value;
            }
        }

        private static bool _resolvingWrapText(Format format, out bool? value, object[] args)
        {
            value = ((TableCellFormat)format)._directdata.WrapText;
            return value.HasValue;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to wrap text inside the table cell.
        /// </summary>
        public bool WrapText
        {
            // Unlike FitText, WrapText defaults to true.
            get => (GetToggleProperty(_resolvingWrapText, new object[] { false }) ?? true);
            set
            {
                FormatData cachedData = this._directdata;
                if (cachedData.Owner != null)
                {
                    this._directdata = this._directdata.Clone();
                    _directdata.WrapText = value;
                    _directdata = (TableCellFormatData)cachedData.Owner.GetOrAdd(_directdata);
                    _directdata.AddRef();
                    cachedData.DeleteRef();
                }
                else
                    this._directdata.WrapText = value;
            }
        }

        /// <summary>
        /// Creates a copy of the format.
        /// </summary>
        /// <returns>A copy of the current TableCellFormat.</returns>
        public TableCellFormat Clone()
        {
            return new TableCellFormat()
            {
                _directdata = this._directdata.Clone(),
                Borders = this.Borders.Clone()
            };
        }

        /// <summary>
        /// Identical to Clone; the session is not consulted.
        /// </summary>
        internal override Format Export(ImportSession session)
        {
            return new TableCellFormat()
            {
                _directdata = this._directdata.Clone(),
                Borders = this.Borders.Clone()
            };
        }

        /// <summary>
        /// Releases this format's reference to the shared data and starts from an empty data
        /// object. That object is then interned again, so it ends up as the cache's shared empty
        /// entry.
        /// </summary>
        public override void ClearFormatting()
        {
            base.ClearFormatting();
            this.Borders.ClearBorders();
            this._directdata.DeleteRef();
            this._directdata = new TableCellFormatData();
            this.EnforceCache();
        }

        /// <summary>
        /// Two formats are equal when their direct data is equal and each supported border type
        /// matches. A border that is not set on either side counts as SingleBorder.None.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is TableCellFormat))
                return false;
            if (this == obj)
                return true;
            TableCellFormat comparand = (TableCellFormat)obj;
            if (!comparand._directdata.Equals(this._directdata))
                return false;
            foreach (var borderType in this._borders.SupportedBorderTypes)
            {
                if (!this._borders.GetCustomBorder(borderType).GetValueOrDefault(SingleBorder.None).Equals(
                        comparand._borders.GetCustomBorder(borderType).GetValueOrDefault(SingleBorder.None)))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Attached to a document: data not yet in a cache is added to the document's table-cell
        /// cache, and data already cached is replaced by its owner cache's canonical instance.
        /// Detached: the reference is released and a private clone is kept.
        /// </summary>
        internal override void EnforceCache()
        {
            if (this.Document != null)
            {
                FormatData cachedData = this._directdata;
                if (cachedData.Owner == null)
                {
                    this._directdata = (TableCellFormatData)this.Document.FormatCache.TableCell.GetOrAdd(this._directdata);
                    this._directdata.AddRef();
                }
                else
                {
                    this._directdata = (TableCellFormatData)cachedData.Owner.GetOrAdd(this._directdata);
                    this._directdata.AddRef();
                    cachedData.DeleteRef();
                }
            }
            else
            {
                this._directdata.DeleteRef();
                this._directdata = this._directdata.Clone();
            }
        }

        /// <summary>
        /// Bits in position mark the cell as first column (1), first row (2), last column (4) and
        /// last row (8). An outer side uses the table's edge border; an inner side uses the inside
        /// border. Example: position 3 (top-left cell) maps Right to InsideVertical and Bottom to
        /// InsideHorizontal.
        /// </summary>
        private static bool _resolvingCustomBorders(Format format, out SingleBorder? value, object[] args)
        {
            MultipleBorders borders = format is TableCellFormat ? ((TableCellFormat)format).Borders :
                ((TableFormat)format).Borders;
            SingleBorderType borderType = (SingleBorderType)args[0];
            int position = (int)args[1];
            SingleBorderType resolvingBorderType;
            switch (borderType)
            {
                case SingleBorderType.Left:
                    resolvingBorderType = (position & 1) > 0 ? SingleBorderType.Left : SingleBorderType.InsideVertical;
                    break;
                case SingleBorderType.Top:
                    resolvingBorderType = (position & 2) > 0 ? SingleBorderType.Top : SingleBorderType.InsideHorizontal;
                    break;
                case SingleBorderType.Right:
                    resolvingBorderType = (position & 4) > 0 ? SingleBorderType.Right : SingleBorderType.InsideVertical;
                    break;
                case SingleBorderType.Bottom:
                    resolvingBorderType = (position & 8) > 0 ? SingleBorderType.Bottom : SingleBorderType.InsideHorizontal;
                    break;
                default:
                    resolvingBorderType = borderType;
                    break;
            }
            value = borders.GetCustomBorder(resolvingBorderType);
            return value.HasValue;
        }

        /// <summary>
        /// The cell's own borders are resolved first, with every side treated as outer. Only if
        /// none is set, and the cell is in a table, is the table format asked with the cell's real
        /// edge position.
        /// </summary>
        SingleBorder? IMultipleBordersResolving.GetSingleBorder(SingleBorderType type)
        {
            SingleBorder? value = this.GetProperty<SingleBorder?>(_resolvingCustomBorders, new object[] { type, 255 });
            if (value.HasValue)
                return value.Value;
            // resolving defined only with table
            if (this.Resolving is TableCell && ((TableCell)this.Resolving).ParentTable != null)
            {
                TableCell thisCell = (TableCell)this.Resolving;
                TableRow row = thisCell.Parent;
                Table table = row.Parent;
                // Position comes from the cell's index in its row, not from its grid column, so
                // column spans do not change which sides count as outer.
                int cellIndex = row.Cells.IndexOf(thisCell);
                int lastCellIndex = row.Cells.Count - 1;
                int rowIndex = table.Rows.IndexOf(row);
                int lastRowIndex = table.Rows.Count - 1;
                int position = 0;
                position += cellIndex == 0 ? 1 : 0;
                position += rowIndex == 0 ? 2 : 0;
                position += cellIndex == lastCellIndex ? 4 : 0;
                position += rowIndex == lastRowIndex ? 8 : 0;
                value = table.TableFormat.GetProperty<SingleBorder?>(_resolvingCustomBorders, new object[] { type, position });
                if (value.HasValue)
                    return value.Value;
            }
            return null;
        }

        /// <summary>
        /// Releases this format's reference to the shared direct data so the cache's count drops
        /// when the format is collected.
        /// </summary>
        ~TableCellFormat()
        {
            if (_directdata != null)
            {
                this._directdata.DeleteRef();
                this._directdata = null;
            }
        }

        private ThreadLocal<TableCellFormatData> _inheriteddata = new ThreadLocal<TableCellFormatData>();
        private TableCellFormatData _directdata;
        private ThreadLocal<SingleBorder[]> _inheritedborders = new ThreadLocal<SingleBorder[]>();
        private MultipleBorders _borders;
    }
}

/*
 * Table-level formatting whose values live in a separate TableFormatData object, which is interned
 * in a shared, reference-counted cache while the format is attached to a document. Each public
 * getter passes a delegate to a base-class lookup (GetProperty, GetToggleProperty or
 * GetDirectProperty). The delegate reads the field from whichever TableFormat it is given and
 * returns true only when that field is set, and the property falls back to a fixed default
 * otherwise. Setters copy on write: owned data is cloned, changed, swapped for its cached equal,
 * and the reference counts are moved over. Borders resolve through the same lookup via
 * IMultipleBordersResolving.
 */
namespace PrivovanSoft.Document.Tables
{
    using System;
    using System.Collections.Generic;
    using PrivovanSoft.Document.Drawing;
    using System.Runtime.CompilerServices;
    using System.Threading;

    internal sealed class TableFormat : Format, IMultipleBordersResolving
    {
		/// <summary>
		/// Holds only directly set values, and unset fields are null. Once a cache owns it, it may
		/// be the same object other formats hold, so it is replaced rather than edited.
		/// </summary>
		private TableFormatData _propertyData;
        /// <summary>
        /// Its back-reference to this format is set in the Borders setter, so assign it only
        /// through that property.
        /// </summary>
        private MultipleBorders _bordersManager;

        /// <summary>
        /// Per-thread snapshot built by GetInheritedData(true). Each thread fills its own copy once
        /// and gets that same object back on every later cached call, without the properties being
        /// read again.
        /// </summary>
        private readonly ThreadLocal<TableFormatData> inheritedDataCache 
            = new ThreadLocal<TableFormatData>();
        /// <summary>
        /// Per-thread result of GetInheritedBorders(true), kept in the same fill-once way as
        /// inheritedDataCache.
        /// </summary>
        private readonly ThreadLocal<SingleBorder[]> inheritedBordersCache 
            = new ThreadLocal<SingleBorder[]>();

        public TableFormat() : base()
        {
            // A fresh, empty data object: every property is unset and resolves from elsewhere or
            // falls back to its default.
            _propertyData = new TableFormatData();
            // All six border sides are supported, including the inside lines, and Equals walks
            // this supported set.
            Borders = new MultipleBorders(
                        MultipleBorderTypes.Left |
                        MultipleBorderTypes.Top |
                        MultipleBorderTypes.Right |
                        MultipleBorderTypes.Bottom |
                        MultipleBorderTypes.InsideHorizontal |
                        MultipleBorderTypes.InsideVertical);
        }
        /// <summary>
        /// Returns the stored object itself rather than a copy, so it may also be the data of other
        /// formats sharing the same cache entry.
        /// </summary>
        internal TableFormatData GetDirectData()
        {
            return _propertyData;
        }
        /// <summary>
        /// Takes the given object as the direct data, then runs EnforceCache. That swaps it for the
        /// cached equal in its owner's or the document's cache, or for a clone when no document is
        /// attached.
        /// </summary>
        internal void SetDirectData(TableFormatData data)
        {
            _propertyData = data;
            EnforceCache();
        }
		/// <summary>
		/// Builds a snapshot of resolved values through the public getters, so style values,
		/// inherited values and defaults are included. With cache true, the first call on a thread
		/// creates and fills that thread's object, and later calls on that thread return it as it
		/// was, even if properties have changed since. With cache false, a new object is filled on
		/// each call.
		/// </summary>
		internal TableFormatData GetInheritedData(bool cache = true)
        {
            TableFormatData data;
            if (cache)
            {
                if (inheritedDataCache.IsValueCreated)
                    return inheritedDataCache.Value;
                data = new TableFormatData();
                inheritedDataCache.Value = data;
            }
            else
                data = new TableFormatData();

            data.Alignment = Alignment;
            data.AutomaticallyResizeToFitContents = AutomaticallyResizeToFitContents;
            data.BackgroundColor = BackgroundColor;
            // Each assignment goes through a property getter, so the stored value is never null
            // even where the direct data is unset; for example, an unset ColumnBandSize is stored
            // as 1.
            data.ColumnBandSize = ColumnBandSize;
            data.DefaultCellPadding = DefaultCellPadding;
            data.DefaultCellSpacing = DefaultCellSpacing;
            data.IndentFromLeft = IndentFromLeft;
            data.PreferredWidth = PreferredWidth;
            data.RowBandSize = RowBandSize;
            data.StyleOptions = StyleOptions;

            return data;
        }

        /// <summary>
        /// Same per-thread, fill-once pattern as GetInheritedData, with the resolution itself done
        /// by MultipleBorders.GetInheritedBorders.
        /// </summary>
        internal SingleBorder[] GetInheritedBorders(bool cache)
        {
            SingleBorder[] borders;
            if (cache)
            {
                if (inheritedBordersCache.IsValueCreated)
                    return inheritedBordersCache.Value;
                borders = Borders.GetInheritedBorders();
                inheritedBordersCache.Value = borders;
            }
            else
                borders = Borders.GetInheritedBorders();

            return borders;
        }

        #region Public Members

        public TableStyle Style
        {
            // Yields null when the base style is not a TableStyle.
            get { return _style as TableStyle; }
            set { SetStyle(value); }
        }

        public MultipleBorders Borders
        {
            get { return _bordersManager; }
            internal set
            {
                _bordersManager = value;
                // Gives the border manager a way back into this format's lookup chain, so it can
                // resolve sides through IMultipleBordersResolving.GetSingleBorder.
                _bordersManager._borderResolving = this;
            }
        }

        public HorizontalAlignment Alignment
        {
            get
            {
                // The delegate reads from the format it is handed, not from this, because the
                // lookup can call it for other formats. Returning true reports that a value was
                // found, and an unset alignment everywhere reads default(HorizontalAlignment).
                return GetProperty(delegate(Format format, out HorizontalAlignment? value, object[] data)
                {
                    value = ((TableFormat)format)._propertyData.Alignment;
                    return value != null;
                }).GetValueOrDefault();
            }
            set
            {
                // Copy on write: data that has no owner is not in a cache and can be edited in
                // place.
                if (_propertyData.Owner == null)
                    _propertyData.Alignment = value;
                else
                {
                    // An owned object can be shared by every format with equal values. So a clone
                    // is changed and then exchanged for the cache's equal instance, which may be
                    // the clone itself.
                    var source = _propertyData;
                    _propertyData = _propertyData.Clone();
                    _propertyData.Alignment = value;
                    _propertyData = (TableFormatData)source.Owner.GetOrAdd(_propertyData);
                    // The new reference is taken before the old one is released, so if GetOrAdd
                    // hands back source itself, its count does not drop to zero in between.
                    _propertyData.AddRef();
                    source.DeleteRef();
                }
            }
        }

        public bool AutomaticallyResizeToFitContents
        {
            get
            {
                // Resolved as a toggle, and reads true when no format supplies a value.
                return GetToggleProperty(delegate(Format format, out bool? value, object[] data)
                {
                    // Inside a style the delegate always reports nothing found, so a style never
                    // supplies this value.
                    if (format.Resolving is TableStyle)
                    {
                        value = null;
                        return false;
                    }

                    value = ((TableFormat)format)._propertyData.AutomaticallyResizeToFitContents;
                    return value != null;
                }).GetValueOrDefault(true);
            }
            set
            {
                if (_propertyData.Owner == null)
                    _propertyData.AutomaticallyResizeToFitContents = value;
                else
                {
                    var source = _propertyData;
                    _propertyData = _propertyData.Clone();
                    _propertyData.AutomaticallyResizeToFitContents = value;
                    _propertyData = (TableFormatData)source.Owner.GetOrAdd(_propertyData);
                    _propertyData.AddRef();
                    source.DeleteRef();
                }
            }
        }

        public Color BackgroundColor
        {
            get
            {
                return GetProperty(delegate(Format format, out Color? value, object[] data)
                {
                    value = ((TableFormat)format)._propertyData.BackgroundColor;
                    return value != null;
                }).GetValueOrDefault();
            }
            set
            {
                if (_propertyData.Owner == null)
                    _propertyData.BackgroundColor = value;
                else
                {
                    var source = _propertyData;
                    _propertyData = _propertyData.Clone();
                    _propertyData.BackgroundColor = value;
                    _propertyData = (TableFormatData)source.Owner.GetOrAdd(_propertyData);
                    _propertyData.AddRef();
                    source.DeleteRef();
                }
            }
        }

        public int ColumnBandSize
        {
            get
            {
                // Read only from direct formatting via GetDirectProperty, and an unset value reads
                // 1.
                return GetDirectProperty(delegate(Format format, out int? value, object[] data)
                {
                    value = ((TableFormat)format)._propertyData.ColumnBandSize;
                    return value != null;
                }).GetValueOrDefault(1);
            }
            set
            {
                // Band sizes start at 1: a value of 0 or below throws before the data is touched.
                if (value < 1)
                    throw new ArgumentOutOfRangeException(Strings.Get("TableFormatColumnBandSize"));

                if (_propertyData.Owner == null)
                    _propertyData.ColumnBandSize = value;
                else
                {
                    var source = _propertyData;
                    _propertyData = _propertyData.Clone();
                    _propertyData.ColumnBandSize = value;
                    _propertyData = (TableFormatData)source.Owner.GetOrAdd(_propertyData);
                    _propertyData.AddRef();
                    source.DeleteRef();
                }
            }
        }

        /// <summary>
        /// Resolve step for padding. data[0] carries the padding merged so far; this format's
        /// padding (default(Padding) when unset) is merged into it and written back. True is
        /// returned once no side is left inherited, reporting a complete value.
        /// </summary>
        internal static bool GetDefaultCellPadding(Format format, out Padding value, object[] data)
        {
            value = (Padding)data[0];
            Padding dataPadding = ((TableFormat)format)._propertyData.DefaultCellPadding.GetValueOrDefault();
            // Inheritable merge.
            value.Merge(dataPadding);
            data[0] = value;
            return !value.HasInheritedValues;
        }

        public Padding DefaultCellPadding
        {
            get
            {
                // The accumulator starts as default(Padding) and is threaded through every step in
                // data[0].
                var data = new object[] { default(Padding) };
                var value = GetProperty<Padding>(GetDefaultCellPadding, data);

                // When some step completed every side, that result is returned as is.
                if (!value.HasInheritedValues)
                    return value;
                
                // Otherwise the partly merged padding gathered across the steps is returned, with
                // its unresolved sides still inherited.
                return (Padding)data[0];
            }
            set
            {
                if (_propertyData.Owner == null)
                    _propertyData.DefaultCellPadding = value;
                else
                {
                    var source = _propertyData;
                    _propertyData = _propertyData.Clone();
                    _propertyData.DefaultCellPadding = value;
                    _propertyData = (TableFormatData)source.Owner.GetOrAdd(_propertyData);
                    _propertyData.AddRef();
                    source.DeleteRef();
                }
            }
        }

        public double? DefaultCellSpacing
        {
            get
            {
                // Reads 0 when no format sets it, so the getter never returns null.
                return GetProperty(delegate(Format format, out double? value, object[] data)
                {
                    value = ((TableFormat)format)._propertyData.DefaultCellSpacing;
                    return value != null;
                }).GetValueOrDefault(0);
            }
            set
            {
                if (_propertyData.Owner == null)
                    _propertyData.DefaultCellSpacing = value;
                else
                {
                    var source = _propertyData;
                    _propertyData = _propertyData.Clone();
                    _propertyData.DefaultCellSpacing = value;
                    _propertyData = (TableFormatData)source.Owner.GetOrAdd(_propertyData);
                    _propertyData.AddRef();
                    source.DeleteRef();
                }
            }
        }

        public double IndentFromLeft
        {
            get
            {
                return GetProperty(delegate(Format format, out double? value, object[] data)
                {
                    value = ((TableFormat)format)._propertyData.IndentFromLeft;
                    return value != null;
                }).GetValueOrDefault();
            }
            set
            {
                if (_propertyData.Owner == null)
                    _propertyData.IndentFromLeft = value;
                else
                {
                    var source = _propertyData;
                    _propertyData = _propertyData.Clone();
                    _propertyData.IndentFromLeft = value;
                    _propertyData = (TableFormatData)source.Owner.GetOrAdd(_propertyData);
                    _propertyData.AddRef();
                    source.DeleteRef();
                }
            }
        }

        public TableWidth PreferredWidth
        {
            get
            {
                // An unset width everywhere reads default(TableWidth).
                return GetProperty(delegate(Format format, out TableWidth? value, object[] data)
                {
                    if (format.Resolving is TableStyle)
                    {
                        // Not supported for style formatting at all.
                        value = null;
                        return false;
                    }

                    value = ((TableFormat)format)._propertyData.PreferredWidth;
                    return value != null;
                }).GetValueOrDefault();
            }
            set
            {
                if (_propertyData.Owner == null)
                    _propertyData.PreferredWidth = value;
                else
                {
                    var source = _propertyData;
                    _propertyData = _propertyData.Clone();
                    _propertyData.PreferredWidth = value;
                    _propertyData = (TableFormatData)source.Owner.GetOrAdd(_propertyData);
                    _propertyData.AddRef();
                    source.DeleteRef();
                }
            }
        }

        public int RowBandSize
        {
            get
            {
                // Direct-only like ColumnBandSize, with the same lower bound of 1 enforced in the
                // setter.
                return GetDirectProperty(delegate(Format format, out int? value, object[] data)
                {
                    value = ((TableFormat)format)._propertyData.RowBandSize;
                    return value != null;
                }).GetValueOrDefault(1);
            }
            set
            {
                if (value < 1)
                    throw new ArgumentOutOfRangeException(Strings.Get("TableFormatRowBandSize"));

                if (_propertyData.Owner == null)
                    _propertyData.RowBandSize = value;
                else
                {
                    var source = _propertyData;
                    _propertyData = _propertyData.Clone();
                    _propertyData.RowBandSize = value;
                    _propertyData = (TableFormatData)source.Owner.GetOrAdd(_propertyData);
                    _propertyData.AddRef();
                    source.DeleteRef();
                }
            }
        }

        public TableStyleOptions StyleOptions
        {
            get
            {
                // Direct-only, and an unset value reads TableStyleOptions.None.
                return GetDirectProperty(delegate(Format format, out TableStyleOptions? value, object[] data)
                {
                    value = ((TableFormat)format)._propertyData.StyleOptions;
                    return value != null;
                }).GetValueOrDefault(TableStyleOptions.None);
            }
            set
            {
                if (_propertyData.Owner == null)
                    _propertyData.StyleOptions = value;
                else
                {
                    var source = _propertyData;
                    _propertyData = _propertyData.Clone();
                    _propertyData.StyleOptions = value;
                    _propertyData = (TableFormatData)source.Owner.GetOrAdd(_propertyData);
                    _propertyData.AddRef();
                    source.DeleteRef();
                }
            }
        }

        #endregion Public Members

        #region Internals

        /// <summary>
        /// The copy refers to the same Style object but gets cloned data and borders, so later
        /// edits on either side do not reach the other.
        /// </summary>
        public TableFormat Clone()
        {
            return new TableFormat
            {
                Style = Style,
                _propertyData = _propertyData.Clone(),
                Borders = Borders.Clone()
            };
        }

        /// <summary>
        /// Copy for another document. The style is replaced by the one the session gets or adds for
        /// it, and the data and borders are cloned rather than shared.
        /// </summary>
        internal override Format Export(ImportSession session)
        {
            var newFormat = new TableFormat();

            if (Style != null)
                newFormat.Style = (TableStyle)session.GetOrAddStyle(Style);
            newFormat._propertyData = _propertyData.Clone();
            newFormat.Borders = Borders.Clone();
            return newFormat;
        }

        #endregion Internals

        /// <summary>
        /// Clears base and border formatting, releases the shared data and starts from an empty
        /// object. EnforceCache then registers that object in the document cache when one is
        /// attached.
        /// </summary>
        public override void ClearFormatting()
        {
            base.ClearFormatting();
            Borders.ClearBorders();
            _propertyData.DeleteRef();
            _propertyData = new TableFormatData();
            EnforceCache();
        }

        /// <summary>
        /// Two formats are equal when their data matches, every supported border side matches, and
        /// they refer to the same or equal styles. An unset side counts as SingleBorder.None, so
        /// unset and explicitly None compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is TableFormat))
                return false;
            if (this == obj)
                return true;

            TableFormat objFormat = (TableFormat)obj;
            if (!objFormat._propertyData.Equals(this._propertyData))
                return false;

            // The borders.
            foreach (var borderType in _bordersManager.SupportedBorderTypes)
                if (!(_bordersManager.GetCustomBorder(borderType) ?? SingleBorder.None).Equals(objFormat._bordersManager.GetCustomBorder(borderType) ?? SingleBorder.None))
                    return false;

            if (Style == objFormat.Style)
                return true;

            // Reached only when the styles are different objects. A non-null style decides via
            // Equals; a null style here means the other format has one, so they differ.
            if (Style != null)
                return Style.Equals(objFormat.Style);

            return false;
        }

        /// <summary>
        /// Re-syncs the data with where the format now lives. Attached and uncached: intern it in
        /// the document's table cache and take a reference. Attached and cached: exchange it for
        /// the owner's equal instance, taking the new reference before releasing the old as the
        /// setters do. Detached: release the cached object and keep a clone of its own.
        /// </summary>
        internal override void EnforceCache()
        {
            if (Document != null)
            {
                if (_propertyData.Owner == null)
                {
                    _propertyData = (TableFormatData)Document.FormatCache.Table.GetOrAdd(_propertyData);
                    _propertyData.AddRef();
                }
                else
                {
                    var source = _propertyData;
                    _propertyData = (TableFormatData)source.Owner.GetOrAdd(_propertyData);
                    _propertyData.AddRef();
                    source.DeleteRef();
                }
            }
            else
            {
                _propertyData.DeleteRef();
                _propertyData = _propertyData.Clone();
            }
        }

        #region IMultipleBordersResolving Members

        /// <summary>
        /// data[0] carries the requested side. A format that is not a TableFormat yields null
        /// through the as-cast and reports nothing found.
        /// </summary>
        private static bool TryResolveBorder(Format format, out SingleBorder? value, object[] data)
        {
            value = (format as TableFormat)?.Borders.GetCustomBorder((SingleBorderType)data[0]);
            return value != null;
        }

        /// <summary>
        /// Border lookup runs through the same base-class resolution as the other properties. The
        /// side type is passed as data, so the static TryResolveBorder needs no captured state.
        /// </summary>
        SingleBorder? IMultipleBordersResolving.GetSingleBorder(SingleBorderType borderType)
        {
            return GetProperty<SingleBorder?>(TryResolveBorder,
                // Passed border type.
                borderType);
        }

        #endregion IMultipleBordersResolving Members

        /// <summary>
        /// Gives back this format's reference on the shared data when the object is collected, so
        /// the cache count no longer includes it.
        /// </summary>
        ~TableFormat()
        {
            if (_propertyData != null)
            {
                _propertyData.DeleteRef();
                _propertyData = null;
            }
        }
    }
}

/*
 * Row-level formatting built the same way as the table format. Values sit in a TableRowFormatData
 * object that is interned in the document's row-format cache while attached, and setters copy on
 * write before exchanging the data for its cached equal. AllowBreakAcrossPages and Height resolve
 * through GetProperty, while Hidden, RepeatOnEachPage, GridBefore and GridAfter read only direct
 * values through GetDirectProperty. There is no style or border state, so Clone, Export and Equals
 * deal only with the data.
 */
namespace PrivovanSoft.Document.Tables
{
    using System;
    using System.Collections.Generic;
    using PrivovanSoft.Document.Drawing;
    using System.Runtime.CompilerServices;
    using System.Threading;

    internal sealed class TableRowFormat : Format
    {
        /// <summary>
        /// Holds directly set values. Once a cache owns it, it may be shared with other row
        /// formats, so it is exchanged rather than edited.
        /// </summary>
        private TableRowFormatData _propertyData;

        /// <summary>
        /// Per-thread snapshot for GetInheritedData(true), filled once per thread and returned
        /// unchanged after that.
        /// </summary>
        private readonly ThreadLocal<TableRowFormatData> inheritedDataCache
            = new ThreadLocal<TableRowFormatData>();

        public TableRowFormat() : base()
        {
            // All properties start unset and read their defaults.
            _propertyData = new TableRowFormatData();
        }
        /// <summary>
        /// Returns the stored object itself, which may be shared through the cache.
        /// </summary>
        internal TableRowFormatData GetDirectData()
        {
            return _propertyData;
        }
        /// <summary>
        /// Adopts the given data and lets EnforceCache register it, or replace it with a clone when
        /// the format is detached.
        /// </summary>
        internal void SetDirectData(TableRowFormatData data)
        {
            _propertyData = data;
            EnforceCache();
        }
        /// <summary>
        /// Fills a snapshot through the public getters, so values are resolved and defaulted. With
        /// cache true, a thread gets its first snapshot back on every later call; with cache false,
        /// a new one is built each time.
        /// </summary>
        internal TableRowFormatData GetInheritedData(bool cache)
        {
            TableRowFormatData data;
            if (cache)
            {
                if (inheritedDataCache.IsValueCreated)
                    return inheritedDataCache.Value;
                data = new TableRowFormatData();
                inheritedDataCache.Value = data;
            }
            else
                data = new TableRowFormatData();

            // An unset AllowBreakAcrossPages is stored as true, and an unset Height as 0 with
            // HeightRule.Auto.
            data.AllowBreakAcrossPages = AllowBreakAcrossPages;
            data.Height = Height;
            data.Hidden = Hidden;
            data.RepeatOnEachPage = RepeatOnEachPage;
            data.GridBefore = GridBefore;
            data.GridAfter = GridAfter;

            return data;
        }

        public bool AllowBreakAcrossPages
        {
            get
            {
                // Reads true when no format supplies a value.
                return GetProperty(delegate(Format format, out bool? value, object[] data)
                {
                    value = ((TableRowFormat)format)._propertyData.AllowBreakAcrossPages;
                    return value != null;
                }).GetValueOrDefault(true);
            }
            set
            {
                // Copy on write as in the table format. Unowned data is edited in place; owned
                // data is cloned, changed, exchanged for the cache's equal, and the new reference
                // is taken before the old one is released.
                if (_propertyData.Owner == null)
                    _propertyData.AllowBreakAcrossPages = value;
                else
                {
                    var source = _propertyData;
                    _propertyData = _propertyData.Clone();
                    _propertyData.AllowBreakAcrossPages = value;
                    _propertyData = (TableRowFormatData)source.Owner.GetOrAdd(_propertyData);
                    _propertyData.AddRef();
                    source.DeleteRef();
                }
            }
        }

        public TableRowHeight Height
        {
            get
            {
                // An unset height reads 0 with HeightRule.Auto.
                return GetProperty(delegate(Format format, out TableRowHeight? value, object[] data)
                {
                    value = ((TableRowFormat)format)._propertyData.Height;
                    return value != null;
                }).GetValueOrDefault(new TableRowHeight(0, HeightRule.Auto));
            }
            set
            {
                if (_propertyData.Owner == null)
                    _propertyData.Height = value;
                else
                {
                    var source = _propertyData;
                    _propertyData = _propertyData.Clone();
                    _propertyData.Height = value;
                    _propertyData = (TableRowFormatData)source.Owner.GetOrAdd(_propertyData);
                    _propertyData.AddRef();
                    source.DeleteRef();
                }
            }
        }

        public bool Hidden
        {
            get
            {
                // Direct-only, and an unset value reads false.
                return GetDirectProperty(delegate(Format format, out bool? value, object[] data)
                {
                    value = ((TableRowFormat)format)._propertyData.Hidden;
                    return value != null;
                }).GetValueOrDefault();
            }
            set
            {
                if (_propertyData.Owner == null)
                    _propertyData.Hidden = value;
                else
                {
                    var source = _propertyData;
                    _propertyData = _propertyData.Clone();
                    _propertyData.Hidden = value;
                    _propertyData = (TableRowFormatData)source.Owner.GetOrAdd(_propertyData);
                    _propertyData.AddRef();
                    source.DeleteRef();
                }
            }
        }

        public bool RepeatOnEachPage
        {
            get
            {
                return GetDirectProperty(delegate(Format format, out bool? value, object[] data)
                {
                    value = ((TableRowFormat)format)._propertyData.RepeatOnEachPage;
                    return value != null;
                }).GetValueOrDefault();
            }
            set
            {
                if (_propertyData.Owner == null)
                    _propertyData.RepeatOnEachPage = value;
                else
                {
                    var source = _propertyData;
                    _propertyData = _propertyData.Clone();
                    _propertyData.RepeatOnEachPage = value;
                    _propertyData = (TableRowFormatData)source.Owner.GetOrAdd(_propertyData);
                    _propertyData.AddRef();
                    source.DeleteRef();
                }
            }
        }

        public int GridBefore
        {
            get
            {
                // Direct-only, and an unset value reads 0.
                return GetDirectProperty(delegate(Format format, out int? value, object[] data)
                {
                    value = ((TableRowFormat)format)._propertyData.GridBefore;
                    return value != null;
                }).GetValueOrDefault();
            }
            set
            {
                // 0 is allowed; only a negative count throws, and it does so before any data
                // changes.
                if (value < 0)
                    throw new ArgumentOutOfRangeException(Strings.Get("TableRowFormatGridBefore"));

                if (_propertyData.Owner == null)
                    _propertyData.GridBefore = value;
                else
                {
                    var source = _propertyData;
                    _propertyData = _propertyData.Clone();
                    _propertyData.GridBefore = value;
                    _propertyData = (TableRowFormatData)source.Owner.GetOrAdd(_propertyData);
                    _propertyData.AddRef();
                    source.DeleteRef();
                }
            }
        }

        public int GridAfter
        {
            get
            {
                return GetDirectProperty(delegate(Format format, out int? value, object[] data)
                {
                    value = ((TableRowFormat)format)._propertyData.GridAfter;
                    return value != null;
                }).GetValueOrDefault();
            }
            set
            {
                // Same lower bound of 0 as GridBefore.
                if (value < 0)
                    throw new ArgumentOutOfRangeException(Strings.Get("TableRowFormatGridAfter"));

                if (_propertyData.Owner == null)
                    _propertyData.GridAfter = value;
                else
                {
                    var source = _propertyData;
                    _propertyData = _propertyData.Clone();
                    _propertyData.GridAfter = value;
                    _propertyData = (TableRowFormatData)source.Owner.GetOrAdd(_propertyData);
                    _propertyData.AddRef();
                    source.DeleteRef();
                }
            }
        }

        /// <summary>
        /// Copies only the data into a new format. Resolving is not set on the copy; TableRow's
        /// clone sets it by assigning RowFormat.
        /// </summary>
        public TableRowFormat Clone()
        {
            return new TableRowFormat
            {
                _propertyData = _propertyData.Clone()
            };
        }

        /// <summary>
        /// Clears the base formatting, releases the shared data, starts over with an empty object
        /// and lets EnforceCache register it.
        /// </summary>
        public override void ClearFormatting()
        {
            base.ClearFormatting();
            _propertyData.DeleteRef();
            _propertyData = new TableRowFormatData();
            EnforceCache();
        }

        /// <summary>
        /// Equality depends on the data alone, so two row formats with equal values are equal
        /// whichever rows they belong to.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is TableRowFormat))
                return false;
            if (this == obj)
                return true;
            if (!((TableRowFormat)obj)._propertyData.Equals(_propertyData))
                return false;

            return true;
        }

        /// <summary>
        /// Same three cases as the table format, except that an unowned object is interned in the
        /// document's TableRow cache. A detached format releases its reference and keeps a clone of
        /// its own.
        /// </summary>
        internal override void EnforceCache()
        {
            if (Document != null)
            {
                if (_propertyData.Owner == null)
                {
                    _propertyData = (TableRowFormatData)Document.FormatCache.TableRow.GetOrAdd(_propertyData);
                    _propertyData.AddRef();
                }
                else
                {
                    var source = _propertyData;
                    _propertyData = (TableRowFormatData)source.Owner.GetOrAdd(_propertyData);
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

        /// <summary>
        /// Nothing here refers to the source document, so exporting amounts to cloning the data.
        /// </summary>
        internal override Format Export(ImportSession session)
        {
            return new TableRowFormat
            {
                _propertyData = _propertyData.Clone()
            };
        }

        /// <summary>
        /// Releases this format's reference on the shared data when the object is collected.
        /// </summary>
        ~TableRowFormat()
        {
            if (_propertyData != null)
            {
                _propertyData.DeleteRef();
                _propertyData = null;
            }
        }
    }
}

namespace PrivovanSoft.Document
{
    using System;

    /// <summary>
    /// Formatting of one level (0 to 8) of a list: number style and text, alignment, positions,
    /// and the character and paragraph formats of the number. Values not set on the level are
    /// resolved through its owner (the list format or list style); the number's character and
    /// paragraph formats resolve through this level.
    /// </summary>
    internal sealed class ListLevelFormat : Format, IFormatResolving
    {
        private readonly int level;
        private ListLevelFormatData propertyData;
        private CharacterFormat cf;
        private ParagraphFormat pf;
        private readonly System.Threading.ThreadLocal<ListLevelFormatData> inheritedDataCache
            = new System.Threading.ThreadLocal<ListLevelFormatData>();

        internal ListLevelFormat(int level)
        {
            this.level = level;
            this.propertyData = new ListLevelFormatData();
            this.CharacterFormat = new CharacterFormat();
            this.ParagraphFormat = new ParagraphFormat();
        }

        /// <summary>
        /// Zero-based index of this level in its list.
        /// </summary>
        public int Level
        {
            get { return this.level; }
        }

        public CharacterFormat CharacterFormat
        {
            get { return this.cf; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                if (ReferenceEquals(value, this.cf))
                    return;
                if (this.cf != null)
                    this.cf.Resolving = null;
                value.Resolving = this;
                this.cf = value;
            }
        }

        public ParagraphFormat ParagraphFormat
        {
            get { return this.pf; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                if (ReferenceEquals(value, this.pf))
                    return;
                if (this.pf != null)
                    this.pf.Resolving = null;
                value.Resolving = this;
                this.pf = value;
            }
        }

        /// <summary>
        /// Number text; %1 to %9 stand for the numbers of levels 1 to 9.
        /// </summary>
        public string NumberFormat
        {
            get
            {
                return GetProperty(delegate(Format format, out string value, object[] data)
                {
                    value = ((ListLevelFormat)format).propertyData.NumberFormat;
                    return !string.IsNullOrEmpty(value);
                }) ?? string.Empty;
            }
            set { this.propertyData.NumberFormat = value ?? string.Empty; }
        }

        public HorizontalAlignment Alignment
        {
            get
            {
                return GetProperty(delegate(Format format, out HorizontalAlignment? value, object[] data)
                {
                    value = ((ListLevelFormat)format).propertyData.Alignment;
                    return value != null;
                }).GetValueOrDefault(HorizontalAlignment.Left);
            }
            set { this.propertyData.Alignment = value; }
        }

        public bool IsLegal
        {
            get
            {
                return GetProperty(delegate(Format format, out bool? value, object[] data)
                {
                    value = ((ListLevelFormat)format).propertyData.IsLegal;
                    return value != null;
                }).GetValueOrDefault(false);
            }
            set { this.propertyData.IsLegal = value; }
        }

        public double NumberPosition
        {
            get
            {
                return GetProperty(delegate(Format format, out double? value, object[] data)
                {
                    value = ((ListLevelFormat)format).propertyData.NumberPosition;
                    return value != null;
                }).GetValueOrDefault(0);
            }
            set { this.propertyData.NumberPosition = value; }
        }

        public NumberStyle NumberStyle
        {
            get
            {
                return GetProperty(delegate(Format format, out NumberStyle? value, object[] data)
                {
                    value = ((ListLevelFormat)format).propertyData.NumberStyle;
                    return value != null;
                }).GetValueOrDefault(NumberStyle.Decimal);
            }
            set { this.propertyData.NumberStyle = value; }
        }

        public int RestartAfterLevel
        {
            get
            {
                return GetProperty(delegate(Format format, out int? value, object[] data)
                {
                    value = ((ListLevelFormat)format).propertyData.RestartAfterLevel;
                    return value != null;
                }).GetValueOrDefault(this.level);
            }
            set { this.propertyData.RestartAfterLevel = value; }
        }

        public int StartAt
        {
            get
            {
                return GetProperty(delegate(Format format, out int? value, object[] data)
                {
                    value = ((ListLevelFormat)format).propertyData.StartAt;
                    return value != null;
                }).GetValueOrDefault(1);
            }
            set { this.propertyData.StartAt = value; }
        }

        public double TextPosition
        {
            get
            {
                return GetProperty(delegate(Format format, out double? value, object[] data)
                {
                    value = ((ListLevelFormat)format).propertyData.TextPosition;
                    return value != null;
                }).GetValueOrDefault(0);
            }
            set { this.propertyData.TextPosition = value; }
        }

        public ListTrailingCharacter TrailingCharacter
        {
            get
            {
                return GetProperty(delegate(Format format, out ListTrailingCharacter? value, object[] data)
                {
                    value = ((ListLevelFormat)format).propertyData.TrailingCharacter;
                    return value != null;
                }).GetValueOrDefault(ListTrailingCharacter.Tab);
            }
            set { this.propertyData.TrailingCharacter = value; }
        }

        public bool IsOld
        {
            get
            {
                return GetProperty(delegate(Format format, out bool? value, object[] data)
                {
                    value = ((ListLevelFormat)format).propertyData.IsOld;
                    return value != null;
                }).GetValueOrDefault(false);
            }
            set { this.propertyData.IsOld = value; }
        }

        internal ListLevelFormatData GetDirectData()
        {
            return this.propertyData;
        }

        internal void SetDirectData(ListLevelFormatData data)
        {
            this.propertyData = data;
        }

        /// <summary>
        /// Effective values of the level, each resolved through the owner chain. With cache true,
        /// the first snapshot on each thread is returned on later calls.
        /// </summary>
        internal ListLevelFormatData GetInheritedData(bool cache)
        {
            ListLevelFormatData data;
            if (cache)
            {
                if (this.inheritedDataCache.IsValueCreated)
                    return this.inheritedDataCache.Value;
                data = new ListLevelFormatData();
                this.inheritedDataCache.Value = data;
            }
            else
                data = new ListLevelFormatData();

            data.Alignment = this.Alignment;
            data.IsLegal = this.IsLegal;
            data.NumberFormat = this.NumberFormat;
            data.NumberPosition = this.NumberPosition;
            data.NumberStyle = this.NumberStyle;
            data.RestartAfterLevel = this.RestartAfterLevel;
            data.StartAt = this.StartAt;
            data.TextPosition = this.TextPosition;
            data.TrailingCharacter = this.TrailingCharacter;
            data.IsOld = this.IsOld;
            return data;
        }

        /// <summary>
        /// Copy of the level data and of the number's formats, with no owner.
        /// </summary>
        public ListLevelFormat Clone()
        {
            ListLevelFormat result = new ListLevelFormat(this.level);
            result.propertyData = this.propertyData.Clone();
            result.CharacterFormat = this.cf.Clone();
            result.ParagraphFormat = this.pf.Clone();
            return result;
        }

        public override void ClearFormatting()
        {
            base.ClearFormatting();
            this.propertyData = new ListLevelFormatData();
            this.cf.ClearFormatting();
            this.pf.ClearFormatting();
        }

        public override bool Equals(object obj)
        {
            ListLevelFormat other = obj as ListLevelFormat;
            if (other == null)
                return false;
            if (this == other)
                return true;
            return this.level == other.level && this.propertyData.Equals(other.propertyData) &&
                this.cf.Equals(other.cf) && this.pf.Equals(other.pf);
        }

        public override int GetHashCode()
        {
            return HashUtils.CombineHashCodes(this.level.GetHashCode(), this.propertyData.GetHashCode());
        }

        internal override void EnforceCache()
        {
            if (this.cf != null)
                this.cf.EnforceCache();
            if (this.pf != null)
                this.pf.EnforceCache();
        }

        internal override Format Export(ImportSession session)
        {
            ListLevelFormat result = new ListLevelFormat(this.level);
            result.propertyData = this.propertyData.Clone();
            result.CharacterFormat = (CharacterFormat)this.cf.Export(session);
            result.ParagraphFormat = (ParagraphFormat)this.pf.Export(session);
            return result;
        }

        #region IFormatResolving

        DocumentCore IFormatResolving.GetDocument()
        {
            return this.Document;
        }

        /// <summary>
        /// The number's character and paragraph formats resolve through the owner of this level,
        /// which finds the same level in the list style.
        /// </summary>
        T IFormatResolving.TryResolve<T>(Format format, ResolveMethod<T> caller, params object[] p)
        {
            if (this.Resolving != null)
                return this.Resolving.TryResolve<T>(format, caller, p);
            return default(T);
        }

        bool? IFormatResolving.ToggleTryResolve(Format format, ResolveMethod<bool?> caller, params object[] p)
        {
            if (this.Resolving != null)
                return this.Resolving.ToggleTryResolve(format, caller, p);
            return null;
        }

        #endregion
    }
}

/*
 * Carries the raw list-level settings read or written for one level, where a null field means the
 * setting is not given and an empty NumberFormat means no format string. Equality and hashing
 * compare every field by value, so two instances with the same settings match. HasOverrides tells
 * whether any setting is present, and Clone produces a separate instance with the same values.
 */
namespace PrivovanSoft.Document
{
    /// <summary>
    /// A helper format class used to read/write list levels definitions.
    /// </summary>
    internal sealed class ListLevelFormatData : FormatData
    {
        public HorizontalAlignment? Alignment;

        public bool? IsLegal;

        /// <summary>
        /// This field is not nullable: it starts empty, and HasOverrides also counts
        /// whitespace-only text as unset.
        /// </summary>
        public string NumberFormat = string.Empty;

        public double? NumberPosition;

        public NumberStyle? NumberStyle;

        public int? RestartAfterLevel;

        public int? StartAt;

        public double? TextPosition;

        public ListTrailingCharacter? TrailingCharacter;

        public bool? IsOld;

        public override int GetHashCode()
        {
            // Each nullable adds its HasValue flag beside its value hash because a null Nullable
            // hashes to 0, the same as real values such as StartAt = 0, and the flag keeps those
            // two states apart. Equal instances give equal inputs, so the hash agrees with Equals.
            return HashUtils.CombineHashCodes(new[] 
            {
                Alignment.HasValue.GetHashCode(),
                Alignment.GetHashCode(),
                IsLegal.HasValue.GetHashCode(),
                IsLegal.GetHashCode(),
                NumberFormat.GetHashCode(),
                NumberPosition.HasValue.GetHashCode(),
                NumberPosition.GetHashCode(),
                NumberStyle.HasValue.GetHashCode(),
                NumberStyle.GetHashCode(),
                RestartAfterLevel.HasValue.GetHashCode(),
                RestartAfterLevel.GetHashCode(),
                StartAt.HasValue.GetHashCode(),
                StartAt.GetHashCode(),
                TextPosition.HasValue.GetHashCode(),
                TextPosition.GetHashCode(),
                TrailingCharacter.HasValue.GetHashCode(),
                TrailingCharacter.GetHashCode(),
                IsOld.HasValue.GetHashCode(),
                IsOld.GetHashCode()
            });
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            ListLevelFormatData other = obj as ListLevelFormatData;
            if (other == null)
            {
                return false;
            }

            // Lifted == on nullables is true when both sides are null or both hold the same value,
            // so an unset field never equals a set one.
            return
              Alignment == other.Alignment &&
              IsLegal == other.IsLegal &&
              NumberFormat == other.NumberFormat &&
              NumberPosition == other.NumberPosition &&
              NumberStyle == other.NumberStyle &&
              RestartAfterLevel == other.RestartAfterLevel &&
              StartAt == other.StartAt &&
              TextPosition == other.TextPosition &&
              TrailingCharacter == other.TrailingCharacter &&
              IsOld == other.IsOld;
        }

        /// <summary>
        ///  Checks if at least one formatting-property is set.
        /// </summary>
        internal bool HasOverrides()
        {
            // Unlike Equals, this check counts NumberFormat only when it holds non-whitespace
            // text, so "  " alone reports no override.
            return
              Alignment.HasValue ||
              IsLegal.HasValue ||
              !string.IsNullOrWhiteSpace(NumberFormat) ||
              NumberPosition.HasValue ||
              NumberStyle.HasValue ||
              RestartAfterLevel.HasValue ||
              StartAt.HasValue ||
              TextPosition.HasValue ||
              TrailingCharacter.HasValue ||
              IsOld.HasValue;
        }

        /// <summary>
        ///  Creates a copy of the format.
        /// </summary>
        public ListLevelFormatData Clone()
        {
            // Copies only the fields declared in this class; they are all value types or an
            // immutable string, so changing the copy leaves the original untouched.
            return new ListLevelFormatData
            {
                Alignment = Alignment,
                IsLegal = IsLegal,
                NumberFormat = NumberFormat,
                NumberPosition = NumberPosition,
                NumberStyle = NumberStyle,
                RestartAfterLevel = RestartAfterLevel,
                StartAt = StartAt,
                TextPosition = TextPosition,
                TrailingCharacter = TrailingCharacter,
                IsOld = IsOld
            };
        }
    }
}

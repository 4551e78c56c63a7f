/*
 * Holds the optional row-level settings of a table row format as nullable fields, where null marks
 * a setting that is not set, and gives them value semantics: Equals and GetHashCode look at all
 * six fields, and Clone copies them all.
 */
namespace PrivovanSoft.Document.Tables
{
    internal sealed class TableRowFormatData : FormatData
    {
        #region fields

        public bool? AllowBreakAcrossPages;
        public TableRowHeight? Height;
        public bool? Hidden;
        public bool? RepeatOnEachPage;
        public int? GridAfter;
        public int? GridBefore;

        #endregion

        public TableRowFormatData() { }

        /// <summary>
        /// Each field adds its HasValue hash and its own hash, so two instances that are equal
        /// under Equals, which compares the same six fields, give the same code.
        /// </summary>
        public override int GetHashCode()
        {
            return HashUtils.CombineHashCodes(new int[] {
                AllowBreakAcrossPages.HasValue.GetHashCode(), AllowBreakAcrossPages.GetHashCode(),
                Height.HasValue.GetHashCode(), Height.GetHashCode(),
                Hidden.HasValue.GetHashCode(), Hidden.GetHashCode(),
                RepeatOnEachPage.HasValue.GetHashCode(), RepeatOnEachPage.GetHashCode(),
                GridAfter.HasValue.GetHashCode(), GridAfter.GetHashCode(),
                GridBefore.HasValue.GetHashCode(), GridBefore.GetHashCode() });
        }
        public override bool Equals(object a)
        {
            if (ReferenceEquals(this, a))
                return true;

            // Lifted == on nullable fields treats two unset values as equal and an unset value as
            // different from any set one, so a row with Hidden unset does not equal one with
            // Hidden false.
            var b = a as TableRowFormatData;
            return
                b != null &&
                AllowBreakAcrossPages == b.AllowBreakAcrossPages &&
                Height == b.Height &&
                Hidden == b.Hidden &&
                RepeatOnEachPage == b.RepeatOnEachPage &&
                GridAfter == b.GridAfter &&
                GridBefore == b.GridBefore;
        }

        /// <summary>
        /// All fields are nullable value types, including the TableRowHeight struct, so the copy
        /// shares no state with this instance.
        /// </summary>
        public TableRowFormatData Clone()
        {
            TableRowFormatData data;
            data = new TableRowFormatData()
            {
                AllowBreakAcrossPages = AllowBreakAcrossPages,
                Height = Height,
                Hidden = Hidden,
                RepeatOnEachPage = RepeatOnEachPage,
                GridAfter = GridAfter,
                GridBefore = GridBefore
            };
            return data;
        }
    }
}

using System;
using System.Collections.Generic;

namespace Csv
{
    /// <summary>
    /// Options for <see cref="CsvReader"/>
    /// </summary>
    public class CsvOptions
    {
        /// <summary>
        /// Record separator.
        /// Default value is <see langword="null"/>. <see cref="Environment.NewLine"/> is applied then.
        /// </summary>
        public string NewLine { get; set; }

        /// <summary>
        /// Delimiter to split header or record into an array of strings by commas.
        /// Default value is <c>,</c> <see langword="char"/>
        /// </summary>
        public char Separator { get; set; } = ',';

        /// <summary>
        /// Quotes that enclose field in records.
        /// Default value is <c>&quot;</c> (Double-Quote) <see langword="char"/>
        /// </summary>
        public char Quote { get; set; } = '"';

        /// <summary>
        /// How many rows we have to skip at the begin. Every row begins with a new line.
        /// Default value is <c>0</c>.
        /// </summary>
        public long RowsToSkip { get; set; }

        /// <summary>
        /// Set that to <see langword="true"/> if you want to use various number of cells in each row.
        /// Default value is <see langword="false"/>. If <see langword="false"/> then a <see cref="CsvParseException"/> exception will be thrown.
        /// </summary>
        public bool ToleratesInconsistentColumns { get; set; }

        /// <summary>
        /// Contols whether empty lines are ignored and the next line is then read.
        /// Default value is <see langword="true"/>. If <see langword="false"/> then an empty row will be returned.
        /// </summary>
        public bool SkipEmptyRows { get; set; } = true;

        /// <summary>
        /// When true, a quoted field may run across line breaks, and later lines are joined to the
        /// record until its quotes close. Default is true.
        /// </summary>
        public bool AllowNewLineInEnclosedFieldValues { get; set; } = true;

        /// <summary>
        /// Header processing setting.
        /// Default value is <see cref="HeaderMode.HeaderPresent"/>. If <see cref="HeaderMode.HeaderAbsent"/> then automatic indexing will be used.
        /// </summary>
        public HeaderMode HeaderMode { get; set; } = HeaderMode.HeaderPresent;

        /// <summary>
        /// A custom function to control whether the row should be skipped.  This setting does not affect how the header row is processed.
        /// Default value is <see langword="null"/>
        /// </summary>
        public Func<ReadOnlyMemory<char>, long, bool> SkipRow { get; set; }

        /// <summary>
        /// Set that to <see cref="StringComparer.OrdinalIgnoreCase"/> if you don't care about case sensitivity in the header.
        /// Default value is <see langword="null"/>, which means that <see cref="StringComparer.Ordinal"/> will be used.
        /// </summary>
        public IEqualityComparer<string> Comparer { get; set; }

        /// <summary>
        /// An array of lines that contain aliases.  Aliases can be used to merge fields with different names into a single field.
        /// Header mode must be <see cref="HeaderMode.HeaderPresent"/>.  The first appearing alias will be returned if present.  
        /// The order is specified below.
        /// Default value is <see langword="null"/>.  This setting is ignored if <see cref="CsvOptions.HeaderMode"/> is <see cref="HeaderMode.HeaderAbsent"/>
        /// </summary>
        public ICollection<string[]> Aliases { get; set; }
    }
}

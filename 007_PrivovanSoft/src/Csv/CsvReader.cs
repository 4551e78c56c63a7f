/*
 * Reads CSV lazily from a TextReader, a string or a file, yielding one CsvRecord per record. The
 * first line that passes RowsToSkip and SkipRow sets the column names, built by GetHeaders or
 * CreateDefaultHeaders, and a name-to-index lookup that alias groups then widen. With
 * HeaderPresent that line is consumed; otherwise it is also returned as data. When enclosed values
 * may span lines, further physical lines are joined to a record until no field has an open quote.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace Csv
{
    /// <summary>
    /// The implementation that can read CSV files.
    /// </summary>
    public static partial class CsvReader
    {
        public static IEnumerable<ICsvLine> Read(TextReader reader, CsvOptions options = null)
        {
            if (options == null)
                options = new CsvOptions();

            var index = 0;
            string[] headers = null;
            Dictionary<string, int> headerLookup = null;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                index++;

                var lineAsMemory = StringHelpers.AsMemory(line);
                // This filter runs before the header check, so a line it drops can never become
                // the header.
                if (index <= options.RowsToSkip || (options.SkipRow?.Invoke(lineAsMemory, index) ?? false))
                    continue;

                if (headers == null || headerLookup == null)
                {
                    InitializeOptions(StringHelpers.AsSpan(lineAsMemory), options);
                    var skipInitialLine = options.HeaderMode == HeaderMode.HeaderPresent;

                    headers = skipInitialLine ? GetHeaders(lineAsMemory, options) : CreateDefaultHeaders(lineAsMemory, options);

                    try
                    {
                        // Maps each name to its position under options.Comparer, or default
                        // equality when that is null. A repeated name makes ToDictionary throw,
                        // which is reported as duplicate headers; for example, ID and id collide
                        // under a case-insensitive comparer.
                        headerLookup = headers
                            .Select((header, headerIndex) => Tuple.Create(header, headerIndex))
                            .ToDictionary(entry => entry.Item1, entry => entry.Item2, options.Comparer);
                    }
                    catch (ArgumentException)
                    {
                        throw new InvalidOperationException("Duplicate headers detected.");
                    }

                    var aliases = options.Aliases;
                    if (aliases != null)
                    {
                        // Each group may match at most one existing name, or it throws; a single
                        // match points every alias in the group at that column. Example: columns
                        // Name and Email with group {Mail, Email} add Mail -> 1. Names added by
                        // earlier groups count as matches for later ones.
                        foreach (var aliasGroup in aliases)
                        {
                            var groupIndex = -1;
                            foreach (var alias in aliasGroup)
                            {
                                if (headerLookup.TryGetValue(alias, out var aliasIndex))
                                {
                                    if (groupIndex != -1)
                                        throw new InvalidOperationException("Found more than one matching alias: " + string.Join(", ", aliasGroup));

                                    groupIndex = aliasIndex;
                                }
                            }

                            if (groupIndex != -1)
                            {
                                foreach (var alias in aliasGroup)
                                    headerLookup[alias] = groupIndex;
                            }
                        }
                    }

                    if (skipInitialLine)
                        continue;
                }

                var record = new CsvRecord(headers, headerLookup, index, line, options);
                if (options.AllowNewLineInEnclosedFieldValues)
                {
                    // Appends physical lines while any split field still has an open quote,
                    // rejoining them with options.NewLine because ReadLine strips the break. At
                    // end of input the unfinished record is returned as is. Appended lines do not
                    // advance index.
                    while (record.SplitLine().Any(field => IsUnterminatedQuotedValue(field, options)))
                    {
                        var nextLine = reader.ReadLine();
                        if (nextLine == null)
                            break;

                        line = string.Concat(line, options.NewLine, nextLine);
                        record = new CsvRecord(headers, headerLookup, index, line, options);
                    }
                }

                yield return record;
            }
        }

        public static IEnumerable<ICsvLine> ReadFromText(string text, CsvOptions options = null)
        {
            using (var sr = new StringReader(text)) {
                foreach (var line in Read(sr, options))
                    yield return line;
            }
        }

        /// <summary>
        /// Like ReadFromText, the file is opened only when enumeration starts and is closed when it
        /// ends or the enumerator is disposed. Each enumeration opens the file again.
        /// </summary>
        public static IEnumerable<ICsvLine> ReadFromFile(string file, CsvOptions options = null)
        {
            using (var sr = new StreamReader(file)) {
                foreach (var line in Read(sr, options))
                    yield return line;
            }
        }
    }
}

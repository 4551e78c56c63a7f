/*
 * Lazily builds a table that maps each AutoFitKind to an XML element, read from a gzip-compressed
 * embedded resource, and applies those elements as defaults. Every public method reads
 * `table.Value`, so the first call from any of them triggers `LoadTable`. Both `TryApply` methods
 * look up the exact kind first and then fall back to the entry stored under kind 0. Each loads the
 * first child element whose local name matches the constants name into its target.
 * `TryApplyLocale` then also loads the whole element into the group.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

    /// <summary>
    /// Layout defaults per kind, loaded from an embedded resource.
    /// </summary>
    internal static class AutoFitDefaults
    {
        /// <summary>
        /// Passing true makes the Lazy thread-safe, so `LoadTable` runs once even when several
        /// threads touch the table at the same time; later calls reuse the same dictionary.
        /// </summary>
        private static Lazy<ConcurrentDictionary<AutoFitKind, XElement>> table =
            new Lazy<ConcurrentDictionary<AutoFitKind, XElement>>(LoadTable, true);

        /// <summary>
        /// Applies the defaults of a kind to an element group.
        /// </summary>
        /// <param name="kind">The kind.</param>
        /// <param name="group">The element group.</param>
        /// <returns>True if defaults for the kind or the default kind exist.</returns>
        public static bool TryApplyLocale(AutoFitKind kind, ElementGroup group)
        {
            if (!table.Value.TryGetValue(kind, out var element))
            {
                // Kind 0 serves as the fallback entry. The method returns false only when neither
                // the requested kind nor kind 0 is present.
                if (!table.Value.TryGetValue(0, out element))
                {
                    return false;
                }
            }

            ParameterXmlLoader loader = new ParameterXmlLoader(group);

            XElement constants = element.Elements().FirstOrDefault(e => e.Name.LocalName == EmbeddedStrings.GetString(-1351920695));

            if (constants is not null)
            {
                // Constants are loaded into the group before the full element is passed to
                // `loader.Load`.
                ParameterXmlLoader.LoadConstants(constants, group, false);
            }

            loader.Load(element);

            return true;
        }

        public static bool TryApplyOverride(AutoFitKind kind, ExpressionBase2 expression)
        {
            if (!table.Value.TryGetValue(kind, out var element))
            {
                if (!table.Value.TryGetValue(0, out element))
                {
                    return false;
                }
            }

            // Unlike `TryApplyLocale`, only the constants child is applied here, passing true
            // instead of false, and the rest of the element is not loaded.
            XElement constants = element.Elements().FirstOrDefault(e => e.Name.LocalName == EmbeddedStrings.GetString(-1351920695));

            if (constants is not null)
            {
                ParameterXmlLoader.LoadConstants(constants, expression, true);
            }

            return true;
        }

        /// <summary>
        /// Checks only the exact kind, with no fallback to kind 0. It can therefore return false
        /// for a kind that `TryApplyLocale` would still handle.
        /// </summary>
        public static bool HasElement(AutoFitKind kind) => table.Value.ContainsKey(kind);
            
        private static ConcurrentDictionary<AutoFitKind, XElement> LoadTable()
        {
            ConcurrentDictionary<AutoFitKind, XElement> entries =
                new ConcurrentDictionary<AutoFitKind, XElement>();

            using Stream resource =
                PrivovanSoft.Common.ResourceUtils.GetEmbeddedStream(EmbeddedStrings.GetString(-1351971384));

            using MemoryStream buffer = new MemoryStream();

            using (var zip = new GZipStream(resource, CompressionMode.Decompress))
            {
                zip.CopyTo(buffer);
            }

            // `CopyTo` leaves the buffer positioned at its end, so it must be rewound before
            // `XmlReader` reads it.
            buffer.Seek(0, SeekOrigin.Begin);

            using (var reader = XmlReader.Create(buffer))
            {
                foreach (var node in XDocument.Load(reader).Root.Elements())
                {
                    // Child names that `ToValue` cannot map return null and are skipped. If two
                    // children map to the same kind, the later one overwrites the earlier.
                    var kind = EnumNameTable.ToValue(node.Name.LocalName);

                    if (kind is not null)
                    {
                        entries[kind.Value] = node;
                    }
                }
            }

            // When `DefaultVariant` has no entry of its own, it reuses the same XElement as kind
            // 0. `StandardVariant` likewise reuses `Standard` below.
            if (!entries.ContainsKey(AutoFitKind.DefaultVariant) && entries.ContainsKey(0))
            {
                entries[AutoFitKind.DefaultVariant] = entries[0];
            }

            if (!entries.ContainsKey(AutoFitKind.StandardVariant) &&
                entries.ContainsKey(AutoFitKind.Standard))
            {
                entries[AutoFitKind.StandardVariant] = entries[AutoFitKind.Standard];
            }

            return entries;
        }
    }

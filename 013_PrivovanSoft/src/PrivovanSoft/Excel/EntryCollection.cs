/*
 * Keeps relationship entries in insertion order and finds them by id through a side table that
 * maps each id to its list position. Load parses entries from the package part located by
 * NormalizePath and appends them. AddEntry creates entries with random unused ids, and Deactivate
 * clears U on the entries of a type. Save writes back only the entries whose U is true. GetValues
 * and GetFirstValue also skip entries with U false, while CountMatches counts them all. Every
 * insertion goes through Add, so the list and the id table stay in step.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

namespace PrivovanSoft.Excel
{
    internal sealed class EntryCollection : ICollection
    {
        private ArrayList entries;
        /// <summary>
        /// Maps an entry id to its index in entries. A repeated id overwrites the mapping, so
        /// lookups reach the later entry while both entries stay in the list.
        /// </summary>
        private Hashtable indexById;
        /// <summary>
        /// Every AddEntry call on this instance uses this generator to draw candidate id numbers.
        /// </summary>
        private Random random = new Random();

        public EntryCollection()
        {
            entries = new ArrayList();
            indexById = new Hashtable();
        }
        public void Load(string partPath, ConfigMap package)
        {
            string relsPath = NormalizePath(partPath);
            // If the derived path is not a key in package.ess, the method returns without adding
            // anything and without raising an error.
            if (package.ess.ContainsKey(relsPath))
            {
                XmlTextReader reader = new XmlTextReader(package.bOFgZ(relsPath));
                // With no resolver, the reader does not resolve external resources that the
                // relationship document refers to.
                reader.XmlResolver = null;
                try
                {
                    while (ArrayHelper.u(reader, StringTable.Z(401774578)))
                    {
                        string id = ArrayHelper.Z(reader, StringTable.Z(401774396));
                        string target = ArrayHelper.Z(reader, StringTable.Z(401774533));
                        string type = ArrayHelper.Z(reader, StringTable.Z(401774550));
                        // GetAttribute returns null when the attribute is absent, and Save writes
                        // this fourth attribute back only when it is non-null.
                        string targetMode = reader.GetAttribute(StringTable.Z(401774557));
                        RelationshipEntry entry = new RelationshipEntry(id, type, target, targetMode);
                        // Entries are added to whatever the collection already holds. Load never
                        // clears it, so loading the same part twice gives duplicate entries and
                        // the later ones take over the id index.
                        Add(entry);
                    }
                }
                finally
                {
                    reader.Dispose();
                }
            }
        }
        public void Save(string partPath, ConfigMap package)
        {
            XmlTextWriter writer;
            string relsPath = NormalizePath(partPath);
            // UTF8Encoding(false) makes the writer emit no byte order mark.
            writer = new XmlTextWriter(package.Z(relsPath, StringTable.Z(401774465)), new UTF8Encoding(false));
            try
            {
                // The true argument writes standalone="yes" in the XML declaration.
                writer.WriteStartDocument(true);
                writer.WriteStartElement(StringTable.Z(401770560));
                writer.WriteAttributeString(StringTable.Z(401688231), StringTable.Z(401742603));
                foreach (RelationshipEntry entry in this)
                {
                    // Entries cleared by Deactivate are skipped here, so deactivating a type and
                    // then saving drops those entries from the written part.
                    if (entry.U)
                    {
                        writer.WriteStartElement(StringTable.Z(401774578));
                        writer.WriteAttributeString(StringTable.Z(401774396), entry.Z);
                        writer.WriteAttributeString(StringTable.Z(401774550), entry.u);
                        writer.WriteAttributeString(StringTable.Z(401774533), entry.C);
                        if (entry.y != null)
                        {
                            writer.WriteAttributeString(StringTable.Z(401774557), entry.y);
                        }
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
            }
            finally
            {
                writer.Dispose();
            }
        }
        public static string NormalizePath(string partPath)
        {
            // An empty path returns a fixed string instead of being passed to the Path methods.
            if (partPath.Length <= 0)
            {
                return StringTable.Z(401770580);
            }
            // Backslashes in the directory part become forward slashes, and the file name is
            // placed between two fixed strings.
            return Path.GetDirectoryName(partPath).Replace('\\', '/') + StringTable.Z(401770603) + Path.GetFileName(partPath) + StringTable.Z(401770613);
        }

        public string AddEntry(string type, string target, string targetMode)
        {
            string id = null;
            int attempt = 0;
            // Up to 1000 candidates are tried, each a fixed prefix plus a number from 0 to 999999.
            // The first candidate that no existing entry uses is taken.
            for (; attempt < 1000; attempt++)
            {
                id = StringTable.Z(401770497) + random.Next(1000000).ToString();
                if (indexById[id] == null)
                {
                    Add(new RelationshipEntry(id, type, target, targetMode));
                    break;
                }
            }
            // A successful break leaves attempt below 1000. Reaching 1000 means every candidate
            // collided, and no entry was added.
            if (attempt == 1000)
            {
                throw new AppException(StringTable.Z(401770511));
            }
            return id;
        }
        public void Deactivate(string type)
        {
            // Matching entries are only flagged, not removed, so the id table and the indexer
            // still find them.
            foreach (RelationshipEntry entry in this)
            {
                if (entry.u == type)
                {
                    entry.U = false;
                }
            }
        }
        public ArrayList GetValues(string type)
        {
            ArrayList values = new ArrayList();
            foreach (RelationshipEntry entry in this)
            {
                if (entry.U && entry.u == type)
                {
                    values.Add(entry.C);
                }
            }
            return values;
        }
        public string GetFirstValue(string type)
        {
            foreach (RelationshipEntry entry in this)
            {
                if (entry.U && entry.u == type)
                {
                    return entry.C;
                }
            }
            return null;
        }
        /// <summary>
        /// For a missing id the table returns null, and unboxing null to int throws
        /// NullReferenceException instead of returning null.
        /// </summary>
        public RelationshipEntry this[string id] { get { return (RelationshipEntry)entries[(int)indexById[id]]; } }
        public int CountMatches(string type)
        {
            int count = 0;
            foreach (object item in this)
            {
                // Unlike GetValues, this count ignores U, so deactivated entries of the type are
                // still counted.
                if (((RelationshipEntry)item).u == type)
                {
                    count++;
                }
            }
            return count;
        }
        public int Count { get { return entries.Count; } }
        public IEnumerator GetEnumerator() { return entries.GetEnumerator(); }
        /// <summary>
        /// ArrayList.Add returns the new element's position, and that position is stored as the
        /// id's index.
        /// </summary>
        private void Add(RelationshipEntry entry) { indexById[entry.Z] = entries.Add(entry); }
        #region Члены ICollection

        public void CopyTo(Array array, int index)
        {
            entries.CopyTo(array, index);
        }
        public object SyncRoot
        {
            get { return entries.SyncRoot; }
        }
        public bool IsSynchronized
        {
            get { return entries.IsSynchronized; }
        }

        #endregion
    }
}

/*
 * Holds one custom XML part: raw bytes, an optional ID, schema strings and a link to the owning
 * collection, which that collection sets. The Id setter uses the link to keep IDs unique among
 * siblings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivovanSoft.Document
{
    internal sealed class CustomXmlPart
    {
        public CustomXmlPart()
        {
            this.ParentCollection = null;
            this.Data = new byte[0];
            this.Id = null;
            this.schemas = new List<string>();
        }

        internal CustomXmlPartCollection ParentCollection { get; set; }

        private byte[] data;
        public byte[] Data
        {
            get { return data; }
            set
            {
                if (value == null) throw new ArgumentNullException();
                data = value;
            }
        }

        private string id;
        public string Id
        {
            get { return id; }
            set
            {
                // Null IDs are never checked, and the part itself is skipped, so reassigning its
                // own ID works.
                if (value != null && this.ParentCollection != null &&
                    this.ParentCollection.Any<CustomXmlPart>(x => x != this && x.Id == value))
                    throw new ArgumentException("CustomXmlPart with the same ID already exists in the package.");
                id = value;
            }
        }

        private readonly IList<string> schemas;
        public IList<string> Schemas { get { return this.schemas; } }

        public CustomXmlPart Clone()
        {
            var result = new CustomXmlPart();
            // The clone has no parent, so its ID is not checked here, and its byte array is a
            // separate copy.
            result.Data = (byte[])this.Data.Clone();
            result.Id = this.Id;
            foreach (string schema in this.Schemas)
                result.Schemas.Add(schema);
            return result;
        }
    }
}

/*
 * Models glossary building blocks and a dictionary of them keyed by name, each with its own blocks
 * and gallery, category, type and behavior metadata. Export on the part copies one block into an
 * import session's destination document, and Export on the dictionary repeats this for every entry
 * under the same keys. GetOrAddPlaceholder reuses a matching placeholder part. Failing that, it
 * builds a new one: a paragraph with a single gray run holding the placeholder text, added under a
 * name derived from hash codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivovanSoft.Document
{
    internal sealed partial class GlossaryDocumentPart
    {
        private string gallery;
        private string category;
        private string name;
        private bool allTypes;
        private readonly IList<string> types;
        private readonly IList<string> behaviors;
        private string description;
        private string guid;
        /// <summary>
        /// Paragraph style for the part, mapped to the destination document's styles on export.
        /// </summary>
        private ParagraphStyle parStyle;
        private BlockCollection blocks;

        public GlossaryDocumentPart(DocumentCore document)
        {
            this.blocks = new BlockCollection(document);
            this.types = new List<string>();
            this.behaviors = new List<string>();
        }

        public BlockCollection Blocks
        {
            get { return this.blocks; }
        }

        public string Gallery
        {
            get { return this.gallery; }
            set { this.gallery = value; }
        }

        public string Category
        {
            get { return this.category; }
            set { this.category = value; }
        }    

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public bool AllTypes
        {
            get { return this.allTypes; }
            set { this.allTypes = value; }
        }

        public IList<string> Types
        {
            get { return this.types; }
        }

        public IList<string> Behaviors
        {
            get { return this.behaviors; }
        }

        public string Description
        {
            get
            { return this.description; }
            set { this.description = value; }
        }

        public string Guid
        {
            get { return this.guid; }
            set { this.guid = value; }
        }

        public ParagraphStyle Style
        {
            get { return this.parStyle; }
            set { this.parStyle = value; }
        }

        /// <summary>
        /// Builds a new part owned by the session's destination document; lists are copied item by
        /// item so the copy shares no list with the source.
        /// </summary>
        public GlossaryDocumentPart Export(ImportSession session)
        {
            var gdp = new GlossaryDocumentPart(session.DestinationDocument);

            gdp.Gallery = this.Gallery;
            gdp.Category = this.Category;
            gdp.Name = this.Name;
            gdp.AllTypes = this.AllTypes;
            foreach (var t in this.Types)
                gdp.Types.Add(t);
            foreach (var b in this.Behaviors)
                gdp.Behaviors.Add(b);
            gdp.Description = this.Description;
            gdp.Guid = this.Guid;
            // The style mapped by the session is cast with as, so the copy's style is null when
            // the mapped style is not a ParagraphStyle.
            if (this.Style != null)
                gdp.Style = session.GetOrAddStyle(this.Style) as ParagraphStyle;

            // Blocks are imported through the destination document rather than added directly, so
            // the copies belong to that document.
            foreach (Block b in this.Blocks)
            {
                Block nb = session.DestinationDocument.Import(b, true, session);
                gdp.Blocks.Add(nb);
            }
            return gdp;
        }
    }

    internal sealed class GlossaryDocumentPartDictionary : Dictionary<string, GlossaryDocumentPart>
    {
        private readonly DocumentCore document;

        public GlossaryDocumentPartDictionary(DocumentCore document)
        {
            this.document = document;
        }

        public DocumentCore Document
        {
            get { return this.document; }
        }

        /// <summary>
        /// An existing part is reused only if its single block is a paragraph whose one inline is a
        /// run with text equal to name, case included, as in the part's hashed key.
        /// Otherwise a new part is built.
        /// </summary>
        public GlossaryDocumentPart GetOrAddPlaceholder(string name)
        {
            // Scans every part in the dictionary and returns the first match in enumeration order.
            var gdp = this.Values.FirstOrDefault(
                item =>
                    {
                        if (item.Blocks.Count == 1)
                        {
                            var par = item.Blocks[0] as Paragraph;

                            if (par != null && par.Inlines.Count == 1)
                            {
                                Run run;
                                if (par.Inlines[0] is SpecialCharacter)
                                {
                                    run = par.Inlines.LastOrDefault() as Run;
                                }
                                else if (par.Inlines[0] is Run)
                                {
                                    run = par.Inlines[0] as Run;
                                    
                                }
                                else return false;

                                // Placeholder for replace building block can contain only one run with name of building block visualized as html code.
                                
                                if (run != null)
                                
                                    return run.Text.Equals(name, StringComparison.Ordinal);
                                
                            }
                        }
                        return false;
                    });

            if (gdp != null)
                return gdp;

            gdp = new GlossaryDocumentPart(this.Document);

            // Looks up the shared placeholder character style by name; when it is missing, it is
            // created gray (128, 128, 128) on top of the default character style.
            var cformS = this.Document.Styles["Placeholder Text"];
            if (cformS == null)
            {
                cformS = new CharacterStyle("Placeholder Text");
                cformS.BaseStyle = this.Document.GetDefaultStyle<CharacterStyle>(StyleType.Character);
                (cformS as CharacterStyle).CharacterFormat.FontColor = new Color(128, 128, 128);
                this.Document.Styles.Add(cformS);
            }
            else if (!(cformS is CharacterStyle))
                cformS = null;

            // When a style with that name exists but is not a character style, the run gets a
            // direct gray font color instead of a style.
            gdp.Blocks.Add(new Paragraph(this.Document,
                new Run(this.Document, name, cformS == null ? new CharacterFormat() {
                FontColor = new Color(128, 128, 128)} : new CharacterFormat() { Style = (CharacterStyle)cformS }) ));

            gdp.Category = "Placeholder";
            gdp.Gallery = "Placeholder";
            gdp.Types.Add("Placeholder");
            gdp.Behaviors.Add("Content");
            // The new GUID is wrapped in braces and upper-cased.
            gdp.Guid = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
            // The name appends the combined hash codes of the text, category and gallery, so two
            // calls with the same text produce the same key.
            gdp.Name = "Placeholder " + (HashUtils.CombineHashCodes(name.GetHashCode(), gdp.Category.GetHashCode(), gdp.Gallery.GetHashCode())).ToString();
            // Dictionary.Add throws when a part is already stored under that key, for example one
            // with the same text whose blocks no longer match the lookup.
            this.Add(gdp.Name, gdp);

            return gdp;
        }

        /// <summary>
        /// Keys are kept as they are, and each value is exported into the session's destination
        /// document.
        /// </summary>
        public GlossaryDocumentPartDictionary Export(ImportSession session)
        {
            var gpd = new GlossaryDocumentPartDictionary(session.DestinationDocument);
            foreach (var element in this)
                gpd.Add(element.Key, element.Value.Export(session));
            return gpd;
        }
    }
}

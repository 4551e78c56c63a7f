using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// The built-in styles by template: their names ("Heading 1", "Table Grid",
    /// "Grid Table 1 Light - Accent 1", ...) and a new style of the right kind for each. The
    /// StyleTemplates.*.cs methods that give each template its formatting are not called (their
    /// dispatch is not built), so a template style comes without formatting of its own.
    /// </summary>
    internal static partial class StyleTemplates
    {
        private static readonly HashSet<StyleTemplateType> CharacterTemplates = new HashSet<StyleTemplateType>
        {
            StyleTemplateType.DefaultParagraphFont, StyleTemplateType.Strong, StyleTemplateType.Emphasis,
            StyleTemplateType.SubtleEmphasis, StyleTemplateType.IntenseEmphasis, StyleTemplateType.SubtleReference,
            StyleTemplateType.IntenseReference, StyleTemplateType.BookTitle, StyleTemplateType.Hyperlink
        };

        internal static readonly Dictionary<StyleTemplateType, string> Names =
            Enum.GetValues(typeof(StyleTemplateType)).Cast<StyleTemplateType>().ToDictionary(type => type, GetName);

        /// <summary>
        /// A character, table or paragraph style named after the template.
        /// </summary>
        internal static Style CreateStyle(StyleTemplateType templateType, DocumentCore doc)
        {
            string name = Names[templateType];
            if (CharacterTemplates.Contains(templateType))
                return new CharacterStyle(name);
            if (IsTableTemplate(templateType))
                return new Tables.TableStyle(name);
            return new ParagraphStyle(name);
        }

        /// <summary>
        /// The Word name of the template's style.
        /// </summary>
        internal static string GetStyleName(this StyleTemplateType templateType)
        {
            return Names[templateType];
        }

        private static bool IsTableTemplate(StyleTemplateType templateType)
        {
            string id = templateType.ToString();
            return templateType != StyleTemplateType.ListParagraph
                && (id.Contains("Table") || id.Contains("Grid") || id.Contains("List") || id.Contains("Shading"));
        }

        /// <summary>
        /// Words of the template id split apart, numbers set off, and " - " before an accent:
        /// Heading1 gives "Heading 1", GridTable1LightAccent1 "Grid Table 1 Light - Accent 1".
        /// </summary>
        private static string GetName(StyleTemplateType templateType)
        {
            string id = templateType.ToString().Replace('_', ' ');
            StringBuilder name = new StringBuilder();
            for (int i = 0; i < id.Length; i++)
            {
                char c = id[i];
                char previous = i > 0 ? id[i - 1] : ' ';
                bool wordStart = (char.IsUpper(c) && previous != ' ') || (char.IsDigit(c) && char.IsLetter(previous));
                if (wordStart && string.CompareOrdinal(id, i, "Accent", 0, 6) == 0)
                    name.Append(" -");
                if (wordStart)
                    name.Append(' ');
                name.Append(c);
            }
            return name.ToString().Replace("  ", " ");
        }
    }
}

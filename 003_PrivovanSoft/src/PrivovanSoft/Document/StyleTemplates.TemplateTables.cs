/*
 * Builds two lookup tables keyed by StyleTemplateType, filled once when the class is first
 * touched. The first table maps each key to a Template delegate bound to a method of the same name
 * on this class; that method produces a Style for a given DocumentCore. The second table maps the
 * same keys to display strings such as "Light Grid Accent 3". The template table is filled in full
 * before the name table is created. Both tables list the same keys in the same order: the single
 * styles first, then the two table styles, then fourteen families of seven entries each.
 */
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        /// <summary>
        /// The runtime runs this static constructor exactly once, before the first access to any
        /// static member of StyleTemplates, and holds any other thread that reaches the class first
        /// until it finishes. If any statement here throws, the runtime wraps it in a
        /// TypeInitializationException, and every later use of the class in the same application
        /// domain throws again. The class then cannot be retried.
        /// </summary>
        static StyleTemplates()
        {
            // The table is created here, so it is empty until the Add calls below run.
            // Dictionary.Add throws ArgumentException on a repeated key, rather than overwriting
            // as the indexer would. So a key pasted twice stops type initialization instead of
            // quietly replacing the earlier delegate.
            _templates = new Dictionary<StyleTemplateType, Template>();

            // Passing a method name to the Template constructor only creates a delegate and does
            // not run the method. A Style is made later, when a caller invokes the delegate with a
            // document. Each named method must match Style(DocumentCore), or this line fails to
            // compile.
            _templates.Add(StyleTemplateType.DefaultParagraphFont, new Template(DefaultParagraphFont));
            _templates.Add(StyleTemplateType.Strong, new Template(Strong));
            _templates.Add(StyleTemplateType.Emphasis, new Template(Emphasis));
            _templates.Add(StyleTemplateType.SubtleEmphasis, new Template(SubtleEmphasis));
            _templates.Add(StyleTemplateType.IntenseEmphasis, new Template(IntenseEmphasis));
            _templates.Add(StyleTemplateType.SubtleReference, new Template(SubtleReference));
            _templates.Add(StyleTemplateType.IntenseReference, new Template(IntenseReference));
            _templates.Add(StyleTemplateType.BookTitle, new Template(BookTitle));
            // Normal is placed with the other single keys that each map to exactly one method, and
            // it has no accent variants. Its position in the list does not matter for lookup,
            // because a Dictionary is read by key, not by order.
            _templates.Add(StyleTemplateType.Normal, new Template(Normal));
            // Each heading level has its own key and its own method, rather than one method that
            // takes the level as an argument. Adding a tenth level would need a new enum value, a
            // new method with the Template signature, and a matching entry in both tables.
            _templates.Add(StyleTemplateType.Heading1, new Template(Heading1));
            _templates.Add(StyleTemplateType.Heading2, new Template(Heading2));
            _templates.Add(StyleTemplateType.Heading3, new Template(Heading3));
            _templates.Add(StyleTemplateType.Heading4, new Template(Heading4));
            _templates.Add(StyleTemplateType.Heading5, new Template(Heading5));
            _templates.Add(StyleTemplateType.Heading6, new Template(Heading6));
            _templates.Add(StyleTemplateType.Heading7, new Template(Heading7));
            _templates.Add(StyleTemplateType.Heading8, new Template(Heading8));
            _templates.Add(StyleTemplateType.Heading9, new Template(Heading9));
            _templates.Add(StyleTemplateType.Title, new Template(Title));
            _templates.Add(StyleTemplateType.Subtitle, new Template(Subtitle));
            _templates.Add(StyleTemplateType.NoSpacing, new Template(NoSpacing));
            _templates.Add(StyleTemplateType.Quote, new Template(Quote));
            _templates.Add(StyleTemplateType.IntenseQuote, new Template(IntenseQuote));
            // ListParagraph is the last of the 24 single keys. The table-related keys follow,
            // beginning with the two that have no accent variants.
            _templates.Add(StyleTemplateType.ListParagraph, new Template(ListParagraph));


            // TableNormal and TableGrid each map to one method and, unlike the blocks below, have
            // no Accent1 to Accent6 siblings.
            _templates.Add(StyleTemplateType.TableNormal, new Template(TableNormal));
            _templates.Add(StyleTemplateType.TableGrid, new Template(TableGrid));

            // Each block from here on has the same shape: a base key followed by Accent1 through
            // Accent6, so seven entries. Every entry is bound to its own method rather than to a
            // shared one with an accent argument. A new family therefore needs seven methods and
            // seven entries in each table.
            _templates.Add(StyleTemplateType.LightShading, new Template(LightShading));
            _templates.Add(StyleTemplateType.LightShadingAccent1, new Template(LightShadingAccent1));
            _templates.Add(StyleTemplateType.LightShadingAccent2, new Template(LightShadingAccent2));
            _templates.Add(StyleTemplateType.LightShadingAccent3, new Template(LightShadingAccent3));
            _templates.Add(StyleTemplateType.LightShadingAccent4, new Template(LightShadingAccent4));
            _templates.Add(StyleTemplateType.LightShadingAccent5, new Template(LightShadingAccent5));
            _templates.Add(StyleTemplateType.LightShadingAccent6, new Template(LightShadingAccent6));

            // The List family repeats the seven-entry layout of the Shading block above, again
            // with one method per key.
            _templates.Add(StyleTemplateType.LightList, new Template(LightList));
            _templates.Add(StyleTemplateType.LightListAccent1, new Template(LightListAccent1));
            _templates.Add(StyleTemplateType.LightListAccent2, new Template(LightListAccent2));
            _templates.Add(StyleTemplateType.LightListAccent3, new Template(LightListAccent3));
            _templates.Add(StyleTemplateType.LightListAccent4, new Template(LightListAccent4));
            _templates.Add(StyleTemplateType.LightListAccent5, new Template(LightListAccent5));
            _templates.Add(StyleTemplateType.LightListAccent6, new Template(LightListAccent6));

            // In the Grid family, as in the other blocks, leaving out one accent means that key
            // has no entry in this table. The name table is filled separately, so it could still
            // list that key.
            _templates.Add(StyleTemplateType.LightGrid, new Template(LightGrid));
            _templates.Add(StyleTemplateType.LightGridAccent1, new Template(LightGridAccent1));
            _templates.Add(StyleTemplateType.LightGridAccent2, new Template(LightGridAccent2));
            _templates.Add(StyleTemplateType.LightGridAccent3, new Template(LightGridAccent3));
            _templates.Add(StyleTemplateType.LightGridAccent4, new Template(LightGridAccent4));
            _templates.Add(StyleTemplateType.LightGridAccent5, new Template(LightGridAccent5));
            _templates.Add(StyleTemplateType.LightGridAccent6, new Template(LightGridAccent6));

            // From here the family number belongs to the key name, as in MediumShading1Accent1.
            // Both the family number and the accent number must be copied correctly when extending
            // a block.
            _templates.Add(StyleTemplateType.MediumShading1, new Template(MediumShading1));
            _templates.Add(StyleTemplateType.MediumShading1Accent1, new Template(MediumShading1Accent1));
            _templates.Add(StyleTemplateType.MediumShading1Accent2, new Template(MediumShading1Accent2));
            _templates.Add(StyleTemplateType.MediumShading1Accent3, new Template(MediumShading1Accent3));
            _templates.Add(StyleTemplateType.MediumShading1Accent4, new Template(MediumShading1Accent4));
            _templates.Add(StyleTemplateType.MediumShading1Accent5, new Template(MediumShading1Accent5));
            _templates.Add(StyleTemplateType.MediumShading1Accent6, new Template(MediumShading1Accent6));

            // MediumShading2 is a separate family with its own seven methods. It is not derived
            // from the MediumShading1 entries above.
            _templates.Add(StyleTemplateType.MediumShading2, new Template(MediumShading2));
            _templates.Add(StyleTemplateType.MediumShading2Accent1, new Template(MediumShading2Accent1));
            _templates.Add(StyleTemplateType.MediumShading2Accent2, new Template(MediumShading2Accent2));
            _templates.Add(StyleTemplateType.MediumShading2Accent3, new Template(MediumShading2Accent3));
            _templates.Add(StyleTemplateType.MediumShading2Accent4, new Template(MediumShading2Accent4));
            _templates.Add(StyleTemplateType.MediumShading2Accent5, new Template(MediumShading2Accent5));
            _templates.Add(StyleTemplateType.MediumShading2Accent6, new Template(MediumShading2Accent6));

            // MediumList1 and MediumList2 keep the same base-plus-six-accents shape as every other
            // block.
            _templates.Add(StyleTemplateType.MediumList1, new Template(MediumList1));
            _templates.Add(StyleTemplateType.MediumList1Accent1, new Template(MediumList1Accent1));
            _templates.Add(StyleTemplateType.MediumList1Accent2, new Template(MediumList1Accent2));
            _templates.Add(StyleTemplateType.MediumList1Accent3, new Template(MediumList1Accent3));
            _templates.Add(StyleTemplateType.MediumList1Accent4, new Template(MediumList1Accent4));
            _templates.Add(StyleTemplateType.MediumList1Accent5, new Template(MediumList1Accent5));
            _templates.Add(StyleTemplateType.MediumList1Accent6, new Template(MediumList1Accent6));

            _templates.Add(StyleTemplateType.MediumList2, new Template(MediumList2));
            _templates.Add(StyleTemplateType.MediumList2Accent1, new Template(MediumList2Accent1));
            _templates.Add(StyleTemplateType.MediumList2Accent2, new Template(MediumList2Accent2));
            _templates.Add(StyleTemplateType.MediumList2Accent3, new Template(MediumList2Accent3));
            _templates.Add(StyleTemplateType.MediumList2Accent4, new Template(MediumList2Accent4));
            _templates.Add(StyleTemplateType.MediumList2Accent5, new Template(MediumList2Accent5));
            _templates.Add(StyleTemplateType.MediumList2Accent6, new Template(MediumList2Accent6));

            // The three Medium Grid families follow, each with its own set of seven keys and
            // methods.
            _templates.Add(StyleTemplateType.MediumGrid1, new Template(MediumGrid1));
            _templates.Add(StyleTemplateType.MediumGrid1Accent1, new Template(MediumGrid1Accent1));
            _templates.Add(StyleTemplateType.MediumGrid1Accent2, new Template(MediumGrid1Accent2));
            _templates.Add(StyleTemplateType.MediumGrid1Accent3, new Template(MediumGrid1Accent3));
            _templates.Add(StyleTemplateType.MediumGrid1Accent4, new Template(MediumGrid1Accent4));
            _templates.Add(StyleTemplateType.MediumGrid1Accent5, new Template(MediumGrid1Accent5));
            _templates.Add(StyleTemplateType.MediumGrid1Accent6, new Template(MediumGrid1Accent6));

            _templates.Add(StyleTemplateType.MediumGrid2, new Template(MediumGrid2));
            _templates.Add(StyleTemplateType.MediumGrid2Accent1, new Template(MediumGrid2Accent1));
            _templates.Add(StyleTemplateType.MediumGrid2Accent2, new Template(MediumGrid2Accent2));
            _templates.Add(StyleTemplateType.MediumGrid2Accent3, new Template(MediumGrid2Accent3));
            _templates.Add(StyleTemplateType.MediumGrid2Accent4, new Template(MediumGrid2Accent4));
            _templates.Add(StyleTemplateType.MediumGrid2Accent5, new Template(MediumGrid2Accent5));
            _templates.Add(StyleTemplateType.MediumGrid2Accent6, new Template(MediumGrid2Accent6));


            // MediumGrid3 completes the numbered Medium families. There are seven numbered
            // families in all, each seven entries long.
            _templates.Add(StyleTemplateType.MediumGrid3, new Template(MediumGrid3));
            _templates.Add(StyleTemplateType.MediumGrid3Accent1, new Template(MediumGrid3Accent1));
            _templates.Add(StyleTemplateType.MediumGrid3Accent2, new Template(MediumGrid3Accent2));
            _templates.Add(StyleTemplateType.MediumGrid3Accent3, new Template(MediumGrid3Accent3));
            _templates.Add(StyleTemplateType.MediumGrid3Accent4, new Template(MediumGrid3Accent4));
            _templates.Add(StyleTemplateType.MediumGrid3Accent5, new Template(MediumGrid3Accent5));
            _templates.Add(StyleTemplateType.MediumGrid3Accent6, new Template(MediumGrid3Accent6));

            // DarkList has no number in its key, like the Light and Colorful families.
            _templates.Add(StyleTemplateType.DarkList, new Template(DarkList));
            _templates.Add(StyleTemplateType.DarkListAccent1, new Template(DarkListAccent1));
            _templates.Add(StyleTemplateType.DarkListAccent2, new Template(DarkListAccent2));
            _templates.Add(StyleTemplateType.DarkListAccent3, new Template(DarkListAccent3));
            _templates.Add(StyleTemplateType.DarkListAccent4, new Template(DarkListAccent4));
            _templates.Add(StyleTemplateType.DarkListAccent5, new Template(DarkListAccent5));
            _templates.Add(StyleTemplateType.DarkListAccent6, new Template(DarkListAccent6));

            // The Colorful families are the last three blocks. The layout is unchanged: a base key
            // and six accent keys, each with its own method.
            _templates.Add(StyleTemplateType.ColorfulShading, new Template(ColorfulShading));
            _templates.Add(StyleTemplateType.ColorfulShadingAccent1, new Template(ColorfulShadingAccent1));
            _templates.Add(StyleTemplateType.ColorfulShadingAccent2, new Template(ColorfulShadingAccent2));
            _templates.Add(StyleTemplateType.ColorfulShadingAccent3, new Template(ColorfulShadingAccent3));
            _templates.Add(StyleTemplateType.ColorfulShadingAccent4, new Template(ColorfulShadingAccent4));
            _templates.Add(StyleTemplateType.ColorfulShadingAccent5, new Template(ColorfulShadingAccent5));
            _templates.Add(StyleTemplateType.ColorfulShadingAccent6, new Template(ColorfulShadingAccent6));


            _templates.Add(StyleTemplateType.ColorfulList, new Template(ColorfulList));
            _templates.Add(StyleTemplateType.ColorfulListAccent1, new Template(ColorfulListAccent1));
            _templates.Add(StyleTemplateType.ColorfulListAccent2, new Template(ColorfulListAccent2));
            _templates.Add(StyleTemplateType.ColorfulListAccent3, new Template(ColorfulListAccent3));
            _templates.Add(StyleTemplateType.ColorfulListAccent4, new Template(ColorfulListAccent4));
            _templates.Add(StyleTemplateType.ColorfulListAccent5, new Template(ColorfulListAccent5));
            _templates.Add(StyleTemplateType.ColorfulListAccent6, new Template(ColorfulListAccent6));


            // ColorfulGrid is the last block of this table. Once it is added, the template table
            // is complete, and it is not changed again anywhere in this constructor.
            _templates.Add(StyleTemplateType.ColorfulGrid, new Template(ColorfulGrid));
            _templates.Add(StyleTemplateType.ColorfulGridAccent1, new Template(ColorfulGridAccent1));
            _templates.Add(StyleTemplateType.ColorfulGridAccent2, new Template(ColorfulGridAccent2));
            _templates.Add(StyleTemplateType.ColorfulGridAccent3, new Template(ColorfulGridAccent3));
            _templates.Add(StyleTemplateType.ColorfulGridAccent4, new Template(ColorfulGridAccent4));
            _templates.Add(StyleTemplateType.ColorfulGridAccent5, new Template(ColorfulGridAccent5));
            _templates.Add(StyleTemplateType.ColorfulGridAccent6, new Template(ColorfulGridAccent6));

            // Names is created only after every template has been added. If an Add above throws,
            // this line never runs and the name table is never assigned. Nothing here checks that
            // the two tables hold the same keys, so a key added to one list must be added to the
            // other by hand.
            Names = new Dictionary<StyleTemplateType, string>();


            // Each value is a display string stored exactly as written, spaces and case included.
            // The key is the enum value, so changing a string changes only what a lookup returns,
            // never which entry is found. A repeated key here throws from Add, as it does in the
            // template table.
            Names.Add(StyleTemplateType.DefaultParagraphFont, "Default Paragraph Font");
            Names.Add(StyleTemplateType.Strong, "Strong");
            Names.Add(StyleTemplateType.Emphasis, "Emphasis");
            Names.Add(StyleTemplateType.SubtleEmphasis, "Subtle Emphasis");
            Names.Add(StyleTemplateType.IntenseEmphasis, "Intense Emphasis");
            Names.Add(StyleTemplateType.SubtleReference, "Subtle Reference");
            Names.Add(StyleTemplateType.IntenseReference, "Intense Reference");
            Names.Add(StyleTemplateType.BookTitle, "Book Title");
            // "Normal" is the string for the Normal key. The TableNormal key further down has a
            // different string, so the two do not share a display name.
            Names.Add(StyleTemplateType.Normal, "Normal");
            // The heading strings begin with a lowercase "heading", unlike the capitalised strings
            // around them. Code that compares these names will only match this exact case, for
            // example "heading 1" and not "Heading 1".
            Names.Add(StyleTemplateType.Heading1, "heading 1");
            Names.Add(StyleTemplateType.Heading2, "heading 2");
            Names.Add(StyleTemplateType.Heading3, "heading 3");
            Names.Add(StyleTemplateType.Heading4, "heading 4");
            Names.Add(StyleTemplateType.Heading5, "heading 5");
            Names.Add(StyleTemplateType.Heading6, "heading 6");
            Names.Add(StyleTemplateType.Heading7, "heading 7");
            Names.Add(StyleTemplateType.Heading8, "heading 8");
            Names.Add(StyleTemplateType.Heading9, "heading 9");
            Names.Add(StyleTemplateType.Title, "Title");
            Names.Add(StyleTemplateType.Subtitle, "Subtitle");
            Names.Add(StyleTemplateType.NoSpacing, "No Spacing");
            Names.Add(StyleTemplateType.Quote, "Quote");
            Names.Add(StyleTemplateType.IntenseQuote, "Intense Quote");
            // The single keys end here with the same 24 entries, in the same order, as the
            // template table.
            Names.Add(StyleTemplateType.ListParagraph, "List Paragraph");


            // TableNormal maps to "Normal Table", with the words in the opposite order to the enum
            // name. TableGrid maps to "Table Grid", which keeps the enum order. The display string
            // therefore cannot be worked out from the key name by splitting it into words.
            Names.Add(StyleTemplateType.TableNormal, "Normal Table");
            Names.Add(StyleTemplateType.TableGrid, "Table Grid");

            // From here every accent string is the family string plus " Accent " and the digit.
            // For example, LightShadingAccent4 becomes "Light Shading" + " Accent 4" = "Light
            // Shading Accent 4".
            Names.Add(StyleTemplateType.LightShading, "Light Shading");
            Names.Add(StyleTemplateType.LightShadingAccent1, "Light Shading Accent 1");
            Names.Add(StyleTemplateType.LightShadingAccent2, "Light Shading Accent 2");
            Names.Add(StyleTemplateType.LightShadingAccent3, "Light Shading Accent 3");
            Names.Add(StyleTemplateType.LightShadingAccent4, "Light Shading Accent 4");
            Names.Add(StyleTemplateType.LightShadingAccent5, "Light Shading Accent 5");
            Names.Add(StyleTemplateType.LightShadingAccent6, "Light Shading Accent 6");

            // The List and Grid strings follow the same rule of family string, then accent number.
            Names.Add(StyleTemplateType.LightList, "Light List");
            Names.Add(StyleTemplateType.LightListAccent1, "Light List Accent 1");
            Names.Add(StyleTemplateType.LightListAccent2, "Light List Accent 2");
            Names.Add(StyleTemplateType.LightListAccent3, "Light List Accent 3");
            Names.Add(StyleTemplateType.LightListAccent4, "Light List Accent 4");
            Names.Add(StyleTemplateType.LightListAccent5, "Light List Accent 5");
            Names.Add(StyleTemplateType.LightListAccent6, "Light List Accent 6");

            Names.Add(StyleTemplateType.LightGrid, "Light Grid");
            Names.Add(StyleTemplateType.LightGridAccent1, "Light Grid Accent 1");
            Names.Add(StyleTemplateType.LightGridAccent2, "Light Grid Accent 2");
            Names.Add(StyleTemplateType.LightGridAccent3, "Light Grid Accent 3");
            Names.Add(StyleTemplateType.LightGridAccent4, "Light Grid Accent 4");
            Names.Add(StyleTemplateType.LightGridAccent5, "Light Grid Accent 5");
            Names.Add(StyleTemplateType.LightGridAccent6, "Light Grid Accent 6");

            // In the numbered families the string holds both numbers, separated by " Accent ". For
            // example, MediumShading1Accent2 is "Medium Shading 1 Accent 2".
            Names.Add(StyleTemplateType.MediumShading1, "Medium Shading 1");
            Names.Add(StyleTemplateType.MediumShading1Accent1, "Medium Shading 1 Accent 1");
            Names.Add(StyleTemplateType.MediumShading1Accent2, "Medium Shading 1 Accent 2");
            Names.Add(StyleTemplateType.MediumShading1Accent3, "Medium Shading 1 Accent 3");
            Names.Add(StyleTemplateType.MediumShading1Accent4, "Medium Shading 1 Accent 4");
            Names.Add(StyleTemplateType.MediumShading1Accent5, "Medium Shading 1 Accent 5");
            Names.Add(StyleTemplateType.MediumShading1Accent6, "Medium Shading 1 Accent 6");

            Names.Add(StyleTemplateType.MediumShading2, "Medium Shading 2");
            Names.Add(StyleTemplateType.MediumShading2Accent1, "Medium Shading 2 Accent 1");
            Names.Add(StyleTemplateType.MediumShading2Accent2, "Medium Shading 2 Accent 2");
            Names.Add(StyleTemplateType.MediumShading2Accent3, "Medium Shading 2 Accent 3");
            Names.Add(StyleTemplateType.MediumShading2Accent4, "Medium Shading 2 Accent 4");
            Names.Add(StyleTemplateType.MediumShading2Accent5, "Medium Shading 2 Accent 5");
            Names.Add(StyleTemplateType.MediumShading2Accent6, "Medium Shading 2 Accent 6");

            // The Medium List strings keep the family number before the word Accent, just as the
            // keys do.
            Names.Add(StyleTemplateType.MediumList1, "Medium List 1");
            Names.Add(StyleTemplateType.MediumList1Accent1, "Medium List 1 Accent 1");
            Names.Add(StyleTemplateType.MediumList1Accent2, "Medium List 1 Accent 2");
            Names.Add(StyleTemplateType.MediumList1Accent3, "Medium List 1 Accent 3");
            Names.Add(StyleTemplateType.MediumList1Accent4, "Medium List 1 Accent 4");
            Names.Add(StyleTemplateType.MediumList1Accent5, "Medium List 1 Accent 5");
            Names.Add(StyleTemplateType.MediumList1Accent6, "Medium List 1 Accent 6");

            Names.Add(StyleTemplateType.MediumList2, "Medium List 2");
            Names.Add(StyleTemplateType.MediumList2Accent1, "Medium List 2 Accent 1");
            Names.Add(StyleTemplateType.MediumList2Accent2, "Medium List 2 Accent 2");
            Names.Add(StyleTemplateType.MediumList2Accent3, "Medium List 2 Accent 3");
            Names.Add(StyleTemplateType.MediumList2Accent4, "Medium List 2 Accent 4");
            Names.Add(StyleTemplateType.MediumList2Accent5, "Medium List 2 Accent 5");
            Names.Add(StyleTemplateType.MediumList2Accent6, "Medium List 2 Accent 6");

            // The Medium Grid strings, families 1 to 3, follow the same two-number pattern.
            Names.Add(StyleTemplateType.MediumGrid1, "Medium Grid 1");
            Names.Add(StyleTemplateType.MediumGrid1Accent1, "Medium Grid 1 Accent 1");
            Names.Add(StyleTemplateType.MediumGrid1Accent2, "Medium Grid 1 Accent 2");
            Names.Add(StyleTemplateType.MediumGrid1Accent3, "Medium Grid 1 Accent 3");
            Names.Add(StyleTemplateType.MediumGrid1Accent4, "Medium Grid 1 Accent 4");
            Names.Add(StyleTemplateType.MediumGrid1Accent5, "Medium Grid 1 Accent 5");
            Names.Add(StyleTemplateType.MediumGrid1Accent6, "Medium Grid 1 Accent 6");

            Names.Add(StyleTemplateType.MediumGrid2, "Medium Grid 2");
            Names.Add(StyleTemplateType.MediumGrid2Accent1, "Medium Grid 2 Accent 1");
            Names.Add(StyleTemplateType.MediumGrid2Accent2, "Medium Grid 2 Accent 2");
            Names.Add(StyleTemplateType.MediumGrid2Accent3, "Medium Grid 2 Accent 3");
            Names.Add(StyleTemplateType.MediumGrid2Accent4, "Medium Grid 2 Accent 4");
            Names.Add(StyleTemplateType.MediumGrid2Accent5, "Medium Grid 2 Accent 5");
            Names.Add(StyleTemplateType.MediumGrid2Accent6, "Medium Grid 2 Accent 6");

            Names.Add(StyleTemplateType.MediumGrid3, "Medium Grid 3");
            Names.Add(StyleTemplateType.MediumGrid3Accent1, "Medium Grid 3 Accent 1");
            Names.Add(StyleTemplateType.MediumGrid3Accent2, "Medium Grid 3 Accent 2");
            Names.Add(StyleTemplateType.MediumGrid3Accent3, "Medium Grid 3 Accent 3");
            Names.Add(StyleTemplateType.MediumGrid3Accent4, "Medium Grid 3 Accent 4");
            Names.Add(StyleTemplateType.MediumGrid3Accent5, "Medium Grid 3 Accent 5");
            Names.Add(StyleTemplateType.MediumGrid3Accent6, "Medium Grid 3 Accent 6");

            // DarkList and its accents have no family number, so their strings have only the
            // accent digit.
            Names.Add(StyleTemplateType.DarkList, "Dark List");
            Names.Add(StyleTemplateType.DarkListAccent1, "Dark List Accent 1");
            Names.Add(StyleTemplateType.DarkListAccent2, "Dark List Accent 2");
            Names.Add(StyleTemplateType.DarkListAccent3, "Dark List Accent 3");
            Names.Add(StyleTemplateType.DarkListAccent4, "Dark List Accent 4");
            Names.Add(StyleTemplateType.DarkListAccent5, "Dark List Accent 5");
            Names.Add(StyleTemplateType.DarkListAccent6, "Dark List Accent 6");

            // The Colorful strings mirror the last three blocks of the template table, one string
            // per key.
            Names.Add(StyleTemplateType.ColorfulShading, "Colorful Shading");
            Names.Add(StyleTemplateType.ColorfulShadingAccent1, "Colorful Shading Accent 1");
            Names.Add(StyleTemplateType.ColorfulShadingAccent2, "Colorful Shading Accent 2");
            Names.Add(StyleTemplateType.ColorfulShadingAccent3, "Colorful Shading Accent 3");
            Names.Add(StyleTemplateType.ColorfulShadingAccent4, "Colorful Shading Accent 4");
            Names.Add(StyleTemplateType.ColorfulShadingAccent5, "Colorful Shading Accent 5");
            Names.Add(StyleTemplateType.ColorfulShadingAccent6, "Colorful Shading Accent 6");


            Names.Add(StyleTemplateType.ColorfulList, "Colorful List");
            Names.Add(StyleTemplateType.ColorfulListAccent1, "Colorful List Accent 1");
            Names.Add(StyleTemplateType.ColorfulListAccent2, "Colorful List Accent 2");
            Names.Add(StyleTemplateType.ColorfulListAccent3, "Colorful List Accent 3");
            Names.Add(StyleTemplateType.ColorfulListAccent4, "Colorful List Accent 4");
            Names.Add(StyleTemplateType.ColorfulListAccent5, "Colorful List Accent 5");
            Names.Add(StyleTemplateType.ColorfulListAccent6, "Colorful List Accent 6");


            // ColorfulGrid completes the name table. At this point both tables hold the same set
            // of keys, one entry per key.
            Names.Add(StyleTemplateType.ColorfulGrid, "Colorful Grid");
            Names.Add(StyleTemplateType.ColorfulGridAccent1, "Colorful Grid Accent 1");
            Names.Add(StyleTemplateType.ColorfulGridAccent2, "Colorful Grid Accent 2");
            Names.Add(StyleTemplateType.ColorfulGridAccent3, "Colorful Grid Accent 3");
            Names.Add(StyleTemplateType.ColorfulGridAccent4, "Colorful Grid Accent 4");
            Names.Add(StyleTemplateType.ColorfulGridAccent5, "Colorful Grid Accent 5");
            Names.Add(StyleTemplateType.ColorfulGridAccent6, "Colorful Grid Accent 6");
        }

        /// <summary>
        /// Template is the value type of the template table. Because it is a private nested
        /// delegate, any field or member whose declared type mentions it must also be private to
        /// StyleTemplates, or the compiler reports inconsistent accessibility. Outside this class,
        /// code cannot name it.
        /// </summary>
        private delegate Style Template(DocumentCore document);
    }
}

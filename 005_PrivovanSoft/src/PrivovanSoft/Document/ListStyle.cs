/*
 * Defines list styles: each ListStyle owns a ListLevelFormatCollection of per-level number, indent
 * and font settings, plus an optional ListStyle base. A static table of thirteen built-in
 * templates is built once by the BuiltIn_ methods. The public constructor builds a new collection
 * from the chosen template's levels, owned by the new style. Format lookups go through
 * InvokeMethod, which maps a format to the same level in this style and falls back along the
 * BaseStyle chain. Clone and Export copy a style into another document: the base style is exported
 * first, and the mapping is recorded in the import session.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PrivovanSoft.Document
{
    internal sealed class ListStyle : Style
    {
        /// <summary>
        /// Built-in templates, indexed by the int value of ListTemplateType. The static constructor
        /// fills the table once, and only the public constructor reads it.
        /// </summary>
        static ListStyle[] styles;
        /// <summary>
        /// Runs before the first ListStyle is created or a static member is used, so the table is
        /// ready when the public constructor indexes it. The builders use the internal constructor,
        /// which does not read the table.
        /// </summary>
        static ListStyle()
        {
            // Sized from the number of ListTemplateType names. Slots 0 to 12 are filled below, so
            // each template's int value must equal the slot of its builder; for example,
            // (int)template 7 reads the plain decimal template.
            styles = new ListStyle[Enum.GetNames(typeof(ListTemplateType)).Length];
            // Slots 0 to 5 hold bullet templates and slots 6 to 12 hold numbered templates.
            styles[0] = BuiltIn_BulletDefault();
            styles[1] = BuiltIn_BulletCircle();
            styles[2] = BuiltIn_BulletSquare();
            styles[3] = BuiltIn_BulletTick();
            styles[4] = BuiltIn_BulletArrow();
            styles[5] = BuiltIn_BulletDiamond();
            styles[6] = BuiltIn_NumberLowerLetterLeadingZero();
            styles[7] = BuiltIn_NumberDecimal();
            styles[8] = BuiltIn_NumberDecimalLeadingZero();
            styles[9] = BuiltIn_NumberUpperRoman();
            styles[10] = BuiltIn_NumberUpperLetter();
            styles[11] = BuiltIn_NumberLowerLetter();
            styles[12] = BuiltIn_NumberLowerRoman();

            styles[0] = BuiltIn_BulletDefault();
            styles[0] = BuiltIn_BulletDefault();
        }

        /// <summary>
        /// Per-level formats owned by this style; Clone replaces this collection with a copy.
        /// </summary>
        ListLevelFormatCollection listLevelFormats;

        /// <summary>
        /// Creates a style from a built-in template. The new collection is built from the
        /// template's levels and owned by this style, and a null or empty name takes the template's
        /// name.
        /// </summary>
        public ListStyle(string name, ListTemplateType template)
        {
            // (int)template must lie within the table; a value outside it makes the array access
            // throw IndexOutOfRangeException.
            ListStyle builtIn = styles[(int)template];
            this.listLevelFormats = new ListLevelFormatCollection(builtIn.ListLevelFormats, this);

            this.Name = string.IsNullOrEmpty(name) ? builtIn.Name : name;
        }

        /// <summary>
        /// Used by the built-in builders and by Clone. A builder then fills the collection this
        /// creates, while Clone replaces it.
        /// </summary>
        internal ListStyle(string name)
        {
            this.listLevelFormats = new ListLevelFormatCollection(this);
            this.Name = name;
        }

        /// <summary>
        /// Builds the default bullet template: every level shares the same bullet geometry, and the
        /// symbol format and font rotate through three pairs by level.
        /// </summary>
        private static ListStyle BuiltIn_BulletDefault()
        {
            ListStyle result = new ListStyle(ALPruebas_6.GetString(ALLoadFromUS.NewStyleName_12));

            // Left indentation grows by 36 per level: level 0 gets 36, level 1 gets 72, level 2
            // gets 108, and so on.
            double indent = 36;
            foreach (ListLevelFormat level in result.ListLevelFormats)
            {
                level.NumberStyle = NumberStyle.Bullet;
                level.Alignment = HorizontalAlignment.Left;
                level.TrailingCharacter = ListTrailingCharacter.Tab;
                level.StartAt = 1;
                level.NumberPosition = 18;
                level.TextPosition = 0;
                level.IsLegal = false;
                // A special indentation of -18 gives a hanging first line: at level 0 the text
                // sits at 36 while the first line starts at 36 - 18 = 18.
                level.ParagraphFormat.SpecialIndentation = -18;
                level.ParagraphFormat.LeftIndentation = (indent);
                indent += 36;
            }

            // Levels 0, 3 and 6 take the Number_Format/Math1Pi pair, levels 1, 4 and 7 the
            // Count_Format/Math1Count pair, and levels 2, 5 and 8 the
            // Count_Format1/Wingdings_FontName pair. The pattern therefore repeats every three
            // levels.
            result.ListLevelFormats[0].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Number_Format);
            result.ListLevelFormats[0].CharacterFormat.FontName = ALPruebas_6.GetString(ALLoadFromUS.Math1Pi);
            result.ListLevelFormats[3].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Number_Format);
            result.ListLevelFormats[3].CharacterFormat.FontName = ALPruebas_6.GetString(ALLoadFromUS.Math1Pi);
            result.ListLevelFormats[6].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Number_Format);
            result.ListLevelFormats[6].CharacterFormat.FontName = ALPruebas_6.GetString(ALLoadFromUS.Math1Pi);
            result.ListLevelFormats[1].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Count_Format);
            result.ListLevelFormats[1].CharacterFormat.FontName = ALPruebas_6.GetString(ALLoadFromUS.Math1Count);
            result.ListLevelFormats[4].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Count_Format);
            result.ListLevelFormats[4].CharacterFormat.FontName = ALPruebas_6.GetString(ALLoadFromUS.Math1Count);
            result.ListLevelFormats[7].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Count_Format);
            result.ListLevelFormats[7].CharacterFormat.FontName = ALPruebas_6.GetString(ALLoadFromUS.Math1Count);
            result.ListLevelFormats[2].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Count_Format1);
            result.ListLevelFormats[2].CharacterFormat.FontName = ALPruebas_6.GetString(ALLoadFromUS.Wingdings_FontName);
            result.ListLevelFormats[5].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Count_Format1);
            result.ListLevelFormats[5].CharacterFormat.FontName = ALPruebas_6.GetString(ALLoadFromUS.Wingdings_FontName);
            result.ListLevelFormats[8].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Count_Format1);
            result.ListLevelFormats[8].CharacterFormat.FontName = ALPruebas_6.GetString(ALLoadFromUS.Wingdings_FontName);

            return result;
        }

        /// <summary>
        /// Same geometry as BuiltIn_BulletDefault, but every level shares one symbol format and
        /// font.
        /// </summary>
        private static ListStyle BuiltIn_BulletCircle()
        {
            ListStyle result = new ListStyle(ALPruebas_6.GetString(ALLoadFromUS.NewStyleName_13));

            double indent = 36;
            foreach (ListLevelFormat level in result.ListLevelFormats)
            {
                level.NumberStyle = NumberStyle.Bullet;
                level.Alignment = HorizontalAlignment.Left;
                level.TrailingCharacter = ListTrailingCharacter.Tab;
                level.StartAt = 1;
                level.NumberPosition = 18;
                level.TextPosition = 0;
                level.IsLegal = false;
                level.ParagraphFormat.SpecialIndentation = -18;
                level.ParagraphFormat.LeftIndentation = (indent);
                indent += 36;
            }

            // Indexes 0 through 8 directly, so the collection must hold at least nine levels.
            for (int i = 0; i < 9; ++i)
            {
                result.ListLevelFormats[i].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Count_Format);
                result.ListLevelFormats[i].CharacterFormat.FontName = ALPruebas_6.GetString(ALLoadFromUS.Math1Count);
            }

            return result;
        }

        /// <summary>
        /// Bullet template whose levels all use Count_Format1 with Wingdings_FontName; its geometry
        /// matches the other bullet builders.
        /// </summary>
        private static ListStyle BuiltIn_BulletSquare()
        {
            ListStyle result = new ListStyle(ALPruebas_6.GetString(ALLoadFromUS.NewStyleName_14));

            double indent = 36;
            foreach (ListLevelFormat level in result.ListLevelFormats)
            {
                level.NumberStyle = NumberStyle.Bullet;
                level.Alignment = HorizontalAlignment.Left;
                level.TrailingCharacter = ListTrailingCharacter.Tab;
                level.StartAt = 1;
                level.NumberPosition = 18;
                level.TextPosition = 0;
                level.IsLegal = false;
                level.ParagraphFormat.SpecialIndentation = -18;
                level.ParagraphFormat.LeftIndentation = (indent);
                indent += 36;
            }

            for (int i = 0; i < 9; ++i)
            {
                result.ListLevelFormats[i].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Count_Format1);
                result.ListLevelFormats[i].CharacterFormat.FontName = ALPruebas_6.GetString(ALLoadFromUS.Wingdings_FontName);
            }

            return result;
        }

        /// <summary>
        /// As BuiltIn_BulletSquare, but with Count_Format2 on every level.
        /// </summary>
        private static ListStyle BuiltIn_BulletTick()
        {
            ListStyle result = new ListStyle(ALPruebas_6.GetString(ALLoadFromUS.NewStyleName_15));

            double indent = 36;
            foreach (ListLevelFormat level in result.ListLevelFormats)
            {
                level.NumberStyle = NumberStyle.Bullet;
                level.Alignment = HorizontalAlignment.Left;
                level.TrailingCharacter = ListTrailingCharacter.Tab;
                level.StartAt = 1;
                level.NumberPosition = 18;
                level.TextPosition = 0;
                level.IsLegal = false;
                level.ParagraphFormat.SpecialIndentation = -18;
                level.ParagraphFormat.LeftIndentation = (indent);
                indent += 36;
            }

            for (int i = 0; i < 9; ++i)
            {
                result.ListLevelFormats[i].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Count_Format2);
                result.ListLevelFormats[i].CharacterFormat.FontName = ALPruebas_6.GetString(ALLoadFromUS.Wingdings_FontName);
            }

            return result;
        }

        /// <summary>
        /// As BuiltIn_BulletSquare, but with Count_Format3 on every level.
        /// </summary>
        private static ListStyle BuiltIn_BulletArrow()
        {
            ListStyle result = new ListStyle(ALPruebas_6.GetString(ALLoadFromUS.NewStyleName_16));

            double indent = 36;
            foreach (ListLevelFormat level in result.ListLevelFormats)
            {
                level.NumberStyle = NumberStyle.Bullet;
                level.Alignment = HorizontalAlignment.Left;
                level.TrailingCharacter = ListTrailingCharacter.Tab;
                level.StartAt = 1;
                level.NumberPosition = 18;
                level.TextPosition = 0;
                level.IsLegal = false;
                level.ParagraphFormat.SpecialIndentation = -18;
                level.ParagraphFormat.LeftIndentation = (indent);
                indent += 36;
            }

            for (int i = 0; i < 9; ++i)
            {
                result.ListLevelFormats[i].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Count_Format3);
                result.ListLevelFormats[i].CharacterFormat.FontName = ALPruebas_6.GetString(ALLoadFromUS.Wingdings_FontName);
            }

            return result;
        }

        /// <summary>
        /// As BuiltIn_BulletSquare, but with Count_Format4 on every level.
        /// </summary>
        private static ListStyle BuiltIn_BulletDiamond()
        {
            ListStyle result = new ListStyle(ALPruebas_6.GetString(ALLoadFromUS.NewStyleName_17));

            double indent = 36;
            foreach (ListLevelFormat level in result.ListLevelFormats)
            {
                level.NumberStyle = NumberStyle.Bullet;
                level.Alignment = HorizontalAlignment.Left;
                level.TrailingCharacter = ListTrailingCharacter.Tab;
                level.StartAt = 1;
                level.NumberPosition = 18;
                level.TextPosition = 0;
                level.IsLegal = false;
                level.ParagraphFormat.SpecialIndentation = -18;
                level.ParagraphFormat.LeftIndentation = (indent);
                indent += 36;
            }

            for (int i = 0; i < 9; ++i)
            {
                result.ListLevelFormats[i].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Count_Format4);
                result.ListLevelFormats[i].CharacterFormat.FontName = ALPruebas_6.GetString(ALLoadFromUS.Wingdings_FontName);
            }

            return result;
        }

        /// <summary>
        /// Letter-numbered template built with the leading-zero level formats rather than those of
        /// BuiltIn_NumberDefault.
        /// </summary>
        private static ListStyle BuiltIn_NumberLowerLetterLeadingZero()
        {
            ListStyle result = new ListStyle(ALPruebas_6.GetString(ALLoadFromUS.NewStyleName_28));
            BuiltIn_NumberLeadingZero(result, NumberStyle.LowerLetter);
            return result;
        }

        /// <summary>
        /// Fills levels 0 to 8 of a numbered template with the given number style, a per-level
        /// format string and a hanging indent that widens with depth. Alignment, trailing tab,
        /// start value and positions are the same on every level.
        /// </summary>
        private static void BuiltIn_NumberDefault(ListStyle result, NumberStyle numberStyle)
        {
            result.ListLevelFormats[0].NumberStyle = numberStyle;
            result.ListLevelFormats[0].Alignment = HorizontalAlignment.Left;
            result.ListLevelFormats[0].TrailingCharacter = ListTrailingCharacter.Tab;
            result.ListLevelFormats[0].StartAt = 1;
            // Numbered levels place the number at 0, unlike the 18 used by the bullet templates.
            result.ListLevelFormats[0].NumberPosition = 0;
            result.ListLevelFormats[0].TextPosition = 0;
            result.ListLevelFormats[0].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Object_Handle);
            result.ListLevelFormats[0].ParagraphFormat.SpecialIndentation = -18;
            // Level 0: left 18 with special -18, so the first line starts at 18 - 18 = 0.
            result.ListLevelFormats[0].ParagraphFormat.LeftIndentation = (18);
            result.ListLevelFormats[1].NumberStyle = numberStyle;
            result.ListLevelFormats[1].Alignment = HorizontalAlignment.Left;
            result.ListLevelFormats[1].TrailingCharacter = ListTrailingCharacter.Tab;
            result.ListLevelFormats[1].StartAt = 1;
            result.ListLevelFormats[1].NumberPosition = 0;
            result.ListLevelFormats[1].TextPosition = 0;
            result.ListLevelFormats[1].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Void_Position);
            result.ListLevelFormats[1].ParagraphFormat.SpecialIndentation = -21.6d;
            // Level 1: 39.6 - 21.6 = 18. Each level's first line starts 18 further right than the
            // previous level's, while the hanging width grows from 18 at level 0 to 72 at level 8.
            result.ListLevelFormats[1].ParagraphFormat.LeftIndentation = (39.6);
            result.ListLevelFormats[2].NumberStyle = numberStyle;
            result.ListLevelFormats[2].Alignment = HorizontalAlignment.Left;
            result.ListLevelFormats[2].TrailingCharacter = ListTrailingCharacter.Tab;
            result.ListLevelFormats[2].StartAt = 1;
            result.ListLevelFormats[2].NumberPosition = 0;
            result.ListLevelFormats[2].TextPosition = 0;
            result.ListLevelFormats[2].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Option);
            result.ListLevelFormats[2].ParagraphFormat.SpecialIndentation = -25.2d;
            result.ListLevelFormats[2].ParagraphFormat.LeftIndentation = (61.2);
            result.ListLevelFormats[3].NumberStyle = numberStyle;
            result.ListLevelFormats[3].Alignment = HorizontalAlignment.Left;
            result.ListLevelFormats[3].TrailingCharacter = ListTrailingCharacter.Tab;
            result.ListLevelFormats[3].StartAt = 1;
            result.ListLevelFormats[3].NumberPosition = 0;
            result.ListLevelFormats[3].TextPosition = 0;
            result.ListLevelFormats[3].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Object_Create);
            result.ListLevelFormats[3].ParagraphFormat.SpecialIndentation = -32.4d;
            result.ListLevelFormats[3].ParagraphFormat.LeftIndentation = (86.4);
            result.ListLevelFormats[4].NumberStyle = numberStyle;
            result.ListLevelFormats[4].Alignment = HorizontalAlignment.Left;
            result.ListLevelFormats[4].TrailingCharacter = ListTrailingCharacter.Tab;
            result.ListLevelFormats[4].StartAt = 1;
            result.ListLevelFormats[4].NumberPosition = 0;
            result.ListLevelFormats[4].TextPosition = 0;
            result.ListLevelFormats[4].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Sub_Expression);
            result.ListLevelFormats[4].ParagraphFormat.SpecialIndentation = -39.6d;
            result.ListLevelFormats[4].ParagraphFormat.LeftIndentation = (111.6);
            result.ListLevelFormats[5].NumberStyle = numberStyle;
            result.ListLevelFormats[5].Alignment = HorizontalAlignment.Left;
            result.ListLevelFormats[5].TrailingCharacter = ListTrailingCharacter.Tab;
            result.ListLevelFormats[5].StartAt = 1;
            result.ListLevelFormats[5].NumberPosition = 0;
            result.ListLevelFormats[5].TextPosition = 0;
            result.ListLevelFormats[5].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Pointer);
            result.ListLevelFormats[5].ParagraphFormat.SpecialIndentation = -46.8;
            result.ListLevelFormats[5].ParagraphFormat.LeftIndentation = (136.8d);
            result.ListLevelFormats[6].NumberStyle = numberStyle;
            result.ListLevelFormats[6].Alignment = HorizontalAlignment.Left;
            result.ListLevelFormats[6].TrailingCharacter = ListTrailingCharacter.Tab;
            result.ListLevelFormats[6].StartAt = 1;
            result.ListLevelFormats[6].NumberPosition = 0;
            result.ListLevelFormats[6].TextPosition = 0;
            result.ListLevelFormats[6].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Function_Name);
            result.ListLevelFormats[6].ParagraphFormat.SpecialIndentation = -54;
            result.ListLevelFormats[6].ParagraphFormat.LeftIndentation = (162);
            result.ListLevelFormats[7].NumberStyle = numberStyle;
            result.ListLevelFormats[7].Alignment = HorizontalAlignment.Left;
            result.ListLevelFormats[7].TrailingCharacter = ListTrailingCharacter.Tab;
            result.ListLevelFormats[7].StartAt = 1;
            result.ListLevelFormats[7].NumberPosition = 0;
            result.ListLevelFormats[7].TextPosition = 0;
            result.ListLevelFormats[7].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Format_Read);
            result.ListLevelFormats[7].ParagraphFormat.SpecialIndentation = -61.2d;
            result.ListLevelFormats[7].ParagraphFormat.LeftIndentation = (187.2d);
            result.ListLevelFormats[8].NumberStyle = numberStyle;
            result.ListLevelFormats[8].Alignment = HorizontalAlignment.Left;
            result.ListLevelFormats[8].TrailingCharacter = ListTrailingCharacter.Tab;
            result.ListLevelFormats[8].StartAt = 1;
            result.ListLevelFormats[8].NumberPosition = 0;
            result.ListLevelFormats[8].TextPosition = 0;
            result.ListLevelFormats[8].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Declaration_Of_Function);
            result.ListLevelFormats[8].ParagraphFormat.SpecialIndentation = -72;
            // Level 8: 216 - 72 = 144, which is 8 × 18.
            result.ListLevelFormats[8].ParagraphFormat.LeftIndentation = (216);
        }

        /// <summary>
        /// Same indents, alignment, start value and trailing tab as BuiltIn_NumberDefault; only the
        /// NumberFormat string on each level differs.
        /// </summary>
        private static void BuiltIn_NumberLeadingZero(ListStyle result, NumberStyle numberStyle)
        {
            result.ListLevelFormats[0].NumberStyle = numberStyle;
            result.ListLevelFormats[0].Alignment = HorizontalAlignment.Left;
            result.ListLevelFormats[0].TrailingCharacter = ListTrailingCharacter.Tab;
            result.ListLevelFormats[0].StartAt = 1;
            result.ListLevelFormats[0].NumberPosition = 0;
            result.ListLevelFormats[0].TextPosition = 0;
            result.ListLevelFormats[0].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Late_Fields);
            result.ListLevelFormats[0].ParagraphFormat.SpecialIndentation = -18;
            result.ListLevelFormats[0].ParagraphFormat.LeftIndentation = (18);
            result.ListLevelFormats[1].NumberStyle = numberStyle;
            result.ListLevelFormats[1].Alignment = HorizontalAlignment.Left;
            result.ListLevelFormats[1].TrailingCharacter = ListTrailingCharacter.Tab;
            result.ListLevelFormats[1].StartAt = 1;
            result.ListLevelFormats[1].NumberPosition = 0;
            result.ListLevelFormats[1].TextPosition = 0;
            result.ListLevelFormats[1].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Macro_2);
            result.ListLevelFormats[1].ParagraphFormat.SpecialIndentation = -21.6d;
            result.ListLevelFormats[1].ParagraphFormat.LeftIndentation = (39.6);
            result.ListLevelFormats[2].NumberStyle = numberStyle;
            result.ListLevelFormats[2].Alignment = HorizontalAlignment.Left;
            result.ListLevelFormats[2].TrailingCharacter = ListTrailingCharacter.Tab;
            result.ListLevelFormats[2].StartAt = 1;
            result.ListLevelFormats[2].NumberPosition = 0;
            result.ListLevelFormats[2].TextPosition = 0;
            result.ListLevelFormats[2].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Operator);
            result.ListLevelFormats[2].ParagraphFormat.SpecialIndentation = -25.2d;
            result.ListLevelFormats[2].ParagraphFormat.LeftIndentation = (61.2);
            result.ListLevelFormats[3].NumberStyle = numberStyle;
            result.ListLevelFormats[3].Alignment = HorizontalAlignment.Left;
            result.ListLevelFormats[3].TrailingCharacter = ListTrailingCharacter.Tab;
            result.ListLevelFormats[3].StartAt = 1;
            result.ListLevelFormats[3].NumberPosition = 0;
            result.ListLevelFormats[3].TextPosition = 0;
            result.ListLevelFormats[3].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Operand);
            result.ListLevelFormats[3].ParagraphFormat.SpecialIndentation = -32.4d;
            result.ListLevelFormats[3].ParagraphFormat.LeftIndentation = (86.4);
            result.ListLevelFormats[4].NumberStyle = numberStyle;
            result.ListLevelFormats[4].Alignment = HorizontalAlignment.Left;
            result.ListLevelFormats[4].TrailingCharacter = ListTrailingCharacter.Tab;
            result.ListLevelFormats[4].StartAt = 1;
            result.ListLevelFormats[4].NumberPosition = 0;
            result.ListLevelFormats[4].TextPosition = 0;
            result.ListLevelFormats[4].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Pair);
            result.ListLevelFormats[4].ParagraphFormat.SpecialIndentation = -39.6d;
            result.ListLevelFormats[4].ParagraphFormat.LeftIndentation = (111.6);
            result.ListLevelFormats[5].NumberStyle = numberStyle;
            result.ListLevelFormats[5].Alignment = HorizontalAlignment.Left;
            result.ListLevelFormats[5].TrailingCharacter = ListTrailingCharacter.Tab;
            result.ListLevelFormats[5].StartAt = 1;
            result.ListLevelFormats[5].NumberPosition = 0;
            result.ListLevelFormats[5].TextPosition = 0;
            result.ListLevelFormats[5].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Code);
            result.ListLevelFormats[5].ParagraphFormat.SpecialIndentation = -46.8;
            result.ListLevelFormats[5].ParagraphFormat.LeftIndentation = (136.8d);
            result.ListLevelFormats[6].NumberStyle = numberStyle;
            result.ListLevelFormats[6].Alignment = HorizontalAlignment.Left;
            result.ListLevelFormats[6].TrailingCharacter = ListTrailingCharacter.Tab;
            result.ListLevelFormats[6].StartAt = 1;
            result.ListLevelFormats[6].NumberPosition = 0;
            result.ListLevelFormats[6].TextPosition = 0;
            result.ListLevelFormats[6].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.CodeType);
            result.ListLevelFormats[6].ParagraphFormat.SpecialIndentation = -54;
            result.ListLevelFormats[6].ParagraphFormat.LeftIndentation = (162);
            result.ListLevelFormats[7].NumberStyle = numberStyle;
            result.ListLevelFormats[7].Alignment = HorizontalAlignment.Left;
            result.ListLevelFormats[7].TrailingCharacter = ListTrailingCharacter.Tab;
            result.ListLevelFormats[7].StartAt = 1;
            result.ListLevelFormats[7].NumberPosition = 0;
            result.ListLevelFormats[7].TextPosition = 0;
            result.ListLevelFormats[7].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Reserved);
            result.ListLevelFormats[7].ParagraphFormat.SpecialIndentation = -61.2d;
            result.ListLevelFormats[7].ParagraphFormat.LeftIndentation = (187.2d);
            result.ListLevelFormats[8].NumberStyle = numberStyle;
            result.ListLevelFormats[8].Alignment = HorizontalAlignment.Left;
            result.ListLevelFormats[8].TrailingCharacter = ListTrailingCharacter.Tab;
            result.ListLevelFormats[8].StartAt = 1;
            result.ListLevelFormats[8].NumberPosition = 0;
            result.ListLevelFormats[8].TextPosition = 0;
            result.ListLevelFormats[8].NumberFormat = ALPruebas_6.GetString(ALLoadFromUS.Page);
            result.ListLevelFormats[8].ParagraphFormat.SpecialIndentation = -72;
            result.ListLevelFormats[8].ParagraphFormat.LeftIndentation = (216);
        }

        /// <summary>
        /// Decimal template using the BuiltIn_NumberDefault level formats.
        /// </summary>
        private static ListStyle BuiltIn_NumberDecimal()
        {
            ListStyle result = new ListStyle(ALPruebas_6.GetString(ALLoadFromUS.NewStyleName_23));
            BuiltIn_NumberDefault(result, NumberStyle.Decimal);
            return result;
        }

        /// <summary>
        /// Decimal template using the leading-zero level formats.
        /// </summary>
        private static ListStyle BuiltIn_NumberDecimalLeadingZero()
        {
            ListStyle result = new ListStyle(ALPruebas_6.GetString(ALLoadFromUS.NewStyleName_24));
            BuiltIn_NumberLeadingZero(result, NumberStyle.Decimal);
            return result;
        }

        /// <summary>
        /// Upper Roman template using the BuiltIn_NumberDefault level formats.
        /// </summary>
        private static ListStyle BuiltIn_NumberUpperRoman()
        {
            ListStyle result = new ListStyle(ALPruebas_6.GetString(ALLoadFromUS.NewStyleName_25));
            BuiltIn_NumberDefault(result, NumberStyle.UpperRoman);
            return result;
        }

        private static ListStyle BuiltIn_NumberUpperLetter()
        {
            ListStyle result = new ListStyle(ALPruebas_6.GetString(ALLoadFromUS.NewStyleName_26));
            BuiltIn_NumberDefault(result, NumberStyle.UpperLetter);
            return result;
        }

        private static ListStyle BuiltIn_NumberLowerLetter()
        {
            ListStyle result = new ListStyle(ALPruebas_6.GetString(ALLoadFromUS.NewStyleName_27));
            BuiltIn_NumberDefault(result, NumberStyle.LowerLetter);
            return result;
        }

        private static ListStyle BuiltIn_NumberLowerRoman()
        {
            ListStyle result = new ListStyle(ALPruebas_6.GetString(ALLoadFromUS.NewStyleName_29));
            BuiltIn_NumberDefault(result, NumberStyle.LowerRoman);
            return result;
        }

        /// <summary>
        /// Hides the base property with a typed view. The getter returns null when the base style
        /// is missing or is not a ListStyle.
        /// </summary>
        public new ListStyle BaseStyle
        {
            get { return base.BaseStyle as ListStyle; }
            set { base.BaseStyle = value; }
        }

        public override StyleType StyleType { get { return StyleType.List; } }

        public ListLevelFormatCollection ListLevelFormats { get { return listLevelFormats; } }

        /// <summary>
        /// Bullet when the first level shows a bullet, else Number.
        /// </summary>
        public ListType ListType
        {
            get { return this.ListLevelFormats[0].NumberStyle == NumberStyle.Bullet ? ListType.Bullet : ListType.Number; }
        }


        /// <summary>
        /// Two list styles are equal when levels 0 to 8 compare equal and their base styles are
        /// either the same object or equal in turn. The name is not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The type check comes first, so a null or non-ListStyle argument returns false before
            // the reference shortcut.
            if (!(obj is ListStyle))
                return false;
            if (object.ReferenceEquals(this, obj))
                return true;

            ListStyle other = (ListStyle)obj;

            // Levels are compared pairwise by index, 0 against 0 up to 8 against 8, and the first
            // mismatch returns false.
            for (int i = 0; i < 9; i++)
            {
                if (!this.listLevelFormats[i].Equals(other.listLevelFormats[i]))
                    return false;
            }

            // Covers two cases: both base styles are null, or both styles share one base object.
            if (object.ReferenceEquals(this.BaseStyle, other.BaseStyle))
                return true;
            // When only this style's base is null the styles differ. Otherwise the comparison
            // recurses up the base chain; two styles with identical levels whose bases differ in
            // one level return false.
            return this.BaseStyle != null && this.BaseStyle.Equals(other.BaseStyle);
        }

        /// <summary>
        /// Resolves a format property against this style. The requested format is mapped to its
        /// counterpart at the same level here, and method is tried on it. If method finds nothing,
        /// the search moves to BaseStyle with the original format, and the mapping is repeated
        /// there.
        /// </summary>
        internal override bool InvokeMethod<T1>(Format format, ResolveMethod<T1> method, out T1 result, params object[] parameters)
        {
            result = default(T1);

            Format listLevelFormat;
            // A ListLevelFormat is matched to this style's level with the same Level index.
            if (format is ListLevelFormat)
                listLevelFormat = this.ListLevelFormats[((ListLevelFormat)format).Level];
            else
            {
                // A character or paragraph format is reached through its Resolving owner, taken as
                // a ListLevelFormat, which supplies the level. The format's type then selects that
                // level's CharacterFormat or ParagraphFormat.
                ListLevelFormat resolver = format.Resolving as ListLevelFormat;
                ListLevelFormat level = this.ListLevelFormats[resolver.Level];

                // Anything that is not a CharacterFormat is treated as a paragraph format.
                if (format is CharacterFormat)
                    listLevelFormat = level.CharacterFormat;
                else
                    listLevelFormat = level.ParagraphFormat;
            }

            // method returns true when it found a value, and result then holds that value.
            if (method(listLevelFormat, out result, parameters))
                return true;

            // With no base style the lookup ends here and returns false.
            return this.BaseStyle != null && this.BaseStyle.InvokeMethod<T1>(format, method, out result, parameters);
        }

        /// <summary>
        /// Copies the name and level formats into a new style. BaseStyle is not set here; Export
        /// assigns it.
        /// </summary>
        internal override Style Clone()
        {
            ListStyle result = new ListStyle(this.Name);
            // Replaces the collection created by the internal constructor, so the copied levels
            // are owned by result rather than by this style.
            result.listLevelFormats = new ListLevelFormatCollection(this.ListLevelFormats, result);
            return result;
        }

        /// <summary>
        /// Copies this style into the session's destination document and returns the copy.
        /// </summary>
        internal override Style Export(ImportSession session)
        {
            Style baseStyle = null;
            // The base style is exported or looked up first, so the copy can point at a style that
            // belongs to the destination document.
            if (this.BaseStyle != null)
                baseStyle = session.GetOrAddStyle(this.BaseStyle);

            Style style = this.Clone();
            // The copy joins the destination's style collection before its BaseStyle is set.
            session.DestinationDocument.Styles.AddInternal(style, true);
            style.BaseStyle = baseStyle;
            // Records the source-to-destination pair in the session mapping.
            session.Mapping[this] = style;
            return style;
        }

        /// <summary>
        /// Refreshes the style's own cache first, then each level's cache.
        /// </summary>
        internal override void EnforceCache()
        {
            base.EnforceCache();
            foreach (ListLevelFormat level in this.listLevelFormats)
                level.EnforceCache();
        }
    }
}

/*
 * Builds new character, paragraph and table style objects for a DocumentCore, with one private
 * static builder per style. Each builder creates its style from the same
 * StringTable.Z(-1806926035) argument, and most link it to a base style fetched through
 * document.Styles.GetOrAdd. Each then sets its own character, paragraph, border or conditional
 * formatting and returns the result typed as Style. The builders share no fields and do not call
 * each other. Their only contact with the document is that GetOrAdd call, so each call returns a
 * separate new object. The last three table builders follow one layout and differ only in their
 * colour literals.
 */
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;

internal static partial class TableStyleFactory
{
    /// <summary>
    /// Character style that is bold, in small caps, with 0.25 character spacing, a single underline
    /// and an explicit font colour. It matches CreateSmallCapsStyle except for the underline and
    /// the colour.
    /// </summary>
    private static Style CreateUnderlinedSmallCapsStyle(DocumentCore document)
    {
        // Every builder in this file passes this same StringTable.Z expression to its constructor,
        // so the returned styles differ only in their type and in the formatting set below.
        CharacterStyle characterStyle = new CharacterStyle(StringTable.Z(-1806926035));
        // The explicit cast throws InvalidCastException if GetOrAdd returns anything other than a
        // CharacterStyle; a null result would pass through the cast unchanged.
        characterStyle.BaseStyle = (CharacterStyle)document.Styles.GetOrAdd(StyleTemplateType.DefaultParagraphFont);
        characterStyle.CharacterFormat.Bold = true;
        characterStyle.CharacterFormat.SmallCaps = true;
        // This colour literal (-4173747) is also the border colour of CreateAccentTableStyle, so
        // changing it here does not change that table.
        characterStyle.CharacterFormat.FontColor = new Color(-4173747);
        // The spacing value 0.25 also appears in CreateSmallCapsStyle and CreateTitleStyle.
        characterStyle.CharacterFormat.Spacing = 0.25;
        characterStyle.CharacterFormat.UnderlineStyle = UnderlineType.Single;
        return characterStyle;
    }

    /// <summary>
    /// Same formatting as CreateUnderlinedSmallCapsStyle but with no underline, and FontColor is
    /// left unset instead of being given a literal.
    /// </summary>
    private static Style CreateSmallCapsStyle(DocumentCore document)
    {
        CharacterStyle characterStyle = new CharacterStyle(StringTable.Z(-1806926035));
        characterStyle.BaseStyle = (CharacterStyle)document.Styles.GetOrAdd(StyleTemplateType.DefaultParagraphFont);
        characterStyle.CharacterFormat.Bold = true;
        characterStyle.CharacterFormat.SmallCaps = true;
        characterStyle.CharacterFormat.Spacing = 0.25;
        return characterStyle;
    }

    /// <summary>
    /// Character style with no bold or small caps: automatic font colour, size 10.0 and a single
    /// underline.
    /// </summary>
    private static Style CreateAutoColorUnderlineStyle(DocumentCore document)
    {
        CharacterStyle characterStyle = new CharacterStyle(StringTable.Z(-1806926035));
        characterStyle.BaseStyle = (CharacterStyle)document.Styles.GetOrAdd(StyleTemplateType.DefaultParagraphFont);
        // Color.Auto is a named value rather than a fixed colour literal like those used by the
        // other builders.
        characterStyle.CharacterFormat.FontColor = Color.Auto;
        characterStyle.CharacterFormat.Size = 10.0;
        characterStyle.CharacterFormat.UnderlineStyle = UnderlineType.Single;
        return characterStyle;
    }

    /// <summary>
    /// The only builder that returns a style with nothing set on it: no BaseStyle and no
    /// formatting, just the shared constructor argument.
    /// </summary>
    private static Style CreatePlainParagraphStyle(DocumentCore document)
    {
        return new ParagraphStyle(StringTable.Z(-1806926035));
    }

    /// <summary>
    /// Level 1 heading style: bold, size 14.0, 24.0 space before and no space after. It has the
    /// largest size and space-before of the nine heading builders.
    /// </summary>
    private static Style CreateHeading1Style(DocumentCore document)
    {
        ParagraphStyle paragraphStyle = new ParagraphStyle(StringTable.Z(-1806926035));
        // All nine heading builders, Title, Subtitle, ItalicBlack and Quote use Normal as their
        // base. The cast throws InvalidCastException if GetOrAdd returns a non-ParagraphStyle.
        paragraphStyle.BaseStyle = (ParagraphStyle)document.Styles.GetOrAdd(StyleTemplateType.Normal);
        paragraphStyle.CharacterFormat.Bold = true;
        paragraphStyle.CharacterFormat.FontColor = new Color(-13213807);
        paragraphStyle.CharacterFormat.Size = 14.0;
        // KeepWithNext and KeepLinesTogether are set on every heading builder. Together they keep
        // a heading unsplit and on the same page as the paragraph after it.
        paragraphStyle.ParagraphFormat.KeepWithNext = true;
        paragraphStyle.ParagraphFormat.KeepLinesTogether = true;
        paragraphStyle.ParagraphFormat.SpaceBefore = 24.0;
        // SpaceAfter is set to 0.0 explicitly in every heading rather than left unset.
        paragraphStyle.ParagraphFormat.SpaceAfter = 0.0;
        // OutlineLevel follows the number in the method name: Level1 here, up to Level9 in
        // CreateItalicHeading9Style.
        paragraphStyle.ParagraphFormat.OutlineLevel = OutlineLevel.Level1;
        return paragraphStyle;
    }

    /// <summary>
    /// Level 2 heading style: bold, size 13.0 and space before cut to 10.0, the value used by all
    /// headings from 2 to 9.
    /// </summary>
    private static Style CreateHeading2Style(DocumentCore document)
    {
        ParagraphStyle paragraphStyle = new ParagraphStyle(StringTable.Z(-1806926035));
        paragraphStyle.BaseStyle = (ParagraphStyle)document.Styles.GetOrAdd(StyleTemplateType.Normal);
        paragraphStyle.CharacterFormat.Bold = true;
        // The literal -11566659 is reused as the font colour of headings 3 and 4, Subtitle and
        // Quote. It is also the border colour of Title, Quote and CreateLightTableStyle, so
        // changing it here does not change those.
        paragraphStyle.CharacterFormat.FontColor = new Color(-11566659);
        paragraphStyle.CharacterFormat.Size = 13.0;
        paragraphStyle.ParagraphFormat.KeepWithNext = true;
        paragraphStyle.ParagraphFormat.KeepLinesTogether = true;
        paragraphStyle.ParagraphFormat.SpaceBefore = 10.0;
        paragraphStyle.ParagraphFormat.SpaceAfter = 0.0;
        paragraphStyle.ParagraphFormat.OutlineLevel = OutlineLevel.Level2;
        return paragraphStyle;
    }

    /// <summary>
    /// Level 3 heading style: bold with the heading 2 colour, but no Size is set here, unlike
    /// headings 1 and 2.
    /// </summary>
    private static Style CreateHeading3Style(DocumentCore document)
    {
        ParagraphStyle paragraphStyle = new ParagraphStyle(StringTable.Z(-1806926035));
        paragraphStyle.BaseStyle = (ParagraphStyle)document.Styles.GetOrAdd(StyleTemplateType.Normal);
        paragraphStyle.CharacterFormat.Bold = true;
        paragraphStyle.CharacterFormat.FontColor = new Color(-11566659);
        paragraphStyle.ParagraphFormat.KeepWithNext = true;
        paragraphStyle.ParagraphFormat.KeepLinesTogether = true;
        paragraphStyle.ParagraphFormat.SpaceBefore = 10.0;
        paragraphStyle.ParagraphFormat.SpaceAfter = 0.0;
        paragraphStyle.ParagraphFormat.OutlineLevel = OutlineLevel.Level3;
        return paragraphStyle;
    }

    /// <summary>
    /// Identical to CreateHeading3Style except for OutlineLevel.Level4; a change made to one is not
    /// picked up by the other.
    /// </summary>
    private static Style CreateHeading4Style(DocumentCore document)
    {
        ParagraphStyle paragraphStyle = new ParagraphStyle(StringTable.Z(-1806926035));
        paragraphStyle.BaseStyle = (ParagraphStyle)document.Styles.GetOrAdd(StyleTemplateType.Normal);
        paragraphStyle.CharacterFormat.Bold = true;
        paragraphStyle.CharacterFormat.FontColor = new Color(-11566659);
        paragraphStyle.ParagraphFormat.KeepWithNext = true;
        paragraphStyle.ParagraphFormat.KeepLinesTogether = true;
        paragraphStyle.ParagraphFormat.SpaceBefore = 10.0;
        paragraphStyle.ParagraphFormat.SpaceAfter = 0.0;
        paragraphStyle.ParagraphFormat.OutlineLevel = OutlineLevel.Level4;
        return paragraphStyle;
    }

    /// <summary>
    /// Level 5 heading style: the first heading without Bold. Its colour literal -14401696 is
    /// shared with heading 6.
    /// </summary>
    private static Style CreateHeading5Style(DocumentCore document)
    {
        ParagraphStyle paragraphStyle = new ParagraphStyle(StringTable.Z(-1806926035));
        paragraphStyle.BaseStyle = (ParagraphStyle)document.Styles.GetOrAdd(StyleTemplateType.Normal);
        paragraphStyle.CharacterFormat.FontColor = new Color(-14401696);
        paragraphStyle.ParagraphFormat.KeepWithNext = true;
        paragraphStyle.ParagraphFormat.KeepLinesTogether = true;
        paragraphStyle.ParagraphFormat.SpaceBefore = 10.0;
        paragraphStyle.ParagraphFormat.SpaceAfter = 0.0;
        paragraphStyle.ParagraphFormat.OutlineLevel = OutlineLevel.Level5;
        return paragraphStyle;
    }

    /// <summary>
    /// Level 6 heading style: heading 5 settings plus Italic.
    /// </summary>
    private static Style CreateItalicHeading6Style(DocumentCore document)
    {
        ParagraphStyle paragraphStyle = new ParagraphStyle(StringTable.Z(-1806926035));
        paragraphStyle.BaseStyle = (ParagraphStyle)document.Styles.GetOrAdd(StyleTemplateType.Normal);
        paragraphStyle.CharacterFormat.Italic = true;
        paragraphStyle.CharacterFormat.FontColor = new Color(-14401696);
        paragraphStyle.ParagraphFormat.KeepWithNext = true;
        paragraphStyle.ParagraphFormat.KeepLinesTogether = true;
        paragraphStyle.ParagraphFormat.SpaceBefore = 10.0;
        paragraphStyle.ParagraphFormat.SpaceAfter = 0.0;
        paragraphStyle.ParagraphFormat.OutlineLevel = OutlineLevel.Level6;
        return paragraphStyle;
    }

    /// <summary>
    /// Level 7 heading style: italic like heading 6, but its colour literal -12566464 is the one
    /// shared by headings 7, 8 and 9.
    /// </summary>
    private static Style CreateItalicHeading7Style(DocumentCore document)
    {
        ParagraphStyle paragraphStyle = new ParagraphStyle(StringTable.Z(-1806926035));
        paragraphStyle.BaseStyle = (ParagraphStyle)document.Styles.GetOrAdd(StyleTemplateType.Normal);
        paragraphStyle.CharacterFormat.Italic = true;
        paragraphStyle.CharacterFormat.FontColor = new Color(-12566464);
        paragraphStyle.ParagraphFormat.KeepWithNext = true;
        paragraphStyle.ParagraphFormat.KeepLinesTogether = true;
        paragraphStyle.ParagraphFormat.SpaceBefore = 10.0;
        paragraphStyle.ParagraphFormat.SpaceAfter = 0.0;
        paragraphStyle.ParagraphFormat.OutlineLevel = OutlineLevel.Level7;
        return paragraphStyle;
    }

    /// <summary>
    /// Level 8 heading style: neither bold nor italic, with Size 10.0 and the heading 7 colour.
    /// </summary>
    private static Style CreateHeading8Style(DocumentCore document)
    {
        ParagraphStyle paragraphStyle = new ParagraphStyle(StringTable.Z(-1806926035));
        paragraphStyle.BaseStyle = (ParagraphStyle)document.Styles.GetOrAdd(StyleTemplateType.Normal);
        paragraphStyle.CharacterFormat.FontColor = new Color(-12566464);
        paragraphStyle.CharacterFormat.Size = 10.0;
        paragraphStyle.ParagraphFormat.KeepWithNext = true;
        paragraphStyle.ParagraphFormat.KeepLinesTogether = true;
        paragraphStyle.ParagraphFormat.SpaceBefore = 10.0;
        paragraphStyle.ParagraphFormat.SpaceAfter = 0.0;
        paragraphStyle.ParagraphFormat.OutlineLevel = OutlineLevel.Level8;
        return paragraphStyle;
    }

    /// <summary>
    /// Level 9 heading style: heading 8 settings plus Italic.
    /// </summary>
    private static Style CreateItalicHeading9Style(DocumentCore document)
    {
        ParagraphStyle paragraphStyle = new ParagraphStyle(StringTable.Z(-1806926035));
        paragraphStyle.BaseStyle = (ParagraphStyle)document.Styles.GetOrAdd(StyleTemplateType.Normal);
        paragraphStyle.CharacterFormat.Italic = true;
        paragraphStyle.CharacterFormat.FontColor = new Color(-12566464);
        paragraphStyle.CharacterFormat.Size = 10.0;
        paragraphStyle.ParagraphFormat.KeepWithNext = true;
        paragraphStyle.ParagraphFormat.KeepLinesTogether = true;
        paragraphStyle.ParagraphFormat.SpaceBefore = 10.0;
        paragraphStyle.ParagraphFormat.SpaceAfter = 0.0;
        paragraphStyle.ParagraphFormat.OutlineLevel = OutlineLevel.Level9;
        return paragraphStyle;
    }

    /// <summary>
    /// Title paragraph style: size 26.0 with character spacing and kerning, a single bottom border,
    /// 15.0 space after and single line spacing.
    /// </summary>
    private static Style CreateTitleStyle(DocumentCore document)
    {
        ParagraphStyle paragraphStyle = new ParagraphStyle(StringTable.Z(-1806926035));
        paragraphStyle.BaseStyle = (ParagraphStyle)document.Styles.GetOrAdd(StyleTemplateType.Normal);
        paragraphStyle.CharacterFormat.FontColor = new Color(-15255971);
        paragraphStyle.CharacterFormat.Spacing = 0.25;
        paragraphStyle.CharacterFormat.Kerning = 14.0;
        paragraphStyle.CharacterFormat.Size = 26.0;
        // Sets only the Bottom border flag, drawn Single in the -11566659 colour with 1.0 and 4.0
        // as the numeric arguments. CreateQuoteStyle makes the same call with 0.5 in place of 1.0.
        paragraphStyle.ParagraphFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1.0, 4.0);
        paragraphStyle.ParagraphFormat.SpaceAfter = 15.0;
        // With LineSpacingRule.Multiple, LineSpacing is read as a multiple of the line height, so
        // 1.0 gives single spacing. The same pair appears in CreateSingleSpacedStyle and in the
        // table builders.
        paragraphStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        paragraphStyle.ParagraphFormat.LineSpacing = 1.0;
        // Consecutive paragraphs that share this style get no spacing between them, so a title
        // split over several paragraphs stays together despite its SpaceAfter of 15.0.
        paragraphStyle.ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyle = true;
        return paragraphStyle;
    }

    /// <summary>
    /// Subtitle paragraph style: italic, size 12.0, with character spacing 0.75, three times the
    /// 0.25 used by Title.
    /// </summary>
    private static Style CreateSubtitleStyle(DocumentCore document)
    {
        ParagraphStyle paragraphStyle = new ParagraphStyle(StringTable.Z(-1806926035));
        paragraphStyle.BaseStyle = (ParagraphStyle)document.Styles.GetOrAdd(StyleTemplateType.Normal);
        paragraphStyle.CharacterFormat.Italic = true;
        paragraphStyle.CharacterFormat.FontColor = new Color(-11566659);
        paragraphStyle.CharacterFormat.Spacing = 0.75;
        paragraphStyle.CharacterFormat.Size = 12.0;
        return paragraphStyle;
    }

    /// <summary>
    /// Paragraph style with single line spacing and no space after. Unlike most builders here it
    /// sets no BaseStyle.
    /// </summary>
    private static Style CreateSingleSpacedStyle(DocumentCore document)
    {
        ParagraphStyle paragraphStyle = new ParagraphStyle(StringTable.Z(-1806926035));
        paragraphStyle.ParagraphFormat.SpaceAfter = 0.0;
        paragraphStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        paragraphStyle.ParagraphFormat.LineSpacing = 1.0;
        return paragraphStyle;
    }

    /// <summary>
    /// Paragraph style that is italic, with font colour Color.Black, based on Normal.
    /// </summary>
    private static Style CreateItalicBlackStyle(DocumentCore document)
    {
        ParagraphStyle paragraphStyle = new ParagraphStyle(StringTable.Z(-1806926035));
        paragraphStyle.BaseStyle = (ParagraphStyle)document.Styles.GetOrAdd(StyleTemplateType.Normal);
        paragraphStyle.CharacterFormat.Italic = true;
        paragraphStyle.CharacterFormat.FontColor = Color.Black;
        return paragraphStyle;
    }

    /// <summary>
    /// Quote paragraph style: bold italic text, a bottom border, 20.0 space before and 14.0 after,
    /// and equal left and right indents.
    /// </summary>
    private static Style CreateQuoteStyle(DocumentCore document)
    {
        ParagraphStyle paragraphStyle = new ParagraphStyle(StringTable.Z(-1806926035));
        paragraphStyle.BaseStyle = (ParagraphStyle)document.Styles.GetOrAdd(StyleTemplateType.Normal);
        paragraphStyle.CharacterFormat.Bold = true;
        paragraphStyle.CharacterFormat.Italic = true;
        paragraphStyle.CharacterFormat.FontColor = new Color(-11566659);
        // Same bottom-border call as CreateTitleStyle, but with 0.5 instead of 1.0 as its first
        // numeric argument.
        paragraphStyle.ParagraphFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 0.5, 4.0);
        paragraphStyle.ParagraphFormat.SpaceBefore = 20.0;
        paragraphStyle.ParagraphFormat.SpaceAfter = 14.0;
        // Left and right indents are both 46.8, so the block is inset by the same amount on each
        // side.
        paragraphStyle.ParagraphFormat.LeftIndentation = 46.8;
        paragraphStyle.ParagraphFormat.RightIndentation = 46.8;
        return paragraphStyle;
    }

    /// <summary>
    /// Paragraph style with a left indent of 36.0 and no spacing between paragraphs of this style.
    /// It sets no BaseStyle.
    /// </summary>
    private static Style CreateIndentedStyle(DocumentCore document)
    {
        ParagraphStyle paragraphStyle = new ParagraphStyle(StringTable.Z(-1806926035));
        paragraphStyle.ParagraphFormat.LeftIndentation = 36.0;
        paragraphStyle.ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyle = true;
        return paragraphStyle;
    }

    /// <summary>
    /// Bare table style with only a zero left indent and default cell padding. It sets no BaseStyle
    /// and has no borders or conditional formats.
    /// </summary>
    private static Style CreatePaddedTableStyle(DocumentCore document)
    {
        TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035));
        tableStyle.TableFormat.IndentFromLeft = 0.0;
        // Padding(5.4, 0.0, 5.4, 0.0) is the value used by every table builder in this file.
        tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
        return tableStyle;
    }

    /// <summary>
    /// Table style based on TableNormal that draws every outer and inside border in Single black,
    /// with single-spaced paragraphs that have no space after. It has no conditional formats.
    /// </summary>
    private static Style CreateGridTableStyle2(DocumentCore document)
    {
        TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035));
        // The cast throws InvalidCastException if GetOrAdd returns a non-TableStyle. All table
        // builders except CreatePaddedTableStyle use TableNormal as their base.
        tableStyle.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
        tableStyle.ParagraphFormat.SpaceAfter = 0.0;
        tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        tableStyle.ParagraphFormat.LineSpacing = 1.0;
        tableStyle.TableFormat.IndentFromLeft = 0.0;
        // The six flags are OR-ed into one mask, so a single call sets the left, top, right,
        // bottom and both inside borders to the same style, colour and numbers.
        tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 0.5, 0.0);
        tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
        return tableStyle;
    }

    /// <summary>
    /// Table style with black text and black top and bottom rules. Its conditional formats bold the
    /// first and last rows and the first and last columns, and shade odd row and column bands.
    /// CreateLightTableStyle and CreateAccentTableStyle repeat this layout with other colours.
    /// </summary>
    private static Style CreateBlackBorderTableStyle(DocumentCore document)
    {
        TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035));
        tableStyle.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
        tableStyle.CharacterFormat.FontColor = Color.Black;
        tableStyle.ParagraphFormat.SpaceAfter = 0.0;
        tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        tableStyle.ParagraphFormat.LineSpacing = 1.0;
        // Band sizes of 1 make each band one row or one column wide, so the OddBandedRows and
        // OddBandedColumns formats below apply to every other row and column.
        tableStyle.TableFormat.RowBandSize = 1;
        tableStyle.TableFormat.ColumnBandSize = 1;
        tableStyle.TableFormat.IndentFromLeft = 0.0;
        // At table level only the top and bottom borders are drawn. There are no side or inside
        // lines unless a conditional format adds them.
        tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 1.0, 0.0);
        tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
        // Each TableStyleFormat is built for one TableStyleFormatType, passed to
        // ConditionalFormats.Z, and then configured through the same reference.
        TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
        tableStyle.ConditionalFormats.Z(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;
        tableStyleFormat.ParagraphFormat.SpaceBefore = 0.0;
        tableStyleFormat.ParagraphFormat.SpaceAfter = 0.0;
        tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        tableStyleFormat.ParagraphFormat.LineSpacing = 1.0;
        // The first row gets top and bottom rules in the table's border colour and numbers, which
        // brackets the header row.
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 1.0, 0.0);
        // The second call sets the side and inside borders to Nil with Color.Empty and zeros, so
        // the first row shows only the horizontal rules set on the line before.
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        // The last row gets the same bold text, spacing and border pair as the first row.
        TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
        tableStyle.ConditionalFormats.Z(tableStyleFormat2);
        tableStyleFormat2.CharacterFormat.Bold = true;
        tableStyleFormat2.ParagraphFormat.SpaceBefore = 0.0;
        tableStyleFormat2.ParagraphFormat.SpaceAfter = 0.0;
        tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        tableStyleFormat2.ParagraphFormat.LineSpacing = 1.0;
        tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 1.0, 0.0);
        tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        // The first and last columns only get bold text; their borders and shading are left unset.
        TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        tableStyle.ConditionalFormats.Z(tableStyleFormat3);
        tableStyleFormat3.CharacterFormat.Bold = true;
        TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
        tableStyle.ConditionalFormats.Z(tableStyleFormat4);
        tableStyleFormat4.CharacterFormat.Bold = true;
        // Odd column bands get Nil side and inside borders and a background colour. The same
        // literal is used for the odd row bands below, so a cell in both bands gets the same
        // shade.
        TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        tableStyle.ConditionalFormats.Z(tableStyleFormat5);
        tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        // This band background literal (-4144960) is the only value besides the black text and
        // borders that sets this builder apart from the light and accent variants.
        tableStyleFormat5.CellFormat.BackgroundColor = new Color(-4144960);
        // Odd row bands are set exactly like odd column bands: Nil side and inside borders and the
        // same background literal.
        TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        tableStyle.ConditionalFormats.Z(tableStyleFormat6);
        tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        tableStyleFormat6.CellFormat.BackgroundColor = new Color(-4144960);
        return tableStyle;
    }

    /// <summary>
    /// Same conditional layout as CreateBlackBorderTableStyle. Only the font colour (-13213807, the
    /// heading 1 colour), the border colour (-11566659) and the band shading (-2891794) differ.
    /// </summary>
    private static Style CreateLightTableStyle(DocumentCore document)
    {
        TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035));
        tableStyle.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
        tableStyle.CharacterFormat.FontColor = new Color(-13213807);
        tableStyle.ParagraphFormat.SpaceAfter = 0.0;
        tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        tableStyle.ParagraphFormat.LineSpacing = 1.0;
        tableStyle.TableFormat.RowBandSize = 1;
        tableStyle.TableFormat.ColumnBandSize = 1;
        tableStyle.TableFormat.IndentFromLeft = 0.0;
        // This border colour is repeated in the FirstRow and LastRow formats below, so all three
        // calls must be changed together to keep the rules matching.
        tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1.0, 0.0);
        tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
        TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
        tableStyle.ConditionalFormats.Z(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;
        tableStyleFormat.ParagraphFormat.SpaceBefore = 0.0;
        tableStyleFormat.ParagraphFormat.SpaceAfter = 0.0;
        tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        tableStyleFormat.ParagraphFormat.LineSpacing = 1.0;
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1.0, 0.0);
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
        tableStyle.ConditionalFormats.Z(tableStyleFormat2);
        tableStyleFormat2.CharacterFormat.Bold = true;
        tableStyleFormat2.ParagraphFormat.SpaceBefore = 0.0;
        tableStyleFormat2.ParagraphFormat.SpaceAfter = 0.0;
        tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        tableStyleFormat2.ParagraphFormat.LineSpacing = 1.0;
        tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1.0, 0.0);
        tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        tableStyle.ConditionalFormats.Z(tableStyleFormat3);
        tableStyleFormat3.CharacterFormat.Bold = true;
        TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
        tableStyle.ConditionalFormats.Z(tableStyleFormat4);
        tableStyleFormat4.CharacterFormat.Bold = true;
        TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        tableStyle.ConditionalFormats.Z(tableStyleFormat5);
        tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        // This band shade is used for both the odd column and odd row bands of this style.
        tableStyleFormat5.CellFormat.BackgroundColor = new Color(-2891794);
        TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        tableStyle.ConditionalFormats.Z(tableStyleFormat6);
        tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        tableStyleFormat6.CellFormat.BackgroundColor = new Color(-2891794);
        return tableStyle;
    }

    /// <summary>
    /// Third table style with the same conditional layout. Its font colour is -7064012, its borders
    /// use -4173747 (the colour of CreateUnderlinedSmallCapsStyle) and its bands use -1059886.
    /// </summary>
    private static Style CreateAccentTableStyle(DocumentCore document)
    {
        TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035));
        tableStyle.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
        tableStyle.CharacterFormat.FontColor = new Color(-7064012);
        tableStyle.ParagraphFormat.SpaceAfter = 0.0;
        tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        tableStyle.ParagraphFormat.LineSpacing = 1.0;
        tableStyle.TableFormat.RowBandSize = 1;
        tableStyle.TableFormat.ColumnBandSize = 1;
        tableStyle.TableFormat.IndentFromLeft = 0.0;
        // As in the other two variants, this border colour appears again in the FirstRow and
        // LastRow border calls and must be changed in all three places.
        tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 1.0, 0.0);
        tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
        TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
        tableStyle.ConditionalFormats.Z(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;
        tableStyleFormat.ParagraphFormat.SpaceBefore = 0.0;
        tableStyleFormat.ParagraphFormat.SpaceAfter = 0.0;
        tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        tableStyleFormat.ParagraphFormat.LineSpacing = 1.0;
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 1.0, 0.0);
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
        tableStyle.ConditionalFormats.Z(tableStyleFormat2);
        tableStyleFormat2.CharacterFormat.Bold = true;
        tableStyleFormat2.ParagraphFormat.SpaceBefore = 0.0;
        tableStyleFormat2.ParagraphFormat.SpaceAfter = 0.0;
        tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        tableStyleFormat2.ParagraphFormat.LineSpacing = 1.0;
        tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 1.0, 0.0);
        tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        tableStyle.ConditionalFormats.Z(tableStyleFormat3);
        tableStyleFormat3.CharacterFormat.Bold = true;
        TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
        tableStyle.ConditionalFormats.Z(tableStyleFormat4);
        tableStyleFormat4.CharacterFormat.Bold = true;
        TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        tableStyle.ConditionalFormats.Z(tableStyleFormat5);
        tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        // Band shade for odd columns, repeated for odd rows below. Where the bands cross, the cell
        // gets the same colour either way.
        tableStyleFormat5.CellFormat.BackgroundColor = new Color(-1059886);
        TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        tableStyle.ConditionalFormats.Z(tableStyleFormat6);
        tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        tableStyleFormat6.CellFormat.BackgroundColor = new Color(-1059886);
        return tableStyle;
    }
}

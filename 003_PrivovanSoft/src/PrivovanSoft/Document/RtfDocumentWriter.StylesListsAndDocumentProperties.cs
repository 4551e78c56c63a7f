/*
 * Turns an in-memory document into RTF text, with WriteDocument as the entry point. Every Append*
 * helper writes into whatever StringBuilder the shared currentBuilder field points to, so
 * WriteDocument switches that field to fill four buffers in turn: header, body, styles/lists/info,
 * and font and color tables. It first numbers the styles in styleIndices so the body and
 * WriteStyles agree on the numbers. WriteListTable reads the listFormats field after the body has
 * been generated, and WriteDocumentProperties also adds two custom properties to the document
 * while writing the info group. The buffers are then written to the stream in file order, which
 * differs from the order they were built in.
 */
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Fields;
using PrivovanSoft.Document.Tables;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace PrivovanSoft.Document
{
    internal sealed partial class RtfDocumentWriter : RtfWriterBase
    {
        /// <summary>
        /// Writes the stylesheet destination with one entry per styleIndices pair, in ascending
        /// index order, so the numbers written with \cs, \ts and \s are the same indices the body
        /// used.
        /// </summary>
        private void WriteStyles()
        {
            // Returning here leaves out the whole stylesheet group, braces included, rather than
            // writing an empty one.
            if (this.styleIndices.Count == 0)
                return;

            this.AppendChar('{');
            this.AppendControlWord(@"\*\stylesheet");

            // OrderBy on Value puts entries in the order their indices were assigned, so indices
            // 3, 1, 2 are written as 1, 2, 3.
            foreach (KeyValuePair<Style, int> style in this.styleIndices.ToList().OrderBy(st => st.Value))
            {
                // Only Character, Table and Paragraph styles produce output; any other StyleType
                // value falls through the switch and writes nothing, though its index stays taken.
                switch (style.Key.StyleType)
                {
                    case StyleType.Character:
                        // The as-cast relies on StyleType agreeing with the runtime class; a
                        // mismatch gives null and the CharacterFormat access below throws a
                        // NullReferenceException.
                        CharacterStyle cs = style.Key as CharacterStyle;
                        this.AppendChar('{');
                        // \* opens the character style entry as an optional destination, ahead of
                        // its \cs number.
                        this.AppendControlWord(@"\*");

                        this.AppendControlWordValue(@"\cs", style.Value);

                        this.WriteCharacterFormat(cs.CharacterFormat, true);

                        // The base style must itself be in styleIndices, or the indexer throws
                        // KeyNotFoundException; ListStyle instances are never indexed, so they
                        // cannot serve as a base here.
                        if (cs.BaseStyle != null)
                            this.AppendControlWordValue(@"\sbasedon", styleIndices[cs.BaseStyle]);

                        // The name ends with ';', which terminates the entry's text before its
                        // closing brace.
                        this.AppendAsciiText(style.Key.Name + ";");

                        this.AppendChar('}');
                        break;

                    case StyleType.Table:
                        Tables.TableStyle ts = style.Key as Tables.TableStyle;
                        this.AppendChar('{');
                        this.AppendControlWord(@"\*");

                        // This is the table style's own entry; the conditional formats below reuse
                        // this same \ts number and the same name.
                        this.AppendControlWordValue(@"\ts", style.Value);

                        this.AppendControlWord(@"\tsrowd");

                        // Table, row and cell properties come first, then paragraph and character
                        // properties, all inside the same entry.
                        this.AppendTableFormat(ts.TableFormat, true);
                        this.AppendTableRowFormat(ts.RowFormat);
                        this.AppendTableCellFormat(ts.CellFormat, true);
                        this.WriteParagraphFormat(ts.ParagraphFormat);
                        this.WriteCharacterFormat(ts.CharacterFormat, true);
                        if (ts.BaseStyle != null)
                            this.AppendControlWordValue(@"\sbasedon", styleIndices[ts.BaseStyle]);
                        this.AppendAsciiText(style.Key.Name + ";");

                        this.AppendChar('}');

                        // Each conditional format other than NoStyle becomes a separate stylesheet
                        // entry after the table style's closing brace, carrying the same index and
                        // name plus a control word naming the region it applies to.
                        foreach (PrivovanSoft.Document.Tables.TableStyleFormat tsstyle in ts.ConditionalFormats)
                        {
                            if (tsstyle.FormatType != PrivovanSoft.Document.Tables.TableStyleFormatType.NoStyle)
                            {
                                this.AppendChar('{');
                                this.AppendControlWord(@"\*");

                                this.AppendControlWordValue(@"\ts", style.Value);

                                this.AppendControlWord(@"\tsrowd");

                                this.AppendTableFormat(tsstyle.TableFormat, true);
                                this.AppendTableRowFormat(tsstyle.RowFormat);
                                this.AppendTableCellFormat(tsstyle.CellFormat, true);
                                this.WriteParagraphFormat(tsstyle.ParagraphFormat);
                                this.WriteCharacterFormat(tsstyle.CharacterFormat, true);

                                // The region word follows the formatting; any FormatType value not
                                // listed here gets no region word, but its entry is still written.
                                switch (tsstyle.FormatType)
                                {
                                    case PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow:
                                        this.AppendControlWord(@"\tsrowd \tsglu9");
                                        break;

                                    case PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow:
                                        this.AppendControlWord(@"\tsrowd \tsglu10");
                                        break;

                                    case PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn:
                                        this.AppendControlWord(@"\tsrowd \tsglu25");
                                        break;

                                    case PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn:
                                        this.AppendControlWord(@"\tsrowd \tsglu26");
                                        break;

                                    case PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows:
                                        this.AppendControlWord(@"\tsrowd \tsglu27");
                                        break;

                                    case PrivovanSoft.Document.Tables.TableStyleFormatType.EvenBandedRows:
                                        this.AppendControlWord(@"\tsrowd \tsglu28");
                                        break;

                                    case PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns:
                                        this.AppendControlWord(@"\tsrowd \tsglu23");
                                        break;

                                    case PrivovanSoft.Document.Tables.TableStyleFormatType.EvenBandedColumns:
                                        this.AppendControlWord(@"\tsrowd \tsglu24");
                                        break;

                                    case PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell:
                                        this.AppendControlWord(@"\tsrowd \tsglu21");
                                        break;

                                    case PrivovanSoft.Document.Tables.TableStyleFormatType.TopRightCell:
                                        this.AppendControlWord(@"\tsrowd \tsglu29");
                                        break;

                                    case PrivovanSoft.Document.Tables.TableStyleFormatType.BottomLeftCell:
                                        this.AppendControlWord(@"\tsrowd \tsglu30");
                                        break;

                                    case PrivovanSoft.Document.Tables.TableStyleFormatType.BottomRightCell:
                                        this.AppendControlWord(@"\tsrowd \tsglu31");
                                        break;
                                }
                                this.AppendAsciiText(style.Key.Name + ";");
                                this.AppendChar('}');
                            }
                        }

                        break;

                    // Paragraph style entries use \s with no \* prefix, unlike the character and
                    // table entries above.
                    case StyleType.Paragraph:
                        this.AppendChar('{');
                        ParagraphStyle ps = style.Key as ParagraphStyle;
                        this.AppendControlWordValue(@"\s", style.Value);

                        this.WriteParagraphFormat(ps.ParagraphFormat);
                        this.WriteCharacterFormat(ps.CharacterFormat, true);

                        if (ps.BaseStyle != null)
                            this.AppendControlWordValue(@"\sbasedon", styleIndices[ps.BaseStyle]);

                        this.AppendAsciiText(style.Key.Name + ";");

                        this.AppendChar('}');
                        break;
                }
            }
            this.AppendChar('}');
        }
        /// <summary>
        /// Writes the list table and then the list override table from the listFormats field,
        /// defining each distinct ListStyle once and giving each ListFormat that has a style its
        /// own override.
        /// </summary>
        private void WriteListTable()
        {
            if (this.listFormats.Count == 0)
                return;

            // Maps each distinct ListStyle to a 1-based id in first-seen order; formats with
            // styles A, B, A, null give A = 1 and B = 2.
            Dictionary<ListStyle, int> listStyles = new Dictionary<ListStyle, int>();
            int ilist = 0;

            // list table
            foreach (ListFormat listFormat in this.listFormats)
            {
                ListStyle style = listFormat.Style;
                // Formats without a style, and repeat uses of a style, add no list; the
                // pre-increment keeps ids consecutive from 1.
                if (style != null && !listStyles.ContainsKey(style))
                    listStyles.Add(style, ++ilist);
            }

            // If no format has a style, neither table is written, so an override table never
            // appears without a list table.
            if (listStyles.Count == 0)
                return;

            this.AppendNewLine();
            this.AppendChar('{');
            this.AppendControlWord(@"\*");
            this.AppendControlWord(@"\listtable");
            this.AppendNewLine();
            // Lists are written in id order, which is also first-seen order in listFormats.
            foreach (KeyValuePair<ListStyle, int> list in listStyles.ToList().OrderBy(st => st.Value))
            {
                ListStyle listStyle = list.Key;
                this.AppendChar('{');
                this.AppendControlWord(@"\list");
                // One \listlevel group is written per ListLevelFormat, in the collection's order.
                foreach (ListLevelFormat listLevelFormat in listStyle.ListLevelFormats)
                {
                    this.AppendChar('{');
                    this.AppendControlWord(@"\listlevel");
                    // 255 stays for any NumberStyle not named in the switch, so every level still
                    // gets a \levelnfc value.
                    int lsbAbsType = 255;
                    switch (listLevelFormat.NumberStyle)
                    {
                        case NumberStyle.Decimal:
                            lsbAbsType = 0;
                            break;

                        case NumberStyle.UpperRoman:
                            lsbAbsType = 1;
                            break;

                        case NumberStyle.LowerRoman:
                            lsbAbsType = 2;
                            break;

                        case NumberStyle.UpperLetter:
                            lsbAbsType = 3;
                            break;

                        case NumberStyle.LowerLetter:
                            lsbAbsType = 4;
                            break;

                        case NumberStyle.Ordinal:
                            lsbAbsType = 5;
                            break;

                        case NumberStyle.CardinalText:
                            lsbAbsType = 6;
                            break;

                        case NumberStyle.Bullet:
                            lsbAbsType = 23;
                            break;
                    }
                    // The same number is written for both \levelnfc and \levelnfcn.
                    this.AppendControlWordValue(@"\levelnfc", lsbAbsType);
                    this.AppendControlWordValue(@"\levelnfcn", lsbAbsType);

                    // 0 covers left and every alignment other than Center and Right.
                    int alignment = 0;
                    switch (listLevelFormat.Alignment)
                    {
                        case HorizontalAlignment.Center:
                            alignment = 1;
                            break;

                        case HorizontalAlignment.Right:
                            alignment = 2;
                            break;
                    }
                    this.AppendControlWordValue(@"\leveljc", alignment);
                    this.AppendControlWordValue(@"\leveljcn", alignment);

                    // Space gives 1, Nothing gives 2, and any other trailing character keeps 0.
                    int trowail_bot = 0;
                    switch (listLevelFormat.TrailingCharacter)
                    {
                        case ListTrailingCharacter.Space:
                            trowail_bot = 1;
                            break;

                        case ListTrailingCharacter.Nothing:
                            trowail_bot = 2;
                            break;
                    }

                    this.AppendControlWordValue(@"\trowaftern", trowail_bot);
                    this.AppendControlWordValue(@"\levelstartat", (int)listLevelFormat.StartAt);
                    // Positions are stored in points and written in twips, truncated by the int
                    // cast; 36 pt becomes 720 and 10.03 pt becomes 200.6, written as 200.
                    this.AppendControlWordValue(@"\lin", (int)LengthUnitConverter.Convert(listLevelFormat.NumberPosition, LengthUnit.Point, LengthUnit.Twip));
                    this.AppendControlWordValue(@"\fi", (int)LengthUnitConverter.Convert(listLevelFormat.TextPosition, LengthUnit.Point, LengthUnit.Twip));

                    if (listLevelFormat.IsOld)
                        this.AppendControlWord(@"\levelold");

                    // Placeholders $1 to $9 in NumberFormat become the characters 0 to 8, marking
                    // where each level's number goes; "$1.$2" becomes three characters: 0x00, '.',
                    // 0x01. In "$10", the "$1" match fires first and leaves a literal '0' after
                    // it.
                    char[] chars = listLevelFormat.NumberFormat.Replace("$1", "\x0000").
                        Replace("$2", "\x0001").
                        Replace("$3", "\x0002").
                        Replace("$4", "\x0003").
                        Replace("$5", "\x0004").
                        Replace("$6", "\x0005").
                        Replace("$7", "\x0006").
                        Replace("$8", "\x0007").
                        Replace("$9", "\x0008").ToCharArray();

                    //leveltext
                    this.AppendChar('{');
                    this.AppendControlWord("\\leveltext");
                    // The level text is prefixed with its character count as a hex byte; for
                    // "$1.$2" that count is 3.
                    this.AppendHexByte(chars.Length);
                    this.AppendUnicodeChars(chars);
                    this.AppendChar(';');
                    this.AppendChar('}');

                    //levelnumbers
                    this.AppendChar('{');
                    this.AppendControlWord(@"\levelnumbers");
                    // Records the 1-based position of each placeholder character, meaning any
                    // character below 9; for 0x00, '.', 0x01 it writes positions 1 and 3.
                    for (int i = 0; i < chars.Length; i++)
                    {
                        if (chars[i] < '\x0009')
                            this.AppendHexByte(i + 1);
                    }
                    this.AppendChar(';');
                    this.AppendChar('}');

                    // The level's paragraph and character formatting follow its text and number
                    // groups inside the same \listlevel group.
                    this.WriteParagraphFormat(listLevelFormat.ParagraphFormat);
                    this.WriteCharacterFormat(listLevelFormat.CharacterFormat, true);

                    this.AppendChar('}');
                    this.AppendNewLine();
                }

                // The list name is written with AppendText, while style names elsewhere go through
                // AppendAsciiText.
                this.AppendChar('{');
                this.AppendControlWord(@"\listname");
                this.AppendText(listStyle.Name + ";");
                this.AppendChar('}');
                // This id is the one each \listoverride below points back to through listStyles.
                this.AppendControlWordValue(@"\listid", list.Value);

                this.AppendChar('}');
            }
            this.AppendChar('}');
            this.AppendNewLine();

            //list override table
            this.AppendChar('{');
            this.AppendControlWord(@"\*");
            this.AppendControlWord(@"\listoverridetable");
            this.AppendNewLine();
            // The counter advances for every ListFormat, including those without a style, so each
            // override's \ls equals its 1-based position in listFormats; formats A, null, B get
            // \ls1 and \ls3.
            int ilistoverride = 1;

            foreach (ListFormat listFormat in this.listFormats)
            {
                // A format without a style writes no override but still consumes a number, which
                // keeps later numbers aligned with list positions.
                if (listFormat.Style == null)
                {
                    ilistoverride++;
                    continue;
                }
                this.AppendChar('{');
                this.AppendControlWord(@"\listoverride");
                // A format whose Style is null is not in listStyles, so it is skipped above.
                this.AppendControlWordValue(@"\listid", listStyles[listFormat.Style]);
                // The resolved level properties are nullable, and below each one is written only
                // when it holds a value.
                ListLevelProperties llFormat = listFormat.ListLevelFormat.Resolve();

                // The count is 9 when the format sits at a level above zero, otherwise 1.
                this.AppendControlWordValue(@"\listoverridecount", listFormat.ListLevelNumber > 0 ? 9 : 1);

                // A level override group is written only for a non-default format that carries a
                // number format or a start value; other formats take the else branch.
                if (!listFormat.IsDefaultValue() && (!string.IsNullOrEmpty(llFormat.NumberFormat) || llFormat.StartAt != null))
                {
                    this.AppendChar('{');
                    this.AppendControlWord(@"\lfolevel");
                    this.AppendChar('{');
                    this.AppendControlWord(@"\listlevel");

                    if (llFormat.StartAt != null)
                    {
                        this.AppendControlWord(@"\levelstartat");
                    }
                    if (!string.IsNullOrEmpty(llFormat.NumberFormat))
                    {
                        this.AppendControlWord(@"\levelold");
                    }
                    // Uses the same number mapping as the list table, except that Ordinal and
                    // CardinalText are not listed here and so take 255.
                    if (llFormat.NumberStyle.HasValue)
                    {
                        int lsbAbsType = 255;
                        switch (llFormat.NumberStyle.Value)
                        {
                            case NumberStyle.Decimal:
                                lsbAbsType = 0;
                                break;

                            case NumberStyle.UpperRoman:
                                lsbAbsType = 1;
                                break;

                            case NumberStyle.LowerRoman:
                                lsbAbsType = 2;
                                break;

                            case NumberStyle.UpperLetter:
                                lsbAbsType = 3;
                                break;

                            case NumberStyle.LowerLetter:
                                lsbAbsType = 4;
                                break;

                            case NumberStyle.Bullet:
                                lsbAbsType = 23;
                                break;

                        }
                        this.AppendControlWordValue(@"\levelnfc", lsbAbsType);
                        this.AppendControlWordValue(@"\levelnfcn", lsbAbsType);
                    }
                    // Alignment maps as in the list table: Center gives 1, Right gives 2, anything
                    // else 0.
                    if (llFormat.Alignment.HasValue)
                    {
                        int alignment = 0;
                        switch (llFormat.Alignment.Value)
                        {
                            case HorizontalAlignment.Center:
                                alignment = 1;
                                break;

                            case HorizontalAlignment.Right:
                                alignment = 2;
                                break;
                        }
                        this.AppendControlWordValue(@"\leveljc", alignment);
                        this.AppendControlWordValue(@"\leveljcn", alignment);
                    }

                    // Space gives 1, Nothing gives 2, any other value 0, as in the list table.
                    if (llFormat.TrailingCharacter.HasValue)
                    {
                        int trowail_bot = 0;
                        switch (llFormat.TrailingCharacter.Value)
                        {
                            case ListTrailingCharacter.Space:
                                trowail_bot = 1;
                                break;

                            case ListTrailingCharacter.Nothing:
                                trowail_bot = 2;
                                break;
                        }

                        this.AppendControlWordValue(@"\trowaftern", trowail_bot);
                    }

                    if (llFormat.StartAt != null)
                    {
                        this.AppendControlWordValue(@"\levelstartat", llFormat.StartAt.Value);
                    }
                    // Positions are converted to twips and truncated exactly as in the list table.
                    if (llFormat.NumberPosition != null)
                    {
                        this.AppendControlWordValue(@"\lin", (int)LengthUnitConverter.Convert(llFormat.NumberPosition.Value, LengthUnit.Point, LengthUnit.Twip));
                    }
                    if (llFormat.TextPosition != null)
                    {
                        this.AppendControlWordValue(@"\fi", (int)LengthUnitConverter.Convert(llFormat.TextPosition.Value, LengthUnit.Point, LengthUnit.Twip));
                    }

                    if (llFormat.IsOld != null && llFormat.IsOld.Value)
                    {
                        this.AppendControlWord(@"\levelold");
                    }

                    // The level text and level numbers groups are written only when the resolved
                    // level has a non-empty number format.
                    if (!string.IsNullOrEmpty(llFormat.NumberFormat))
                    {
                        char[] chars = llFormat.NumberFormat.Replace("$1", "\x00a1").
                        Replace("$2", "\x00a2").
                        Replace("$3", "\x00a3").
                        Replace("$4", "\x00a4").
                        Replace("$5", "\x00a5").
                        Replace("$6", "\x00a6").
                        Replace("$7", "\x00a7").
                        Replace("$8", "\x00a8").
                        Replace("$9", "\x00a9").ToCharArray();

                        // leveltext
                        this.AppendChar('{');
                        this.AppendControlWord(@"\leveltext");

                        this.AppendHexByte(chars.Length);
                        this.AppendUnicodeChars(chars);
                        this.AppendChar(';');
                        this.AppendChar('}');

                        //listnumbers
                        this.AppendChar('{');
                        this.AppendControlWord(@"\levelnumbers");
                        for (int ichar = 0; ichar < chars.Length; ichar++)
                        {
                            if (chars[ichar] < '\x0009')
                                this.AppendHexByte(ichar + 1);
                        }
                        this.AppendChar(';');
                        this.AppendChar('}');

                        this.AppendNewLine();
                    }

                    // These braces close the \listlevel and \lfolevel groups opened above.
                    this.AppendChar('}');
                    this.AppendChar('}');
                }
                else
                {
                    this.AppendControlWordValue(@"\listoverridecount", 0);
                }

                // The \ls number comes from the shared counter, so it matches this format's
                // position in listFormats.
                this.AppendControlWordValue(@"\ls", ilistoverride);
                ilistoverride++;

                this.AppendChar('}');
            }

            this.AppendChar('}');
            this.AppendNewLine();
        }
        private void WriteDocumentProperties()
        {
            this.AppendChar('{');
            this.AppendControlWord(@"\info");

            // Null or empty properties are skipped entirely rather than written as empty groups.
            if (!string.IsNullOrEmpty(
                this.document.Properties.BuiltIn[BuiltInDocumentProperty.Title]))
            {
                this.AppendChar('{');
                this.AppendControlWord(@"\title");
                this.AppendAsciiText(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Title]);
                this.AppendChar('}');
            }

            if (!string.IsNullOrEmpty(
                this.document.Properties.BuiltIn[BuiltInDocumentProperty.Subject]))
            {
                this.AppendChar('{');
                this.AppendControlWord(@"\subject");
                this.AppendAsciiText(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Subject]);
                this.AppendChar('}');
            }

            if (!string.IsNullOrEmpty(
                this.document.Properties.BuiltIn[BuiltInDocumentProperty.Author]))
            {
                this.AppendChar('{');
                this.AppendControlWord(@"\author");
                this.AppendAsciiText(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Author]);
                this.AppendChar('}');
            }

            if (!string.IsNullOrEmpty(
                this.document.Properties.BuiltIn[BuiltInDocumentProperty.Manager]))
            {
                this.AppendChar('{');
                this.AppendControlWord(@"\manager");
                this.AppendAsciiText(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Manager]);
                this.AppendChar('}');
            }

            if (!string.IsNullOrEmpty(
                this.document.Properties.BuiltIn[BuiltInDocumentProperty.Company]))
            {
                this.AppendChar('{');
                this.AppendControlWord(@"\company");
                this.AppendAsciiText(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Company]);
                this.AppendChar('}');
            }

            // LastSavedBy is written under \operator.
            if (!string.IsNullOrEmpty(
                this.document.Properties.BuiltIn[BuiltInDocumentProperty.LastSavedBy]))
            {
                this.AppendChar('{');
                this.AppendControlWord(@"\operator");
                this.AppendAsciiText(this.document.Properties.BuiltIn[BuiltInDocumentProperty.LastSavedBy]);
                this.AppendChar('}');
            }

            if (!string.IsNullOrEmpty(
                this.document.Properties.BuiltIn[BuiltInDocumentProperty.Category]))
            {
                this.AppendChar('{');
                this.AppendControlWord(@"\category");
                this.AppendAsciiText(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Category]);
                this.AppendChar('}');
            }

            if (!string.IsNullOrEmpty(
                this.document.Properties.BuiltIn[BuiltInDocumentProperty.Keywords]))
            {
                this.AppendChar('{');
                this.AppendControlWord(@"\keywords");
                this.AppendAsciiText(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Keywords]);
                this.AppendChar('}');
            }
            // Comments are written under \doccomm.
            if (!string.IsNullOrEmpty(
                this.document.Properties.BuiltIn[BuiltInDocumentProperty.Comments]))
            {
                this.AppendChar('{');
                this.AppendControlWord(@"\doccomm");
                this.AppendAsciiText(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Comments]);
                this.AppendChar('}');
            }

            // Status is written under \called.
            if (!string.IsNullOrEmpty(
                this.document.Properties.BuiltIn[BuiltInDocumentProperty.Status]))
            {
                this.AppendChar('{');
                this.AppendControlWord(@"\called");
                this.AppendAsciiText(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Status]);
                this.AppendChar('}');
            }

            if (!string.IsNullOrEmpty(
                this.document.Properties.BuiltIn[BuiltInDocumentProperty.HyperlinkBase]))
            {
                this.AppendChar('{');
                this.AppendControlWord(@"\hlinkbase");
                this.AppendAsciiText(this.document.Properties.BuiltIn[BuiltInDocumentProperty.HyperlinkBase]);
                this.AppendChar('}');
            }

            DateTime dtime;
            // TryParse uses the current culture, and a value it cannot parse is skipped without
            // error, leaving out the \creatim group. Each part is written as a plain integer, so
            // minute 5 becomes \min5.
            if (!string.IsNullOrEmpty(
                this.document.Properties.BuiltIn[BuiltInDocumentProperty.DateContentCreated]) &&
                DateTime.TryParse(document.Properties.BuiltIn[
                BuiltInDocumentProperty.DateContentCreated], out dtime))
            {
                this.AppendChar('{');
                this.AppendControlWord(@"\creatim");
                this.AppendControlWordValue(@"\yr", dtime.Year);
                this.AppendControlWordValue(@"\mo", dtime.Month);
                this.AppendControlWordValue(@"\dy", dtime.Day);
                this.AppendControlWordValue(@"\hr", dtime.Hour);
                this.AppendControlWordValue(@"\min", dtime.Minute);
                this.AppendControlWordValue(@"\sec", dtime.Second);
                this.AppendChar('}');
            }

            // The last-saved value follows the same parsing rules and is written under \revtim.
            DateTime dtime1;
            if (!string.IsNullOrEmpty(
                this.document.Properties.BuiltIn[BuiltInDocumentProperty.DateLastSaved]) &&
                DateTime.TryParse(document.Properties.BuiltIn[
                BuiltInDocumentProperty.DateLastSaved], out dtime1))
            {
                this.AppendChar('{');
                this.AppendControlWord(@"\revtim");
                this.AppendControlWordValue(@"\yr", dtime1.Year);
                this.AppendControlWordValue(@"\mo", dtime1.Month);
                this.AppendControlWordValue(@"\dy", dtime1.Day);
                this.AppendControlWordValue(@"\hr", dtime1.Hour);
                this.AppendControlWordValue(@"\min", dtime1.Minute);
                this.AppendControlWordValue(@"\sec", dtime1.Second);
                this.AppendChar('}');
            }

            //version
            CorePropertiesSource.GetProductInfo(out string appName, out string appVersion, out string lic);
            string version = appName + " .Net v." + appVersion;
            // This changes the document itself: LicensedVersion is overwritten on every save,
            // while GeneratingApplication is added only when it is absent, so an existing value
            // survives.
            if (this.document.Properties.Custom.ContainsKey("DocumentInformation.LicensedVersion"))
                this.document.Properties.Custom["DocumentInformation.LicensedVersion"] = version;
            else
                this.document.Properties.Custom.Add("DocumentInformation.LicensedVersion", version);

            if (!this.document.Properties.Custom.ContainsKey("DocumentInformation.GeneratingApplication"))
                this.document.Properties.Custom.Add("DocumentInformation.GeneratingApplication", version);

            //custom properties
            if (this.document.Properties.Custom.Count > 0)
            {
                this.AppendChar('{');
                this.AppendControlWord(@"\*");
                this.AppendControlWord(@"\userprops");
                foreach (KeyValuePair<string, object> property in this.document.Properties.Custom)
                {
                    this.AppendChar('{');
                    this.AppendControlWord(@"\propname");
                    this.AppendAsciiText(property.Key);
                    this.AppendChar('}');
                    // The \proptype code is chosen from the value's runtime type; bool, DateTime,
                    // int and double each have their own code, and every other value goes to the
                    // string branch.
                    if (property.Value is bool)
                    {
                        this.AppendControlWordValue(@"\proptype", 0xb);
                        this.AppendChar('{');
                        this.AppendControlWord(@"\staticval");
                        // Booleans are written as the words Yes and No.
                        if ((bool)property.Value)
                            this.AppendAsciiText("Yes");
                        else
                            this.AppendAsciiText("No");

                        this.AppendChar('}');
                    }
                    else if (property.Value is DateTime)
                    {
                        this.AppendControlWordValue(@"\proptype", 0x40);
                        this.AppendChar('{');
                        this.AppendControlWord(@"\staticval");
                        DateTime val = (DateTime)property.Value;
                        // DateTime and double values are formatted with ToString, so their text
                        // follows the current culture.
                        this.AppendAsciiText(val.ToString());
                        this.AppendChar('}');
                    }
                    else if (property.Value is int)
                    {
                        this.AppendControlWordValue(@"\proptype", 0x3);
                        this.AppendChar('{');
                        this.AppendControlWord(@"\staticval");
                        int val = (int)property.Value;
                        this.AppendAsciiText(val.ToString());
                        this.AppendChar('}');
                    }
                    else if (property.Value is double)
                    {
                        this.AppendControlWordValue(@"\proptype", 0x5);
                        this.AppendChar('{');
                        this.AppendControlWord(@"\staticval");
                        double val = (double)property.Value;
                        this.AppendAsciiText(val.ToString());
                        this.AppendChar('}');
                    }
                    else // string
                    {
                        this.AppendControlWordValue(@"\proptype", 0x1e);
                        this.AppendChar('{');
                        this.AppendControlWord(@"\staticval");
                        // Any value that is not bool, DateTime, int or double is cast to string
                        // here, so a long or decimal value throws InvalidCastException.
                        string val = (string)property.Value;
                        this.AppendAsciiText(val);
                        this.AppendChar('}');
                    }
                }
                this.AppendChar('}');
            }

            this.AppendChar('}');
        }
        /// <summary>
        /// Casts options to RtfSaveOptions, so passing any other SaveOptions type throws
        /// InvalidCastException. The parts are generated in the order header, body,
        /// styles/lists/info, font and color tables, but written in the order header, tables,
        /// styles/lists/info, body.
        /// </summary>
        public void WriteDocument(DocumentCore document, Stream stream, SaveOptions options)
        {
            RtfSaveOptions saveOptions = (RtfSaveOptions)options;
            this.saveOptions = saveOptions;
            // Next, each non-list style is given styleIndices.Count + 1, so indices start at 1 and
            // follow document.Styles order. ListStyle entries are left out because lists are
            // numbered separately in WriteListTable.
            this.document = document;

            //all styles must have their indexes before writing the document body
            foreach (Style style in document.Styles.Where(item => !(item is ListStyle)))
                this.styleIndices[style] = this.styleIndices.Count + 1;

            //StringBuilder to buffer the header.
            StringBuilder header = new StringBuilder();
            // Every Append* call writes to currentBuilder, so switching it here sends the
            // following writes into the header buffer.
            currentBuilder = header;

            //Start RTF document
            //Keyword \rtf must be the first keyword in RTF file
            this.AppendChar('{');
            this.AppendControlWordValue(@"\rtf", 1);

            //Charset information
            this.AppendControlWord(@"\fbidis");
            // With no encoding set, the code page written is 1252, while the stream below is
            // written as UTF-8.
            if (saveOptions.Encoding != null)
                this.AppendControlWordValue(@"\ansicpg", saveOptions.Encoding.CodePage);
            else
                this.AppendControlWordValue(@"\ansicpg", 1252);
            this.AppendControlWordValue(@"\deff", 1);
            this.AppendControlWordValue(@"\deftab", 0);
            // The default language comes from the LCID of the document's default character format.
            this.AppendControlWordValue(@"\langnp", document.DefaultCharacterFormat.Language.LCID);

            //StringBuilder to buffer content.
            StringBuilder docbody = new StringBuilder();
            // The body is generated before the styles, lists and tables, but it is written last.
            currentBuilder = docbody;

            //common document body
            this.WriteSectionsAndSettings();
            // This brace closes the group opened at the start of the header; it goes into the body
            // buffer because the body ends the output.
            this.AppendChar('}');

            //common styles and lists
            StringBuilder styles_and_lists = new StringBuilder();
            // The styles, lists and info are built after the body, so WriteListTable sees
            // listFormats as it stands once the body has been generated.
            currentBuilder = styles_and_lists;

            this.WriteDefaultCharacterFormat();
            this.WriteDefaultParagraphFormat();

            //save MsWord category styles
            this.WriteStyles();

            //save list styles
            this.WriteListTable();

            // save document properties
            this.WriteDocumentProperties();

            //StringBuilder to buffer the font, color and style tables.
            StringBuilder font_table = new StringBuilder();
            // The font and color tables are built last of all, after every other part, yet they
            // are written right after the header.
            currentBuilder = font_table;

            this.WriteFontTable();

            //save color table
            this.WriteColorTable();

            this.WriteStyleTable();

            // Encoding falls back to UTF8Encoding(false), which is UTF-8 with no byte order mark;
            // the writer is flushed but not disposed, so this method leaves the caller's stream
            // open.
            StreamWriter sw = new StreamWriter(stream, saveOptions.Encoding ?? new UTF8Encoding(false));
            // Buffers go out in file order: header, font and color tables, styles/lists/info, then
            // the body with its closing brace.
            sw.Write(header.ToString());
            sw.Write(font_table.ToString());
            sw.Write(styles_and_lists.ToString());
            sw.Write(docbody.ToString());
            sw.Flush();
        }
    }
}

/*
 * Creates built-in styles for a document. CreateStyle finds the builder registered in factories
 * for a template type, runs it on the document and then names the result from StyleNames.
 * CreateDefaultTableStyle fits the StyleBuilder signature. It builds a table style on top of the
 * document's TableNormal style, with fixed paragraph spacing, banding, padding, inside horizontal
 * borders and per-region conditional formats.
 */
using System;
using System.Linq;
using PrivovanSoft.Document;
using Tables = PrivovanSoft.Document.Tables;

internal static partial class TableStyleFactory
{
    private static Style CreateDefaultTableStyle(DocumentCore document)
    {
        // The nested initializers without new set properties on the style's existing
        // CharacterFormat, ParagraphFormat and TableFormat objects instead of replacing them.
        Tables.TableStyle tableNormal = new(StringTable.Z(-1806926035))
        {
            BaseStyle = (Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            CharacterFormat =
            {
                FontColor = Color.Black
            },
            ParagraphFormat =
            {
                SpaceAfter = 0.0,
                LineSpacingRule = LineSpacingRule.Multiple,
                LineSpacing = 1.0
            },
            TableFormat =
            {
                RowBandSize = 1,
                ColumnBandSize = 1,
                IndentFromLeft = 0.0,
                DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0)
            }
        };
        tableNormal.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, Color.White, 0.5);
        tableNormal.CellFormat.BackgroundColor = new Color(-136743);

        // Each conditional format is created for one region, passed to ConditionalFormats.Z and
        // then given its overrides. First and last rows share bold text and one background, first
        // and last columns share white text and another background, and odd banded rows and
        // columns share a third background.
        var firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
        tableNormal.ConditionalFormats.Z(firstRow);
        firstRow.CharacterFormat.Bold = true;
        firstRow.CellFormat.BackgroundColor = new Color(-273228);

        var lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
        tableNormal.ConditionalFormats.Z(lastRow);
        lastRow.CharacterFormat.Bold = true;
        lastRow.CharacterFormat.FontColor = Color.Black;
        lastRow.CellFormat.BackgroundColor = new Color(-273228);

        var firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
        tableNormal.ConditionalFormats.Z(firstColumn);
        firstColumn.CharacterFormat.FontColor = Color.White;
        firstColumn.CellFormat.BackgroundColor = new Color(-1872886);

        var lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
        tableNormal.ConditionalFormats.Z(lastColumn);
        lastColumn.CharacterFormat.FontColor = Color.White;
        lastColumn.CellFormat.BackgroundColor = new Color(-1872886);

        var oddBandedColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
        tableNormal.ConditionalFormats.Z(oddBandedColumns);
        oddBandedColumns.CellFormat.BackgroundColor = new Color(-275806);

        var oddBandedRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
        tableNormal.ConditionalFormats.Z(oddBandedRows);
        oddBandedRows.CellFormat.BackgroundColor = new Color(-275806);

        return tableNormal;
    }

    /// <summary>
    /// Create new built-in style by template.
    /// </summary>
    public static Style CreateStyle(StyleTemplateType templateType, DocumentCore document)
    {
        if (factories.TryGetValue(templateType, out StyleBuilder builder))
        {
            Style style = builder(document);
            // The name is assigned after building, so it replaces whatever name the builder gave,
            // such as the StringTable name set in CreateDefaultTableStyle; a template with no
            // builder in factories throws NotImplementedException.
            style.Name = StyleNames[templateType];
            return style;
        }
        throw new NotImplementedException();
    }

    private delegate Style StyleBuilder(DocumentCore document);
}

/*
 * Declares the enums that the cyvera interfaces use for lines, borders, alignment, patterns,
 * paper, paste, sheet and window settings. Several are byte-backed, and XlPasteType is a flag set.
 * Every value is set explicitly, and some are shared by two members or fall out of sequence.
 */
using System;

namespace cyvera {
    /// <summary>
    /// Values are neither consecutive nor ordered like the members, so compare against named
    /// members and never against numeric ranges.
    /// </summary>
    enum MsoLineDashStyle {
        msoLineSolid = 0,
        msoLineSquareDot = 2,
        msoLineRoundDot = 61442,
        msoLineDash = 6,
        msoLineLongDash = 7,
        msoLineDashDot = 8,
        msoLineLongDashDot = 9,
        msoLineDashDotDot = 10
    }

    enum MsoLineStyle {
        msoLineSingle = 0,
        msoLineThinThin = 1,
        msoLineThickThin = 2,
        msoLineThinThick = 3,
        msoLineThickBetweenThin = 4,
        msoLineStyleMixed = 5
    }

    /// <summary>
    /// xlUndefined is 4 here but 8 in XlLineStyle, so always qualify it with its enum type.
    /// </summary>
    enum XlBorderWeight {
        xlThin = 0,
        xlHairline = 1,
        xlMedium = 2,
        xlThick = 3,
        xlUndefined = 4
    }

    /// <summary>
    /// Byte-backed: 0-3 are the four edges, 4-5 the inside lines, 6-7 the combined groups and 8-9
    /// the diagonals. GetBorderFormatProperty takes this type.
    /// </summary>
    enum XlBordersIndex : byte {
        xlEdgeTop = 0,
        xlEdgeRight = 1,
        xlEdgeBottom = 2,
        xlEdgeLeft = 3,
        xlInsideHorizontal = 4,
        xlInsideVertical = 5,
        xlAround = 6,
        xlInsideAll = 7,
        xlDiagonalDown = 8,
        xlDiagonalUp = 9
    }

    enum XlDeleteShiftDirection {
        xlShiftToLeft = 0,
        xlShiftUp = 1
    }

    enum XlEnableSelection {
        xlNoRestrictions = 0,
        xlNoSelection = 1,
        xlUnlockedCells = 2
    }

    /// <summary>
    /// The SaveAs overloads on workbooks, worksheets and ranges take one of these.
    /// </summary>
    enum XlFileFormat {
        xlNormal = 0,
        xlExcel5 = 1,
        xlExcel97 = 2,
        xlHtml = 3,
        xlCSV = 4,
        xlText = 5,
        xlUnicodeCSV = 6,
        xlUnicodeText = 7
    }

    enum XlHAlign : byte {
        xlHAlignGeneral = 0,
        xlHAlignLeft = 1,
        xlHAlignCenter = 2,
        xlHAlignRight = 3,
        xlHAlignFill = 4,
        xlHAlignJustify = 5,
        xlHAlignCenterAcrossSelection = 6,
        xlHAlignDistributed = 7
    }

    enum XlInsertShiftDirection {
        xlShiftDown = 0,
        xlShiftToRight = 1
    }

    enum XlLineStyle {
        xlLineStyleNone = 0,
        xlContinuous = 1,
        xlDashDot = 2,
        xlDashDotDot = 3,
        xlSlantDashDot = 4,
        xlDouble = 5,
        xlDot = 6,
        xlDash = 7,
        xlUndefined = 8
    }

    enum XlOrder {
        xlDownThenOver = 0,
        xlOverThenDown = 1
    }

    /// <summary>
    /// xlLandscape is 0, so an unset orientation reads as landscape.
    /// </summary>
    enum XlPageOrientation {
        xlLandscape = 0,
        xlPortrait = 1
    }

    /// <summary>
    /// 0 means none and 1 to 41 run consecutively, while xlPaperUser stands apart, so range checks
    /// must handle it on its own.
    /// </summary>
    enum XlPaperSize {
        xlNone = 0,
        xlPaperLetter = 1,
        xlPaperLetterSmall = 2,
        xlPaperTabloid = 3,
        xlPaperLedger = 4,
        xlPaperLegal = 5,
        xlPaperStatement = 6,
        xlPaperExecutive = 7,
        xlPaperA3 = 8,
        xlPaperA4 = 9,
        xlPaperA4Small = 10,
        xlPaperA5 = 11,
        xlPaperB4 = 12,
        xlPaperB5 = 13,
        xlPaperFolio = 14,
        xlPaperQuarto = 15,
        xlPaper10x14 = 16,
        xlPaper11x17 = 17,
        xlPaperNote = 18,
        xlPaperEnvelope9 = 19,
        xlPaperEnvelope10 = 20,
        xlPaperEnvelope11 = 21,
        xlPaperEnvelope12 = 22,
        xlPaperEnvelope14 = 23,
        xlPaperCsheet = 24,
        xlPaperDsheet = 25,
        xlPaperEsheet = 26,
        xlPaperEnvelopeDL = 27,
        xlPaperEnvelopeC5 = 28,
        xlPaperEnvelopeC3 = 29,
        xlPaperEnvelopeC4 = 30,
        xlPaperEnvelopeC6 = 31,
        xlPaperEnvelopeC65 = 32,
        xlPaperEnvelopeB4 = 33,
        xlPaperEnvelopeB5 = 34,
        xlPaperEnvelopeB6 = 35,
        xlPaperEnvelopeItaly = 36,
        xlPaperEnvelopeMonarch = 37,
        xlPaperEnvelopePersonal = 38,
        xlPaperFanfoldUS = 39,
        xlPaperFanfoldStdGerman = 40,
        xlPaperFanfoldLegalGerman = 41,
        xlPaperUser = 256
    }

    /// <summary>
    /// xlPasteAll is 23 = 1|2|4|16, which leaves out xlPasteNumberFormats (8), and
    /// xlPasteValuesAndNumberFormats is 10 = 2|8. So xlPasteAll &amp; xlPasteNumberFormats is zero.
    /// Because the type is byte-backed, no combination can exceed 255.
    /// </summary>
    [Flags]
    enum XlPasteType : byte {
        xlPasteAll = 23,
        xlPasteFormats = 1,
        xlPasteValues = 2,
        xlPasteColumnWidths = 4,
        xlPasteNumberFormats = 8,
        xlPasteValuesAndNumberFormats = 10,
        xlPasteComments = 16
    }

    enum XlPattern : byte {
        xlPatternNone = 0,
        /// <summary>
        /// xlPatternSolid and xlPatternAutomatic share the value 1, so they compare equal, and
        /// converting 1 to text may yield either name.
        /// </summary>
        xlPatternSolid = 1,
        xlPatternAutomatic = 1,
        xlPatternGray50 = 2,
        xlPatternGray75 = 3,
        xlPatternGray25 = 4,
        xlPatternHorizontal = 5,
        xlPatternVertical = 6,
        xlPatternDown = 7,
        xlPatternUp = 8,
        xlPatternChecker = 9,
        xlPatternSemiGray75 = 10,
        xlPatternLightHorizontal = 11,
        xlPatternLightVertical = 12,
        xlPatternLightDown = 13,
        xlPatternLightUp = 14,
        xlPatternGrid = 15,
        xlPatternCrissCross = 16,
        xlPatternGray16 = 17,
        xlPatternGray8 = 18
    }

    enum XlReadingOrder : byte {
        xlContext = 0,
        xlLTR = 1,
        xlRTL = 2
    }

    /// <summary>
    /// xlR1C1 is 0, so default(XlReferenceStyle) is R1C1 rather than A1.
    /// </summary>
    enum XlReferenceStyle : byte {
        xlA1 = 1,
        xlR1C1 = 0
    }

    enum XlSheetVisibility {
        xlSheetVisible = 0,
        xlSheetHidden = 1,
        xlSheetVeryHidden = 2
    }

    enum XlSummaryColumn {
        xlSummaryOnLeft = 0,
        xlSummaryOnRight = 1
    }

    enum XlSummaryRow {
        xlSummaryAbove = 0,
        xlSummaryBelow = 1
    }

    /// <summary>
    /// Byte-backed; zero is xlUnderlineStyleNone, which is also the default.
    /// </summary>
    enum XlUnderlineStyle : byte {
        xlUnderlineStyleNone = 0,
        xlUnderlineStyleSingle = 1,
        xlUnderlineStyleDouble = 2,
        xlUnderlineStyleSingleAccounting = 33,
        xlUnderlineStyleDoubleAccounting = 34
    }

    enum XlVAlign : byte {
        xlVAlignTop = 0,
        xlVAlignCenter = 1,
        xlVAlignBottom = 2,
        xlVAlignJustify = 3,
        xlVAlignDistributed = 4
    }

    enum XlWindowView {
        xlNormalView = 0,
        xlPageBreakPreview = 1
    }
}

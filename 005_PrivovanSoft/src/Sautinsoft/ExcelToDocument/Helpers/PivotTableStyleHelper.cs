/*
 * Restyles the cells of a pivot table one worksheet row at a time, going by the table's named
 * style. PivotTableStyleChange walks every row of the table's address from top to bottom and cuts
 * out a range for that row that spans the table's full column width. It then gives that range,
 * along with two position facts, to the per-style method that matches the table's StyleName. The
 * only state involved is the worksheet's cell formatting. Each call works on its own row range, so
 * calls for different rows touch separate cells.
 */
namespace Sautinsoft.ExcelToDocument.Helpers
{
    partial class PivotTableStyleHelper
    {   
        // PivotTable style
        public static void PivotTableStyleChange(OfficeOpenXml.Table.PivotTable.ExcelPivotTable tbl)
        {

            // Both ends of the loop are inclusive, so every row the pivot table occupies is
            // visited, header and last row included. For a table whose address spans rows 5 to 8,
            // the loop body runs four times, with i set to 5, 6, 7 and 8. If Start.Row were
            // greater than End.Row, the body would never run and nothing would be styled.
            for (int i = tbl.Address.Start.Row; i <= tbl.Address.End.Row; i++)
            {
                // Uses the four-argument cell indexer (from row, from column, to row, to column)
                // with the same row at both ends. The result is a one-row range covering every
                // column of the table, from its first column to its last. Each per-style method
                // therefore formats a whole row of the table at once, and no cells outside the
                // table's address are touched.
                var rowRange = tbl.WorkSheet.Cells[i, tbl.Address.Start.Column, i, tbl.Address.End.Column];
                // Converts the absolute worksheet row into a 1-based position inside the table, so
                // that the style methods do not depend on where the table sits on the sheet. In
                // the rows 5 to 8 example, row 5 gives 1 and row 8 gives 4. A style method can use
                // this value to single out the first row or to tell odd rows from even ones.
                int rowNumber = i - tbl.Address.Start.Row + 1;
                // Flags the final row of the table's address so that a style method can format it
                // differently from the rows above it. In a table only one row tall, the same row
                // has rowNumber 1 and isLastRow true together. A style method therefore has to
                // handle being both the first and the last row at once.
                bool isLastRow = i == tbl.Address.End.Row;

                // StyleName is read again for every row, but nothing in the loop changes it, so
                // every row of one table goes to the same style method. C# compares string switch
                // labels exactly and case-sensitively, so a name that differs only in letter case
                // falls through to default. A null StyleName also reaches default without
                // throwing.
                switch (tbl.StyleName)
                {
                    // The Light group covers PivotStyleLight1 through PivotStyleLight28, each
                    // paired with the method that carries the same number. Every case passes the
                    // same three values: the row range, its 1-based position and the last-row
                    // flag. Each case then breaks, so exactly one style method runs for each row.
                    case "PivotStyleLight1":
                        // Arguments go in the order range, row position, last-row flag. Every case
                        // in this switch follows that order, so a method added for a new style has
                        // to take the same three parameters in the same order.
                        ApplyPivotStyleLight1(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight2":
                        ApplyPivotStyleLight2(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight3":
                        ApplyPivotStyleLight3(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight4":
                        ApplyPivotStyleLight4(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight5":
                        ApplyPivotStyleLight5(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight6":
                        ApplyPivotStyleLight6(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight7":
                        ApplyPivotStyleLight7(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight8":
                        ApplyPivotStyleLight8(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight9":
                        ApplyPivotStyleLight9(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight10":
                        ApplyPivotStyleLight10(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight11":
                        ApplyPivotStyleLight11(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight12":
                        ApplyPivotStyleLight12(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight13":
                        ApplyPivotStyleLight13(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight14":
                        ApplyPivotStyleLight14(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight15":
                        ApplyPivotStyleLight15(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight16":
                        ApplyPivotStyleLight16(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight17":
                        ApplyPivotStyleLight17(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight18":
                        ApplyPivotStyleLight18(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight19":
                        ApplyPivotStyleLight19(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight20":
                        ApplyPivotStyleLight20(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight21":
                        ApplyPivotStyleLight21(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight22":
                        ApplyPivotStyleLight22(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight23":
                        ApplyPivotStyleLight23(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight24":
                        ApplyPivotStyleLight24(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight25":
                        ApplyPivotStyleLight25(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight26":
                        ApplyPivotStyleLight26(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight27":
                        ApplyPivotStyleLight27(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleLight28":
                        ApplyPivotStyleLight28(rowRange, rowNumber, isLastRow);
                        break;
                    // The Medium group covers PivotStyleMedium1 through PivotStyleMedium28. It
                    // follows the same pattern as the Light group: one case per number, each
                    // calling the method whose name carries the same suffix, and each breaking
                    // straight after that call.
                    case "PivotStyleMedium1":
                        ApplyPivotStyleMedium1(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium2":
                        ApplyPivotStyleMedium2(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium3":
                        ApplyPivotStyleMedium3(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium4":
                        ApplyPivotStyleMedium4(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium5":
                        ApplyPivotStyleMedium5(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium6":
                        ApplyPivotStyleMedium6(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium7":
                        ApplyPivotStyleMedium7(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium8":
                        ApplyPivotStyleMedium8(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium9":
                        ApplyPivotStyleMedium9(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium10":
                        ApplyPivotStyleMedium10(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium11":
                        ApplyPivotStyleMedium11(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium12":
                        ApplyPivotStyleMedium12(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium13":
                        ApplyPivotStyleMedium13(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium14":
                        ApplyPivotStyleMedium14(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium15":
                        ApplyPivotStyleMedium15(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium16":
                        ApplyPivotStyleMedium16(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium17":
                        ApplyPivotStyleMedium17(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium18":
                        ApplyPivotStyleMedium18(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium19":
                        ApplyPivotStyleMedium19(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium20":
                        ApplyPivotStyleMedium20(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium21":
                        ApplyPivotStyleMedium21(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium22":
                        ApplyPivotStyleMedium22(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium23":
                        ApplyPivotStyleMedium23(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium24":
                        ApplyPivotStyleMedium24(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium25":
                        ApplyPivotStyleMedium25(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium26":
                        ApplyPivotStyleMedium26(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium27":
                        ApplyPivotStyleMedium27(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleMedium28":
                        ApplyPivotStyleMedium28(rowRange, rowNumber, isLastRow);
                        break;
                    // The Dark group covers PivotStyleDark1 through PivotStyleDark28. That brings
                    // the names handled to 84, twenty-eight in each of the three groups. Any other
                    // style name is matched by none of these labels.
                    case "PivotStyleDark1":
                        ApplyPivotStyleDark1(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark2":
                        ApplyPivotStyleDark2(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark3":
                        ApplyPivotStyleDark3(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark4":
                        ApplyPivotStyleDark4(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark5":
                        ApplyPivotStyleDark5(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark6":
                        ApplyPivotStyleDark6(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark7":
                        ApplyPivotStyleDark7(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark8":
                        ApplyPivotStyleDark8(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark9":
                        ApplyPivotStyleDark9(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark10":
                        ApplyPivotStyleDark10(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark11":
                        ApplyPivotStyleDark11(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark12":
                        ApplyPivotStyleDark12(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark13":
                        ApplyPivotStyleDark13(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark14":
                        ApplyPivotStyleDark14(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark15":
                        ApplyPivotStyleDark15(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark16":
                        ApplyPivotStyleDark16(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark17":
                        ApplyPivotStyleDark17(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark18":
                        ApplyPivotStyleDark18(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark19":
                        ApplyPivotStyleDark19(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark20":
                        ApplyPivotStyleDark20(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark21":
                        ApplyPivotStyleDark21(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark22":
                        ApplyPivotStyleDark22(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark23":
                        ApplyPivotStyleDark23(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark24":
                        ApplyPivotStyleDark24(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark25":
                        ApplyPivotStyleDark25(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark26":
                        ApplyPivotStyleDark26(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark27":
                        ApplyPivotStyleDark27(rowRange, rowNumber, isLastRow);
                        break;
                    case "PivotStyleDark28":
                        ApplyPivotStyleDark28(rowRange, rowNumber, isLastRow);
                        break;
                    // Any style name missing from the three groups, including an empty or null
                    // name, lands here and leaves the row's formatting as it was. The loop keeps
                    // running, so an unknown style visits every row and changes none of them. No
                    // error is raised. To support a new style name, add a case here that calls a
                    // method with the same three parameters.
                    default:
                        break;
                }
            }

        }
    }
}

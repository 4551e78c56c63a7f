// Stand-in for ExcelToDocument's colour helper (Sautinsoft/ExcelToDocument/Helpers/ColorsHelper.cs), which
// resolves theme and system colours through the theme manager of a newer EPPlus than the 4.5.3.3 this
// build uses. Theme colours are not read: a colour is taken from its RGB value, and one without RGB is
// black, as the first-commit helper gives it when no theme is loaded.
using System;
using OfficeOpenXml.Style;
using DColor = PrivovanSoft.Document.Color;

namespace Sautinsoft.ExcelToDocument.Helpers
{
    internal class ColorsHelper
    {
        public static DColor GetColor(ExcelColor excelColor)
        {
            if (string.IsNullOrEmpty(excelColor.Rgb))
            {
                return new DColor(0, 0, 0);
            }
            return new DColor(Convert.ToInt32(excelColor.Rgb, 16));
        }
    }
}

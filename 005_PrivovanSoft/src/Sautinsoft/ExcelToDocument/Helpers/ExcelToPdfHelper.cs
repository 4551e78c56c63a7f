/*
 * Translates page-style codes into document page settings: a numeric scale code into a
 * ScaleTypeEnum and an orientation code into an Orientation. Both methods are static and keep no
 * state, and codes they do not recognise fall back to the no-scale and portrait defaults.
 */
using PrivovanSoft.Document;
using PrivovanSoft.ExcelToPdf;
using ScaleTypeEnum = PrivovanSoft.ScaleTypeEnum;

namespace Sautinsoft.ExcelToDocument.Helpers
{
    /// <summary>
    /// Holds only static methods; creating an instance gives an object with no state.
    /// </summary>
    internal class ExcelToPdfHelper
    {
        /// Constructor
        public ExcelToPdfHelper()
        {
        }
        /// Methods
        public static ScaleTypeEnum CPageScaleToScaleType(CPageStyle.CPageScale pageScale)
        {
            // Any positive scale is an explicit scale value, zero means no scaling, and -1 to -6
            // select fit or scale modes; any other negative code keeps the NoScale default.
            ScaleTypeEnum scaleType = ScaleTypeEnum.NoScale;
            if (pageScale.scale > 0)
            {
                scaleType = ScaleTypeEnum.ScaleValue;
            }
            else if (pageScale.scale == 0)
            {
                scaleType = ScaleTypeEnum.NoScale;
            }
            else if (pageScale.scale == -1)
            {
                scaleType = ScaleTypeEnum.FitByWidth;
            }
            else if (pageScale.scale == -2)
            {
                scaleType = ScaleTypeEnum.ScaleByWidth;
            }
            else if (pageScale.scale == -3)
            {
                scaleType = ScaleTypeEnum.FitByHeight;
            }
            else if (pageScale.scale == -4)
            {
                scaleType = ScaleTypeEnum.ScaleByHeight;
            }
            else if (pageScale.scale == -5)
            {
                scaleType = ScaleTypeEnum.ScaleToOnePage;
            }
            else if (pageScale.scale == -6)
            {
                scaleType = ScaleTypeEnum.ScaleByPageBreak;
            }
            return scaleType;
        }

        public static Orientation PageOrientationConvert(CPageStyle.CPageOrientation pageStyle)
        {
            // Codes 0 and 1 both give portrait, 2 gives landscape, and any other code keeps
            // portrait.
            Orientation orientation = Orientation.Portrait;
            if (pageStyle.PageOrientation == 0 || pageStyle.PageOrientation == 1)
            {
                orientation = Orientation.Portrait;
            }
            else if (pageStyle.PageOrientation == 2)
            {
                orientation = Orientation.Landscape;
            }
            return orientation;
        }
    }
}

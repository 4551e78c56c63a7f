namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Represents units of length.
    /// </summary>
    public enum LengthUnit
    {
        /// <summary>
        /// Point is a typographical measurement, defined as 1/72 of an inch.
        /// </summary>
        Point = 0,

        /// <summary>
        /// Pixel is defined as 1/96 of an inch.
        /// </summary>
        Pixel,

        /// <summary>
        /// Inch is the US measuring system unit and is equal to 1/12 of a foot.
        /// </summary>
        Inch,

        /// <summary>
        /// Millimeter is a metric unit and is equal to 1/10 of a centimeter.
        /// </summary>
        Millimeter,

        /// <summary>
        /// Centimeter is a metric unit and is equal to 1/100 of a meter.
        /// </summary>
        Centimeter,

        /// <summary>
        /// Pica is a typographical measurement and is equal to 12 points (1/6 of an inch).
        /// </summary>
        Pica,

        /// <summary>
        /// Twip (twentieth of a point) is a typographical measurement, defined as 1/1440 of an inch.
        /// </summary>
        Twip,

        /// <summary>
        /// EMU is a belated abbreviation for English Metric Unit, or EMU, defined as 1/914400 of an inch, and is the smallest addressable position when drawing shapes in PowerPoint.
        /// </summary>
        Emu
    }
}

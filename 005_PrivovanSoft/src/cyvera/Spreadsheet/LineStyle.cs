namespace cyvera.Spreadsheet
{
    // Summary:
    //     Defines a line style for cells' borders.
    public enum LineStyle
    {
        // Summary:
        //     Specifies no line.
        None = 0,
        //
        // Summary:
        //     Specifies a single thin line
        Thin = 1,
        //
        // Summary:
        //     Specifies a single hairline.
        Hair = 2,
        //
        // Summary:
        //     Specifies a single medium weight line.
        Medium = 3,
        //
        // Summary:
        //     Specifies a single thick line.
        Thick = 4,
        //
        // Summary:
        //     Specifies a double line.
        Double = 5,
    }
}

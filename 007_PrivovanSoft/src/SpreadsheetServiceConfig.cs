/// <summary>
/// Service configuration preset whose options are set to OptionKind.Spreadsheet.
/// </summary>
internal sealed class SpreadsheetServiceConfig : ServiceConfig
{
    public SpreadsheetServiceConfig()
    {
        options = OptionKind.Spreadsheet;
    }
}

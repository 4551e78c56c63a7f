/// <summary>
/// CSV separators, as indexes into ExcelDocument's separator table: comma, semicolon, tab.
/// </summary>
internal enum CsvSeparator
{
    Comma = 0,
    Semicolon = 1,
    Tab = 2
}

namespace PrivovanSoft.Excel;

/// <summary>
/// Options to configure how to save document in CSV file. Example: workbook.Save(@"Sample.csv", new CsvSaveOptions() { Separator = '\t' });
/// </summary>
public class CsvSaveOptions : SaveOptions
{
	/// <summary>
	/// Separator's symbol.
	/// </summary>
	public char Separator;

	/// <summary>
	/// Enlose each string value in quotes.
	/// </summary>
	public bool QuoteValues;

	/// <summary>
	/// Can strings contain the new line.
	/// </summary>
	public bool NewlineInQuotes;

	public CsvSaveOptions()
	{
		// Defaults are a semicolon separator, quoted values, and newlines allowed inside quotes.
		// For tab-separated output, set Separator to '\t'.
		Separator = ';';
		QuoteValues = true;
		NewlineInQuotes = true;
	}
}

/// <summary>
/// CSV settings that default to a semicolon separator, trimmed values and skipped blank entries.
/// </summary>
internal sealed class CsvOptions : ServiceConfig
{
	public char Separator;
	public bool TrimValues;
	public bool SkipBlank;

	public CsvOptions()
	{
		Separator = ';';
		TrimValues = true;
		SkipBlank = true;
	}
}

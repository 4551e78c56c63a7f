/// <summary>
/// Reads and writes string values keyed by a ParsedUri.
/// </summary>
internal interface IAttributeStore
{
	string GetValue(ParsedUri uri);

	void SetValue(ParsedUri uri, string value);
}

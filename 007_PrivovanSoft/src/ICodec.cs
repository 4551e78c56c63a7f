/// <summary>
/// Contract taking strings, integers and byte ranges and returning integers or an encoded string.
/// </summary>
internal interface ICodec
{
	int ComputeHash(string value);

	int ComputeMac(string value, byte[] buffer, int offset);

	int GetCode(int value);

	string Encode(byte[] buffer, int offset, int count);
}

/// <summary>
/// Selects between the two cipher kinds AES and RC4, numbered zero and one.
/// </summary>
internal enum CipherMode
{
	AES,
	RC4
}

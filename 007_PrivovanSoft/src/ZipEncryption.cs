/// <summary>
/// Archive encryption choices: none, legacy PKZIP, or WinZip AES with 128- or 256-bit keys.
/// </summary>
internal enum ZipEncryption
{
	None,
	PkzipWeak,
	WinZipAes128,
	WinZipAes256
}

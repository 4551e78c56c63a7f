/// <summary>
/// Checks a byte array against a signature string and reports whether the two match.
/// </summary>
internal interface ISignatureVerifier {
 
 bool Verify(byte[] data, string signature);
}

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Specifies the encryption algorithm that should be used while Saving in PDF. 
    /// </summary>
    internal enum PdfEncryptionAlgorithm
    {
        /// <summary>
        /// Specifies encryption based on RC4 algorithm with a 40-bit key.
        /// </summary>
        RC4_40,

        /// <summary>
        /// Specifies encryption based on RC4 algorithm with a 128-bit key.
        /// </summary>
        RC4_128
    }
}

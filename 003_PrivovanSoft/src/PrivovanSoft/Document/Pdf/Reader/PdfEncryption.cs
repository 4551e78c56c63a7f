using System;
using System.Text;
using iTextSharp.text.pdf;

namespace PrivovanSoft.Document.Pdf.Reader
{
    /// <summary>
    /// The standard security handler (RC4, 40 or 128 bits); hands on to iTextSharp's
    /// PdfEncryption. The keys the writer puts into the encryption dictionary and the trailer
    /// are read back from what iTextSharp gives publicly: /O, /U and /P from its encryption
    /// dictionary, the document ID from its file ID.
    /// </summary>
    internal class PdfEncryption
    {
        private readonly iTextSharp.text.pdf.PdfEncryption _encryption = new iTextSharp.text.pdf.PdfEncryption();

        public byte[] ownerKey;
        public byte[] userKey;
        public int permissions;
        public byte[] documentID;

        public static byte[] CreateDocumentId()
        {
            return iTextSharp.text.pdf.PdfEncryption.CreateDocumentId();
        }

        public void SetCryptoMode(int mode, int kl)
        {
            _encryption.SetCryptoMode(mode, kl);
        }

        /// <summary>
        /// A null owner password gets a random one.
        /// </summary>
        public void SetupAllKeys(byte[] userPassword, byte[] ownerPassword, int permissions)
        {
            _encryption.SetupAllKeys(userPassword, ownerPassword, permissions);

            PdfDictionary dictionary = _encryption.GetEncryptionDictionary();
            ownerKey = ReadString(dictionary.Get(PdfName.O));
            userKey = ReadString(dictionary.Get(PdfName.U));
            this.permissions = _encryption.GetPermissions();
            // The file ID is "[<document ID><random>]".
            string fileId = _encryption.FileId.ToString();
            documentID = Convert.FromHexString(fileId.Substring(2, fileId.IndexOf('>') - 2));
        }

        private static byte[] ReadString(PdfObject value)
        {
            PrTokeniser tokeniser = new PrTokeniser(value.GetBytes());
            tokeniser.NextToken();
            return Encoding.Latin1.GetBytes(tokeniser.StringValue);
        }

        public void SetHashKey(int number, int generation)
        {
            _encryption.SetHashKey(number, generation);
        }

        public byte[] EncryptByteArray(byte[] data)
        {
            return _encryption.EncryptByteArray(data);
        }

        public bool IsEmbeddedFilesOnly()
        {
            return _encryption.IsEmbeddedFilesOnly();
        }
    }
}

/*
 * Produces a signature form field whose value dictionary carries a PKCS#7 signature over the
 * finished file. Render writes the widget annotation, then the optional appearance form XObject,
 * then the signature dictionary. In that dictionary RenderSignature reserves a blank /ByteRange
 * and a zero-filled /Contents hex string, and records their stream offsets in fields. Rewrite must
 * therefore run on the same instance once every other byte is in writer.Stream: it fills the byte
 * range, hashes all bytes outside the hex string, and overwrites the zeros with the encoded
 * signature.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Org.BouncyCastle.X509;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Tsp;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Crypto.Parameters;

using PrivovanSoft.Document.Pagination;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document.Pdf.Writer
{
    internal sealed class PdfSignatureField : PdfAnnotation
    {

        private const string ID_PKCS7_DATA = "1.2.840.113549.1.7.1";
        private const string ID_PKCS7_SIGNED_DATA = "1.2.840.113549.1.7.2";

        private PdfPage _page;
        /// <summary>
        /// Combined with a vertical flip when the signature layout is drawn into the appearance
        /// stream.
        /// </summary>
        private Matrix _matrix;

        /// <summary>
        /// Set by LoadCertificatesAndPrivateKey during RenderSignature. GetPKCS7Object signs with
        /// this key and uses element 0 of the chain as the signer certificate.
        /// </summary>
        private RsaPrivateCrtKeyParameters _privateKey;
        private X509Certificate[] _certificateChain;

        /// <summary>
        /// Offsets kept between RenderSignature and Rewrite: where the ByteRange text is
        /// overwritten, where the '&lt;' of /Contents sits, and the byte length of the PKCS#7 blob
        /// whose hex form fills that string.
        /// </summary>
        private int _byteRangeStart;
        private int _contentsStart;
        private int _signatureLength;

        /// <summary>
        /// Draws the signature layout through a PdfContentRenderer and stores the result as a form
        /// XObject under the reserved number. Objects the content refers to are written only after
        /// this object closes, because PDF objects cannot nest.
        /// </summary>
        private void RenderXObject(PdfWriter writer, int rXObject)
        {
            PdfDigitalSignatureDetails dsOptions = writer.Options.DigitalSignature;

            RenderState state = new RenderState();
            state.Options = new PaginatorOptions();
            state.Options.UpdateFields = true;


            state.Document = dsOptions.Signature.Document;

            PdfContentRenderer renderer = new PdfContentRenderer(writer, this);

            Size rect = dsOptions.Signature.Layout.Size;
            // Layout y grows downward and PDF y grows upward, so y maps to Height - y. For
            // example, y = 10 in a 50-high layout lands at 40.
            Matrix flipMatrix = new Matrix(1, 0, 0, -1, 0, rect.Height);
            flipMatrix.Multiply(_matrix, false);

            dsOptions.Signature.Render(renderer, state, rect, flipMatrix);

            writer.BeginObject(rXObject);
            writer.BeginDict();

            writer.WriteLine("/Type /XObject");
            writer.WriteLine("/Subtype /Form");
            writer.WriteLine("/FormType 1");

            writer.WriteLine(string.Format("/BBox [0 0 {0} {1}]",
                PdfWriter.DoubleToString4(rect.Width),
                PdfWriter.DoubleToString4(Math.Abs(rect.Height))));

            writer.WriteLine("/Matrix [ 1 0 0 1 0 0 ]");

            renderer.RenderResources(false);

            byte[] content = renderer.GetContent();

            if (writer.Options.Compression)
            {
                byte[] compressed = PdfWriter.FlateDecode(content);

                writer.WriteLine("/Filter /FlateDecode");
                writer.WriteLine("/Length " + compressed.Length.ToString() + " /Length1 " + content.Length.ToString());

                content = compressed;
            }
            else
            {
                writer.WriteLine("/Length " + content.Length.ToString());
            }

            writer.EndDict();

            writer.BeginStream();
            writer.WriteData(content, true);
            writer.EndStream();

            writer.EndObject();

            renderer.WriteReferencedObjects();
        }

        private string DateTimeToString(DateTime d)
        {
            // The escaped D and colon are literal text. An offset of +02:00 becomes +02'00, and
            // the appended apostrophe gives +02'00'.
            string rs = d.ToString("\\D\\:yyyyMMddHHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            string tz = d.ToString("zzz", System.Globalization.DateTimeFormatInfo.InvariantInfo);

            tz = tz.Replace(":", "\'");

            return rs + tz + "\'";
        }

        /// <summary>
        /// When element 0 of the TBSCertificate is the tagged version field, every later field
        /// moves one slot. The issuer is then at index 3 instead of 2.
        /// </summary>
        private static Asn1Object GetIssuer(byte[] enc)
        {
            Asn1InputStream stream = new Asn1InputStream(new MemoryStream(enc));
            var sequence = (Asn1Sequence)stream.ReadObject();
            return (Asn1Object)sequence[sequence[0] is DerTaggedObject ? 3 : 2];
        }

        /// <summary>
        /// Same shift rule as GetIssuer: the subject is at index 5 when a version is present,
        /// otherwise 4.
        /// </summary>
        private static Asn1Object GetSubject(byte[] enc)
        {
            Asn1InputStream stream = new Asn1InputStream(new MemoryStream(enc));
            var sequence = (Asn1Sequence)stream.ReadObject();
            return (Asn1Object)sequence[sequence[0] is DerTaggedObject ? 5 : 4];
        }

        /// <summary>
        /// With computeHash false the digest stays all zeros and the stream is not read;
        /// RenderSignature uses this pass only to learn the encoded length. With computeHash true
        /// the digest covers bytes 0 up to the '&lt;' and from just after the '&gt;' to the end,
        /// which are the two ByteRange segments.
        /// </summary>
        private byte[] GetPKCS7Object(PdfWriter writer, bool computeHash)
        {
            IDigest digest = DigestUtilities.GetDigest("SHA-1");
            byte[] digestValue = new byte[digest.GetDigestSize()];

            if (computeHash)
            {
                // '<' sits at _contentsStart, followed by two hex digits per byte and then '>'.
                // For example, _contentsStart 5000 with a 1500-byte blob gives 5000 + 3000 + 2 =
                // 8002.
                int rangeEnd = this._contentsStart + this._signatureLength * 2 + 2;

                writer.Stream.Seek(0, SeekOrigin.Begin);
                byte[] available = new byte[this._contentsStart];
                writer.Stream.Read(available, 0, available.Length);
                digest.BlockUpdate(available, 0, available.Length);

                writer.Stream.Seek(rangeEnd, SeekOrigin.Begin);
                available = new byte[writer.Stream.Length - rangeEnd];
                writer.Stream.Read(available, 0, available.Length);
                digest.BlockUpdate(available, 0, available.Length);

                digest.DoFinal(digestValue, 0);
            }

            // The signer hashes its input itself, so the RSA signature is over the SHA-1 of
            // digestValue.
            ISigner signer = SignerUtilities.GetSigner("SHA-1withRSA");
            signer.Init(true, this._privateKey);
            signer.BlockUpdate(digestValue, 0, digestValue.Length);

            byte[] signature = signer.GenerateSignature();

            Asn1EncodableVector digestAlgorithms = new Asn1EncodableVector();
            Asn1EncodableVector sha1Aid = new Asn1EncodableVector();
            sha1Aid.Add(DigestUtilities.GetObjectIdentifier(digest.AlgorithmName));
            sha1Aid.Add(DerNull.Instance);
            digestAlgorithms.Add(new DerSequence(sha1Aid));

            // The document digest itself is the encapsulated content, as an octet string under an
            // explicit [0] tag.
            Asn1EncodableVector pkcs7 = new Asn1EncodableVector();
            pkcs7.Add(new DerObjectIdentifier(PdfSignatureField.ID_PKCS7_DATA));
            pkcs7.Add(new DerTaggedObject(0, new DerOctetString(digestValue)));
            DerSequence encapContentInfo = new DerSequence(pkcs7);

            Asn1EncodableVector v3 = new Asn1EncodableVector();
            foreach (X509Certificate certificate in this._certificateChain)
            {
                Asn1InputStream temp = new Asn1InputStream(new MemoryStream(certificate.GetEncoded()));
                v3.Add(temp.ReadObject());
            }

            DerSet certificates = new DerSet(v3);

            Asn1EncodableVector signerInfos = new Asn1EncodableVector();
            Asn1EncodableVector v6 = new Asn1EncodableVector();
            // Version 1 is used for both the SignedData body and the single SignerInfo, which
            // names the signer by issuer and serial number.
            int version = 1;

            v6.Add(new DerInteger(version));
            Asn1EncodableVector v7 = new Asn1EncodableVector();
            X509Certificate x509 = this._certificateChain[0];

            v7.Add(GetIssuer(x509.GetTbsCertificate()));
            v7.Add(new DerInteger(x509.SerialNumber));
            v6.Add(new DerSequence(v7));

            Asn1EncodableVector v8 = new Asn1EncodableVector();
            v8.Add(DigestUtilities.GetObjectIdentifier(digest.AlgorithmName));
            v8.Add(DerNull.Instance);
            v6.Add(new DerSequence(v8));

            Asn1EncodableVector v9 = new Asn1EncodableVector();
            v9.Add(SignerUtilities.GetObjectIdentifier(signer.AlgorithmName));
            v9.Add(DerNull.Instance);
            v6.Add(new DerSequence(v9));

            v6.Add(new DerOctetString(signature));

            signerInfos.Add(new DerSequence(v6));

            // Field order is version, digest algorithms, encapsulated content, implicitly tagged
            // [0] certificates, signer infos.
            Asn1EncodableVector body = new Asn1EncodableVector();
            body.Add(new DerInteger(version));
            body.Add(new DerSet(digestAlgorithms));
            body.Add(encapContentInfo);
            body.Add(new DerTaggedObject(false, 0, certificates));
            body.Add(new DerSet(signerInfos));

            Asn1EncodableVector whole = new Asn1EncodableVector();
            whole.Add(new DerObjectIdentifier(PdfSignatureField.ID_PKCS7_SIGNED_DATA));
            whole.Add(new DerTaggedObject(0, new DerSequence(body)));


            using (MemoryStream bOut = new MemoryStream())
            {
                Asn1OutputStream ident = Asn1OutputStream.Create(bOut);
                ident.WriteObject(new DerSequence(whole));
                ident.Close();

                return bOut.ToArray();
            }
        }

        /// <summary>
        /// Overwrites the reserved spaces with [0 start rangeEnd rest]. With _contentsStart 5000,
        /// rangeEnd 8002 and a 10000-byte file, this gives [0 5000 8002 1998]. The 80 reserved
        /// spaces limit how long this text can be.
        /// </summary>
        private void RewriteByteRange(PdfWriter writer)
        {
            int rangeEnd = this._contentsStart + this._signatureLength * 2 + 2;
            writer.Stream.Seek(this._byteRangeStart, SeekOrigin.Begin);
            writer.WriteString(string.Format("[{0} {1} {2} {3}]", 0, this._contentsStart, rangeEnd, writer.Stream.Length - rangeEnd));
        }

        /// <summary>
        /// Skips the '&lt;' and writes two uppercase hex digits per byte over the zeros.
        /// </summary>
        private void RewriteContents(PdfWriter writer, byte[] contents)
        {
            writer.Stream.Seek(this._contentsStart + 1, SeekOrigin.Begin);
            foreach (byte value in contents)
            {
                writer.WriteString(string.Format("{0:X2}", value));
            }
        }

        /// <summary>
        /// The byte range lies inside the hashed region, so it must hold its final text before the
        /// digest is computed.
        /// </summary>
        public void Rewrite(PdfWriter writer)
        {
            this.RewriteByteRange(writer);
            RewriteContents(writer, GetPKCS7Object(writer, true));
        }

        /// <summary>
        /// A non-blank CertificatePath is read from file; otherwise CertificateBytes are used, with
        /// the same password either way. The first alias that is a key entry holding a private key
        /// supplies both the key and the certificate chain.
        /// </summary>
        private void LoadCertificatesAndPrivateKey(PdfDigitalSignatureDetails options)
        {
            Pkcs12Store p12 = null;

            if (!string.IsNullOrWhiteSpace(options.CertificatePath))
            {
                using (Stream stream = new FileStream(options.CertificatePath, FileMode.Open, FileAccess.Read))
                {
                    p12 = new Pkcs12StoreBuilder().Build();
                    p12.Load(stream, options.CertificatePassword.ToCharArray());
                }
            }
            else
            {
                using (Stream stream = new MemoryStream(options.CertificateBytes))
                {
                    p12 = new Pkcs12StoreBuilder().Build();
                    p12.Load(stream, options.CertificatePassword.ToCharArray());
                }
            }

            string alias = null;

            foreach (string item in p12.Aliases)
            {
                if (p12.IsKeyEntry(item) && p12.GetKey(item).Key.IsPrivate)
                {
                    alias = item;
                    break;
                }
            }

            var privateKeyEntry = p12.GetKey(alias);

            List<X509Certificate> certificateList = new List<X509Certificate>();
            foreach (X509CertificateEntry item in p12.GetCertificateChain(alias))
            {
                certificateList.Add(item.Certificate);
            }

            this._privateKey = privateKeyEntry.Key as RsaPrivateCrtKeyParameters;
            this._certificateChain = certificateList.ToArray();
        }

        private void RenderSignature(PdfWriter writer, int rSignature)
        {
            PdfDigitalSignatureDetails options = writer.Options.DigitalSignature;

            LoadCertificatesAndPrivateKey(options);

            writer.BeginObject(rSignature);
            writer.BeginDict();

            writer.WriteLine("/Type /Sig");

            writer.WriteLine("/Filter /Adobe.PPKMS");
            writer.WriteLine("/SubFilter /adbe.pkcs7.sha1");

            writer.WriteLine(string.Format("/ContactInfo {0}", writer.GetPdfString(options.ContactInfo)));
            writer.WriteLine(string.Format("/Location {0}", writer.GetPdfString(options.Location)));
            writer.WriteLine(string.Format("/Reason {0}", writer.GetPdfString(options.Reason)));
            writer.WriteLine(string.Format("/M {0}", writer.GetPdfString(DateTimeToString(DateTime.Now))));

            // Points inside the 80 spaces that follow the /ByteRange key, so the later rewrite
            // lands after the key and not over it.
            this._byteRangeStart = (int)writer.Stream.Position + 11;
            writer.WriteLine("/ByteRange" + new string(' ', 80));

            // The zero-digest pass gives the blob length; the hex string gets two '0' characters
            // per byte.
            this._signatureLength = GetPKCS7Object(writer, false).Length;
            writer.WriteString("/Contents ");
            // Taken before the '<' is written, so it marks the '<' itself; both the hash boundary
            // and RewriteContents rely on this.
            this._contentsStart = (int)writer.Stream.Position;
            writer.WriteString("<");
            writer.WriteString(new string('0', this._signatureLength * 2));
            writer.WriteLine(">");

            writer.EndDict();
            writer.EndObject();
        }

        /// <summary>
        /// Object numbers for the signature dictionary and, when a page is set, the appearance are
        /// reserved while this dictionary is open. Those objects are written after it closes.
        /// </summary>
        public override void Render(PdfWriter writer)
        {
            writer.BeginObject(this.ObjectNumber);
            writer.BeginDict();

            writer.WriteLine("/Type /Annot");
            writer.WriteLine("/Subtype /Widget");
            writer.WriteLine(string.Format("/M {0}", writer.GetPdfString(DateTimeToString(DateTime.Now))));
            writer.WriteLine("/FT /Sig");
            if (writer.Options.Compliance == PdfCompliance.PDF_A)                
                writer.WriteLine("/F 4");

            int rSignature = writer.NextObjectNumber();
            writer.WriteLine(string.Format("/V {0} 0 R", rSignature));
            writer.WriteLine(string.Format("/T {0}", writer.GetPdfString("Signature" + this.ObjectNumber)));

            int rAppearance = -1;
            if (_page != null)
            {
                writer.WriteLine(string.Format("/Rect [{0} {1} {2} {3}]",
                    PdfWriter.DoubleToString4(this._rect.Left),
                    PdfWriter.DoubleToString4(this._rect.Bottom),
                    PdfWriter.DoubleToString4(this._rect.Right),
                    PdfWriter.DoubleToString4(this._rect.Top)));
                writer.WriteLine(string.Format("/P {0} 0 R", _page.ObjectNumber));

                rAppearance = writer.NextObjectNumber();
                writer.WriteLine(string.Format("/AP << /N {0} 0 R >>", rAppearance));
            }
            else
            {
                // Without a page the field gets an empty rectangle and no appearance, which gives
                // an invisible signature.
                writer.WriteLine("/Rect [0 0 0 0]");
            }

            writer.EndDict();
            writer.EndObject();

            if (rAppearance != -1)
            {
                this.RenderXObject(writer, rAppearance);
            }

            this.RenderSignature(writer, rSignature);
        }

        public PdfSignatureField(int objectNumber, Rectangle rect, PdfPage page, Matrix matrix)
            : base(objectNumber, rect)
        {
            this._page = page;
            this._matrix = matrix;
        }

        public PdfSignatureField(int objectNumber)
            : this(objectNumber, new Rectangle(), null, new Matrix())
        {
        }
    }
}

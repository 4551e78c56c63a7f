/*
 * Adapts a digest to a write-only stream: each written byte or byte range goes into the digest and
 * is not stored.
 */
using cyvera.Org.BouncyCastle.Crypto;
using cyvera.Org.BouncyCastle.Utilities.IO;

namespace DigestStreams
{
	internal class DigestOutputStream : BaseOutputStream
	{
		private readonly IDigest digest;

		internal DigestOutputStream(IDigest dig)
		{
			digest = dig;
		}

		public override void WriteByte(byte b)
		{
			digest.Update(b);
		}

		public override void Write(byte[] b, int off, int len)
		{
			digest.BlockUpdate(b, off, len);
		}
	}
}

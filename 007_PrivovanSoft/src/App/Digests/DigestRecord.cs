/*
 * Wraps a Digest in a RecordBase, always passing zero as the first base argument.
 */
namespace App.Digests
{
	internal class DigestRecord : RecordBase
	{
		public DigestRecord(Digest digest)
			: base(0, digest)
		{
		}
	}
}

/*
 * Accepts only the node returned by loy, compared by reference, when Z() matches EntryKind.q. For
 * any other value of Z(), every node is accepted.
 */
using System.IO.Compression;
using System.Net.Http;
using HarfBuzzSharp;
using SkiaSharp;
using Tesseract;

internal sealed class SingleNodeFilter : FilterBase
{
	public SingleNodeFilter(IInputElement element, string name)
		: base(element, name, false)
	{
	}

	public override bool V3FgZ(StyledNode node)
	{
		if (StringUtil.Z(Z(), EntryKind.q))
		{
			return ReferenceEquals(node, loy());
		}
		return true;
	}
}

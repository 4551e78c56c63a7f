/*
 * Creates a header node flagged as constructed, with an optional name.
 */
namespace PrivovanSoft;

internal sealed class SessionRequest : ObjectBase
{
	public SessionRequest(DocumentContext context, string name = null)
		: base(context, NodeKind.Header, name, RecordFlags.Constructed)
	{
	}
}

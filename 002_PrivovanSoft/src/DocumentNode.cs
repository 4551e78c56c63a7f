/*
 * Defines a node type that hands its context, optional name, node kind IA and fixed record flags
 * to ObjectBase.
 */
using System.Data.Common;

internal sealed class DocumentNode : ObjectBase, IRecordSerializable, IRecordWritable, IHandle, IPrintable, INamed, IBinaryRecord, IRecordValidated, IPersistent, ICopyable, IRecordIdentity
{
	public DocumentNode(DocumentContext context, string name = null)
		: base(context, NodeKind.IA, name, (RecordFlags)4098u)
	{
	}
}

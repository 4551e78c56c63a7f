/*
 * Wraps a dictionary node that keeps one source object under key ivd. The public constructor needs
 * a context and a source, sets iqn to 2 and then records the source through the setter.
 */
using System;

namespace PrivovanSoft.Document
{
	internal sealed class PathSource : DictionaryObject
	{
		private PathSource(ChainedHashMap A_0)
			: base(A_0)
		{
		}

		public PathSource(ChartContext A_0, dqy A_1)
			: this(ChainedHashMap.CreateEmpty())
		{
			// Both arguments are checked before the owner is propagated to the context and any
			// entries are written.
			if (A_0 == null)
			{
				throw new ArgumentNullException(Messages.qrh(-835461828));
			}

			if (A_1 == null)
			{
				throw new ArgumentNullException(Messages.qrh(-835461847));
			}

			LeafValue.amqd((DataValue)((ChartNode)this).__n1758cd16148759d64e129660()).PropagateOwner(A_0);
			PropertyAccess.mfh((ChartNode)this)[PropertyKey.iqn] = AlignmentCode.pmw(2);
			this.Source(A_1);
		}

		public override bzc ChildKind() => bzc.Signature;

		public dqy Source()
		{
			// The stored value may be a dictionary or a stream. For a stream its dictionary (ampd)
			// is used, so both shapes yield a dqy.
			var N = PropertyLookup.acds(PropertyAccess.mfh((ChartNode)this), PropertyKey.ivd, new ValueKind[] { ValueKind.Dictionary, ValueKind.Stream });
			return N is ConfigSource M ? dqy.addv(M.ampd()) : dqy.addv((ChainedHashMap)N);
		}

		public void Source(dqy A_0)
		{
			if (A_0 == null)
			{
				throw new ArgumentNullException(Messages.qrh(-835461806));
			}
			var N = PropertyAccess.mfh((ChartNode)A_0);
			// The source's kind object is used when present, otherwise its dictionary. It is
			// mapped into this node's context (ukn) before being stored.
			PdfNode M = N.ToKindObject() == null ? (PdfNode)N : N.ToKindObject();
			PropertyAccess.mfh((ChartNode)this)[PropertyKey.ivd] = ValueMapper.mdb(M, ukn()).GetContainerOrWrap(true);
		}
	}
}

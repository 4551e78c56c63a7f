/*
 * Represents a marked-content boundary node whose kind is Start or End. The anchor (mww) and fill
 * (mwx) are read from and written to the Start returned by FindStart. For an End, FindStart walks
 * earlier nodes through amtj to find the matching Start. The NodeList built in the constructor
 * keeps its items in that fill: LoadStore reads the array, CreateStore replaces the fill with a
 * fresh array, and ClearStore drops an array fill.
 */
using System;

namespace PrivovanSoft.Document
{
	internal sealed partial class PathSegment : Node2
	{
		internal PathSegment(ChartContext A_0, dsp A_1, beq A_2, ProtectedDocument A_3 = null)
			: base(A_0)
		{
			this.mww = A_2;
			this.mwx = A_3;
			this.mwv = A_1;
			this.mwy = new NodeList(new Func<TokenArray>(LoadStore), new Func<ParentedNode>(CreateStore), new Action(ClearStore));
		}

		public override bfz ElementKind() => bfz.MarkedContent;

		public dsp Kind()
		{
			return mwv;
		}

		private PathSegment FindStart()
		{
			// The depth counter starts at -1. Each further End lowers it, each Start raises it,
			// and the node that brings it to 0 is the match. Example: walking back past one End
			// and then two Starts gives -2, -1, 0, so the second Start matches. If no node
			// matches, the result is null.
			if (Kind() == dsp.End)
			{
				var N = -1;
				for (Node2 M = amtj(); M != null; M = M.amtj())
				{
					if (M is PathSegment N1)
					{
						if (N1.Kind() == dsp.End)
						{
							N--;
						}
						else if (N1.Kind() == dsp.Start)
						{
							N++;
						}
						if (N == 0) return N1;
					}
				}
				return null;
			}
			return this;
		}

		public beq Anchor()
		{
			var N = FindStart();
			if (N == null)
			{
				// With no matching Start, the anchor reads as the default beq and the setters do
				// nothing.
				return default(beq);
			}
			return N.mww;
		}

		public void Anchor(beq A_0)
		{
			var N = FindStart();
			if (N != null)
			{
				this.__n76b06284d991c2904db0bdd6();
				N.mww = A_0;
			}
		}

		public ProtectedDocument Fill() => this.FindStart()?.mwx;

		public void Fill(ProtectedDocument A_0)
		{
			var N = FindStart();
			if (N == null) return;
			// A null or empty fill is replaced with a new empty dictionary.
			if (A_0 == null || (((ChartNode)A_0).__n1758cd16148759d64e129660() is TokenArray M && M.Count == 0))
			{
				this.__n76b06284d991c2904db0bdd6();
				N.mwx = ProtectedDocument.tyw(ChainedHashMap.CreateEmpty());
				return;
			}

			// A fill whose node is neither an empty array nor a dictionary is ignored. A
			// dictionary is mapped into this node's context before it is wrapped and stored on the
			// Start.
			var L = ((ChartNode)A_0).__n1758cd16148759d64e129660() as ChainedHashMap;
			if (L == null) return;

			L = (ChainedHashMap)ValueMapper.mdb((PdfNode)L, agei());
			N.mwx = ProtectedDocument.tyw(L);
		}

		public ProtectedDocument EnsureOwnFill()
		{
			var N = Fill();
			if (N == null)
			{
				return null;
			}

			// A fill that is not a dictionary, such as the array the lazy store creates, is
			// replaced by a fresh empty dictionary given pqd(false).
			if (((ChartNode)N).__n1758cd16148759d64e129660() is ChainedHashMap == false)
			{
				this.__n76b06284d991c2904db0bdd6();
				ChainedHashMap M = ChainedHashMap.CreateEmpty();
				ProtectedDocument L = ProtectedDocument.tyw(M);
				M.pqd(false);
				FindStart().mwx = L;
				return L;
			}

			// A read-only fill node is rewrapped and given pqd(false), and the new wrapper is
			// stored on the Start and returned.
			if (((ChartNode)N).__n1758cd16148759d64e129660().IsReadOnly)
			{
				this.__n76b06284d991c2904db0bdd6();
				ProtectedDocument M = ProtectedDocument.tyw(((ChartNode)N).__n1758cd16148759d64e129660());
				((ChartNode)N).__n1758cd16148759d64e129660().pqd(false);
				FindStart().mwx = M;
				return M;
			}

			return N;
		}

		public NodeList LazyStore() => mwy;

		public override string ToString()
		{
			// Formats the kind and the resolved anchor, so an End prints its Start's anchor.
			return string.Format(Messages.qrh(-835468394), Kind(), Anchor());
		}

		/// <summary>
		/// An End clone carries no fill because an End reads its fill from its Start. A Start's
		/// fill is mapped into the new context.
		/// </summary>
		internal override Node2 CloneFor(ChartContext A_0) => new PathSegment(A_0, Kind(), mww, null)
		{
			mwx = Kind() == dsp.End || this.mwx == null ? null : ProtectedDocument.tyw((ParentedNode)ValueMapper.mdb((PdfNode)((ChartNode)this.mwx).__n1758cd16148759d64e129660(), A_0))
		};

		/// <summary>
		/// With no fill, the store reads as null. Otherwise the array is obtained from the fill
		/// through akec.
		/// </summary>
		private TokenArray LoadStore() => Fill() is ProtectedDocument M ? PropertyAccess.akec((ChartNode)M) : null;

		private ParentedNode CreateStore()
		{
			this.__n76b06284d991c2904db0bdd6();
			var N = TokenArray.CreateEmpty();
			// Creating the store replaces whatever fill the Start had with a new empty array.
			N.__n1018aae38f822837bed0cb59();
			FindStart().mwx = ProtectedDocument.tyw(N);
			return N;
		}

		private void ClearStore()
		{
			// Only an array fill is cleared, and it goes through Fill(null), which installs an
			// empty dictionary rather than leaving no fill.
			if (Fill() != null && ((ChartNode)Fill()).__n1758cd16148759d64e129660() is TokenArray)
			{
				Fill((ProtectedDocument)null);
			}
		}
	}
}

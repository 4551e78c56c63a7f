/*
 * Models a text field whose options are single bits in a flag word read and written through mln.
 * Its size (imi) and value (jaw) sit on the first dictionary in the lookup chain that acdq returns
 * for tyr. Setters that change the look call tys.amki afterwards, while StoreValue refreshes the
 * appearance of each shape using the dictionary it wrote. A size cannot be set while the italic,
 * bold or centered bits are on. RenderText draws equal cells when a size is set, and otherwise
 * draws the text inside the padded box.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivovanSoft.Document
{
	#region TextField

	internal sealed partial class TextAnnotation : bdf
	{
		private TextAnnotation(ChainedHashMap A_0)
			: base(A_0)
		{
		}

		public bool IsLocked()
		{
			return this.mln(33554432);
		}

		public void IsLocked(bool A_0)
		{
			this.mln(A_0, 33554432);
		}

		public bool IsVisible()
		{
			// The bit means hidden, so this getter and setter invert it; IsWrapping does the same
			// with bit 8388608.
			return !this.mln(4194304);
		}

		public void IsVisible(bool A_0)
		{
			this.mln(!A_0, 4194304);
		}

		public int? FontSize()
		{
			// A size is reported only while bit 16777216 is set, and a stored imi without that bit
			// reads as null. Only numeric values found along the chain are accepted.
			if (this.mln(16777216))
			{
				return (PropertyLookup.acds(tyr, PropertyKey.imi, true, new ValueKind[] { ValueKind.Number }) as AlignmentCode)?.pmw();
			}
			return null;
		}

		public void FontSize(int? A_0)
		{
			// Clearing drops the bit and the first imi found in the chain, which may sit on a
			// dictionary other than tyr.
			if (A_0.HasValue == false)
			{
				this.mln(false, 16777216);
				PropertyLookup.acdq(tyr, true).FirstOrDefault(l => l.ContainsKey(PropertyKey.imi))?.Remove(PropertyKey.imi);
			}
			else
			{
				// The check runs before any state changes, so a throw leaves the field as it was.
				if (this.IsItalic() || this.IsBold() || this.IsCentered())
				{
					throw new InvalidOperationException(Messages.qrh(-835459703));
				}
				// The value goes to the dictionary that already holds imi, else to akew(), else to
				// tyr.
				this.mln(true, 16777216);
				(PropertyLookup.acdq(tyr, true).FirstOrDefault(l => l.ContainsKey(PropertyKey.imi)) ?? this.akew() ?? tyr)[PropertyKey.imi] = AlignmentCode.pmw(A_0.Value);
			}
			tys.amki();
		}

		public override ElementKind Kind() => ElementKind.Text;

		public int? ChildFontSize()
		{
			// Ignores the size bit and returns the first imi in the chain that is both an
			// AlignmentCode and a NumberValue. Other entries become null and are skipped.
			var N = PropertyLookup.acdq(tyr, true).Select(l => l.ContainsKey(PropertyKey.imi) ? l[PropertyKey.imi] as AlignmentCode : null).OfType<NumberValue>().FirstOrDefault() as AlignmentCode;
			if (N == null)
			{
				return null;
			}

			return N.pmw();
		}

		public void ChildFontSize(int? A_0)
		{
			// The size bit is always cleared first, so after this call FontSize() reads null
			// whatever value is stored. Passing null removes the first imi found.
			this.mln(false, 16777216);
			var N = PropertyLookup.acdq(tyr, true).FirstOrDefault(l => l.ContainsKey(PropertyKey.imi));
			if (A_0.HasValue == false)
			{
				N?.Remove(PropertyKey.imi);
			}
			else
			{
				if (N == null)
				{
					N = akew() ?? tyr;
				}

				N[PropertyKey.imi] = AlignmentCode.pmw(A_0.Value);
			}
			tys.amki();
		}

		public bool IsItalic()
		{
			return this.mln(4096);
		}

		public void IsItalic(bool A_0)
		{
			// Unchanged values return early, so amki runs only on a real change; IsBold behaves
			// the same way.
			if (A_0 == IsItalic())
			{
				return;
			}
			this.mln(A_0, 4096);
			tys.amki();
		}

		public bool IsBold()
		{
			return this.mln(8192);
		}

		public void IsBold(bool A_0)
		{
			if (A_0 == IsBold())
			{
				return;
			}
			this.mln(A_0, 8192);
			tys.amki();
		}

		public bool IsAutoSized()
		{
			return this.mln(2);
		}

		public void IsAutoSized(bool A_0)
		{
			this.mln(A_0, 2);
		}

		public bool IsWrapping()
		{
			return !this.mln(8388608);
		}

		public void IsWrapping(bool A_0)
		{
			this.mln(!A_0, 8388608);
		}

		public bool IsCentered()
		{
			return this.mln(1048576);
		}

		public void IsCentered(bool A_0)
		{
			this.mln(A_0, 1048576);
		}
		#region Text

		public string Text()
		{
			// LoadValue yields a string or null, so this cast never sees another type.
			return (string)this.LoadValue();
		}

		public void Text(string A_0)
		{
			this.StoreValue(A_0);
		}
		#endregion

		internal override void InitializeDefaults()
		{
			// When tyr has no imi of its own, the first non-null imi from the chain (acdq with
			// false) is copied down if it is an AlignmentCode. This happens before the base
			// defaults run.
			if (this.tyr.ContainsKey(PropertyKey.imi) == false)
			{
				var N = PropertyLookup.acdq(tyr, false).Select(l => l.ContainsKey(PropertyKey.imi) ? l[PropertyKey.imi] : null).FirstOrDefault(l => l != null) as AlignmentCode;
				if (N != null)
				{
					this.tyr[PropertyKey.imi] = N;
				}
			}
			base.InitializeDefaults();
		}

		private protected override void MoveStateTo(ChainedHashMap A_0)
		{
			// After the base moves state into A_0, a numeric imi found through the chain is copied
			// to A_0 only if A_0's chain has none. It is then removed from tyr.
			base.MoveStateTo(A_0);
			var N = PropertyLookup.acds(tyr, PropertyKey.imi, true, new ValueKind[] { ValueKind.Number }) as AlignmentCode;
			if (N != null)
			{
				if (PropertyLookup.acdq(A_0, true).Any(l => l.ContainsKey(PropertyKey.imi)) == false)
				{
					A_0[PropertyKey.imi] = N;
				}
				this.tyr.Remove(PropertyKey.imi);
			}
		}

		private protected override void RestoreFromParent(ChartLayer A_0)
		{
			base.RestoreFromParent(A_0);

			// After the base restore, the first AlignmentCode imi in the parent's chain is written
			// onto this node.
			AlignmentCode N = PropertyLookup.acdq(PropertyAccess.mfh((ChartNode)A_0), true).Select(l => l.ContainsKey(PropertyKey.imi) ? l[PropertyKey.imi] : null).OfType<AlignmentCode>().FirstOrDefault();
			if (N != null)
			{
				PropertyAccess.mfh((ChartNode)this)[PropertyKey.imi] = N;
			}
		}

		internal override ChartLayer Duplicate(ChartContext A_0)
		{
			// tys.addj runs first. The copy is a fresh default field owned by A_0, filled from
			// this one through RestoreFromParent.
			tys.addj();
			TextAnnotation N = CreateDefault();
			PropertyAccess.mfh((ChartNode)N).pqd().PropagateOwner(A_0);
			N.RestoreFromParent((ChartLayer)this);
			return N;
		}

		internal override void RenderText()
		{
			Canvas N;
			RenderBatch M;
			double W, V;
			int J;
			// The appearance model is sized from aloc's two dimensions and draws into box tx. Two
			// mxi calls draw from puf's settings before any text.
			ChartModel rx = new ChartModel(((PdfNode)((ChartNode)this).__n1758cd16148759d64e129660()).GetContainer(), new PlotSize(aloc().plb(), aloc().plc()));
			N = rx.akuw();
			N.akva();
			ObjectItem tx = ObjectItem.trf(rx.pym());
			ChartRenderer.mxi((FontCollector)N, tx, puf().xzm());
			ChartRenderer.mxi((FontCollector)N, tx, puf().alyl(), puf().alyk(), puf().xzn(), puf().alym(), false, puf().xzm());
			if (string.IsNullOrEmpty(Text()) == false)
			{
				// A positive size divides the width into that many cells. Example: width 100 and
				// size 5 give W = 20. If alyl is Solid, the width Y is above 0 and xzn has a
				// value, lines are drawn at x+20, +40, +60 and +80.
				if (FontSize().GetValueOrDefault() > 0)
				{
					int X = FontSize().GetValueOrDefault();
					W = tx.trj() / X;
					double Y = puf().alym();
					if (puf().alyl() == AnchorMode.Solid && Y > 0)
					{
						if (puf().xzn().HasValue)
						{
							V = tx.almo() + W;
							for (int U = 1; U < X; U++)
							{
								PlotSeries T = N.txs().ajxs((Node2)null);
								T.mzg(V, tx.almp()).mzh(V, tx.almr());
								T.amae().amjz().acmg(puf().xzn().Value);
								T.amae().amjz().acmh(Y);
								T.amae().amjz().acmg(true);
								V += W;
							}
						}
					}
					// The characters are drawn inside a group marked with a beq, which holds a
					// rectangle over tx flagged jrb(true). ajxq ends the group after the loop.
					N.txs().jtk(new beq(Messages.qrh(-835498703)), (Node2)null);
					PlotSeries S = N.txs().ajxr((Node2)null).txs().ajxs((Node2)null);
					S.mzg(tx.almo(), tx.almp(), tx.trj(), tx.trk());
					S.amae().amka().jrb(true);

					M = new RenderBatch();
					try
					{
						M.mux(FontDefault.Default);
						M.mux(puf().ajuo());
						M.mux(puf().alyn());
						M.muy(puf().xzo());
						char[] Z = Text().ToCharArray();
						// Characters beyond the cell count are dropped: "ABCDEFG" with size 5
						// draws only "ABCDE".
						int count = Math.Min(Z.Length, X);
						V = tx.almo();
						for (J = 0; J < count; J++)
						{
							M.akhh().mux(Z[J].ToString());
							// Each character is centered in its cell: x = V + (W − mvb)/2 and y =
							// almp + (box height − mvc)/2.
							N.txs(M, new PathPoint(V + (W - M.mvb()) / 2.0, tx.almp() + (tx.trk() - M.mvc()) / 2.0));
							V += W;
						}
					}
					finally
					{
						((IDisposable)M).Dispose();
					}
					N.txs().ajxq((Node2)null);
				}
				else
				{
					// Without a size, the box from addi is shrunk by qr on every side and drawn
					// only if width and height stay above 0. Example: 100×20 with qr 2 gives 96×16
					// offset by (2,2).
					var bg = puf().addi(tx, out var qr);
					var vq = ObjectItem.trf(bg.almo() + qr, bg.almp() + qr, Math.Max(0d, bg.trj() - qr * 2.0), Math.Max(0d, bg.trk() - qr * 2.0));
					if (vq.trj() > 0 && vq.trk() > 0)
					{
						ChartRenderer.mxi((FontCollector)N, vq, Text(), puf().ajuo(), puf().alyn(), puf().alyp(), puf().xzo(), IsItalic());
					}
				}
			}
			// Both branches end here: the model is finished with pzc(false) and handed back to puf
			// through its two addi calls.
			N.pzc(false);
			((ChangeNotifier)puf()).addi(ChartTarget.Normal, (ICollection<KeyValuePair<ChartKey, ChartModel>>)null);
			puf().addi(rx);
		}

		private protected override object LoadValue()
		{
			// The stored value may be a string or a stream. A stream is read in decoded form into
			// a buffer of its full length and converted to a string. Any other type gives null.
			var N = base.LoadValue();
			if (N is StringValue N1)
			{
				return N1.ToString();
			}

			if (N is ConfigSource M)
			{
				System.IO.Stream M1 = M.afrg(daa.Read, ut.Decoded);
				try
				{
					byte[] L1 = new byte[M1.Length];
					_ = M1.Read(L1, 0, L1.Length);
					return StringValue.pjm(L1);
				}
				finally
				{
					M1?.Dispose();
				}
			}
			return null;
		}

		private protected override void StoreValue(object A_0)
		{
			string N = (string)A_0;
			// The write goes to the first dictionary in the chain that already holds jaw. If there
			// is none, a non-null value goes on akew() or tyr, and null returns with nothing
			// changed.
			ChainedHashMap X1 = PropertyLookup.acdq(tyr, true).FirstOrDefault(l => l.ContainsKey(PropertyKey.jaw));
			ChainedHashMap J;

			if (X1 != null)
			{
				var Y = X1[PropertyKey.jaw];
				if (N != null)
				{
					// An existing string is replaced. An existing stream is rewritten in place
					// with the text encoded by TextEncoder.
					if (Y is StringValue)
					{
						X1[PropertyKey.jaw] = StringValue.pjm(N);
					}
					if (Y is ConfigSource M)
					{
						System.IO.Stream L = M.afrg(daa.Write, ut.Decoded);
						try
						{
							byte[] K = TextEncoder.aech((NameTable)EncodingProvider.kif(), N);
							L.Write(K, 0, K.Length);
						}
						finally
						{
							L?.Dispose();
						}
					}
				}
				else
				{
					X1.Remove(PropertyKey.jaw);
				}
				J = X1;
			}
			else if (N != null)
			{
				J = akew() ?? tyr;
				var N1 = StringValue.pjm(N);
				J[PropertyKey.jaw] = N1;
			}
			else
			{
				return;
			}

			// Writing to tyr refreshes only this field's appearance. Writing elsewhere refreshes
			// each shape enumerated from that dictionary.
			if (ReferenceEquals(J, tyr))
			{
				puf().addk();
				return;
			}

			foreach (ChartElement Z in ShapeCollection.EnumerateShapes(J))
			{
				Z.aket().addk();
			}
		}
		#region Static
		internal static TextAnnotation CreateDefault()
		{
			// New fields get ixk and iha entries and a fresh GUID string under inu, so each
			// created field has a distinct inu.
			var N = ChainedHashMap.CreateEmpty();
			N.__n1018aae38f822837bed0cb59();
			N[PropertyKey.ixk] = PropertyKey.jbu;
			N[PropertyKey.iha] = PropertyKey.izs;
			N[PropertyKey.inu] = StringValue.pjm(System.Guid.NewGuid().ToString());
			return mrq(N);
		}
		#endregion
	}
	#endregion
}

/*
 * Turns a page's content, measured in points with y growing upward, into a document model in twips
 * (twentieths of a point). Lines of text become paragraphs inside frame shapes, grid-like content
 * becomes rows and cells, and drawings become freeform shapes or are rasterized into bitmaps that
 * are then joined where they adjoin. eo5UtNeml4 prepares the page: it detects a full-page
 * background drawing, cuts or removes rectangles that only repaint it, places text boxes and sets
 * up the section. GroupIntoRows and EmitNodes add shapes to the shared rootContainer, and
 * ApplyPageLayout converts whatever it holds to twips and inserts it into the section. Reset sets
 * pageBackground back to white and calls Tc1dfB7Je on rootContainer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentRendering.Gk3muX2Eosr9OZOL8dv;
using DocumentRendering.di;
using DocumentRendering.yxT6XCdG1QUAZSTnHQh;
using DocumentRendering.cl;
using DocumentRendering.dq;
using DocumentRendering.ex;
using DocumentRendering.hw;
using DocumentRendering.hz;
using DocumentRendering.n66p6C2qym8S2swC2oW;
using DocumentRendering.sJ6y7t2M9LOKoLIYsBy;
using DocumentRendering.VwV7Np9SVsMNWkV97cx;
using DocumentRendering.XkjYS62xK9aJCRZLfyp;
using DocumentRendering.ZsSsPa2OpFc1tHuDMpQ;
using DocumentRendering.HVDR539ABIhKsIKogL2;
using DocumentRendering.s8rLuO292J6SwnRefsv;
using DocumentRendering.bk3pJk9UZCmRujcxJC4;
using DocumentRendering.mAJdKxNzoA5m6ycjJ7e;
using DocumentRendering.kmZWQb2DsLFAZXhikuB;
using DocumentRendering.j8F2T92U9T6BYJcCFxU;
using DocumentRendering.mL9vPJ9FxndxnowvPFa;
using DocumentRendering.LOVvxZcAh6hkU1vP8qX;
using DocumentRendering.KdPvfX9EZhXkXJk7T9l;
using DocumentRendering.Jg6kExc6w2DeOuTtxAT;
using DocumentRendering.MnqEEX2jZyA4pilWDm4;

namespace DocumentRendering
{
	/// <summary>
	/// Renderer-specific page content
	/// </summary>
	internal class DocumentRenderer : mWgVIZdYmUCd4pIkGh3
	{
		/// <summary>
		/// The background color of the page
		/// </summary>
		private System.Drawing.Color pageBackground;

		/// <summary>
		/// Whether highlight drawings are produced behind lines
		/// </summary>
		protected bool highlightEnabled;

		/// <summary>
		/// The target document
		/// </summary>
		protected M3qXM29bJABv8DEBAQx document;

		/// <summary>
		/// Container collecting the shapes produced for the page
		/// </summary>
		protected oq2oxc2kQZwTUTC5Cr0 rootContainer;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="document">The rendering engine-specific document object</param>
		public DocumentRenderer(M3qXM29bJABv8DEBAQx document)
		{
			// rootContainer is created once per renderer; Reset calls its Tc1dfB7Je rather than
			// replacing it. highlightEnabled starts false, so DrawLineHighlight is not reached
			// unless a derived renderer sets it.
			rootContainer = new oq2oxc2kQZwTUTC5Cr0();
			this.document = document;
			highlightEnabled = false;
		}

		/// <summary>
		/// Carries over the fractional part of a coordinate-defining floating point value - for the purpose of
		/// avoiding cumulative inaccuracies when multiple integer coordinate values are summed up.
		/// </summary>
		/// <param name="a">Floating point value to be expressed as an integer</param>
		/// <param name="b">Floating point value, remainder (i.e. fractional part) of the argument</param>
		/// <returns>Integer returned could be larger/smaller than fraction part of the argument</returns>
		private int ToTwipsWithCarry(float a, ref float b)
		{
			// Example: a=0.33 and b=0 give c=6.6, so 6 is returned and b becomes 0.6; a second
			// call with 0.33 gives 7.2, returning 7 and leaving 0.2, so the two calls sum to 13
			// twips rather than 12. Truncate keeps the sign of c, so negative values carry a
			// negative fraction (a=-0.33 gives -6 and b=-0.6).
			float c = a * 20f + b;
			b = (float)(c - System.Math.Truncate(c));
			return (int)c;
		}
		/// <summary>
		/// Measures the typographic width of a single character.
		/// </summary>
		/// <param name="a">Character to measure</param>
		/// <param name="b">Font to use</param>
		/// <returns>Character width in points</returns>
		private float MeasureCharacterWidth(char a, System.Drawing.Font b)
		{
			// Measures one character in a 1000 by 1000 layout rectangle through the Graphics held
			// in iiOVshVBci; the GenericTypographic format leaves out the padding that ordinary
			// string measurement adds. The result is in that Graphics' page unit, and
			// PositionLineItem multiplies it by the character's eis scale.
			System.Drawing.StringFormat c = System.Drawing.StringFormat.GenericTypographic;
			c.SetMeasurableCharacterRanges(new System.Drawing.CharacterRange[] { new System.Drawing.CharacterRange(0, 1) });
			System.Drawing.Region[] d = iiOVshVBci.MeasureCharacterRanges(a.ToString(), b, new System.Drawing.Rectangle(0, 0, 1000, 1000), c);
			System.Drawing.RectangleF e = d[0].GetBounds(iiOVshVBci);
			return e.Width;
		}
		/// <summary>
		/// Merges the blocks through the base class and renders the result grouped into rows.
		/// </summary>
		/// <returns>Always <see langword="null"/></returns>
		protected override tt MergeBlocks(tt a, tt b, int c)
		{
			// The base result is passed to eic and then rendered by GroupIntoRows, with c
			// forwarded as the value CreateFrameShape switches on (90, 270 or other). Because the
			// gap limit is float.MinValue, the gap test in GroupIntoRows is true for every finite
			// gap, so each line ends up in a frame of its own.
			tt d = base.MergeBlocks(a, b, c);
			eic(d);
			GroupIntoRows(d, c, float.MinValue);
			return null;
		}
		/// <summary>
		/// Adds empty paragraphs covering the given vertical distance.
		/// </summary>
		/// <returns>Number of paragraphs added</returns>
		protected int AppendSpacing(HTlx6f2iwgu0JEbZqg7 a, float b)
		{
			// One format object is reused for every paragraph added below. It starts with a
			// one-point font looked up by name and switches to the F8t07QapQ value of
			// a.d4iVvEpZh().d4iVvEpZh() when both calls return non-null.
			sx c = new sx();
			c.cntZt7Pu8(document.xDbFdI6Ub().vsCLBEqd0(new System.Drawing.Font(ko.agz("ICyYr8Wy5KCjpv"), 1f)));
			tv d;
			if (a.d4iVvEpZh() != null)
			{
				d = a.d4iVvEpZh().d4iVvEpZh();
				if (d != null)
				{
					c.cntZt7Pu8(d.Ir96xN3dU().F8t07QapQ());
				}
			}
			int e = 0;
			lb f = null;
			// Splits the distance greedily into paragraphs of 12 down to 1 points, each with a
			// negative line spacing of g*20 and a size value of g*2. Example: b=27.5 gives
			// paragraphs of 12, 12 and 3 (e=3) and leaves 0.5.
			for (int g = 12; g > 0; g--)
			{
				while (b >= g)
				{
					f = a.VTeueQ9eNr();
					f.Tc1dfB7Je().FDQkrUOKl(false);
					f.Tc1dfB7Je().HYlrEVfcp(-g * 20);
					c.As326PE7E(g * 2);
					f.FCESxxrww().ebn(c);
					e++;
					b -= g;
				}
			}
			// Remainders under 0.05 are dropped. If a paragraph was already added, the leftover
			// goes to it through As326PE7E in twips (0.5 gives 10). Otherwise one paragraph is
			// made from the leftover itself: b=0.6 gives spacing -12 and size 1.
			if (b >= 0.05)
			{
				if (f == null)
				{
					f = a.VTeueQ9eNr();
					f.Tc1dfB7Je().FDQkrUOKl(false);
					f.Tc1dfB7Je().HYlrEVfcp((int)(-b * 20f));
					c.As326PE7E((int)(b * 2f));
					e++;
					f.FCESxxrww().ebn(c);
				}
				else
				{
					f.Tc1dfB7Je().As326PE7E((int)(b * 20f));
				}
				b = 0f;
			}
			return e;
		}
		/// <summary>
		/// Fills a horizontal gap with a tab stop or with spaces
		/// </summary>
		private void FillGap(C9WH2ddJyumpR7QDxcT a, Gr1GNMdregfe2NiaPia b, yByle8dmsn2BPV20a91 c, lb d, sx e, float f, float g, float h, bool j, bool k, ref float l)
		{
			// Parameters: a is the block, b the line, c the segment, d the paragraph, e the
			// format, f the space width, g and h the gap's start and end x, j the first-segment
			// flag, k whether tab stops may be used, and l the twip carry. A tab is tried only
			// when k is set, the gap is over 10 points and it holds more than three space widths;
			// otherwise spaces fill the gap.
			bool m = false;
			bool n = k;
			float o = h - g;
			int p;
			while (true)
			{
				p = (int)(o / f);
				if (!n || p <= 3 || !(o > 10f))
				{
					break;
				}
				// In the first segment, a gap that crosses the line's ReGTxM4Tl gets one tab
				// character for the part up to that position. m makes this happen only once, and
				// the loop then rechecks the rest of the gap.
				if (j && g < b.ReGTxM4Tl && h >= b.ReGTxM4Tl && !m)
				{
					d.Ir96xN3dU('\t', e);
					o -= b.ReGTxM4Tl - g;
					m = true;
					continue;
				}
				// Tab positions are twips from the block's kl7YyW9Am; for later segments they are
				// shifted by how far the segment starts past the line's ReGTxM4Tl. A new stop at s
				// is added when the paragraph has none for r or when s lies below the found stop's
				// B78JYZnUS. A stop whose Ir96xN3dU is within 5 twips of s is reused, with
				// IwxaydDIc lowered to r if that is smaller. Each tab exit resets the carry to 0.
				float q = j ? 0f : ((C9WH2ddJyumpR7QDxcT)c).kl7YyW9Am - b.ReGTxM4Tl;
				int r = (int)((g + q - a.kl7YyW9Am) * 20f);
				int s = (int)((h + q - a.kl7YyW9Am) * 20f);
				jNEsPA2N0Jj7IVdCpZH t = d.Tc1dfB7Je().Ir96xN3dU(r);
				if (t == null)
				{
					jNEsPA2N0Jj7IVdCpZH u = d.Tc1dfB7Je().vsCLBEqd0(s);
					u.IwxaydDIc(r);
					d.Ir96xN3dU('\t', e);
					l = 0f;
					return;
				}
				if (s < t.B78JYZnUS())
				{
					jNEsPA2N0Jj7IVdCpZH v = d.Tc1dfB7Je().vsCLBEqd0(s);
					v.IwxaydDIc(r);
					d.Ir96xN3dU('\t', e);
					l = 0f;
					return;
				}
				if (System.Math.Abs(s - t.Ir96xN3dU()) <= 5)
				{
					t.IwxaydDIc(System.Math.Min(t.B78JYZnUS(), r));
					d.Ir96xN3dU('\t', e);
					l = 0f;
					return;
				}
				// When no stop fits, tabs are turned off and the loop runs once more to reach the
				// space path.
				n = false;
			}
			// Resets the scale percentage to 100 and the SIpRTh9E7 spacing to 0 on the shared
			// format before spaces are written.
			e.f7ynZviZa(100);
			e.SIpRTh9E7(0);
			// Example: o=14 and f=3 give p=4, so four spaces leave o=2 and one more space gets
			// (2-3)*20=-20 twips, five spaces in all. With p of 3 or less (o=10, f=3) this loop is
			// skipped, and a single space carries (10-3)*20=140 twips.
			if (p > 3)
			{
				while (o >= f)
				{
					d.Ir96xN3dU(' ', e);
					o -= f;
				}
			}
			if (o > 0f)
			{
				e.SIpRTh9E7(ToTwipsWithCarry(o - f, ref l));
				d.Ir96xN3dU(' ', e);
			}
		}
		/// <summary>
		/// Hook for drawing a highlight behind a line; does nothing by default.
		/// </summary>
		/// <param name="a">Area of the line</param>
		/// <param name="b">The line</param>
		/// <param name="c">Destination paragraph</param>
		/// <param name="d">Additional flag for derived renderers</param>
		protected virtual void DrawLineHighlight(System.Drawing.RectangleF a, Gr1GNMdregfe2NiaPia b, lb c, bool d)
		{
		}
		/// <summary>
		/// Writes a text line into a paragraph, setting its indents, alignment and line spacing.
		/// </summary>
		protected void PositionLineItem(lb a, C9WH2ddJyumpR7QDxcT b, Gr1GNMdregfe2NiaPia c)
		{
			// d tells FillGap whether it may use tab stops. It is set only for the 0 and gZYrv1RCA
			// values of the line's kl7YyW9Am, so lines with other values always fill gaps with
			// spaces.
			bool d = false;
			switch (c.kl7YyW9Am)
			{
			// Two separate case labels force gZYrv1RCA to differ from 0, so the last else in this
			// branch handles gZYrv1RCA lines with more than one segment. Mh1volkyZ gets apJsFisKE
			// minus ReGTxM4Tl and AYaDIajMa gets ReGTxM4Tl minus the block's kl7YyW9Am, both in
			// twips. A one-segment line gets -20 for f7ynZviZa.
			case (Gr1GNMdregfe2NiaPia.ieuATidkiFom6reTdDM)0:
			case Gr1GNMdregfe2NiaPia.ieuATidkiFom6reTdDM.gZYrv1RCA:
				a.Tc1dfB7Je().Mh1volkyZ((int)((c.apJsFisKE - c.ReGTxM4Tl) * 20f));
				d = true;
				a.Tc1dfB7Je().AYaDIajMa((int)((c.ReGTxM4Tl - b.kl7YyW9Am) * 20f));
				if (c.YGxP9EfIr.Count == 1)
				{
					a.Tc1dfB7Je().f7ynZviZa(-20);
				}
				else if ((int)c.kl7YyW9Am == 0)
				{
					// For value 0, the block's Hu8k4bYBS minus the line's RD9OKEjje is clamped at
					// -1 point before conversion, so f7ynZviZa is at least -20 here.
					float e = System.Math.Max(-1f, b.Hu8k4bYBS - c.RD9OKEjje);
					a.Tc1dfB7Je().f7ynZviZa((int)(e * 20f));
					a.Tc1dfB7Je().WDfVsWqeSg = T8MEqHNED5JOtDFGZvT.Vh2Wi5NiyyM7k4WMj5I.d4iVvEpZh;
				}
				else
				{
					a.Tc1dfB7Je().f7ynZviZa((int)((b.Hu8k4bYBS - c.RD9OKEjje - 1f) * 20f));
					a.Tc1dfB7Je().WDfVsWqeSg = T8MEqHNED5JOtDFGZvT.Vh2Wi5NiyyM7k4WMj5I.vsCLBEqd0;
				}
				break;
			case Gr1GNMdregfe2NiaPia.ieuATidkiFom6reTdDM.Ywg6aQK4M:
			{
				// The same clamp at -1 point applies to AYaDIajMa here; the fcBCnqO6J case below
				// has no clamp. A value not listed in the switch sets no indents and no
				// WDfVsWqeSg.
				float f = System.Math.Max(-1f, c.ReGTxM4Tl - b.kl7YyW9Am);
				a.Tc1dfB7Je().AYaDIajMa((int)(f * 20f));
				a.Tc1dfB7Je().f7ynZviZa((int)((b.Hu8k4bYBS - c.RD9OKEjje) * 20f));
				a.Tc1dfB7Je().WDfVsWqeSg = (T8MEqHNED5JOtDFGZvT.Vh2Wi5NiyyM7k4WMj5I)1;
				break;
			}
			case Gr1GNMdregfe2NiaPia.ieuATidkiFom6reTdDM.fcBCnqO6J:
				a.Tc1dfB7Je().AYaDIajMa((int)((c.ReGTxM4Tl - b.kl7YyW9Am) * 20f));
				a.Tc1dfB7Je().f7ynZviZa((int)((b.Hu8k4bYBS - c.RD9OKEjje) * 20f));
				a.Tc1dfB7Je().WDfVsWqeSg = T8MEqHNED5JOtDFGZvT.Vh2Wi5NiyyM7k4WMj5I.Ir96xN3dU;
				break;
			}
			// Positive ejm is scaled by 240 with FDQkrUOKl(true), so 1.5 gives 360. Zero or
			// negative ejm is scaled by 20 with FDQkrUOKl(false), so -14 gives -280.
			if (c.ejm > 0f)
			{
				a.Tc1dfB7Je().FDQkrUOKl(true);
				a.Tc1dfB7Je().HYlrEVfcp((int)(c.ejm * 240f));
			}
			else
			{
				a.Tc1dfB7Je().FDQkrUOKl(false);
				a.Tc1dfB7Je().HYlrEVfcp((int)(c.ejm * 20f));
			}
			// Each segment restarts the twip carry j at 0, so rounding only accumulates within one
			// segment.
			for (int g = 0; g < c.YGxP9EfIr.Count; g++)
			{
				yByle8dmsn2BPV20a91 h = c.YGxP9EfIr[g] as yByle8dmsn2BPV20a91;
				float j = 0f;
				for (int k = 0; k < h.YGxP9EfIr.Count; k++)
				{
					b7Y4EmdIfS9CH6lZ0lN l = h.YGxP9EfIr[k] as b7Y4EmdIfS9CH6lZ0lN;
					// A fresh format is built for each item: size is eis doubled, bold is added
					// when eiu is set, and the vertical offset is (syvhhlGIR minus the segment's
					// eim) doubled and rounded. p and q record a gap to fill after the item; equal
					// values mean no gap.
					sx m = new sx();
					m.cntZt7Pu8(document.xDbFdI6Ub().vsCLBEqd0(l.gZYrv1RCA()));
					m.As326PE7E((int)(l.eis * 2f));
					System.Drawing.FontStyle n = l.gZYrv1RCA().Style;
					if (l.eiu)
					{
						n |= System.Drawing.FontStyle.Bold;
					}
					m.QrlVCyABU2(n);
					m.eY9pP2Nhw(l.wpppSs07j);
					m.HYlrEVfcp(l.JmDWaL4fF);
					m.ebm(l.eit);
					m.AYaDIajMa(document.As326PE7E().vsCLBEqd0(l.Hu8k4bYBS));
					m.jsTHwfqJe((int)System.Math.Round((l.syvhhlGIR - h.eim) * 2f));
					float o = l.RD9OKEjje.RN5HjOSMR(l.eis);
					float p = 0f;
					float q = 0f;
					// When fcBCnqO6J() is true, following items with identical attributes are
					// consumed while they stay at or left of the running edge r. An item further
					// right extends r to its start if the distance is at most one space width o; a
					// larger distance is saved in p and q for a second fill. FillGap covers l's
					// start to r, and k-- makes the outer k++ land on the first unconsumed item.
					if (l.fcBCnqO6J())
					{
						k++;
						float r = (l as C9WH2ddJyumpR7QDxcT).Hu8k4bYBS;
						for (; k < h.YGxP9EfIr.Count; k++)
						{
							b7Y4EmdIfS9CH6lZ0lN s = h.YGxP9EfIr[k] as b7Y4EmdIfS9CH6lZ0lN;
							if ((s as C9WH2ddJyumpR7QDxcT).kl7YyW9Am > r)
							{
								if ((s as C9WH2ddJyumpR7QDxcT).kl7YyW9Am - r <= o)
								{
									r = (s as C9WH2ddJyumpR7QDxcT).kl7YyW9Am;
								}
								else
								{
									p = r;
									q = (s as C9WH2ddJyumpR7QDxcT).kl7YyW9Am;
								}
								break;
							}
							if (!s.fcBCnqO6J() || s.RD9OKEjje != l.RD9OKEjje || s.eis != l.eis || s.wpppSs07j != l.wpppSs07j || s.JmDWaL4fF != l.JmDWaL4fF || s.Hu8k4bYBS != l.Hu8k4bYBS || s.syvhhlGIR != l.syvhhlGIR)
							{
								break;
							}
							r = (s as C9WH2ddJyumpR7QDxcT).Hu8k4bYBS;
						}
						FillGap(b, c, h, a, m, o, (l as C9WH2ddJyumpR7QDxcT).kl7YyW9Am, r, g == 0, d, ref j);
						k--;
					}
					else
					{
						// The measured width, scaled by eis, is compared with the item's own width
						// to get a scale percentage: 6 points wide against 5 measured gives 120. A
						// zero measurement leaves the scale untouched.
						float t = MeasureCharacterWidth(l.ReGTxM4Tl, l.gZYrv1RCA()) * l.eis;
						if (t != 0f)
						{
							float u = l.RD9OKEjje() / t * 100f;
							m.f7ynZviZa((int)u);
						}
						// A small distance to the next item becomes extra spacing through the
						// carry. It becomes a gap for FillGap instead when it reaches o times
						// jnDNibP3d, when the next item's kl7YyW9Am flag is set, or when l has eir
						// and the next item is not an fcBCnqO6J item. The last item of a segment
						// gets neither.
						if (k < h.YGxP9EfIr.Count - 1)
						{
							b7Y4EmdIfS9CH6lZ0lN v = h.YGxP9EfIr[k + 1] as b7Y4EmdIfS9CH6lZ0lN;
							float w = (v as C9WH2ddJyumpR7QDxcT).kl7YyW9Am - (l as C9WH2ddJyumpR7QDxcT).Hu8k4bYBS;
							if (w >= o * jnDNibP3d || v.kl7YyW9Am || l.eir && !v.fcBCnqO6J())
							{
								p = (l as C9WH2ddJyumpR7QDxcT).Hu8k4bYBS;
								q = (v as C9WH2ddJyumpR7QDxcT).kl7YyW9Am;
							}
							else
							{
								m.SIpRTh9E7(ToTwipsWithCarry(w, ref j));
							}
						}
						a.Ir96xN3dU(l.ReGTxM4Tl, m);
					}
					// The gap is filled in regular style with the same format object, after the
					// character itself has been written.
					if (p != q)
					{
						m.QrlVCyABU2(System.Drawing.FontStyle.Regular);
						FillGap(b, c, h, a, m, o, p, q, g == 0, d, ref j);
					}
				}
				// A segment with positive Hu8k4bYBS ends with one space whose format is built from
				// a.d4iVvEpZh(). Its spacing is wpppSs07j in twips, except for lines with the
				// gZYrv1RCA value.
				if (h.Hu8k4bYBS > 0f)
				{
					tv x = a.d4iVvEpZh();
					sx y = new sx();
					y.cntZt7Pu8(x.Ir96xN3dU().F8t07QapQ());
					y.As326PE7E(x.Ir96xN3dU().rwwN4vWSj());
					y.jsTHwfqJe(x.Ir96xN3dU().pRGt8y14d());
					if (c.kl7YyW9Am != Gr1GNMdregfe2NiaPia.ieuATidkiFom6reTdDM.gZYrv1RCA)
					{
						y.SIpRTh9E7((int)(h.wpppSs07j * 20f));
					}
					a.Ir96xN3dU(' ', y);
				}
			}
		}
		/// <summary>
		/// Groups consecutive lines into frames whose vertical gap does not exceed the limit,
		/// and renders each frame.
		/// </summary>
		protected void GroupIntoRows(tt a, int b, float c)
		{
			// Children of kind gZYrv1RCA are recursed into one by one. Any child that is neither
			// such a container nor a line clears e, so lines on either side never share a group. A
			// line starts a new group when there is no previous line or when the previous line's
			// wpppSs07j minus its own eiz exceeds c: with c=2 and a previous wpppSs07j of 500, eiz
			// 497 starts a group and eiz 499 joins.
			List<tt> d = new List<tt>();
			Gr1GNMdregfe2NiaPia e = null; tt f = null;
			foreach (C9WH2ddJyumpR7QDxcT g in a.YGxP9EfIr)
			{
				if (g is tt && (g as tt).mN8K8OUNM == ayJOOxdoElJSDJqaR6s.gZYrv1RCA)
				{
					tt h = g as tt;
					foreach (tt j in h.YGxP9EfIr)
					{
						GroupIntoRows(j, b, c);
					}
					e = null;
				}
				else if (g is Gr1GNMdregfe2NiaPia)
				{
					Gr1GNMdregfe2NiaPia k = g as Gr1GNMdregfe2NiaPia;
					if (e == null || (e as C9WH2ddJyumpR7QDxcT).wpppSs07j - k.eiz > c)
					{
						f = new tt(a as NwD4a0dZLRuM4iRUFi1, ayJOOxdoElJSDJqaR6s.apJsFisKE);
						d.Add(f);
					}
					f.YGxP9EfIr.Add(k);
					e = k;
				}
				else
				{
					e = null;
				}
			}
			// Each group gets ejb() before its frame is built, and the frame is added to
			// rootContainer before RenderChildren fills it.
			foreach (tt l in d)
			{
				l.ejb();
				nnJEfh2rs0WIesUiCfi m = CreateFrameShape(l, b);
				rootContainer.dgq(m);
				RenderChildren(m, l);
			}
			d.Clear();
		}
		private void ApplyBorder(VV1KRNduQsWNYcIT9Jt a, mo b)
		{
			// A null argument or an Empty color leaves the border untouched. Otherwise gZYrv1RCA
			// chooses between the Ajus4NoGB style and style value 1, and the color goes through
			// the same document.As326PE7E().vsCLBEqd0 lookup used for text colors.
			if (a == null || a.Ywg6aQK4M == System.Drawing.Color.Empty)
			{
				return;
			}
			if (a.gZYrv1RCA)
			{
				b.vsCLBEqd0(kB7qSnNtQyZChLjXs2j.Ajus4NoGB);
			}
			else
			{
				b.vsCLBEqd0((kB7qSnNtQyZChLjXs2j)1);
			}
			b.B78JYZnUS(document.As326PE7E().vsCLBEqd0(a.Ywg6aQK4M));
			b.f73PR9B4W(a.apJsFisKE);
		}
		protected ssq8ab22dkde8Aoqy0q BuildRunLayout(HTlx6f2iwgu0JEbZqg7 a, C9WH2ddJyumpR7QDxcT b, mW3YPLd5tV7P90cXcZQ c)
		{
			// e is the table's horizontal offset from the block in twips and is stored in every
			// row; it is 0 when CreateTableShape passes the table as both b and c. Each row gets
			// its index f and the negated ReGTxM4Tl of its source row.
			ssq8ab22dkde8Aoqy0q d = a.AATucSm4KC();
			int e = (int)((c.kl7YyW9Am - b.kl7YyW9Am) * 20f);
			for (int f = 0; f < c.ReGTxM4Tl(); f++)
			{
				uBO2otdWQZJmqo9O3ct g = c.eju(f);
				ShfBrS2v23GMRQBPQpA h = d.d4iVvEpZh(false);
				h.vsCLBEqd0().SIpRTh9E7 = 0;
				h.vsCLBEqd0().f7ynZviZa = f;
				h.vsCLBEqd0().KveWIFmZv = e;
				h.vsCLBEqd0().cntZt7Pu8 = -g.ReGTxM4Tl;
				h.vsCLBEqd0().vwmEdpIl6 = auEh8290XXHpP35uXkr.d4iVvEpZh;
				// Cells advance by their ejp span, so j skips the positions a spanning cell
				// covers; ejp must be positive or this loop does not end. Cell edges are rounded
				// twips from the block's kl7YyW9Am: 250.3 points against a block at 72 gives 3566.
				for (int j = 0; j < g.eki(); )
				{
					gtg0C5dflIg6lxQLfCJ k = g.Ywg6aQK4M(j).RD9OKEjje;
					jBPdJp2WT1GOluE7RSl l = h.d4iVvEpZh(false);
					l.Ir96xN3dU().As326PE7E = (int)System.Math.Round((k.Hu8k4bYBS - b.kl7YyW9Am) * 20f);
					if (!g.Ywg6aQK4M(j).apJsFisKE.IsEmpty)
					{
						l.Ir96xN3dU().Ajus4NoGB(document.As326PE7E().vsCLBEqd0(g.Ywg6aQK4M(j).apJsFisKE));
					}
					l.Ir96xN3dU().NfSl1ZMEI(k.kl7YyW9Am);
					ApplyBorder(k.Ywg6aQK4M, l.Ir96xN3dU().SIpRTh9E7());
					ApplyBorder(k.apJsFisKE, l.Ir96xN3dU().cntZt7Pu8());
					// A cell whose fcBCnqO6J is set gets its content rendered into it by
					// RenderChildren, and Jil3t96MS is set when RD9OKEjje exceeds 1. Other cells
					// only get cHxTblEoL set.
					if (g.Ywg6aQK4M(j).fcBCnqO6J != null)
					{
						l.Ir96xN3dU().Jil3t96MS = k.RD9OKEjje > 1;
						ApplyBorder(k.gZYrv1RCA, l.Ir96xN3dU().AYaDIajMa());
						RenderChildren(l, k.ejq);
					}
					else
					{
						l.Ir96xN3dU().cHxTblEoL = true;
					}
					if (g.Ywg6aQK4M(j).gZYrv1RCA != null)
					{
						ApplyBorder(k.ReGTxM4Tl, l.Ir96xN3dU().f7ynZviZa());
					}
					j += k.ejp;
				}
			}
			return d;
		}
		protected void RenderChildren(HTlx6f2iwgu0JEbZqg7 a, tt b)
		{
			// c is true when the block's parent bTNcOpFZc is a gZYrv1RCA container, the kind
			// GroupIntoRows recurses into; it gates the highlight and the leading empty paragraph
			// below. d counts spacing paragraphs added so far, so "e > 0 || d > 0" means something
			// already precedes the current child.
			bool c =
				b.bTNcOpFZc != null && b.bTNcOpFZc.mN8K8OUNM == ayJOOxdoElJSDJqaR6s.gZYrv1RCA;
			int d = 0;
			for (int e = 0; e < b.G0dFOeNa6(); e++)
			{
				C9WH2ddJyumpR7QDxcT f = b.nXPifTLWO(e);
				// The first child is measured from the block's own eiz and later ones from the
				// previous child's wpppSs07j. Only positive gaps add spacing paragraphs.
				float g = e > 0 ? b.nXPifTLWO(e - 1).wpppSs07j - f.eiz : b.eiz - f.eiz;
				if (g > 0f)
				{
					d += AppendSpacing(a, g);
				}
				if (f is Gr1GNMdregfe2NiaPia)
				{
					lb h = a.VTeueQ9eNr();
					if (highlightEnabled)
					{
						if (c)
						{
							// The highlight rectangle starts at the block's left edge and spans
							// its width. Its top is raised by the gap g, and its negated height
							// also includes k: the distance down to the block's bottom for the
							// last child, or to the next child's eiz when that child is not a
							// line. The last argument is false in every call here.
							if (e > 0 || d > 0)
							{
								Gr1GNMdregfe2NiaPia j = f as Gr1GNMdregfe2NiaPia;
								float k = 0f;
								if (e == b.G0dFOeNa6() - 1)
								{
									k = (j as C9WH2ddJyumpR7QDxcT).wpppSs07j - (b as C9WH2ddJyumpR7QDxcT).wpppSs07j;
								}
								else if (!(b.nXPifTLWO(e + 1) is Gr1GNMdregfe2NiaPia))
								{
									k = (j as C9WH2ddJyumpR7QDxcT).wpppSs07j - b.nXPifTLWO(e + 1).eiz;
								}
								System.Drawing.RectangleF l = new System.Drawing.RectangleF((b as C9WH2ddJyumpR7QDxcT).kl7YyW9Am, j.eiz + g, (b as C9WH2ddJyumpR7QDxcT).RD9OKEjje(), -j.apJsFisKE() - g - k);
								DrawLineHighlight(l, j, h, false);
							}
						}
					}
					PositionLineItem(h, b, f as Gr1GNMdregfe2NiaPia);
				}
				else if (f is mW3YPLd5tV7P90cXcZQ)
				{
					// A table that is the first thing in such a block gets an empty paragraph with
					// line spacing -1 in front of it.
					if (c && e == 0 && d == 0)
					{
						lb m = a.VTeueQ9eNr();
						m.Tc1dfB7Je().FDQkrUOKl(false);
						m.Tc1dfB7Je().HYlrEVfcp(-1);
					}
					BuildRunLayout(a, b, f as mW3YPLd5tV7P90cXcZQ);
				}
			}
		}
		private DSZh8eddJiEahsjL3i4 RasterizeDrawings(NwD4a0dZLRuM4iRUFi1 a)
		{
			// Bitmaps are 200 dpi with one extra point in each direction: a group 144 points wide
			// gives (145/72)*200 = 402 pixels. A size that rounds to 0 pixels returns null, and
			// MergeRegions skips that cluster.
			int b = (int)((a.RD9OKEjje() + 1f) / 72f * 200f);
			int c = (int)((a.apJsFisKE() + 1f) / 72f * 200f);
			if (b == 0 || c == 0)
			{
				return null;
			}
			System.Drawing.Bitmap d = new System.Drawing.Bitmap(b, c, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			d.SetResolution(200f, 200f);
			System.Drawing.Graphics e = System.Drawing.Graphics.FromImage(d);
			e.PageUnit = System.Drawing.GraphicsUnit.Point;
			e.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
			e.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			// The transform maps (X, Y) to (X - left, eiz - Y). This turns the page's upward y
			// into the bitmap's downward y, with the group's top edge at row 0. With PageUnit set
			// to points, the drawing coordinates need no further scaling.
			e.Transform = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, -(a as C9WH2ddJyumpR7QDxcT).kl7YyW9Am, a.eiz);
			a.ekf();
			foreach (CCB0vxdbOONrEM02iw2 f in a.YGxP9EfIr)
			{
				if (f.DZ2n2JPjZ)
				{
					System.Drawing.Pen g = new System.Drawing.Pen(f.syvhhlGIR, f.eje);
					g.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
					// Caps: 1 is round, 2 square, any other value flat. Joins: 1 is round, 2
					// bevel, any other value miter with ObiZF4Rrc as the limit. Stroked drawings
					// use DrawLines and the others FillPolygon over their RN5HjOSMR points.
					switch (f.ejf)
					{
					case 1:
						g.StartCap = System.Drawing.Drawing2D.LineCap.Round;
						break;
					case 2:
						g.StartCap = System.Drawing.Drawing2D.LineCap.Square;
						break;
					default:
						g.StartCap = System.Drawing.Drawing2D.LineCap.Flat;
						break;
					}
					g.EndCap = g.StartCap;
					switch (f.ZEHJOY1j5)
					{
					case 1:
						g.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
						break;
					case 2:
						g.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
						break;
					default:
						g.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
						g.MiterLimit = f.ObiZF4Rrc;
						break;
					}
					e.DrawLines(g, f.RN5HjOSMR);
				}
				else
				{
					System.Drawing.Brush h = new System.Drawing.SolidBrush(f.syvhhlGIR);
					e.FillPolygon(h, f.RN5HjOSMR);
				}
			}
			{
				// The image takes the group's bounds from fcBCnqO6J() and the group's eja, so it
				// keeps the drawing order of what it replaces.
				DSZh8eddJiEahsjL3i4 j = new DSZh8eddJiEahsjL3i4(d);
				j.Ywg6aQK4M(a.fcBCnqO6J());
				j.eja = a.eja;
				return j;
			}
		}
		/// <summary>
		/// Rasterizes dense groups of drawings with consecutive order into images and removes the rasterized drawings from the source.
		/// </summary>
		/// <param name="a">Drawings of the page</param>
		/// <returns>The images created</returns>
		protected NwD4a0dZLRuM4iRUFi1 MergeRegions(NwD4a0dZLRuM4iRUFi1 a)
		{
			// c collects the images, d the current run and e every drawing that was rasterized. A
			// run holds drawings whose eja values each exceed the previous by exactly 1. A drawing
			// larger than 150 points in either direction ends the run when its JmDWaL4fF() count
			// is below its JmDWaL4fF divided by F5T3P0MEg times 5.
			int b = 0;
			NwD4a0dZLRuM4iRUFi1 c = new NwD4a0dZLRuM4iRUFi1();
			NwD4a0dZLRuM4iRUFi1 d = new NwD4a0dZLRuM4iRUFi1();
			NwD4a0dZLRuM4iRUFi1 e = new NwD4a0dZLRuM4iRUFi1();
			for (; b < a.G0dFOeNa6(); b++)
			{
				uint f = a.nXPifTLWO(b).eja;
				while (b < a.G0dFOeNa6() && a.nXPifTLWO(b).eja == f)
				{
					if (a.nXPifTLWO(b).RD9OKEjje() > 150f || a.nXPifTLWO(b).apJsFisKE() > 150f)
					{
						CCB0vxdbOONrEM02iw2 g = a.nXPifTLWO(b) as CCB0vxdbOONrEM02iw2;
						if (g.JmDWaL4fF() < (int)((g as C9WH2ddJyumpR7QDxcT).JmDWaL4fF / F5T3P0MEg * 5f))
						{
							break;
						}
					}
					d.ejz(a.nXPifTLWO(b));
					f++; b++;
				}
				// Each run is split into clusters by eij with a tolerance of 2. A cluster is
				// rasterized only when both sides reach 5 points and its summed JmDWaL4fF() is at
				// least 50 and at least the same size-based threshold. When RasterizeDrawings
				// returns null, the cluster's drawings stay in the source.
				NwD4a0dZLRuM4iRUFi1 h = eij(d, 2f);
				foreach (NwD4a0dZLRuM4iRUFi1 j in h.YGxP9EfIr)
				{
					if (j.RD9OKEjje() < 5f || j.apJsFisKE() < 5f)
					{
						continue;
					}
					int k = 0;
					foreach (CCB0vxdbOONrEM02iw2 l in j.YGxP9EfIr)
					{
						k += l.JmDWaL4fF();
					}
					if (k < 50 || k < (int)((j as C9WH2ddJyumpR7QDxcT).JmDWaL4fF / F5T3P0MEg * 5f))
					{
						continue;
					}
					DSZh8eddJiEahsjL3i4 m = RasterizeDrawings(j);
					if (m == null)
					{
						continue;
					}
					c.ejz(m);
					e.YGxP9EfIr.AddRange(j.YGxP9EfIr);
				}
				d.ZEHJOY1j5();
			}
			// Only drawings collected in e are passed to ekc on a, so drawings of skipped clusters
			// remain there.
			a.ekc(e.YGxP9EfIr);
			return c;
		}
		private DSZh8eddJiEahsjL3i4 CombineImages(NwD4a0dZLRuM4iRUFi1 a)
		{
			// Output resolution is the highest VerticalResolution among the parts, so merging 200
			// dpi bitmaps yields 200 dpi, and a group 100 points wide gives 277 pixels. A size of
			// 0 pixels returns null, and MergeAdjacentSegments then keeps the parts.
			int b = 0;
			foreach (DSZh8eddJiEahsjL3i4 c in a.YGxP9EfIr)
			{
				b = System.Math.Max(b, (int)c.ejl().VerticalResolution);
			}
			int d = (int)(a.RD9OKEjje() / 72f * b);
			int e = (int)(a.apJsFisKE() / 72f * b);
			if (d == 0 || e == 0)
			{
				return null;
			}
			System.Drawing.Bitmap f = new System.Drawing.Bitmap(d, e, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			f.SetResolution(b, b);
			System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(f);
			g.PageUnit = System.Drawing.GraphicsUnit.Point;
			g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
			g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			a.ekf();
			foreach (DSZh8eddJiEahsjL3i4 h in a.YGxP9EfIr)
			{
				// Each part is drawn at its offset from the group's left and top, with downward y
				// taken as a.eiz minus the part's eiz. Each part is one point larger in both
				// directions, matching the margin RasterizeDrawings adds.
				System.Drawing.RectangleF j = new System.Drawing.RectangleF(h.kl7YyW9Am - (a as C9WH2ddJyumpR7QDxcT).kl7YyW9Am, a.eiz - h.eiz, h.RD9OKEjje() + 1f, h.apJsFisKE() + 1f);
				g.DrawImage(h.ejl(), j);
			}
			{
				DSZh8eddJiEahsjL3i4 k = new DSZh8eddJiEahsjL3i4(f);
				k.Ywg6aQK4M(a.fcBCnqO6J());
				k.eja = a.JHNycHwwT().eja;
				return k;
			}
		}
		/// <summary>
		/// Joins images of matching size that adjoin each other into single images
		/// </summary>
		/// <param name="a">Images of the page</param>
		protected void MergeAdjacentSegments(NwD4a0dZLRuM4iRUFi1 a)
		{
			// b holds combined images and c the parts they replace; both are applied to a after
			// each phase and then cleared. The outer loop repeats only when the second phase
			// combined something.
			NwD4a0dZLRuM4iRUFi1 b = new NwD4a0dZLRuM4iRUFi1(), c = new NwD4a0dZLRuM4iRUFi1();
			bool d;
			do
			{
				a.ogZ2GQ4Xt();
				// First phase: images whose kl7YyW9Am is within 1.5 of the run's first image form
				// a run. An image with nonzero gZYrv1RCA, the value CreatePictureShape writes as
				// pnuGvNqq8, is included and then ends the run. Runs of two or more are split
				// again into images whose RD9OKEjje() differs by less than 1 from the sub-run's
				// first.
				for (int e = 0; e < a.G0dFOeNa6(); )
				{
					int f = e;
					do
					{
						if ((a.nXPifTLWO(e) as DSZh8eddJiEahsjL3i4).gZYrv1RCA != 0)
						{
							e++;
							break;
						}
						e++;
					} while (e < a.G0dFOeNa6() && a.nXPifTLWO(e).kl7YyW9Am - a.nXPifTLWO(f).kl7YyW9Am < 1.5f);
					if (e - f >= 2)
					{
						NwD4a0dZLRuM4iRUFi1 g = new NwD4a0dZLRuM4iRUFi1();
						g.wpppSs07j(a, f, e - f);
						g.GGXLhPVus();
						for (int h = 0; h < g.G0dFOeNa6(); )
						{
							int j = h;
							while (h < g.G0dFOeNa6() && g.nXPifTLWO(h).RD9OKEjje() - g.nXPifTLWO(j).RD9OKEjje() < 1f)
							{
								h++;
							}
							if (h - j >= 2)
							{
								NwD4a0dZLRuM4iRUFi1 k = new NwD4a0dZLRuM4iRUFi1();
								k.wpppSs07j(g, j, h - j);
								k.eke(true);
								NwD4a0dZLRuM4iRUFi1 l = new NwD4a0dZLRuM4iRUFi1();
								// A chain grows by each image whose wpppSs07j lies within 1.5 of
								// the chain end m, which then moves to that image's eiz. Scanning
								// stops at the first image whose wpppSs07j reaches m plus 1.5.
								// Only chains of two or more are combined, and the chain's members
								// are passed to ekc on k before the next chain starts.
								while (k.G0dFOeNa6() > 0)
								{
									l.ejz(k.nXPifTLWO(0));
									float m = k.nXPifTLWO(0).eiz;
									for (int n = 1; n < k.G0dFOeNa6() && k.nXPifTLWO(n).wpppSs07j < m + 1.5f; n++)
									{
										if (k.nXPifTLWO(n).wpppSs07j > m - 1.5f)
										{
											l.ejz(k.nXPifTLWO(n));
											m = k.nXPifTLWO(n).eiz;
										}
									}
									if (l.G0dFOeNa6() > 1)
									{
										l.ejb();
										DSZh8eddJiEahsjL3i4 o = CombineImages(l);
										if (o != null)
										{
											b.ejz(o);
											c.Hu8k4bYBS(l);
										}
									}
									k.ekc(l.YGxP9EfIr);
									l.ZEHJOY1j5();
								}
							}
						}
					}
				}
				a.ekc(c.YGxP9EfIr);
				a.Hu8k4bYBS(b);
				c.ZEHJOY1j5();
				b.ZEHJOY1j5();
				// The second phase mirrors the first with the axes swapped. Runs group by
				// wpppSs07j within 1.5 and sub-runs by apJsFisKE() within 1, and a chain grows by
				// images whose kl7YyW9Am lies within 1.5 of the previous image's Hu8k4bYBS.
				// Setting d makes the first phase run again on the combined images.
				d = false;
				a.eke(true);
				for (int p = 0; p < a.G0dFOeNa6(); )
				{
					int q = p;
					do
					{
						if ((a.nXPifTLWO(p) as DSZh8eddJiEahsjL3i4).gZYrv1RCA != 0)
						{
							p++;
							break;
						}
						p++;
					} while (p < a.G0dFOeNa6() && a.nXPifTLWO(p).wpppSs07j - a.nXPifTLWO(q).wpppSs07j < 1.5f);
					if (p - q >= 2)
					{
						NwD4a0dZLRuM4iRUFi1 r = new NwD4a0dZLRuM4iRUFi1();
						r.wpppSs07j(a, q, p - q);
						r.FY5Dk2jyy();
						for (int s = 0; s < r.G0dFOeNa6(); )
						{
							int t = s;
							while (s < r.G0dFOeNa6() && r.nXPifTLWO(s).apJsFisKE() - r.nXPifTLWO(t).apJsFisKE() < 1f)
							{
								s++;
							}
							if (s - t >= 2)
							{
								NwD4a0dZLRuM4iRUFi1 u = new NwD4a0dZLRuM4iRUFi1();
								u.wpppSs07j(r, t, s - t);
								u.ogZ2GQ4Xt();
								NwD4a0dZLRuM4iRUFi1 v = new NwD4a0dZLRuM4iRUFi1();
								while (u.G0dFOeNa6() > 0)
								{
									v.ejz(u.nXPifTLWO(0));
									float w = u.nXPifTLWO(0).Hu8k4bYBS;
									for (int x = 1; x < u.G0dFOeNa6() && u.nXPifTLWO(x).kl7YyW9Am < w + 1.5f; x++)
									{
										if (u.nXPifTLWO(x).kl7YyW9Am > w - 1.5f)
										{
											v.ejz(u.nXPifTLWO(x));
											w = u.nXPifTLWO(x).Hu8k4bYBS;
										}
									}
									if (v.G0dFOeNa6() > 1)
									{
										v.ejb();
										DSZh8eddJiEahsjL3i4 y = CombineImages(v);
										if (y != null)
										{
											b.ejz(y);
											c.Hu8k4bYBS(v);
											d = true;
										}
									}
									u.ekc(v.YGxP9EfIr);
									v.ZEHJOY1j5();
								}
							}
						}
					}
				}
				a.ekc(c.YGxP9EfIr);
				a.Hu8k4bYBS(b);
				c.ZEHJOY1j5();
				b.ZEHJOY1j5();
			} while (d);
		}
		private nnJEfh2rs0WIesUiCfi CreateTextBoxShape(noE3qJdiKZfMSWvkrbV a)
		{
			// The rotation property is 360 minus ejv, so ejv=90 gives 270 and ejv=0 gives 360.
			// Font name, size eis and color Hu8k4bYBS come from the first item only.
			nnJEfh2rs0WIesUiCfi b = new nnJEfh2rs0WIesUiCfi(ly.f73PR9B4W);
			b.cntZt7Pu8(a.fcBCnqO6J());
			b.f7ynZviZa(a.eja);
			b7Y4EmdIfS9CH6lZ0lN c = a.iZiACDYmT() as b7Y4EmdIfS9CH6lZ0lN;
			b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.pRGt8y14d).Tc1dfB7Je(true);
			b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.H3vAWD9iF).Tc1dfB7Je(true);
			b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.pnuGvNqq8).JLoIZS8JK(360 - a.ejv);
			b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.jkcVNjvjUY).Tc1dfB7Je(true);
			b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.b8PVej82wi).Tc1dfB7Je(false);
			System.Drawing.Font d = c.RD9OKEjje.DZ2n2JPjZ();
			b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.XHOuaB1Bo).cck(d.Name);
			b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.QrlVCyABU2).JLoIZS8JK(c.eis);
			b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.tZtV0UKbIx).tbx5jW3XB(c.Hu8k4bYBS);
			lb e = b.VTeueQ9eNr();
			b7Y4EmdIfS9CH6lZ0lN f = null;
			// A separator string is written before each item whose kl7YyW9Am flag is set or that
			// follows an item with eir. These are the same flags that make PositionLineItem fill a
			// gap after a character.
			foreach (b7Y4EmdIfS9CH6lZ0lN g in a.YGxP9EfIr)
			{
				if (g.kl7YyW9Am || f != null && f.eir)
				{
					e.ame(ko.agz("IAA="));
				}
				e.ame(g.ToString());
				f = g;
			}
			return b;
		}
		private nnJEfh2rs0WIesUiCfi CreatePictureShape(DSZh8eddJiEahsjL3i4 a)
		{
			// The image's gZYrv1RCA becomes the rotation property; MergeAdjacentSegments treats a
			// nonzero value as the end of a run.
			nnJEfh2rs0WIesUiCfi b = new nnJEfh2rs0WIesUiCfi(ly.Tc1dfB7Je);
			b.cntZt7Pu8(a.fcBCnqO6J());
			b.f7ynZviZa(a.eja);
			b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.pnuGvNqq8).JLoIZS8JK(a.gZYrv1RCA);
			b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.cHxTblEoL).Tc1dfB7Je(true);
			ZaIxk0207f0pKOtaADT c = new ZaIxk0207f0pKOtaADT(a.ejl());
			b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.VFcVLfKxB1).F8t07QapQ(c);
			return b;
		}
		private nnJEfh2rs0WIesUiCfi CreateFreeformShape(CCB0vxdbOONrEM02iw2 a)
		{
			nnJEfh2rs0WIesUiCfi b = new nnJEfh2rs0WIesUiCfi(ly.d4iVvEpZh);
			b.cntZt7Pu8(a.fcBCnqO6J());
			b.f7ynZviZa(a.eja);
			// Points become twips relative to the shape's left and top, with y flipped: for left
			// 100 and eiz 500, the point (110, 490) becomes (200, 200). The coordinate box is then
			// set to 0, 0 and the shape's size in twips.
			System.Drawing.Point[] c = new System.Drawing.Point[a.RN5HjOSMR.Length];
			int d;
			for (d = 0; d < a.RN5HjOSMR.Length; d++)
			{
				c[d] = new System.Drawing.Point((int)((a.RN5HjOSMR[d].X - (a as C9WH2ddJyumpR7QDxcT).kl7YyW9Am) * 20f),
					(int)((a.eiz - a.RN5HjOSMR[d].Y) * 20f));
			}
			b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.otZVv5FBws).pQRcFqWos(c);
			b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.cbz).Z9VjyjnEM(0);
			b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.cca).Z9VjyjnEM(0);
			b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.ccb).Z9VjyjnEM((int)((a as C9WH2ddJyumpR7QDxcT).RD9OKEjje() * 20f));
			b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.qwHV5LyfsH).Z9VjyjnEM((int)(a.apJsFisKE() * 20f));
			// The array has 2n+1 entries for n points: 16384 first, 32768 last and 45824, 1 pairs
			// between. For three points it is 16384, 45824, 1, 45824, 1, 45824, 32768.
			int[] e = new int[2 + c.Length * 2 - 1];
			for (int f = 1; f < e.Length - 1; f += 2)
			{
				e[f] = 45824;
				e[f + 1] = 1;
			}
			e[0] = 16384; e[e.Length - 1] = 32768;
			b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.ccc).d1LgSlm6K(e);
			// Both flags start false, and each branch below turns exactly one back on, so a shape
			// gets either stroke properties or fill properties.
			b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.b8PVej82wi).Tc1dfB7Je(false);
			b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.jkcVNjvjUY).Tc1dfB7Je(false);
			if (a.DZ2n2JPjZ)
			{
				b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.b8PVej82wi).Tc1dfB7Je(true);
				b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.nTtVGmElVp).Tc1dfB7Je(true);
				b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.ccf).tbx5jW3XB(a.syvhhlGIR);
				// Stroke width is multiplied by 12700, so 1.5 gives 19050. Caps map 1 to 0, 2 to 1
				// and others to 2, and joins map 1 to 2, 2 to 0 and others to 1, a different
				// numbering from the one RasterizeDrawings reads.
				b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.gcaVEjjPxX).Z9VjyjnEM((int)(a.eje * 12700f));
				b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.ImOVqwmpQC).JLoIZS8JK(a.ObiZF4Rrc);
				b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.rXS4p27IB).Tc1dfB7Je(true);
				switch (a.ejf)
				{
				case 1: d = 0; break;
				case 2: d = 1; break;
				default: d = 2; break;
				}
				b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.SXVVOlh2Vi).Z9VjyjnEM(d);
				switch (a.ZEHJOY1j5)
				{
				case 1: d = 2; break;
				case 2: d = 0; break;
				default: d = 1; break;
				}
				b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.Ma0VBpn8G0).Z9VjyjnEM(d);
				b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.cSyV14PoVA).Z9VjyjnEM(a.onRIuDQ8j ? 2 : 0);
			}
			else
			{
				b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.jkcVNjvjUY).Tc1dfB7Je(true);
				b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.tZtV0UKbIx).tbx5jW3XB(a.syvhhlGIR);
			}
			b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.cHxTblEoL).Tc1dfB7Je(true);
			return b;
		}
		/// <summary>
		/// Creates a frame shape holding the table.
		/// </summary>
		/// <param name="a">Table to place into the frame</param>
		private nnJEfh2rs0WIesUiCfi CreateTableShape(mW3YPLd5tV7P90cXcZQ a)
		{
			// CreateFrameShape gets 0 for the unrotated layout, but its bounds are then replaced
			// by the table's fcBCnqO6J(), and the eY9pP2Nhw it set is turned back off. Passing the
			// table as both arguments makes BuildRunLayout measure cells from the table's own left
			// edge.
			nnJEfh2rs0WIesUiCfi b = CreateFrameShape(a, 0);
			b.cntZt7Pu8(a.fcBCnqO6J());
			b.f7ynZviZa(a.eja);
			BuildRunLayout(b, a, a);
			b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.eY9pP2Nhw).Tc1dfB7Je(false);
			b.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.cbw).Tc1dfB7Je(true);
			return b;
		}
		private nnJEfh2rs0WIesUiCfi CreateFrameShape(C9WH2ddJyumpR7QDxcT a, int b)
		{
			// Bounds stay in points with a negative height and the top edge first, matching the
			// page's upward y; ApplyPageLayout converts them to twips later. For 90 and 270, width
			// and height swap and the position is mirrored against the page size. Any other value,
			// 180 included, uses the unrotated layout: left 72, eiz 720, 200 by 100 gives (72,
			// 720, 200, -100).
			nnJEfh2rs0WIesUiCfi c = new nnJEfh2rs0WIesUiCfi(ly.FCESxxrww);
			c.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.eY9pP2Nhw).Tc1dfB7Je(true);
			c.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.FDQkrUOKl).Z9VjyjnEM(0);
			c.f7ynZviZa(a.eja);
			switch (b)
			{
			case 90:
				c.cntZt7Pu8(new System.Drawing.RectangleF(eJGVXWyawh.Width - a.eiz, a.Hu8k4bYBS,
					a.apJsFisKE(), -a.RD9OKEjje()));
				c.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.PHFbmKn5M).Z9VjyjnEM(2);
				break;
			case 270:
				c.cntZt7Pu8(new System.Drawing.RectangleF(a.wpppSs07j, eJGVXWyawh.Height - a.kl7YyW9Am,
					a.apJsFisKE(), -a.RD9OKEjje()));
				c.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.PHFbmKn5M).Z9VjyjnEM(3);
				break;
			default:
				c.cntZt7Pu8(new System.Drawing.RectangleF(a.kl7YyW9Am, a.eiz,
					a.RD9OKEjje(), -a.apJsFisKE()));
				c.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.PHFbmKn5M).Z9VjyjnEM(0);
				break;
			}
			return c;
		}
		private nnJEfh2rs0WIesUiCfi CreateShape(C9WH2ddJyumpR7QDxcT a)
		{
			// Type checks run in this order and the first match wins. Any other element yields
			// null, which every caller skips.
			if (a is CCB0vxdbOONrEM02iw2) { return CreateFreeformShape(a as CCB0vxdbOONrEM02iw2); }
			else if (a is DSZh8eddJiEahsjL3i4) { return CreatePictureShape(a as DSZh8eddJiEahsjL3i4); }
			else if (a is noE3qJdiKZfMSWvkrbV) { return CreateTextBoxShape(a as noE3qJdiKZfMSWvkrbV); }
			else if (a is mW3YPLd5tV7P90cXcZQ) { return CreateTableShape(a as mW3YPLd5tV7P90cXcZQ); }
			else if (a is tt) { return CreateFrameShape(a as tt, 0); }
			else return null;
		}
		/// <summary>
		/// Creates shapes for the visual elements and adds them to the page container.
		/// </summary>
		/// <param name="a">Visual elements of the page</param>
		/// <param name="b">Whether overlapping elements are grouped into one group shape, otherwise each element gets its own shape</param>
		protected void EmitNodes(NwD4a0dZLRuM4iRUFi1 a, bool b)
		{
			// With grouping, eij clusters the elements with a tolerance of 2. A cluster with
			// several members becomes a group container that is added to rootContainer before its
			// children; ekf() is applied first, and the bounds are taken from the cluster once the
			// children are in. Single-member clusters are added directly.
			if (b)
			{
				NwD4a0dZLRuM4iRUFi1 c = eij(a, 2f);
				foreach (NwD4a0dZLRuM4iRUFi1 d in c.YGxP9EfIr)
				{
					if (d.G0dFOeNa6() > 1)
					{
						sJ6y7t2M9LOKoLIYsBy.oq2oxc2kQZwTUTC5Cr0 e = new sJ6y7t2M9LOKoLIYsBy.oq2oxc2kQZwTUTC5Cr0();
						e.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.cHxTblEoL).Tc1dfB7Je(true);
						e.f7ynZviZa(d.eja);
						rootContainer.dgq(e);
						d.ekf();
						foreach (C9WH2ddJyumpR7QDxcT f in d.YGxP9EfIr)
						{
							nnJEfh2rs0WIesUiCfi g = CreateShape(f);
							if (g != null) { e.dry(g); }
						}
						e.cntZt7Pu8(d.fcBCnqO6J());
					}
					else
					{
						nnJEfh2rs0WIesUiCfi h = CreateShape(d.nXPifTLWO(0));
						if (h != null) { rootContainer.dgq(h); }
					}
				}
			}
			else
			{
				foreach (C9WH2ddJyumpR7QDxcT j in a.YGxP9EfIr)
				{
					nnJEfh2rs0WIesUiCfi k = CreateShape(j);
					if (k != null) { rootContainer.dgq(k); }
				}
			}
		}
		/// <summary>
		/// Converts the shape bounds into twips and inserts the page container into the section.
		/// </summary>
		/// <param name="a">Section receiving the shapes</param>
		protected void ApplyPageLayout(qd a)
		{
			// Each top-level shape has its point bounds converted to twips, with y measured from
			// the top of the page: with page height 792, bounds (72, 720, 200, -100) give 1440,
			// 1440, 4000 and 2000. Children of a container are converted the same way, without the
			// axd and cHxTblEoL settings and only one level deep.
			for (int b = 0; b < rootContainer.Z9VjyjnEM(); b++)
			{
				nnJEfh2rs0WIesUiCfi c = rootContainer.f73PR9B4W(b) as nnJEfh2rs0WIesUiCfi;
				c.axd((CMZFdb9XFBgYwymsxCy)1);
				c.cHxTblEoL((A2K2iec0hn9f8gt4vkl)1);
				c.Tc1dfB7Je((int)(c.F8t07QapQ().Left * 20f));
				c.Z9VjyjnEM((int)((eJGVXWyawh.Height - c.F8t07QapQ().Top) * 20f));
				c.Mh1volkyZ((int)(c.F8t07QapQ().Width * 20f));
				c.AYaDIajMa((int)(-c.F8t07QapQ().Height * 20f));
				if (c is oq2oxc2kQZwTUTC5Cr0)
				{
					oq2oxc2kQZwTUTC5Cr0 d = c as oq2oxc2kQZwTUTC5Cr0;
					for (int e = 0; e < d.Z9VjyjnEM(); e++)
					{
						nnJEfh2rs0WIesUiCfi f = d.f73PR9B4W(e) as nnJEfh2rs0WIesUiCfi;
						f.Tc1dfB7Je((int)(f.F8t07QapQ().Left * 20f));
						f.Z9VjyjnEM((int)((eJGVXWyawh.Height - f.F8t07QapQ().Top) * 20f));
						f.Mh1volkyZ((int)(f.F8t07QapQ().Width * 20f));
						f.AYaDIajMa((int)(-f.F8t07QapQ().Height * 20f));
					}
				}
			}
			// Must run after all shapes are in rootContainer. The container is inserted at index 0
			// of the section.
			a.vsCLBEqd0(0, rootContainer);
		}
		/// <summary>
		/// Computes the bounds of the text boxes on the page, taking page rotation and text direction into account.
		/// </summary>
		private void PlaceTextBoxes()
		{
			// The center is the midpoint of a point from the first item (eiz, wpppSs07j) and one
			// from the last (RN5HjOSMR, eiv), minus the WkgVOJ958q offset. It is then rotated by
			// A3yVYIs40G: 90 maps (x, y) to (y, height - x), 180 mirrors both axes and 270 maps to
			// (width - y, x).
			foreach (noE3qJdiKZfMSWvkrbV a in Uj6wWwtnq.YGxP9EfIr)
			{
				b7Y4EmdIfS9CH6lZ0lN b = a.iZiACDYmT() as b7Y4EmdIfS9CH6lZ0lN;
				b7Y4EmdIfS9CH6lZ0lN c = a.JHNycHwwT() as b7Y4EmdIfS9CH6lZ0lN;
				System.Drawing.PointF d = new System.Drawing.PointF(b.eiz, (b as C9WH2ddJyumpR7QDxcT).wpppSs07j);
				System.Drawing.PointF e = new System.Drawing.PointF(c.RN5HjOSMR, c.eiv);
				System.Drawing.PointF f = new System.Drawing.PointF((d.X + e.X) / 2f - WkgVOJ958q.X, (d.Y + e.Y) / 2f - WkgVOJ958q.Y);
				System.Drawing.PointF g;
				switch (A3yVYIs40G)
				{
				case 90: g = new System.Drawing.PointF(f.Y, eJGVXWyawh.Height - f.X); break;
				case 180: g = new System.Drawing.PointF(eJGVXWyawh.Width - f.X, eJGVXWyawh.Height - f.Y); break;
				case 270: g = new System.Drawing.PointF(eJGVXWyawh.Width - f.Y, f.X); break;
				default: g = new System.Drawing.PointF(f.X, f.Y); break;
				}
				// Length h runs from the first item's left to the last item's right, and thickness
				// j is the first item's eiw. For ejv in (45, 135] or (225, 315] the box stands
				// upright: center (300, 400) with h=100 and j=12 gives (294, 350, 12, 100).
				// Otherwise it gives (250, 394, 100, 12).
				float h = (c as C9WH2ddJyumpR7QDxcT).Hu8k4bYBS - (b as C9WH2ddJyumpR7QDxcT).kl7YyW9Am;
				float j = b.eiw;
				if (a.ejv > 45 && a.ejv <= 135 || a.ejv > 225 && a.ejv <= 315)
				{
					a.Ywg6aQK4M(new System.Drawing.RectangleF(g.X - j / 2f, g.Y - h / 2f, j, h));
				}
				else
				{
					a.Ywg6aQK4M(new System.Drawing.RectangleF(g.X - h / 2f, g.Y - j / 2f, h, j));
				}
			}
		}
		private void DetectPageBackground()
		{
			// A filled drawing with Hu8k4bYBS() true counts when its part inside the page comes
			// within 2 points of the full page width and height. The last such drawing in the list
			// wins.
			CCB0vxdbOONrEM02iw2 a = null;
			foreach (CCB0vxdbOONrEM02iw2 b in WhpfAP7DX.YGxP9EfIr)
			{
				if (!b.DZ2n2JPjZ && b.Hu8k4bYBS())
				{
					float c = System.Math.Min(eJGVXWyawh.Height, b.eiz) - System.Math.Max(0f, b.wpppSs07j),
						d = System.Math.Min(eJGVXWyawh.Width, (b as C9WH2ddJyumpR7QDxcT).Hu8k4bYBS) - System.Math.Max(0f, (b as C9WH2ddJyumpR7QDxcT).kl7YyW9Am);
					if (d >= eJGVXWyawh.Width - 2f && c >= eJGVXWyawh.Height - 2f)
					{
						a = b;
					}
				}
			}
			if (a == null)
			{
				return;
			}
			{
				// Drawings are dropped from the front of the list while their eja is at most the
				// background's, which removes the background and the drawings before it. A
				// background close to white leaves pageBackground unchanged.
				int b = 0;
				while (b < WhpfAP7DX.G0dFOeNa6() && WhpfAP7DX.nXPifTLWO(b).eja <= a.eja)
				{
					b++;
				}
				WhpfAP7DX.YGxP9EfIr.RemoveRange(0, b);
				if (IsSimilarColor(a.syvhhlGIR, System.Drawing.Color.White))
				{
					return;
				}
				pageBackground = a.syvhhlGIR;
			}
		}
		private void AddBackgroundShape()
		{
			// A full-page rectangle in twips at order 0, filled with pageBackground; a 612 by 792
			// point page gives 12240 by 15840.
			nnJEfh2rs0WIesUiCfi a = new nnJEfh2rs0WIesUiCfi((ly)1);
			a.SIpRTh9E7(new System.Drawing.Rectangle(0, 0, (int)(eJGVXWyawh.Width * 20f), (int)(eJGVXWyawh.Height * 20f)));
			a.axd((CMZFdb9XFBgYwymsxCy)1);
			a.cHxTblEoL((A2K2iec0hn9f8gt4vkl)1);
			a.f7ynZviZa(0);
			a.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.jkcVNjvjUY).Tc1dfB7Je(true);
			a.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.tZtV0UKbIx).tbx5jW3XB(pageBackground);
			a.nki9yvy9s().Ir96xN3dU(NGMxbE2ZqMIpOaPn3sa.cHxTblEoL).Tc1dfB7Je(true);
			// sbffkBGnt receives a new HQKsVe9i7gdMVXsm8uB here, as eo5UtNeml4 does for a section
			// when d is true.
			document.Z9VjyjnEM().d4iVvEpZh().SIpRTh9E7(0);
			document.Z9VjyjnEM().d4iVvEpZh().sbffkBGnt(new HQKsVe9i7gdMVXsm8uB());
			document.Z9VjyjnEM().d4iVvEpZh().htRYHlxmf().dgq(a);
		}
		private bool IsSimilarColor(System.Drawing.Color a, System.Drawing.Color b)
		{
			// Alpha is ignored, and each channel must differ by less than 4: (252, 255, 255)
			// matches white, (251, 255, 255) does not.
			return System.Math.Abs(a.R - b.R) < 4 &&
				System.Math.Abs(a.G - b.G) < 4 &&
				System.Math.Abs(a.B - b.B) < 4;
		}
		/// <summary>
		/// Cuts earlier filled rectangles covered by a filled rectangle and removes filled rectangles of the page background color.
		/// </summary>
		private void RemoveBackgroundRectangles()
		{
			// Each filled drawing b with Hu8k4bYBS() true is registered with V7vmh6nIu under its
			// own bounds, and with wfVMCnGLy and QccaZBGkm under rectangles built from
			// WkgVOJ958q's size with the axes exchanged. Stroked and other drawings are passed
			// over by a++.
			for (int a = 0; a < WhpfAP7DX.G0dFOeNa6(); )
			{
				CCB0vxdbOONrEM02iw2 b = WhpfAP7DX.nXPifTLWO(a) as CCB0vxdbOONrEM02iw2;
				if (b.DZ2n2JPjZ || !b.Hu8k4bYBS()) { a++; continue; }
				V7vmh6nIu.ekd(0, b.eja, b.fcBCnqO6J(), false);
				System.Drawing.RectangleF c = new System.Drawing.RectangleF(b.wpppSs07j,
					WkgVOJ958q.Width - (b as C9WH2ddJyumpR7QDxcT).kl7YyW9Am,
					b.eiz - b.wpppSs07j, (b as C9WH2ddJyumpR7QDxcT).kl7YyW9Am - (b as C9WH2ddJyumpR7QDxcT).Hu8k4bYBS);
				wfVMCnGLy.ekd(0, b.eja, c, false);
				c = new System.Drawing.RectangleF(WkgVOJ958q.Height - b.eiz, (b as C9WH2ddJyumpR7QDxcT).Hu8k4bYBS,
					b.eiz - b.wpppSs07j, (b as C9WH2ddJyumpR7QDxcT).kl7YyW9Am - (b as C9WH2ddJyumpR7QDxcT).Hu8k4bYBS);
				QccaZBGkm.ekd(0, b.eja, c, false);
				int d = 0;
				bool e = false;
				// Every earlier drawing g that intersects b is cut. If b covers g's full width, g
				// is replaced by its parts below and above b; if b covers g's full height, by its
				// parts left and right of b. Parts of 1 point or less are dropped, and any other
				// overlap sets e and leaves g whole.
				for (int f = 0; f < a; )
				{
					CCB0vxdbOONrEM02iw2 g = WhpfAP7DX.nXPifTLWO(f) as CCB0vxdbOONrEM02iw2;
					if (g.ejc(b.fcBCnqO6J(), 0f))
					{
						if ((b as C9WH2ddJyumpR7QDxcT).kl7YyW9Am <= (g as C9WH2ddJyumpR7QDxcT).kl7YyW9Am && (b as C9WH2ddJyumpR7QDxcT).Hu8k4bYBS >= (g as C9WH2ddJyumpR7QDxcT).Hu8k4bYBS)
						{
							d = 0;
							WhpfAP7DX.ekb(f);
							if (b.wpppSs07j - g.wpppSs07j > 1f)
							{
								CCB0vxdbOONrEM02iw2 i = new CCB0vxdbOONrEM02iw2(g);
								System.Drawing.RectangleF j = new System.Drawing.RectangleF(
									(g as C9WH2ddJyumpR7QDxcT).kl7YyW9Am, b.wpppSs07j, (g as C9WH2ddJyumpR7QDxcT).RD9OKEjje(),
									g.wpppSs07j - b.wpppSs07j);
								i.apJsFisKE(j);
								i.ejb();
								WhpfAP7DX.JmDWaL4fF(i, f); d++;
							}
							if (g.eiz - b.eiz > 1f)
							{
								CCB0vxdbOONrEM02iw2 k = new CCB0vxdbOONrEM02iw2(g);
								System.Drawing.RectangleF l = new System.Drawing.RectangleF(
									(g as C9WH2ddJyumpR7QDxcT).kl7YyW9Am, g.eiz, (g as C9WH2ddJyumpR7QDxcT).RD9OKEjje(),
									b.eiz - g.eiz);
								k.apJsFisKE(l);
								k.ejb();
								WhpfAP7DX.JmDWaL4fF(k, f); d++;
							}
							// New parts are inserted at f, so f skips them, and a moves by d - 1
							// to keep pointing at b after one removal and d insertions: with two
							// parts a grows by 1, with none it drops by 1.
							f += d; a += d - 1;
							continue;
						}
						else if (b.wpppSs07j <= g.wpppSs07j && b.eiz >= g.eiz)
						{
							d = 0;
							WhpfAP7DX.ekb(f);
							if ((b as C9WH2ddJyumpR7QDxcT).kl7YyW9Am - (g as C9WH2ddJyumpR7QDxcT).kl7YyW9Am > 1f)
							{
								CCB0vxdbOONrEM02iw2 i = new CCB0vxdbOONrEM02iw2(g);
								System.Drawing.RectangleF j = new System.Drawing.RectangleF(
									(g as C9WH2ddJyumpR7QDxcT).kl7YyW9Am, g.eiz,
									(b as C9WH2ddJyumpR7QDxcT).kl7YyW9Am - (g as C9WH2ddJyumpR7QDxcT).kl7YyW9Am,
									-g.apJsFisKE());
								i.apJsFisKE(j);
								i.ejb();
								WhpfAP7DX.JmDWaL4fF(i, f); d++;
							}
							if ((g as C9WH2ddJyumpR7QDxcT).Hu8k4bYBS - (b as C9WH2ddJyumpR7QDxcT).Hu8k4bYBS > 1f)
							{
								CCB0vxdbOONrEM02iw2 i = new CCB0vxdbOONrEM02iw2(g);
								System.Drawing.RectangleF j = new System.Drawing.RectangleF(
									(b as C9WH2ddJyumpR7QDxcT).Hu8k4bYBS, g.eiz,
									(g as C9WH2ddJyumpR7QDxcT).Hu8k4bYBS - (b as C9WH2ddJyumpR7QDxcT).Hu8k4bYBS,
									-g.apJsFisKE());
								i.apJsFisKE(j);
								i.ejb();
								WhpfAP7DX.JmDWaL4fF(i, f); d++;
							}
							f += d; a += d - 1;
							continue;
						}
						else
						{
							e = true;
						}
					}
					f++;
				}
				// b itself is removed when its color matches pageBackground, no earlier drawing
				// overlapped it only partly, and neither WEylo4HuC nor Uj6wWwtnq returns an
				// element for its bounds and order. Otherwise the scan moves on.
				if (IsSimilarColor(b.syvhhlGIR, pageBackground) && !e && WEylo4HuC.RN5HjOSMR(0, b.eja, b.fcBCnqO6J(), true) == null
					&& Uj6wWwtnq.RN5HjOSMR(0, b.eja, b.fcBCnqO6J(), true) == null)
				{
					WhpfAP7DX.ekb(a);
				}
				else
				{
					a++;
				}
			}
		}
		protected void SetClampedBounds(Z29V2L2LGUOp2lp1KSE a, C9WH2ddJyumpR7QDxcT b)
		{
			// Margins are twips from the page edges, clamped at 0 for content reaching past the
			// page. On a 612 by 792 page, bounds from 72 to 540 across and 72 to 720 up give 1440
			// on each side.
			a.B78JYZnUS(System.Math.Max(0, (int)(b.kl7YyW9Am * 20f)));
			a.AYaDIajMa(System.Math.Max(0, (int)((eJGVXWyawh.Height - b.eiz) * 20f)));
			a.Mh1volkyZ(System.Math.Max(0, (int)((eJGVXWyawh.Width - b.Hu8k4bYBS) * 20f)));
			a.f7ynZviZa(System.Math.Max(0, (int)(b.wpppSs07j * 20f)));
		}
		/// <summary>
		/// Prepares the page: detects the background, places text boxes and sets up the section size
		/// </summary>
		public virtual void eo5UtNeml4()
		{
			// DetectPageBackground must come first, because RemoveBackgroundRectangles compares
			// colors with pageBackground. Only Reset sets pageBackground to White; before that it
			// holds default(Color) with all channels 0, which does not count as white, so Reset is
			// expected to run first.
			DetectPageBackground();
			RemoveBackgroundRectangles();
			PlaceTextBoxes();
			// Page size in twips: 612 by 792 points gives 12240 by 15840.
			int a = (int)(eJGVXWyawh.Width * 20f),
				b = (int)(eJGVXWyawh.Height * 20f);
			qd c;
			// With no Z9VjyjnEM yet, the document size is set and the new section gets d4iVvEpZh.
			// Otherwise the section gets Ir96xN3dU, and d reads document.Z9VjyjnEM() before
			// f73PR9B4W is called.
			if (document.Z9VjyjnEM() == null)
			{
				document.JLoIZS8JK(a);
				document.tbx5jW3XB(b);
				c = document.f73PR9B4W();
				c.d4iVvEpZh().As326PE7E(YD2NrdcCgC02FPOSH3V.d4iVvEpZh);
			}
			else
			{
				bool d = IsSimilarColor(pageBackground, System.Drawing.Color.White) &&
					document.Z9VjyjnEM().d4iVvEpZh().htRYHlxmf() != null &&
					document.Z9VjyjnEM().d4iVvEpZh().htRYHlxmf().Z9VjyjnEM() > 0;
				c = document.f73PR9B4W();
				c.d4iVvEpZh().As326PE7E(YD2NrdcCgC02FPOSH3V.Ir96xN3dU);
				if (d)
				{
					c.d4iVvEpZh().sbffkBGnt(new HQKsVe9i7gdMVXsm8uB());
				}
			}
			c.d4iVvEpZh().f73PR9B4W(a);
			c.d4iVvEpZh().crv(b);
			// A non-white background adds a full-page shape through AddBackgroundShape.
			if (!IsSimilarColor(pageBackground, System.Drawing.Color.White))
			{
				AddBackgroundShape();
			}
		}
		/// <summary>
		/// Resets the page state
		/// </summary>
		public override void Reset()
		{
			// White is the value for which eo5UtNeml4 adds no background shape.
			base.Reset();
			pageBackground = System.Drawing.Color.White;
			rootContainer.Tc1dfB7Je();
		}
	}
}

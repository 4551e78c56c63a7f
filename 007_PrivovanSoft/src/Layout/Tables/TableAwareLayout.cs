/*
 * Lays out an RTF page and handles tables and the text blocks that lie inside them separately from
 * ordinary flowed text. BuildLayout drives the work in this order: it runs the base layout and
 * gathers several block groups into tableBlocks. When the constructor flag is set, it also asks
 * dby for extra blocks and prunes them against tableBlocks. It then builds sections with the
 * arguments 90, 270 and 0 and writes the last one through WriteSection. WriteSection emits table
 * sections column by column, sends rows and text to the base helpers, and for rows calls
 * PlaceFloatingBoxes, which moves matching boxes from bwz onto the row's canvas.
 */
using System.Collections.Generic;
using System.Drawing;
using q5fvtWbGIx8RoHTGe0r.y0ISoCb41TSdy4UXmXF;
using xhHpqqfY4ekmHfOUBE8;
using gMJYfhIPUFnyancMNG7;
using bt;
using MRbCHa6Vq5TDvOGVNT1;
using fm;
using cXBxG3d714kfmWPejCr;
using iEMK9ifV7nbnOqSpwC6;
using MxUOV46LMCcfLyvITCn;
using oNbSQ76uqDZrYUR2WYL;
using cc;
using GDMQc6fP29XBlYfiEy7;
using LCI2EJdyGN60edwpb2O;

namespace Layout.Tables
{
	internal class TableAwareLayout : PageLayoutBase
	{
		/// <summary>
		/// Read only in BuildLayout, where it decides whether dby is asked for extra blocks at all.
		/// </summary>
		private bool tableDetection;

		/// <summary>
		/// Created once in the constructor and never replaced, so it is never null. Blocks pulled
		/// out of the flow, out of detection and from several base groups collect here before bxe
		/// receives it.
		/// </summary>
		private BlockGroup tableBlocks;

		public TableAwareLayout(RtfDocument document, bool tabledetection) : base(document)
		{
            tableBlocks = new BlockGroup();
			this.tableDetection = tabledetection;
		}

		
		/// <summary>
		/// Compares each pair i &lt; j with GA1XIUwa5 against j's XpkCBjibx() value and tolerance
		/// 0. On a match, j moves into tableBlocks and is removed from a. j is not advanced after a
		/// removal, because the next element shifts into slot j.
		/// </summary>
		private void RemoveOverlappingBlocks(BlockGroup a)
		{
			for (int i = 0; i < a.dcr(); i++)
			{
				int j = i + 1;
				while (j < a.dcr())
				{
					if (a.GeCbAoSDy(i).GA1XIUwa5(a.GeCbAoSDy(j).XpkCBjibx(), 0f))
					{
						this.tableBlocks.vURhLJGQY(a.GeCbAoSDy(j));
						a.dcu(j);
					}
					else
					{
						j++;
					}
				}
			}
		}

		
		/// <summary>
		/// Matches are first gathered into a separate group and applied only after the loop,
		/// because changing a's list while foreach walks it would throw. A block counts as a match
		/// when uXpGEASmB on tableBlocks returns non-null for its bounds.
		/// </summary>
		private void ExcludeContainedBlocks(BlockGroup a)
		{
			BlockGroup retained = new BlockGroup();
            foreach (TextElement current in a.dcp)
			{
				if (this.tableBlocks.uXpGEASmB(current.xprcK5Ckd, uint.MaxValue, current.XpkCBjibx(), true) != null)
				{
                    retained.vURhLJGQY(current);
				}
			}
            tableBlocks.TnBkV5ll7(retained);
            a.WMYScuOmM(retained.dcp);
		}

		
		private void WriteSection(Section a, FlowContext b)
		{
			for (int i = 0; i < a.dcr(); i++)
			{
				LayoutElement element = a.GeCbAoSDy(i);
				// Vertical gap to the previous sibling, or to the section's own top for the first
				// child. For example, a previous dcc of 500 and a current vURhLJGQY of 480 give
				// 20.
				float num = (i > 0) ? (a.GeCbAoSDy(i - 1).dcc - element.vURhLJGQY) : ((a as LayoutElement).vURhLJGQY - element.vURhLJGQY);
				if (element is Section && (element as Section).oP78wxgnP == ElementKind.mQ0K4ke4y)
				{
					Section table = element as Section;
					LayoutCursor cursor;
					// A positive gap is written as spacing before the table starts on a fresh
					// cursor. With no gap, only a later child gets a fresh cursor, and a table as
					// the first child reuses the current one.
					if (num > 0f)
					{
						if (NodeFactory.dxg().cwh().T8rVftW8p() > 1)
						{
							LayoutCursor previous = NodeFactory.HZZPkT2C1();
							previous.cwh().dfSPVowwF(b);
							previous.cwh().TodZ3I04w(Alignment.UZs7XfdUY);
						}
						this.ZUD7e7Ydq(NodeFactory.dxg(), num);
						cursor = NodeFactory.HZZPkT2C1();
						cursor.cwh().dfSPVowwF(b);
						cursor.cwh().TodZ3I04w(Alignment.UZs7XfdUY);
					}
					else if (i > 0)
					{
						cursor = NodeFactory.HZZPkT2C1();
						cursor.cwh().dfSPVowwF(b);
						cursor.cwh().TodZ3I04w(Alignment.UZs7XfdUY);
					}
					else
					{
						cursor = NodeFactory.dxg();
					}
					for (int j = 0; j < table.dcp.Count; j++)
					{
						Section column = table.dcp[j] as Section;
						TextCursor current;
						if (j == 0)
						{
							// The first column opens the cell sequence with anr(1); the later
							// columns are added with ans().
							current = cursor.cwh().anr(1);
						}
						else
						{
							current = cursor.cwh().ans();
						}
						// Column width is scaled by 20 and truncated; 72.5 becomes 1450.
						current.VTrpXR0an((int)(column.dcf() * 20f));
						this.Tfb38g1W7(cursor, column);
						if (j < table.dcp.Count - 1)
						{
							// Space to the next column's left edge, scaled the same way. The last
							// column gets none and is not followed by the akx keyword.
							current.Ip47uQbQk((int)((table.dcp[j + 1].Tfb38g1W7 - (column as LayoutElement).TnBkV5ll7) * 20f));
							cursor.gW3Cp4M7c(RtfKeyword.akx);
						}
					}
				}
				else
				{
					if (NodeFactory.dxg().cwh().T8rVftW8p() > 1)
					{
						NodeFactory.HZZPkT2C1();
						NodeFactory.dxg().cwh().dfSPVowwF(b);
						NodeFactory.dxg().cwh().TodZ3I04w(Alignment.UZs7XfdUY);
					}
					if (num != 0f)
					{
						this.ZUD7e7Ydq(NodeFactory.dxg(), num);
					}
					if (element is RowElement)
					{
						Canvas canvas = NodeFactory.dxg().c1JjNSvRmj();
						// lO7AJgcax is set true in BuildLayout just before WriteSection runs, so
						// floating boxes are placed only during that pass.
						if (this.lO7AJgcax)
						{
							RowElement row = element as RowElement;
							float num3 = 0f;
							// num3 trims the row's band at its bottom. For the last child it is
							// the distance to the section's dcc, and before a non-row sibling it
							// is the distance to that sibling's top. Between two rows it stays 0.
							if (i == a.dcr() - 1)
							{
								num3 = row.dcc - a.dcc;
							}
							else if (a.GeCbAoSDy(i + 1) is RowElement == false)
							{
								num3 = row.dcc - a.GeCbAoSDy(i + 1).vURhLJGQY;
							}
							RectangleF a2 = new RectangleF((a as LayoutElement).Tfb38g1W7, (row as LayoutElement).vURhLJGQY + num, a.dcf(), -row.vgQtQkgDG() - num - num3);
							this.PlaceFloatingBoxes(a2, row, canvas, true);
						}
						this.vgQtQkgDG(canvas, a, element as RowElement);
					}
					else if (element is TextElement)
					{
						this.wvHiCK3SV(NodeFactory.dxg(), a, element as TextElement);
					}
				}
			}
		}

		
		protected override void ApplyTableLayout(LayoutContext a)
		{
			// The new section takes over the existing child list, and a fresh list replaces the
			// old one. Clearing the old list instead would empty newTable too, since both would
			// share the same list object.
			Section newTable = new Section();
			newTable.dcp = a.vURhLJGQY.dcp;
			a.vURhLJGQY.dcp = new System.Collections.Generic.List<LayoutElement>();
			// Calls the base version directly, so the text-element filtering of this class's
			// override is skipped here.
			base.LayoutFlowedElements(a.vURhLJGQY, newTable, a.GA1XIUwa5());
			a.vURhLJGQY.xEbqYg6sI(false);
			base.dbv(a.vURhLJGQY, 0.85f, 1.5f, 0.15f, 1f);
		}

		
		protected override Section LayoutFlowedElements(Section a, Section b, int c)
		{
			List<LayoutElement> list = new List<LayoutElement>();
			// Pulls every TextElement out of b before the base layout runs. i advances only when
			// nothing was removed.
			for (int i = 0; i < b.dcr();)
			{
				LayoutElement current = b.GeCbAoSDy(i);
				if (current is TextElement)
				{
					list.Add(current);
					b.dcu(i);
				}
				else
				{
					i++;
				}
			}
			// b's bounds are captured before the base call, so each pulled element is tested
			// against the bounds b had on entry.
			RectangleF rectangleF = b.XpkCBjibx();
			base.LayoutFlowedElements(a, b, c);
			foreach (LayoutElement current2 in list)
			{
				// A band across b's full width at the element's vertical position, with height
				// -vgQtQkgDG().
				RectangleF rectangle = new RectangleF(rectangleF.Left, current2.vURhLJGQY, rectangleF.Width, -current2.vgQtQkgDG());
				// A nonzero result from x8QlKGKgh sends the element to tableBlocks; otherwise it
				// is appended to a's children. The list holds only TextElements, so the inner type
				// test always passes.
				if (a.x8QlKGKgh(null, rectangle, true) != 0)
				{
					if (current2 is TextElement)
					{
						this.tableBlocks.vURhLJGQY(current2);
					}
				}
				else
				{
					a.dcp.Add(current2);
				}
			}
			list.Clear();
			// The results live in a and tableBlocks; the return value is null.
			return null;
		}

		
		protected override void PlaceFloatingBoxes(RectangleF a, RowElement b, Canvas c, bool d)
		{
			int i = 0;
			while (i < this.bwz.bbl())
			{
				PositionedBox current = this.bwz.HZZPkT2C1(i) as PositionedBox;
				bool flag = false;
				// When Top is the higher value, d true accepts any inclusive vertical and
				// horizontal overlap. d false requires the box to lie strictly inside a
				// vertically.
				if (d == true)
				{
                    flag = (a.Top >= current.NrZp8ONsJ().Bottom && a.Bottom <= current.NrZp8ONsJ().Top && a.Left <= current.NrZp8ONsJ().Right && a.Right >= current.NrZp8ONsJ().Left);
				}
				else
				{
                    flag = (current.NrZp8ONsJ().Top < a.Top && current.NrZp8ONsJ().Bottom > a.Bottom && a.Left <= current.NrZp8ONsJ().Right && a.Right >= current.NrZp8ONsJ().Left);
				}
				if (flag)
				{
                    current.jxUngUVcR((int)(current.NrZp8ONsJ().Left * 20f));
					// The vertical offset is measured from the row's top: a row at 700 and a box
					// top at 650 give (50)*20 = 1000.
					current.aSbENAnKS((int)(((b as LayoutElement).vURhLJGQY - current.NrZp8ONsJ().Top) * 20f));
					current.qttdOmMCi((int)(current.NrZp8ONsJ().Width * 20f));
					current.fqx4ymx2t((int)(-current.NrZp8ONsJ().Height * 20f));
                    if (current.mLNKgY7sZ() == false)
					{
                        current.avpNXGFHd(PlacementKind.gW3Cp4M7c);
                        current.xGIeKUgs2(OverflowMode.UZs7XfdUY);
					}
					// Children of a group get the same scaling, also relative to the row's top.
					if (current is BoxGroup)
					{
						BoxGroup group = current as BoxGroup;
						for (int j = 0; j < group.bbl(); j++)
						{
							PositionedBox box = group.HZZPkT2C1(j) as PositionedBox;
							box.jxUngUVcR((int)(box.NrZp8ONsJ().Left * 20f));
							box.aSbENAnKS((int)(((b as LayoutElement).vURhLJGQY - box.NrZp8ONsJ().Top) * 20f));
							box.qttdOmMCi((int)(box.NrZp8ONsJ().Width * 20f));
							box.fqx4ymx2t((int)(-box.NrZp8ONsJ().Height * 20f));
						}
					}
					c.gW3Cp4M7c(current);
					// Removing the box from bwz means it is placed at most once. i is not
					// advanced, because the next box shifts into slot i.
					this.bwz.rcntocXpT(i);
				}
				else
				{
					i++;
				}
			}
		}

		
		public override void BuildLayout()
		{
			base.BuildLayout();
			this.tJVpvgApK(this.PfEHTbv5Y);
			BlockGroup a = this.TnBkV5ll7(this.Ah3w6bm8b);
			this.PfEHTbv5Y.TnBkV5ll7(a);
			this.tableBlocks.TnBkV5ll7(this.PfEHTbv5Y);
            this.tableBlocks.TnBkV5ll7(this.Cc0dsHoMS);
			this.tJVpvgApK(this.Ah3w6bm8b, false);
			if (this.tableDetection == true)
			{
				BlockGroup detected = this.dby(this.Ah3w6bm8b);
				if (detected != null)
				{
					// This must run before ExcludeContainedBlocks, because blocks moved into
					// tableBlocks here take part in its uXpGEASmB test.
					this.RemoveOverlappingBlocks(detected);
					this.ExcludeContainedBlocks(detected);
					foreach (TextElement current in detected.dcp)
					{
						// Only the detected blocks that survive both pruning steps join haI6FYDsS,
						// which feeds the main section.
						this.haI6FYDsS.vURhLJGQY(current);
					}
				}
			}
			this.tableBlocks.TnBkV5ll7(this.Ah3w6bm8b);
			this.dbs = this.vgQtQkgDG(this.dbs, 0f, 6f, false);
            {
                Section section90 = this.OrveXexDW(this.dbs, false, 90);
                this.wvHiCK3SV(section90);
                section90.dcd();
                this.OrveXexDW(section90, 90, float.MinValue);
                this.bHENNFIQq = this.vgQtQkgDG(this.bHENNFIQq, 0f, 6f, false);
                {
                    Section section270 = this.OrveXexDW(this.bHENNFIQq, false, 270);
                    this.wvHiCK3SV(section270);
                    section270.dcd();
                    this.OrveXexDW(section270, 270, float.MinValue);
                    {
                        Section mainGroup = this.vgQtQkgDG(this.haI6FYDsS, 1f, 7f, true);
                        {
                            Section mainSection = this.OrveXexDW(mainGroup, true, 0);
                            this.dbv(mainSection, 0.85f, 1.5f, 0.15f, 1f);
                            mainSection.dcd();
                            base.TnBkV5ll7(mainSection);
                            base.vURhLJGQY(mainSection);
                            // tableBlocks is passed to bxe only after detection, so blocks moved
                            // there by the pruning steps are included.
                            this.bxe(this.tableBlocks, true);
                            this.bwz.UZs7XfdUY();
                            {
                                LayoutCursor cursor = NodeFactory.dxg();
                                this.or122U7XH(cursor.cwh(), mainSection);
                                this.lO7AJgcax = true;
                                this.WriteSection(mainSection, cursor.cwh());
                                this.WrRV4xr9l(cursor);
                            }
                        }
                    }
                }
            }
		}
        /// <summary>
        /// Reset all internal values to default ones.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            // The group is reused across layouts, so it is emptied here rather than replaced.
            this.tableBlocks.WrRV4xr9l();
        }
	}
}

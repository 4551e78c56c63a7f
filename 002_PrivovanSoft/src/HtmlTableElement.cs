/*
 * Yields a table's rows in head, body, foot order. First come the rows of each section that the
 * first filter accepts over agwc(). Next, scanning agwc() in order, come the rows of each tbody
 * section and any row that is a direct child. Last come the rows of each section the second filter
 * accepts. The local step drives a loop through six phases, ssb stores where to resume after a
 * yield, and ssj through sso release each finished enumerator before the next phase opens its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using AngleSharp;
using AngleSharp.Dom;
using AngleSharp.Dom.Events;
using AngleSharp.Html.Dom;
using AngleSharp.Text;

internal sealed partial class HtmlTableElement : HtmlElement, IHtmlTableElement, IHtmlElement, IElement, INode, IEventTarget, IMarkupFormattable, IParentNode, IChildNode, INonDocumentTypeChildNode, IGlobalEventHandlers
{
	private sealed partial class TableRowEnumerator : IEnumerable<IHtmlTableRowElement>, IEnumerable, IEnumerator<IHtmlTableRowElement>, IDisposable, IEnumerator
	{
		[DebuggerHidden]
		public TableRowEnumerator(int state)
		{
			ssb = state;
			ssd = Environment.CurrentManagedThreadId;
		}

		bool IEnumerator.MoveNext()
		{
			// Phase numbers used only by step; they differ from the resume values stored in ssb.
			const int HeadSections = 0;
			const int HeadRows = 1;
			const int BodyNodes = 2;
			const int BodyRows = 3;
			const int FootSections = 4;
			const int FootRows = 5;

			bool rel = false;
			try
			{
				HtmlTableElement owner = sse;
				int step;
				// Resume values map back to phases: 1 head rows, 2 tbody rows, 3 direct child
				// rows, 4 foot rows. Negative values are set while running, according to which
				// enumerators are open.
				switch (ssb)
				{
				case 0:
				{
					ssb = -1;
					IEnumerable<IHtmlTableSectionElement> heads = owner.agwc().OfType<IHtmlTableSectionElement>().Where(btu.sru ?? (btu.sru = btu.sro.srz));
					// The foot sequence is built here but only enumerated after the body phase
					// ends.
					ssf = owner.agwc().OfType<IHtmlTableSectionElement>().Where(btu.srv ?? (btu.srv = btu.sro.ssa));
					ssg = heads.GetEnumerator();
					ssb = -3;
					step = HeadSections;
					break;
				}
				case 1:
					ssb = -4;
					step = HeadRows;
					break;
				case 2:
					ssb = -6;
					step = BodyRows;
					break;
				case 3:
					ssb = -5;
					step = BodyNodes;
					break;
				case 4:
					ssb = -8;
					step = FootRows;
					break;
				default:
					rel = true;
					return false;
				}
				while (true)
				{
					switch (step)
					{
					case HeadSections:
						if (ssg.MoveNext())
						{
							IHtmlTableSectionElement head = ssg.Current;
							ssh = head.Rows.GetEnumerator();
							ssb = -4;
							step = HeadRows;
						}
						else
						{
							ssj();
							ssg = null;
							ssi = owner.agwc().GetEnumerator();
							ssb = -5;
							step = BodyNodes;
						}
						break;
					case HeadRows:
						if (ssh.MoveNext())
						{
							ssc = ssh.Current;
							ssb = 1;
							rel = true;
							return true;
						}
						ssk();
						ssh = null;
						step = HeadSections;
						break;
					case BodyNodes:
						if (ssi.MoveNext())
						{
							INode current = ssi.Current;
							// Sections that are not tbody, and children that are neither sections
							// nor rows, yield nothing, and the loop moves on to the next child.
							if (current is IHtmlTableSectionElement section)
							{
								if (section.LocalName.Is(TagNames.Tbody))
								{
									ssh = section.Rows.GetEnumerator();
									ssb = -6;
									step = BodyRows;
								}
							}
							else if (current is IHtmlTableRowElement row)
							{
								ssc = row;
								ssb = 3;
								rel = true;
								return true;
							}
						}
						else
						{
							ssl();
							ssi = null;
							ssg = ssf.GetEnumerator();
							ssb = -7;
							step = FootSections;
						}
						break;
					case BodyRows:
						if (ssh.MoveNext())
						{
							ssc = ssh.Current;
							ssb = 2;
							rel = true;
							return true;
						}
						ssm();
						ssh = null;
						step = BodyNodes;
						break;
					case FootSections:
						if (ssg.MoveNext())
						{
							IHtmlTableSectionElement foot = ssg.Current;
							ssh = foot.Rows.GetEnumerator();
							ssb = -8;
							step = FootRows;
							break;
						}
						// Only the foot phase ends the sequence, and ssn runs before false is
						// returned.
						ssn();
						ssg = null;
						rel = true;
						return false;
					case FootRows:
						if (ssh.MoveNext())
						{
							ssc = ssh.Current;
							ssb = 4;
							rel = true;
							return true;
						}
						sso();
						ssh = null;
						step = FootSections;
						break;
					}
				}
			}
			finally
			{
				if (!rel)
				{
					((IDisposable)this).Dispose();
				}
			}
		}
	}
}

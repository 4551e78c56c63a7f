/*
 * Lazily turns the range from owner.aerw() to owner.aerx() into two-item arrays, each holding text
 * or mgd plus a value taken from an mfq() or mfr() call. A NodeCursor walks the range node by
 * node. Text, tags, breaks, tabs, references and element nodes with an empty mol() yield as they
 * are met. Blocks, tags and fragment selector lists are queued and later expanded by enumerating
 * each part's krf().mfq(...) with the same five fields. The local step drives the loop, mfz
 * records the resume point, and mha through mhm release exhausted enumerators.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

internal sealed partial class MatchScanner
{
	private sealed partial class MatchEnumerator : IEnumerable<object[]>, IEnumerable, IEnumerator<object[]>, IDisposable, IEnumerator
	{

		[DebuggerHidden]
		public MatchEnumerator(int state)
		{
			mfz = state;
			mgb = Environment.CurrentManagedThreadId;
		}

		bool IEnumerator.MoveNext()
		{
			// Phase numbers for step, local to each call and unrelated to the resume values stored
			// in mfz.
			const int Climb = 0;
			const int Next = 1;
			const int Advance = 2;
			const int BlockLoop = 3;
			const int BlockParts = 4;
			const int BlockItems = 5;
			const int TailBlockLoop = 6;
			const int TailBlockParts = 7;
			const int TailBlockItems = 8;
			const int TagsStart = 9;
			const int TagLoop = 10;
			const int TagParts = 11;
			const int TagItems = 12;
			const int ListsStart = 13;
			const int ListLoop = 14;
			const int SelectorLoop = 15;
			const int SelectorParts = 16;
			const int SelectorItems = 17;

			bool rel = false;
			try
			{
				MatchScanner owner = mgc;
				// depth is a local variable, so every resume path that reaches Climb sets it
				// first, from aftg() or ujx().
				int depth = 0;
				int step;
				switch (mfz)
				{
				case 0:
					mfz = -1;
					mgn = owner.aerw();
					mgo = owner.aerx();
					// Without both ends there is nothing to walk, and the sequence is empty.
					if (mgn == null || mgo == null)
					{
						rel = true;
						return false;
					}
					mgp = new NodeCursor(mgn, mgo, false);
					mgq = new List<SelectorList>();
					mgr = new List<ElementTag>();
					mgs = new List<Block>();
					depth = 0;
					mgt = null;
					// A start inside text must emit its partial text first. Otherwise the walk
					// starts at Climb with depth 0 and mgt null.
					if (owner.mfq().fve() != MatchState.InText)
					{
						step = Climb;
						break;
					}
					TextNode text = (TextNode)mgn;
					// When start and end fall in the same text node, only the slice between the
					// two offsets is yielded: offsets 3 and 8 give the five characters at indices
					// 3 to 7.
					if (mgn == mgo && owner.mfr().fve() == MatchState.InText)
					{
						mga = new object[2]
						{
						    text.hhz().Substring(owner.mfq().adtt(), owner.mfr().adtt() - owner.mfq().adtt()),
						    owner.mfq()
						};
						mfz = 1;
						rel = true;
						return true;
					}
					// Otherwise the start node contributes its text from the start offset to the
					// end of the text.
					mga = new object[2]
					{
					    text.hhz().Substring(owner.mfq().adtt()),
					    owner.mfq()
					};
					mfz = 2;
					rel = true;
					return true;
				case 1:
				// After the starting slice, the walk continues from the start node with depth
				// taken from aftg().
				case 2:
					mfz = -1;
					mgt = mgn;
					depth = mgp.aftg();
					step = Climb;
					break;
				case 3:
					mfz = -1;
					if (mgf)
					{
						step = Next;
						break;
					}
					mgu = mgs.GetEnumerator();
					mfz = -3;
					step = BlockLoop;
					break;
				case 4:
					mfz = -5;
					step = BlockItems;
					break;
				case 5:
					mfz = -1;
					depth = mgp.ujx();
					step = Climb;
					break;
				case 6:
					mfz = -1;
					// A tag is queued for part expansion only after its own pair has been
					// consumed.
					mgr.Add((ElementTag)mgt);
					depth = mgp.ujx();
					step = Climb;
					break;
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
					mfz = -1;
					step = Advance;
					break;
				case 12:
					mfz = -8;
					step = TailBlockItems;
					break;
				case 13:
					mfz = -11;
					step = TagItems;
					break;
				case 14:
					mfz = -15;
					step = SelectorItems;
					break;
				default:
					rel = true;
					return false;
				}
				while (true)
				{
					switch (step)
					{
					case Climb:
						// Starting at mgt, this follows aelz up to -depth times until an
						// ElementNode is found, so depth -2 checks mgt and at most two parents. A
						// hit yields mgd with a value from that node's mol(), before any queued
						// blocks are expanded.
						if (depth < 0 && mgt is NodeAxis)
						{
							while (depth < 0 && mgt != null && !(mgt is ElementNode))
							{
								mgt = mgt.aelz();
								depth++;
							}
							if (mgt is ElementNode)
							{
								mga = new object[2]
								{
								    mgd,
								    ((ElementNode)mgt).mol().aenz().mfr()
								};
								mfz = 3;
								rel = true;
								return true;
							}
						}
						step = Next;
						break;
					case BlockLoop:
						if (mgu.MoveNext())
						{
							Block block = mgu.Current;
							// Each queued block's parts are expanded in order, and every pair from
							// a part's own scan is passed through unchanged.
							mgv = block.agdr().aehk().GetEnumerator();
							mfz = -4;
							step = BlockParts;
						}
						else
						{
							mha();
							mgu = default(List<Block>.Enumerator);
							// Clearing the queue keeps the same blocks from being expanded again
							// at a later climb.
							mgs.Clear();
							step = Next;
						}
						break;
					case BlockParts:
						if (mgv.MoveNext())
						{
							Part part = mgv.Current;
							mgw = part.krf().mfq(mgd, mgh, mgf, mgj, mgl).GetEnumerator();
							mfz = -5;
							step = BlockItems;
						}
						else
						{
							mhb();
							mgv = null;
							step = BlockLoop;
						}
						break;
					case BlockItems:
						if (mgw.MoveNext())
						{
							mga = mgw.Current;
							mfz = 4;
							rel = true;
							return true;
						}
						mhc();
						mgw = null;
						step = BlockParts;
						break;
					case Next:
						mgt = mgp.ujw();
						// A null from ujw ends the walk. Queued blocks are expanded unless mgf is
						// set, and then the tag and selector-list phases follow.
						if (mgt == null)
						{
							if (mgf)
							{
								step = TagsStart;
							}
							else
							{
								mgu = mgs.GetEnumerator();
								mfz = -6;
								step = TailBlockLoop;
							}
							break;
						}
						// This check comes before the type tests, so an end node inside text
						// yields only its prefix: end offset 4 gives the characters at indices 0
						// to 3.
						if (mgt == mgo && owner.mfr().fve() == MatchState.InText)
						{
							mga = new object[2]
							{
							    ((TextNode)mgo).hhz().Substring(0, owner.mfr().adtt()),
							    mgo.krf().mfq()
							};
							mfz = 5;
							rel = true;
							return true;
						}
						if (mgt is ElementTag)
						{
							// With mgl set, the tag text is replaced by a looked-up constant
							// string.
							mga = new object[2]
							{
							    (!mgl ? ((ElementTag)mgt).aggo().aenz().ToString() : TextLookup.olx(-2073638609)),
							    mgt.krf().mfq()
							};
							mfz = 6;
							rel = true;
							return true;
						}
						// A block yields nothing now. It is queued and expanded at the next climb
						// yield, or after the walk when mgf is false.
						if (mgt is Block)
						{
							mgs.Add((Block)mgt);
							depth = mgp.ujx();
							step = Climb;
							break;
						}
						if (mgt is TextNode)
						{
							mga = new object[2]
							{
							    ((TextNode)mgt).hhz(),
							    mgt.krf().mfq()
							};
							mfz = 7;
							rel = true;
							return true;
						}
						if (mgt is ValueNode)
						{
							NodeKind kind = (mgt as ValueNode).oja();
							// Line, paragraph and page breaks share one looked-up string, and tab
							// and indent share another. Any other kind yields nothing, as does a
							// reference with no ElementTag among krg(false).
							switch (kind)
							{
							case NodeKind.LineBreak:
							case NodeKind.ParagraphBreak:
							case NodeKind.PageBreak:
								mga = new object[2]
								{
								    TextLookup.olx(-2073732955),
								    mgt.krf().mfq()
								};
								mfz = 9;
								rel = true;
								return true;
							case NodeKind.Tab:
							case NodeKind.Indent:
								mga = new object[2]
								{
								    TextLookup.olx(-2073732947),
								    mgt.krf().mfq()
								};
								mfz = 8;
								rel = true;
								return true;
							case NodeKind.Reference:
								IEnumerable<Token> source = mgt.krg(false);
								Func<Token, bool> filter = aqs.mft ?? (aqs.mft = aqs.mfs.mfw);
								ElementTag referenced = source.FirstOrDefault(filter) as ElementTag;
								if (referenced != null)
								{
									mga = new object[2]
									{
									    (!mgl ? referenced.aggo().aenz().ToString() : TextLookup.olx(-2073638609)),
									    mgt.krf().mfq()
									};
									mfz = 10;
									rel = true;
									return true;
								}
								break;
							}
							step = Advance;
							break;
						}
						if (mgt is ElementNode)
						{
							// Only element nodes whose mol() list is empty yield here; the rest
							// yield nothing.
							if (((ElementNode)mgt).mol().Count == 0)
							{
								mga = new object[2]
								{
								    mgd,
								    ((ElementNode)mgt).mol().aenz().mfr()
								};
								mfz = 11;
								rel = true;
								return true;
							}
							step = Advance;
							break;
						}
						// A fragment yields nothing itself; its afny() selector list is queued for
						// the final phase.
						if (mgt is Fragment fragment)
						{
							mgq.Add(fragment.afny());
						}
						step = Advance;
						break;
					case Advance:
						depth = mgp.aftg();
						step = Climb;
						break;
					case TailBlockLoop:
						if (mgu.MoveNext())
						{
							Block tailBlock = mgu.Current;
							mgv = tailBlock.agdr().aehk().GetEnumerator();
							mfz = -7;
							step = TailBlockParts;
						}
						else
						{
							mhd();
							mgu = default(List<Block>.Enumerator);
							mgs.Clear();
							step = TagsStart;
						}
						break;
					case TailBlockParts:
						if (mgv.MoveNext())
						{
							Part tailPart = mgv.Current;
							mgw = tailPart.krf().mfq(mgd, mgh, mgf, mgj, mgl).GetEnumerator();
							mfz = -8;
							step = TailBlockItems;
						}
						else
						{
							mhe();
							mgv = null;
							step = TailBlockLoop;
						}
						break;
					case TailBlockItems:
						if (mgw.MoveNext())
						{
							mga = mgw.Current;
							mfz = 12;
							rel = true;
							return true;
						}
						mhf();
						mgw = null;
						step = TailBlockParts;
						break;
					case TagsStart:
						// mgj skips tag part expansion, and mgh below skips selector lists, so
						// each later phase can be turned off on its own.
						if (mgj)
						{
							step = ListsStart;
							break;
						}
						mgx = mgr.GetEnumerator();
						mfz = -9;
						step = TagLoop;
						break;
					case TagLoop:
						if (mgx.MoveNext())
						{
							ElementTag tag = mgx.Current;
							mgv = tag.aggk().GetEnumerator();
							mfz = -10;
							step = TagParts;
						}
						else
						{
							mhg();
							mgx = default(List<ElementTag>.Enumerator);
							mgr.Clear();
							step = ListsStart;
						}
						break;
					case TagParts:
						if (mgv.MoveNext())
						{
							Part tagPart = mgv.Current;
							mgw = tagPart.krf().mfq(mgd, mgh, mgf, mgj, mgl).GetEnumerator();
							mfz = -11;
							step = TagItems;
						}
						else
						{
							mhh();
							mgv = null;
							step = TagLoop;
						}
						break;
					case TagItems:
						if (mgw.MoveNext())
						{
							mga = mgw.Current;
							mfz = 13;
							rel = true;
							return true;
						}
						mhi();
						mgw = null;
						step = TagParts;
						break;
					case ListsStart:
						if (mgh)
						{
							rel = true;
							return false;
						}
						mgy = mgq.GetEnumerator();
						mfz = -12;
						step = ListLoop;
						break;
					case ListLoop:
						if (mgy.MoveNext())
						{
							SelectorList list = mgy.Current;
							mgz = list.GetEnumerator();
							mfz = -13;
							step = SelectorLoop;
							break;
						}
						mhj();
						mgy = default(List<SelectorList>.Enumerator);
						// Each phase clears its list once done, so all three lists are empty when
						// the sequence ends normally.
						mgq.Clear();
						rel = true;
						return false;
					case SelectorLoop:
						if (mgz.MoveNext())
						{
							Selector selector = mgz.Current;
							mgv = selector.aead().GetEnumerator();
							mfz = -14;
							step = SelectorParts;
						}
						else
						{
							mhk();
							mgz = null;
							step = ListLoop;
						}
						break;
					case SelectorParts:
						if (mgv.MoveNext())
						{
							Part selectorPart = mgv.Current;
							mgw = selectorPart.krf().mfq(mgd, mgh, mgf, mgj, mgl).GetEnumerator();
							mfz = -15;
							step = SelectorItems;
						}
						else
						{
							mhl();
							mgv = null;
							step = SelectorLoop;
						}
						break;
					case SelectorItems:
						if (mgw.MoveNext())
						{
							mga = mgw.Current;
							mfz = 14;
							rel = true;
							return true;
						}
						mhm();
						mgw = null;
						step = SelectorParts;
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

/*
 * Holds the paragraph formatting state while RTF control words are read, and writes that state
 * back out as RTF. Dispatch receives each keyword with its numeric value and updates the matching
 * field. A \pard keyword returns everything to defaults through Reset. Tab keywords build a
 * pending tab that is committed on \tx or \tb, and border keywords first select one of seven
 * border objects that later border-property keywords then modify. Render emits the stored state
 * into a StringBuilder in a fixed order and, for table paragraphs, also records the table flags on
 * the shared state's ParagraphFormat.
 */
using System;
using System.Text;
using System.Collections.Generic;
namespace PrivovanSoft.Document.Html {
	internal class RtfParagraphFormat:RtfRenderable
	{
		internal bool _intbl = false;
		/// <summary>
		/// Nesting depth of the table; it only counts while _intbl is set, and NestedLevel reports
		/// 0 otherwise.
		/// </summary>
		internal int _itap = 1;
		internal AlignHorizontal _align = AlignHorizontal.Left;
		internal int _fi = 0;
		internal int _li = 0;
		internal int _ri = 0;
		internal bool _pagebb = false;
		internal int _sb = 0;
		internal int _sa = 0;
		internal bool _sbauto = false;
		internal bool _saauto = false;
		internal int _sl = 0;
		internal bool _slmult = false;
		internal int _shading = 0;
		internal int _absw = 0;
		internal int _absh = 0;
		internal HorizontalPosition _hrefframe = HorizontalPosition.Column;
		internal int _posx = 0;
		internal RtfRefFrameHorizontalPosition _hrefframepos = RtfRefFrameHorizontalPosition.Left;
		internal VerticalPosition _vrefframe = VerticalPosition.Margin;
		internal int _posy = 0;
		internal RtfRefFrameVerticalPosition _vrefframepos = RtfRefFrameVerticalPosition.Top;
		internal bool _abslock = false;
		internal RtfTextWrapping _frametextwrap = RtfTextWrapping.Default;
		internal int _dxfrtext = 0;
		internal int _dfrmtxtx = 0;
		internal int _dfrmtxty = 0;
		/// <summary>
		/// Starts at 1, not 0, and Reset restores the same value.
		/// </summary>
		internal int _dropcapli = 1;
		internal RtfDropCap _dropcapt = RtfDropCap.InText;
		internal bool _absnoovrlp = false;
		internal RtfTextFlow _frametextflow = RtfTextFlow.HorLRTB;
		internal int _ilvl = 0;
		/// <summary>
		/// Tri-state: null means neither \widctlpar nor \nowidctlpar has been seen, and Render then
		/// writes neither keyword.
		/// </summary>
		bool? _widctlpar = null;
		/// <summary>
		/// Parsing cursor for a tab whose properties are still arriving; it stays non-null until
		/// \tx or \tb commits it or Reset clears it.
		/// </summary>
		RtfTabFormat currentTab = null;
		/// <summary>
		/// Points at one of the seven border fields chosen by the last border selector keyword, so
		/// border properties change that object in place.
		/// </summary>
		RtfBorder currentBorder = null;

		public bool InTable { get { return _intbl; } }

		public int NestedLevel {
			get {
				if (InTable) return _itap;
				return 0;
			}
		}

		public AlignHorizontal Align { get { return _align; } set { _align = value; } }

		public int FirstLineIndent { get { return _fi; } set { _fi = value; } }
		public int LeftIndent { get { return _li; } set { _li = value; } }
		public int RightIndent { get { return _ri; } set { _ri = value; } }

		public bool PageBreakBefore { get { return _pagebb; } set { _pagebb = value; } }

		/// <summary>
		/// Setting an explicit space clears the auto flag, so keyword order matters: \sbauto1 then
		/// \sb240 ends with auto off, while \sb240 then \sbauto1 keeps it on.
		/// </summary>
		public int SpaceBefore {
			get { return _sb; }
			set {
				_sb = value;
				AutoSpacingBefore = false;
			}
		}

		public int SpaceAfter {
			get { return _sa; }
			set {
				_sa = value;
				AutoSpacingAfter = false;
			}
		}

		public bool AutoSpacingBefore { get { return _sbauto; } set { _sbauto = value; } }
		public bool AutoSpacingAfter { get { return _saauto; } set { _saauto = value; } }

		public int SpaceBetweenLines { get { return _sl; } set { _sl = value; } }
		public bool MultipleLineSpacing { get { return _slmult; } set { _slmult = value; } }

		public int Shading { get { return _shading; } set { _shading = value; } }

		public int TabCount { get { return tabs.Count; } }
        /// <summary>
        /// Null assignments are ignored, so after Reset the border getters never return null, which
        /// HaveVisibleBorders, Render and the copy and compare methods rely on.
        /// </summary>
        public RtfBorder BorderTop { get { return _brdrt; } set { if (value != null) _brdrt = value; } }
        public RtfBorder BorderBottom { get { return _brdrb; } set { if (value != null) _brdrb = value; } }
        public RtfBorder BorderLeft { get { return _brdrl; } set { if (value != null) _brdrl = value; } }
        public RtfBorder BorderRight { get { return _brdrr; } set { if (value != null) _brdrr = value; } }
        public RtfBorder BorderBtw { get { return _brdrbtw; } set { if (value != null) _brdrbtw = value; } }
        public RtfBorder BorderBar { get { return _brdrbar; } set { if (value != null) _brdrbar = value; } }

        public RtfBorder BorderBox { get { return _box; } set { if (value != null) _box = value; } }

        /// <summary>
        /// Only box, left, top, right and bottom are checked; the between and bar borders do not
        /// count here.
        /// </summary>
        public bool HaveVisibleBorders { get { return BorderBox.Kind != RtfBorderKind.None || BorderLeft.Kind != RtfBorderKind.None || BorderTop.Kind != RtfBorderKind.None || BorderRight.Kind != RtfBorderKind.None || BorderBottom.Kind != RtfBorderKind.None; } }


		public bool? WidowOrphanControl { get { return _widctlpar; } set { _widctlpar = value; } }

		RtfParagraphNumbering _pn;
		public RtfParagraphNumbering Numbering { get { return _pn; } }
		RtfBorder _brdrt;
		RtfBorder _brdrb;
		RtfBorder _brdrl;
		RtfBorder _brdrr;
		RtfBorder _brdrbtw;
		RtfBorder _brdrbar;
		RtfBorder _box;
        internal List<RtfTabFormat> tabs;

        RtfStyle _style;

        public RtfStyle Style {
			get { return _style; }
			set { _style = value; }
		}

		RtfListOverride _listOverride;
		public RtfListOverride ListOverride {
			get { return _listOverride; }
			set { _listOverride = value; }
		}

		/// <summary>
		/// Returns the list override's Index, or -1 when the paragraph has no list.
		/// </summary>
		public int ListLevelId {
			get { 
				if (_listOverride == null) return -1;
				return _listOverride.Index; 
			}
		}

		/// <summary>
		/// A simple list always yields its first level whatever _ilvl holds; otherwise _ilvl picks
		/// the level, and an out-of-range _ilvl gives null.
		/// </summary>
		public RtfListLevel ListLevel {
			get {
				if (_listOverride == null) return null;
				if (_listOverride.List.IsSimple) return _listOverride.ListOverrideLevels[0];
				else
					if (_ilvl >= 0 && _ilvl < _listOverride.ListOverrideLevels.Count) return _listOverride.ListOverrideLevels[_ilvl];
				return null;
			}
			// Ignored when there is no list override or the list is simple; a level not found in
			// the override resets _ilvl to 0.
			set {
				if (_listOverride != null && !_listOverride.List.IsSimple) {
					int index = _listOverride.ListOverrideLevels.IndexOf(value);
					if (index > -1) _ilvl = index;
					else _ilvl = 0;
				}
			}
		}

		/// <summary>
		/// Out-of-range indices, including negatives, return null instead of throwing.
		/// </summary>
		public RtfTabFormat GetTab(int index) {
			if (index > -1 && index < TabCount) return (RtfTabFormat)tabs[index];
			return null;
		}

		/// <summary>
		/// The list is re-sorted after each add, so the new tab's index depends on its position and
		/// not on insertion order.
		/// </summary>
		public RtfTabFormat AddTab(int position) {
			RtfTabFormat tab = new RtfTabFormat(position);
			tabs.Add(tab);
			SortTabs();
			return tab;
		}

		public void SortTabs() {
			tabs.Sort(new TabsComparer());
		}

		/// <summary>
		/// Orders tabs by ascending Position; List.Sort is not stable, so tabs with equal positions
		/// may swap order.
		/// </summary>
		class TabsComparer: IComparer<RtfTabFormat> {
			#region IComparer<RtfTabFormat> Members

			public int Compare(RtfTabFormat tab1, RtfTabFormat tab2) {
				return tab1.Position.CompareTo(tab2.Position);
			}
			#endregion
		}

		/// <summary>
		/// Borders and numbering are replaced with new objects rather than cleared, so a reference
		/// obtained earlier no longer affects this format; the tab list is cleared in place.
		/// </summary>
		internal void Reset() {
			_intbl = false;
			_itap = 1;
			_align = AlignHorizontal.Left;
			_fi = 0;
			_li = 0;
			_ri = 0;
			_pagebb = false;
			_sb = 0;
			_sa = 0;
			_sbauto = false;
			_saauto = false;
			_sl = 0;
			_slmult = false;
			_shading = 0;
			_brdrt = new RtfBorder();
			_brdrb = new RtfBorder();
			_brdrl = new RtfBorder();
			_brdrr = new RtfBorder();
			_brdrbtw = new RtfBorder();
			_brdrbar = new RtfBorder();
			_box = new RtfBorder();
			_absw = 0;
			_absh = 0;
			_hrefframe = HorizontalPosition.Column;
			_posx = 0;
			_hrefframepos = RtfRefFrameHorizontalPosition.Left;
			_vrefframe = VerticalPosition.Margin;
			_posy = 0;
			_vrefframepos = RtfRefFrameVerticalPosition.Top;
			_abslock = false;
			_frametextwrap = RtfTextWrapping.Default;
			_dxfrtext = 0;
			_dfrmtxtx = 0;
			_dfrmtxty = 0;
			_dropcapli = 1;
			_dropcapt = RtfDropCap.InText;
			_absnoovrlp = false;
			_frametextflow = RtfTextFlow.HorLRTB;
			_pn = new RtfParagraphNumbering();
			tabs.Clear();
			currentTab = null;
			currentBorder = null;
			Style = null;
			_listOverride = null;
			_ilvl = 0;
			_widctlpar = null;
		}

		/// <summary>
		/// The tab list must exist before Reset runs, because Reset clears it and creates the
		/// border and numbering objects that other members dereference.
		/// </summary>
		internal RtfParagraphFormat() {
			tabs = new List<RtfTabFormat>();
			Reset();
		}

		/// <summary>
		/// Relies on the list being sorted and returns the first tab at or after the given
		/// position: with tabs at 720 and 1440, after=720 gives 720, after=721 gives 1440 and
		/// after=2000 gives null.
		/// </summary>
		internal RtfTabFormat GetNextTab(int after) {
			foreach (RtfTabFormat tab in tabs) {
				if (tab.Position >= after) return tab;
			}
			return null;
		}

		/// <summary>
		/// Copies every setting except the parsing cursors; a null source leaves this format
		/// unchanged.
		/// </summary>
		internal void CopyFromInt(RtfParagraphFormat format) {
			if (format == null) return;
			_intbl = format._intbl;
			_itap = format._itap;
			_align = format._align;
			_fi = format._fi;
			_li = format._li;
			_ri = format._ri;
			_pagebb = format._pagebb;
			_sb = format._sb;
			_sa = format._sa;
			_sbauto = format._sbauto;
			_saauto = format._saauto;
			_sl = format._sl;
			_slmult = format._slmult;
			_shading = format._shading;
			// Borders are copied into this format's own border objects, so the two formats never
			// share a border instance.
			BorderTop.CopyFrom(format.BorderTop);
			BorderBottom.CopyFrom(format.BorderBottom);
			BorderLeft.CopyFrom(format.BorderLeft);
			BorderRight.CopyFrom(format.BorderRight);
			BorderBar.CopyFrom(format.BorderBar);
			BorderBox.CopyFrom(format.BorderBox);
			BorderBtw.CopyFrom(format.BorderBtw);
			_absw = format._absw;
			_absh = format._absh;
			_hrefframe = format._hrefframe;
			_posx = format._posx;
			_hrefframepos = format._hrefframepos;
			_vrefframe = format._vrefframe;
			_posy = format._posy;
			_vrefframepos = format._vrefframepos;
			_abslock = format._abslock;
			_frametextwrap = format._frametextwrap;
			_dxfrtext = format._dxfrtext;
			_dfrmtxtx = format._dfrmtxtx;
			_dfrmtxty = format._dfrmtxty;
			_dropcapli = format._dropcapli;
			_dropcapt = format._dropcapt;
			_absnoovrlp = format._absnoovrlp;
			_frametextflow = format._frametextflow;
			tabs.Clear();
			// Style and list override are shared by reference, not duplicated.
			_style = format._style;
			_listOverride = format._listOverride;
			_ilvl = format._ilvl;
			_widctlpar = format._widctlpar;
			// Each source tab is copied into a newly created tab object, so the two formats hold
			// separate tab instances.
			for (int i = 0; i < format.TabCount; i++) {
				RtfTabFormat tab = new RtfTabFormat(0);
				tab.CopyFrom(format.GetTab(i));
				tabs.Add(tab);
			}
			SortTabs();
			Numbering.CopyFrom(format.Numbering);
		}

		/// <summary>
		/// Copies another paragraph's formatting but keeps this paragraph's table membership and
		/// nesting level, which CopyFromInt would otherwise overwrite.
		/// </summary>
		public void CopyFrom(RtfParagraphFormat format) {
			bool oldintbl = _intbl;
			int olditap = _itap;
			CopyFromInt(format);
			_intbl = oldintbl;
			_itap = olditap;
		}

		/// <summary>
		/// True only when all seven borders, including bar and between, compare equal with the
		/// other format's borders.
		/// </summary>
		internal bool BordersGroupedWith(RtfParagraphFormat format) {
			return BorderTop.Equals(format.BorderTop) && BorderBottom.Equals(format.BorderBottom) && BorderLeft.Equals(format.BorderLeft) && BorderRight.Equals(format.BorderRight) && BorderBar.Equals(format.BorderBar) && BorderBox.Equals(format.BorderBox) && BorderBtw.Equals(format.BorderBtw);
		}

		internal void Dispatch(RtfState state, RtfKeyword keyword, int value) {
			// \pard is checked first so that it resets everything, including the tab and border
			// cursors, before anything else is applied.
			if (keyword == RtfKeyword.kw_pard) {
				Reset();
				return;
			}
			// Tab property keywords accumulate on a pending tab; for example \tqc\tx720 creates
			// the tab on \tqc, passes it \tx720 as well, and then adds it to the list, sorts the
			// list and clears the cursor.
			if (keyword.Group == RtfKeywordGroup.TabProperty) {
				if (currentTab == null) {
					currentTab = new RtfTabFormat(0);
				}
				currentTab.Dispatch(keyword, value);
				if (keyword == RtfKeyword.kw_tx) {
					tabs.Add(currentTab);
					SortTabs();
					currentTab = null;
				} else if (keyword == RtfKeyword.kw_tb) {
					tabs.Add(currentTab);
					SortTabs();
					currentTab = null;
				}
				return;
			}
			// Border properties that arrive before any border selector are dropped, and the
			// selection persists until Reset, so later properties keep modifying the last selected
			// border.
			if (keyword.Group == RtfKeywordGroup.BorderProperty) {
				if (currentBorder != null) {
					currentBorder.Dispatch(state, keyword, value);
				}
				return;
			}
			if (keyword == RtfKeyword.kw_brdrt) {
				currentBorder = _brdrt;
			} else if (keyword == RtfKeyword.kw_brdrb) {
				currentBorder = _brdrb;
			} else if (keyword == RtfKeyword.kw_brdrl) {
				currentBorder = _brdrl;
			} else if (keyword == RtfKeyword.kw_brdrr) {
				currentBorder = _brdrr;
			} else if (keyword == RtfKeyword.kw_brdrbar) {
				currentBorder = _brdrbar;
			} else if (keyword == RtfKeyword.kw_box) {
				currentBorder = _box;
			} else if (keyword == RtfKeyword.kw_brdrbtw) {
				currentBorder = _brdrbtw;
			} else if (keyword == RtfKeyword.kw_s) {
				// The value is the style number, looked up in the document's style sheet.
				Style = state.Document.StyleSheet.GetStyle(value);
			} else if (keyword == RtfKeyword.kw_intbl) {
				// \intbl forces the level back to 1, so \intbl\itap2 ends at level 2 while
				// \itap2\intbl ends at level 1.
				_intbl = true;
				_itap = 1;
			} else if (keyword == RtfKeyword.kw_itap) {
				_itap = value;
			} else if (keyword == RtfKeyword.kw_ql || keyword == RtfKeyword.kw_qr || keyword == RtfKeyword.kw_qc || keyword == RtfKeyword.kw_qj || keyword == RtfKeyword.kw_qd) {
				// The alignment comes from the keyword's own DefaultValue, not from the value
				// argument.
				Align = (AlignHorizontal)keyword.DefaultValue;
			} else if (keyword == RtfKeyword.kw_fi) {
				FirstLineIndent = value;
			} else if (keyword == RtfKeyword.kw_li) {
				LeftIndent = value;
			} else if (keyword == RtfKeyword.kw_ri) {
				RightIndent = value;
			} else if (keyword == RtfKeyword.kw_pagebb) {
				PageBreakBefore = true;
			} else if (keyword == RtfKeyword.kw_sb) {
				SpaceBefore = value;
			} else if (keyword == RtfKeyword.kw_sa) {
				SpaceAfter = value;
			} else if (keyword == RtfKeyword.kw_sbauto) {
				AutoSpacingBefore = (value != 0);
			} else if (keyword == RtfKeyword.kw_saauto) {
				AutoSpacingAfter = (value != 0);
			} else if (keyword == RtfKeyword.kw_sl) {
				SpaceBetweenLines = value;
			} else if (keyword == RtfKeyword.kw_slmult) {
				MultipleLineSpacing = (value != 0);
			} else if (keyword == RtfKeyword.kw_shading) {
				Shading = value;
			} else if (keyword == RtfKeyword.kw_ls) {
				// The value is an index into the document's list override table.
				_listOverride = state.Document.ListOverrideTable.GetListOverride(value);
			} else if (keyword == RtfKeyword.kw_ilvl) {
				_ilvl = value;
			} else if (keyword == RtfKeyword.kw_nowidctlpar) {
				_widctlpar = false;
			} else if (keyword == RtfKeyword.kw_widctlpar) {
				_widctlpar = true;
			} else if (keyword == RtfKeyword.kw_absw) {
				_absw = value;
			} else if (keyword == RtfKeyword.kw_absh) {
				_absh = value;
			} else if (keyword.SubGroup == 101) {
				// Keywords in this subgroup carry the reference frame as their value, which is
				// cast directly to the enum.
				_hrefframe = (HorizontalPosition)value;
			} else if (keyword == RtfKeyword.kw_posx) {
				_posx = value;
			} else if (keyword == RtfKeyword.kw_posnegx) {
				// The value is stored negated: \posnegx360 gives _posx = -360.
				_posx = -value;
			} else if (keyword.SubGroup == 102) {
				_hrefframepos = (RtfRefFrameHorizontalPosition)value;
			} else if (keyword.SubGroup == 103) {
				_vrefframe = (VerticalPosition)value;
			} else if (keyword == RtfKeyword.kw_posy) {
				_posy = value;
			} else if (keyword == RtfKeyword.kw_posnegy) {
				_posy = -value;
			} else if (keyword.SubGroup == 104) {
				_vrefframepos = (RtfRefFrameVerticalPosition)value;
			} else if (keyword == RtfKeyword.kw_abslock) {
				// Any nonzero value turns the lock on.
				_abslock = (value == 0 ? 0:1) != 0;
			} else if (keyword.SubGroup == 105) {
				_frametextwrap = (RtfTextWrapping)value;
			} else if (keyword == RtfKeyword.kw_dxfrtext) {
				_dxfrtext = value;
			} else if (keyword == RtfKeyword.kw_dfrmtxtx) {
				_dfrmtxtx = value;
			} else if (keyword == RtfKeyword.kw_dfrmtxty) {
				_dfrmtxty = value;
			} else if (keyword == RtfKeyword.kw_dropcapli) {
				_dropcapli = value;
			} else if (keyword == RtfKeyword.kw_dropcapt) {
				// A value of 1 maps to the enum member with underlying value 0, and any other
				// value maps to 1.
				_dropcapt = (RtfDropCap)(value == 1 ? 0:1);
			} else if (keyword == RtfKeyword.kw_absnoovrlp) {
				_absnoovrlp = (value == 0 ? 0:1) != 0;
			} else if (keyword.SubGroup == 106) {
				_frametextflow = (RtfTextFlow)value;
			}
		}

		/// <summary>
		/// Emits the state in a fixed order: numbering, style, borders, table flags, alignment,
		/// indents, spacing, widow control, list, frame settings and finally tabs.
		/// </summary>
		internal override void Render(RtfState state, StringBuilder sb) {
			if (Numbering.Level > 0) {
				Numbering.Render(state, sb);
			}
			if (Style != null) {
				RtfKeyword.kw_s.Render(sb, Style.Number);
			}
			// Each visible border is preceded by its selector keyword so that, when the output is
			// read back, Dispatch routes the following border properties to the same border.
			if (BorderTop.Kind != RtfBorderKind.None) {
				RtfKeyword.kw_brdrt.Render(sb);
				BorderTop.Render(state, sb);
			}
			if (BorderBottom.Kind != RtfBorderKind.None) {
				RtfKeyword.kw_brdrb.Render(sb);
				BorderBottom.Render(state, sb);
			}
			if (BorderLeft.Kind != RtfBorderKind.None) {
				RtfKeyword.kw_brdrl.Render(sb);
				BorderLeft.Render(state, sb);
			}
			if (BorderRight.Kind != RtfBorderKind.None) {
				RtfKeyword.kw_brdrr.Render(sb);
				BorderRight.Render(state, sb);
			}
			if (BorderBar.Kind != RtfBorderKind.None) {
				RtfKeyword.kw_brdrbar.Render(sb);
				BorderBar.Render(state, sb);
			}
			if (BorderBox.Kind != RtfBorderKind.None) {
				RtfKeyword.kw_box.Render(sb);
				BorderBox.Render(state, sb);
			}
			if (BorderBtw.Kind != RtfBorderKind.None) {
				RtfKeyword.kw_brdrbtw.Render(sb);
				BorderBtw.Render(state, sb);
			}
			// Besides writing the keywords, the table flags are copied onto the state's shared
			// paragraph format.
			if (InTable) {
				RtfKeyword.kw_intbl.Render(sb, _intbl);
				RtfKeyword.kw_itap.Render(sb, _itap);
				state.ParagraphFormat._intbl = _intbl;
				state.ParagraphFormat._itap = _itap;
			}
			// Left is the reset default, so it writes no keyword.
			switch(_align) {
				case AlignHorizontal.Right:
					RtfKeyword.kw_qr.Render(sb);
					break;
				case AlignHorizontal.Center:
					RtfKeyword.kw_qc.Render(sb);
					break;
				case AlignHorizontal.FullyJustify:
					RtfKeyword.kw_qj.Render(sb);
					break;
				case AlignHorizontal.Distributed:
					RtfKeyword.kw_qd.Render(sb);
					break;
			}
			// Indents, spacing, line spacing and shading are written even when zero.
			RtfKeyword.kw_fi.Render(sb, _fi);
			RtfKeyword.kw_li.Render(sb, _li);
			RtfKeyword.kw_ri.Render(sb, _ri);
			if (_pagebb) {
				RtfKeyword.kw_pagebb.Render(sb, _pagebb);
			}
			RtfKeyword.kw_sb.Render(sb, SpaceBefore);
			RtfKeyword.kw_sa.Render(sb, SpaceAfter);
			RtfKeyword.kw_sbauto.Render(sb, AutoSpacingBefore, true);
			RtfKeyword.kw_saauto.Render(sb, AutoSpacingAfter, true);
			RtfKeyword.kw_sl.Render(sb, _sl);
			RtfKeyword.kw_slmult.Render(sb, _slmult);
			RtfKeyword.kw_shading.Render(sb, _shading);
			// Writes \widctlpar or \nowidctlpar only when one of them was set explicitly.
			if (_widctlpar != null) {
				if (_widctlpar == true) RtfKeyword.kw_widctlpar.Render(sb);
				else RtfKeyword.kw_nowidctlpar.Render(sb);
			}
			if (_listOverride != null) {
				RtfKeyword.kw_ls.Render(sb, _listOverride.Index);
			}
			// The level is written even without a list override.
			RtfKeyword.kw_ilvl.Render(sb, _ilvl);
			RtfKeyword.kw_absw.Render(sb, _absw);
			RtfKeyword.kw_absh.Render(sb, _absh);
			// Column is the default reference frame and writes no keyword.
			switch (_hrefframe) {
				case HorizontalPosition.Margin:
					RtfKeyword.kw_phmrg.Render(sb);
					break;
				case HorizontalPosition.Page:
					RtfKeyword.kw_phpg.Render(sb);
					break;
			}
			RtfKeyword.kw_posx.Render(sb, _posx);
			switch (_hrefframepos) {
				case RtfRefFrameHorizontalPosition.Center:
					RtfKeyword.kw_posxc.Render(sb);
					break;
				case RtfRefFrameHorizontalPosition.Inside:
					RtfKeyword.kw_posxi.Render(sb);
					break;
				case RtfRefFrameHorizontalPosition.Outside:
					RtfKeyword.kw_posxo.Render(sb);
					break;
				case RtfRefFrameHorizontalPosition.Right:
					RtfKeyword.kw_posxr.Render(sb);
					break;
			}
			// Margin is the default vertical reference and writes no keyword.
			switch (_vrefframe) {
				case VerticalPosition.Page:
					RtfKeyword.kw_pvpg.Render(sb);
					break;
				case VerticalPosition.Paragraph:
					RtfKeyword.kw_pvpara.Render(sb);
					break;
			}
			RtfKeyword.kw_posy.Render(sb, _posy);
			switch (_vrefframepos) {
				case RtfRefFrameVerticalPosition.Inline:
					RtfKeyword.kw_posyil.Render(sb);
					break;
				case RtfRefFrameVerticalPosition.Center:
					RtfKeyword.kw_posyc.Render(sb);
					break;
				case RtfRefFrameVerticalPosition.Bottom:
					RtfKeyword.kw_posyb.Render(sb);
					break;
				case RtfRefFrameVerticalPosition.Inside:
					RtfKeyword.kw_posyin.Render(sb);
					break;
				case RtfRefFrameVerticalPosition.Outside:
					RtfKeyword.kw_posyout.Render(sb);
					break;
			}
			if (_abslock) {
				RtfKeyword.kw_abslock.Render(sb, 1);
			}
			switch (_frametextwrap) {
				case RtfTextWrapping.No:
					RtfKeyword.kw_nowrap.Render(sb);
					break;
				case RtfTextWrapping.Overlay:
					RtfKeyword.kw_overlay.Render(sb);
					break;
				case RtfTextWrapping.Around:
					RtfKeyword.kw_wraparound.Render(sb);
					break;
				case RtfTextWrapping.Tight:
					RtfKeyword.kw_wraptight.Render(sb);
					break;
				case RtfTextWrapping.Through:
					RtfKeyword.kw_wrapthrough.Render(sb);
					break;
			}
			RtfKeyword.kw_dxfrtext.Render(sb, _dxfrtext);
			RtfKeyword.kw_dfrmtxtx.Render(sb, _dfrmtxtx);
			RtfKeyword.kw_dfrmtxty.Render(sb, _dfrmtxty);
			RtfKeyword.kw_dropcapli.Render(sb, _dropcapli);
			// Only the margin variant is written, as \dropcapt2; the in-text default writes
			// nothing.
			if (_dropcapt == RtfDropCap.Margin) {
				RtfKeyword.kw_dropcapt.Render(sb, 2);
			}
			if (_absnoovrlp) {
				RtfKeyword.kw_absnoovrlp.Render(sb, 1);
			}
			// HorLRTB is the default flow and writes no keyword.
			switch (_frametextflow) {
				case RtfTextFlow.HorRLTB:
					RtfKeyword.kw_frmtxtbrl.Render(sb);
					break;
				case RtfTextFlow.HorLRBT:
					RtfKeyword.kw_frmtxbtlr.Render(sb);
					break;
				case RtfTextFlow.VerLRTB:
					RtfKeyword.kw_frmtxlrtbv.Render(sb);
					break;
				case RtfTextFlow.VerTBRL:
					RtfKeyword.kw_frmtxtbrlv.Render(sb);
					break;
			}
			// Tabs render in list order, which the sorting in AddTab, Dispatch and CopyFromInt
			// keeps ascending by position.
			for (int i = 0;i < TabCount;i++) {
				GetTab(i).Render(state, sb);
			}
		}
	}
}

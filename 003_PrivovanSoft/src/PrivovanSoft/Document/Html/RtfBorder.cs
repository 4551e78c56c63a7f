/*
 * Holds one border's kind, width, spacing and color for an RTF document model. Parsing fills it
 * one keyword at a time through Dispatch, and Render writes it back as RTF control words. Render
 * writes the kind keyword first, then width, spacing and color index. Reset gives the empty state
 * that the constructor starts from. CopyFrom and Equals both work on the same four fields.
 */
using System;
using System.Text;

namespace PrivovanSoft.Document.Html
{
	internal class RtfBorder : RtfRenderable
	{
		#region Internal Table, Row, Cell, Object properties

		private BorderKind _brdrk;
		private int _brdrw;
		private int _brsp;
		private RtfColor _brdrcf;

		#endregion

		#region Public properties

		public BorderKind Kind {
			get {
				return _brdrk;
			}
			set {
				_brdrk = value;
			}
		}

		public int Width {
			get {
				return _brdrw;
			}
			set {
				// Values outside 0..255 are dropped without an error, so setting 300 keeps the
				// previous width.
				if (value >= 0 && value < 256)
					_brdrw = value;
			}
		}

		public int SpaceBetweenParagraph {
			get {
				return _brsp;
			}
			set {
				_brsp = value;
			}
		}

		public RtfColor Color {
			get {
				return _brdrcf;
			}
			set {
				_brdrcf = value;
			}
		}

		#endregion

		/// <summary>
		/// Two borders are equal when kind, width, spacing and color all match, with the colors
		/// compared by ==.
		/// </summary>
		public override bool Equals(object obj) {
			if (obj == this)
				return true;
			if (obj is RtfBorder)
			{
				RtfBorder border2 = (RtfBorder)obj;
				return (border2._brdrk == _brdrk 
				        && border2._brdrw == _brdrw 
				        && border2._brsp == _brsp
				        && border2._brdrcf == _brdrcf
				       );
			}
			else
				return false;
		}

		/// <summary>
		/// BorderKind.None has no case in Render, so a reset border writes nothing at all.
		/// </summary>
		public void Reset() {
			_brdrk = BorderKind.None;
			_brdrw = 0;
			_brsp = 0;
			_brdrcf = null;
		}
		
		internal void CopyFrom(RtfBorder border) {
			_brdrk = border._brdrk;
			_brdrw = border._brdrw;
			_brsp = border._brsp;
			_brdrcf = border._brdrcf;
		}

		internal RtfBorder()
		{
			Reset();
		}

		/// <summary>
		/// Width, spacing and color keywords carry a value. Any other keyword is treated as a
		/// border-kind keyword, and its DefaultValue is cast to BorderKind, so callers must pass
		/// only border keywords here.
		/// </summary>
		internal void Dispatch(RtfState state, RtfKeyword keyword, int value) {
			if (keyword == RtfKeyword.kw_brdrw) {
				_brdrw = value;
			}
			else if (keyword == RtfKeyword.kw_brsp) {
				_brsp = value;
			}
			else if (keyword == RtfKeyword.kw_brdrcf) {
				// The value is an index into the document's color table, so the color table must
				// be populated before borders that refer to it.
				Color = state.Document.Colors[value];
			}
			else {
				_brdrk = (BorderKind)keyword.DefaultValue;
			}
		}

		/// <summary>
		/// A kind with no case, None included, returns before anything is written, so width and
		/// color are not output without a kind.
		/// </summary>
		internal override void Render(RtfState state, StringBuilder sb) {
			switch (_brdrk)
			{
				case BorderKind.SingleThickness: RtfKeyword.kw_brdrs.Render(sb); break;
				case BorderKind.DoubleThickness: RtfKeyword.kw_brdrth.Render(sb); break;
				case BorderKind.Shadowed: RtfKeyword.kw_brdrsh.Render(sb); break;
				case BorderKind.Double: RtfKeyword.kw_brdrdb.Render(sb); break;
				case BorderKind.Dotted: RtfKeyword.kw_brdrdot.Render(sb); break;
				case BorderKind.Dashed: RtfKeyword.kw_brdrdash.Render(sb); break;
				case BorderKind.Hairline: RtfKeyword.kw_brdrhair.Render(sb); break;
				
				case BorderKind.DashedSmall: RtfKeyword.kw_brdrdashsm.Render(sb); break;
				case BorderKind.DotDashed: RtfKeyword.kw_brdrdashd.Render(sb); break;
				case BorderKind.DotDotDashed: RtfKeyword.kw_brdrdashdd.Render(sb); break;
				
				case BorderKind.Inset: RtfKeyword.kw_brdrinset.Render(sb); break;
				case BorderKind.Outset: RtfKeyword.kw_brdroutset.Render(sb); break;
				case BorderKind.Triple: RtfKeyword.kw_brdrtriple.Render(sb); break;
				case BorderKind.ThickThinSmall: RtfKeyword.kw_brdrtnthsg.Render(sb); break;
				case BorderKind.ThinThickSmall: RtfKeyword.kw_brdrthtnsg.Render(sb); break;
				case BorderKind.ThinThickThinSmall: RtfKeyword.kw_brdrtnthtnsg.Render(sb); break;
				case BorderKind.ThickThinMedium: RtfKeyword.kw_brdrtnthmg.Render(sb); break;
				case BorderKind.ThinThickMedium: RtfKeyword.kw_brdrthtnmg.Render(sb); break;
				case BorderKind.ThinThickThinMedium: RtfKeyword.kw_brdrtnthtnmg.Render(sb); break;
				case BorderKind.ThickThinLarge: RtfKeyword.kw_brdrtnthlg.Render(sb); break;
				case BorderKind.ThinThickLarge: RtfKeyword.kw_brdrthtnlg.Render(sb); break;
				case BorderKind.ThinThickThinLarge: RtfKeyword.kw_brdrtnthtnlg.Render(sb); break;
				case BorderKind.Wavy: RtfKeyword.kw_brdrwavy.Render(sb); break;
				case BorderKind.DoubleWavy: RtfKeyword.kw_brdrwavydb.Render(sb); break;
				case BorderKind.Striped: RtfKeyword.kw_brdrdashdotstr.Render(sb); break;
				case BorderKind.Embossed: RtfKeyword.kw_brdremboss.Render(sb); break;
				case BorderKind.Engraved: RtfKeyword.kw_brdrengrave.Render(sb); break;
				case BorderKind.Frame: RtfKeyword.kw_brdrframe.Render(sb); break;
				default: return;
			}
			// Width and spacing are always written after the kind, even when they are zero.
			RtfKeyword.kw_brdrw.Render(sb, _brdrw);
			RtfKeyword.kw_brsp.Render(sb, _brsp);
			// A border with no color is written with color index 0.
			if (_brdrcf != null)
				RtfKeyword.kw_brdrcf.Render(sb, _brdrcf.Number);
			else
				RtfKeyword.kw_brdrcf.Render(sb, 0);
			// The trailing space ends the last control word so that following text is not read as
			// part of its number.
			sb.Append(' ');
		}
	}
}

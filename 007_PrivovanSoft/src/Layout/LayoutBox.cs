/*
 * Models a rectangular layout element with integer position and size, a kind and a property map,
 * and writes it out as text. Position and size live in plain fields, while border style,
 * justification and display are stored as integers in the property map behind typed getters and
 * setters. WriteProperties serialises the position as absolute right and bottom edges, plus flags,
 * border, justification and mode. ApplyProperty reverses that, matching each writer object by
 * reference. WriteContent assembles the full output, choosing between inline geometry and bounds
 * properties, and can nest content rendered by the base class.
 */
using System.Drawing;
using System.Text;
using ex;
using Gk3muX2Eosr9OZOL8dv;
using gm;
using hw;
using CompressionMethods;
using j8F2T92U9T6BYJcCFxU;
using jsJQXU2G6I3Rn7i66vE;
using KgijQU2Vjc82ZBJVw34;
using LOVvxZcAh6hkU1vP8qX;
using mL9vPJ9FxndxnowvPFa;
using wusfYy2PMCjaIqWjvjB;

namespace Layout
{
	internal class LayoutBox : LayoutElement
	{
		public LayoutBox(ElementKind type)
		{
			this.brg = irVepF2H6ItPskdcBGH.Ajus4NoGB;
			this.kind = type;
			this.usesBounds = false;
			this.properties = new PropertyMap();
			// Every box starts in mode Method2. Only kind FCESxxrww then gets display Method2 and
			// six properties reset to 0 or false; every other kind gets display None.
			this.SetMode(CompressionMethod.Method2);
			ElementKind elementKind = type;
			if (elementKind != ElementKind.FCESxxrww)
			{
				this.SetDisplay(CompressionMethod.None);
				return;
			}
			this.SetDisplay(CompressionMethod.Method2);
			this.GetProperties().Ir96xN3dU(PropertyId.cQn1TSKap).Z9VjyjnEM(0);
			this.GetProperties().Ir96xN3dU(PropertyId.htRYHlxmf).Z9VjyjnEM(0);
			this.GetProperties().Ir96xN3dU(PropertyId.HYlrEVfcp).Z9VjyjnEM(0);
			this.GetProperties().Ir96xN3dU(PropertyId.sbffkBGnt).Z9VjyjnEM(0);
			this.GetProperties().Ir96xN3dU(PropertyId.jkcVNjvjUY).Tc1dfB7Je(false);
			this.GetProperties().Ir96xN3dU(PropertyId.b8PVej82wi).Tc1dfB7Je(false);
		}

		public ElementKind GetKind()
		{
			return this.kind;
		}

		public int GetX()
		{
			return this.x;
		}

		public void SetX(int a)
		{
			this.x = a;
		}

		public int GetY()
		{
			return this.y;
		}

		public void SetY(int a)
		{
			this.y = a;
		}

		public int GetBottom()
		{
			return this.GetY() + this.height;
		}

		public int GetRight()
		{
			return this.GetX() + this.GetWidth();
		}

		public int GetWidth()
		{
			return this.width;
		}

		/// <summary>
		/// A negative width is normalised by moving the left edge. With x = 10, SetWidth(-4) leaves
		/// x = 6 and width 4, so the right edge stays at 10.
		/// </summary>
		public void SetWidth(int a)
		{
			if (a < 0)
			{
				this.SetX(this.GetX() + a);
				this.width = -a;
				return;
			}
			this.width = a;
		}

		public int GetHeight()
		{
			return this.height;
		}

		/// <summary>
		/// Applies the same normalisation as SetWidth on the vertical axis: the top moves up by the
		/// magnitude and the height becomes positive.
		/// </summary>
		public void SetHeight(int a)
		{
			if (a < 0)
			{
				this.SetY(this.GetY() + a);
				this.height = -a;
				return;
			}
			this.height = a;
		}

		public uint GetFlags()
		{
			return this.flags;
		}

		public void SetFlags(uint a)
		{
			this.flags = a;
		}

		public Rectangle GetRectangle()
		{
			return new Rectangle(this.GetX(), this.GetY(), this.GetWidth(), this.GetHeight());
		}

		/// <summary>
		/// X and Y are set before width and height because a negative width or height shifts the
		/// position already stored.
		/// </summary>
		public void SetRectangle(Rectangle a)
		{
			this.SetX(a.Left);
			this.SetY(a.Top);
			this.SetWidth(a.Width);
			this.SetHeight(a.Height);
		}

		/// <summary>
		/// Bounds are kept apart from x, y, width and height; setting one does not change the
		/// other.
		/// </summary>
		public RectangleF GetBounds()
		{
			return this.bounds;
		}

		public void SetBounds(RectangleF a)
		{
			this.bounds = a;
		}

		public bool UsesBounds()
		{
			return this.usesBounds;
		}

		/// <summary>
		/// The style is stored as an integer property and cast back, so any integer stored there
		/// comes back as a BorderStyle even when no member matches.
		/// </summary>
		public BorderStyle GetBorderStyle()
		{
			return (BorderStyle)this.properties.Ir96xN3dU(PropertyId.rwwN4vWSj).FCESxxrww();
		}

		public void SetBorderStyle(BorderStyle a)
		{
			this.properties.Ir96xN3dU(PropertyId.rwwN4vWSj).Z9VjyjnEM((int)a);
		}

		public Justification GetJustification()
		{
			return (Justification)this.properties.Ir96xN3dU(PropertyId.n2GxqiCEe).FCESxxrww();
		}

		public void SetJustification(Justification a)
		{
			this.properties.Ir96xN3dU(PropertyId.n2GxqiCEe).Z9VjyjnEM((int)a);
		}

		public CompressionMethod GetDisplay()
		{
			return (CompressionMethod)this.properties.Ir96xN3dU(PropertyId.FDQkrUOKl).FCESxxrww();
		}

		public void SetDisplay(CompressionMethod a)
		{
			this.properties.Ir96xN3dU(PropertyId.FDQkrUOKl).Z9VjyjnEM((int)a);
		}

		/// <summary>
		/// Unlike display, mode is held in a field rather than in the property map.
		/// </summary>
		public CompressionMethod GetMode()
		{
			return this.mode;
		}

		public void SetMode(CompressionMethod a)
		{
			this.mode = a;
		}

		public PropertyMap GetProperties()
		{
			return this.properties;
		}

		public override ssq8ab22dkde8Aoqy0q CreateFragment()
		{
			ssq8ab22dkde8Aoqy0q fragment = new ssq8ab22dkde8Aoqy0q(1);
			this.dgq(fragment);
			return fragment;
		}

		/// <summary>
		/// Writes right and bottom edges rather than width and height. It then writes one writer
		/// chosen by border style, one chosen by justification, and the mode as a number from 1 to
		/// 5. A mode outside those five writes nothing.
		/// </summary>
		protected void WriteProperties(StringBuilder a)
		{
			PropertyWriters.TudC8rmVGD.Ir96xN3dU(a, this.GetX());
			PropertyWriters.tvlCKcFaET.Ir96xN3dU(a, this.GetY());
			PropertyWriters.tobCuGPv8q.Ir96xN3dU(a, this.GetRight());
			PropertyWriters.hfoCUPD9Kt.Ir96xN3dU(a, this.GetBottom());
			PropertyWriters.asICt0l8dY.Ir96xN3dU(a, (int)this.GetFlags());
			switch (this.GetBorderStyle())
			{
			case BorderStyle.Ir96xN3dU:
				PropertyWriters.BgtCMYGyWJ.Ajus4NoGB(a);
				break;
			case BorderStyle.d4iVvEpZh:
				PropertyWriters.iMQCAQvaU4.Ajus4NoGB(a);
				break;
			case BorderStyle.vsCLBEqd0:
				PropertyWriters.WaFCHUtfXA.Ajus4NoGB(a);
				break;
			default:
				PropertyWriters.oQsCzsHWEd.Ajus4NoGB(a);
				break;
			}
			switch (this.GetJustification())
			{
			case Justification.Ir96xN3dU:
				PropertyWriters.O0Y6Cp3ZNr.Ajus4NoGB(a);
				break;
			case Justification.d4iVvEpZh:
				PropertyWriters.cic.Ajus4NoGB(a);
				break;
			case Justification.vsCLBEqd0:
				PropertyWriters.Nw36QQC4Fm.Ajus4NoGB(a);
				break;
			default:
				PropertyWriters.ryA662H7b0.Ajus4NoGB(a);
				break;
			}
			switch (this.GetMode())
			{
			case CompressionMethod.Method3:
				PropertyWriters.lBO6LNhMKj.Ir96xN3dU(a, 1);
				break;
			case CompressionMethod.None:
				PropertyWriters.lBO6LNhMKj.Ir96xN3dU(a, 2);
				break;
			case CompressionMethod.Method2:
				PropertyWriters.lBO6LNhMKj.Ir96xN3dU(a, 3);
				break;
			case CompressionMethod.Method1:
				PropertyWriters.lBO6LNhMKj.Ir96xN3dU(a, 4);
				break;
			case CompressionMethod.Ajus4NoGB:
				PropertyWriters.lBO6LNhMKj.Ir96xN3dU(a, 5);
				break;
			}
		}

		/// <summary>
		/// Reverses WriteProperties by identifying the writer by reference. Right and bottom are
		/// turned back into width and height using the current X and Y, so X and Y must be applied
		/// first. With x = 0, applying right 30 and then X 10 leaves width 30 and right 40 instead
		/// of 30. Writers not listed here are ignored.
		/// </summary>
		internal void ApplyProperty(PropertyWriters a, int b)
		{
			if (object.ReferenceEquals(a, PropertyWriters.TudC8rmVGD))
			{
				this.SetX(b);
				return;
			}
			if (object.ReferenceEquals(a, PropertyWriters.tvlCKcFaET))
			{
				this.SetY(b);
				return;
			}
			if (object.ReferenceEquals(a, PropertyWriters.tobCuGPv8q))
			{
				this.SetWidth(b - this.GetX());
				return;
			}
			if (object.ReferenceEquals(a, PropertyWriters.hfoCUPD9Kt))
			{
				this.SetHeight(b - this.GetY());
				return;
			}
			if (object.ReferenceEquals(a, PropertyWriters.asICt0l8dY))
			{
				this.SetFlags((uint)b);
				return;
			}
			// Any of the three border writers sets the style from b, not from which writer
			// matched. Justification below works the same way.
			if (object.ReferenceEquals(a, PropertyWriters.WaFCHUtfXA) || object.ReferenceEquals(a, PropertyWriters.iMQCAQvaU4) || object.ReferenceEquals(a, PropertyWriters.BgtCMYGyWJ))
			{
				this.SetBorderStyle((BorderStyle)b);
				return;
			}
			if (object.ReferenceEquals(a, PropertyWriters.Nw36QQC4Fm) || object.ReferenceEquals(a, PropertyWriters.cic) || object.ReferenceEquals(a, PropertyWriters.O0Y6Cp3ZNr))
			{
				this.SetJustification((Justification)b);
				return;
			}
			if (object.ReferenceEquals(a, PropertyWriters.lBO6LNhMKj))
			{
				// Maps 1 to 5 back to the same modes that WriteProperties numbered. Any other
				// value leaves the mode unchanged.
				switch (b)
				{
				case 1:
					this.SetMode(CompressionMethod.Method3);
					return;
				case 2:
					this.SetMode(CompressionMethod.None);
					return;
				case 3:
					this.SetMode(CompressionMethod.Method2);
					return;
				case 4:
					this.SetMode(CompressionMethod.Method1);
					return;
				case 5:
					this.SetMode(CompressionMethod.Ajus4NoGB);
					return;
				default:
					return;
				}
			}
		}

		/// <summary>
		/// Emits a fixed opening sequence of writers, then the box's geometry and property map,
		/// then closing writers and a newline. It also stores values into the property map as it
		/// goes.
		/// </summary>
		internal override void WriteContent(RenderContext a, StringBuilder b)
		{
			PropertyWriters.cix.Ajus4NoGB(b);
			PropertyWriters.cib.Ajus4NoGB(b);
			PropertyWriters.cix.Ajus4NoGB(b);
			PropertyWriters.wgSLIC4R3i.Ajus4NoGB(b);
			PropertyWriters.B4m6dVIdSx.Ajus4NoGB(b);
			// With usesBounds set, the edges go into the property map instead of being written
			// inline, so flags and mode are not written on this path.
			if (this.UsesBounds())
			{
				this.GetProperties().Ir96xN3dU(PropertyId.d6IVmfba7F).Z9VjyjnEM(this.GetX());
				this.GetProperties().Ir96xN3dU(PropertyId.KGOVDR7n8G).Z9VjyjnEM(this.GetY());
				this.GetProperties().Ir96xN3dU(PropertyId.DVjVwiVDiS).Z9VjyjnEM(this.GetRight());
				this.GetProperties().Ir96xN3dU(PropertyId.sGfVgWRjIC).Z9VjyjnEM(this.GetBottom());
			}
			else
			{
				this.WriteProperties(b);
			}
			this.GetProperties().Ir96xN3dU(PropertyId.Jil3t96MS).Z9VjyjnEM((int)this.GetKind());
			// For kind f73PR9B4W with a positive base Z9VjyjnEM, base content is rendered into a
			// separate builder and stored as a string property instead of being appended.
			if (this.GetKind() == ElementKind.f73PR9B4W && base.Z9VjyjnEM() > 0)
			{
				StringBuilder stringBuilder = new StringBuilder();
				base.WriteContent(a, stringBuilder);
				this.GetProperties().Ir96xN3dU(PropertyId.X00VVVIpf4).cck(stringBuilder.ToString());
			}
			// The map is handed to cep only after the kind and any nested content string have been
			// stored in it.
			this.GetProperties().cep(b);
			PropertyWriters.ciy.Ajus4NoGB(b);
			// For kind FCESxxrww, base content is written inline between its own opening and
			// closing writers. It is wrapped by the context calls d4iVvEpZh and
			// f73PR9B4W().d4iVvEpZh() before and avg after.
			if (this.GetKind() == ElementKind.FCESxxrww && this.Z9VjyjnEM() > 0)
			{
				b.Append('\n');
				PropertyWriters.cix.Ajus4NoGB(b);
				PropertyWriters.Suu6sxB6FV.Ajus4NoGB(b);
				b.Append(' ');
				a.d4iVvEpZh();
				a.f73PR9B4W().d4iVvEpZh();
				base.WriteContent(a, b);
				a.avg();
				PropertyWriters.ciy.Ajus4NoGB(b);
			}
			PropertyWriters.ciy.Ajus4NoGB(b);
			b.Append('\n');
		}

		private int x;

		private int y;

		private int width;

		private int height;

		private uint flags;

		private RectangleF bounds;

		private CompressionMethod mode;

		private PropertyMap properties;

		protected internal ElementKind kind;

		/// <summary>
		/// Set to false by the constructor; only code that changes it later switches WriteContent
		/// to the bounds path.
		/// </summary>
		protected internal bool usesBounds;
	}
}

/*
 * Holds a fixed table of INode values that the type initializer builds once, each exposed as a
 * public static readonly field. Entries are either members read from other types (Color2, Length2,
 * CssTime, CubicBezierEasing, ColorPair, ResourceLookup), freshly constructed values, or
 * KeyedHandler<T> objects pairing an EasingNames member with a typed value. A few entries are
 * built from earlier ones, and C# runs static field initializers top to bottom, so declaration
 * order matters. readonly stops reassignment of these fields but not changes inside the objects
 * they reference.
 */
using System;

internal static class PropertyDefaults
{

	/// <summary>
	/// Read from Color2.Black rather than constructed, so the field holds whatever that member
	/// yields; later Color2, Length2, CssTime and ColorPair reads work the same way.
	/// </summary>
	public static readonly INode PropertyDefault001 = Color2.Black;

	public static readonly INode PropertyDefault002 = Color2.Transparent;

	/// <summary>
	/// With T = object, the null second argument needs no cast; the same construction recurs in
	/// PropertyDefault015, 020, 048 and many later fields, each a separate instance.
	/// </summary>
	public static readonly INode PropertyDefault003 = new KeyedHandler<object>(EasingNames.n, null);

	/// <summary>
	/// PropertyDefault004 and PropertyDefault005 have identical arguments but are two separate
	/// objects, so PropertyDefault006 receives two distinct references.
	/// </summary>
	public static readonly INode PropertyDefault004 = new StringKey(EasingNames.xA);

	public static readonly INode PropertyDefault005 = new StringKey(EasingNames.xA);

	/// <summary>
	/// Reads PropertyDefault004 and 005, which are set only because static initializers run in
	/// textual order; moved above them, this line would pass null for both.
	/// </summary>
	public static readonly INode PropertyDefault006 = new PairDefinition(PropertyDefaults.PropertyDefault004, PropertyDefaults.PropertyDefault005);

	/// <summary>
	/// Zero with the Percent unit, built twice (PropertyDefault007 and 008) as separate objects
	/// that PropertyDefault009 then gathers.
	/// </summary>
	public static readonly INode PropertyDefault007 = new Length2(0.0, Length2.MeasureUnit.Percent);

	public static readonly INode PropertyDefault008 = new Length2(0.0, Length2.MeasureUnit.Percent);

	/// <summary>
	/// The array holds the two percent lengths above and passes null as the second argument; like
	/// PropertyDefault006, it needs its inputs declared earlier.
	/// </summary>
	public static readonly INode PropertyDefault009 = new ArrayDefinition(new INode[]
	{
		PropertyDefaults.PropertyDefault007,
		PropertyDefaults.PropertyDefault008
	}, null);

	/// <summary>
	/// Both inner KeyedHandler&lt;Length2&gt; objects are new, not shared with the identical
	/// handlers in PropertyDefault043 and 044.
	/// </summary>
	public static readonly INode PropertyDefault010 = new AreaReference(new KeyedHandler<Length2>(EasingNames.Q, Length2.Auto), new KeyedHandler<Length2>(EasingNames.Q, Length2.Auto));

	/// <summary>
	/// PropertyDefault011 and 012 share EasingNames.L9 and differ only in their SizeToken value.
	/// </summary>
	public static readonly INode PropertyDefault011 = new KeyedHandler<SizeToken>(EasingNames.L9, SizeToken.Right);

	public static readonly INode PropertyDefault012 = new KeyedHandler<SizeToken>(EasingNames.L9, SizeToken.Upper);

	public static readonly INode PropertyDefault013 = new KeyedHandler<StyleToken>(EasingNames.IA, StyleToken.Center);

	public static readonly INode PropertyDefault014 = new KeyedHandler<AlignToken>(EasingNames.oB, AlignToken.ipt);

	public static readonly INode PropertyDefault015 = new KeyedHandler<object>(EasingNames.n, null);

	/// <summary>
	/// The only KeyedHandler&lt;int&gt; in the table; EasingNames.n is also paired with object,
	/// bool and several token types, so the generic argument tells these apart.
	/// </summary>
	public static readonly INode PropertyDefault016 = new KeyedHandler<int>(EasingNames.n, 0);

	public static readonly INode PropertyDefault017 = new KeyedHandler<WeightToken>(EasingNames.Q, WeightToken.Real);

	public static readonly INode PropertyDefault018 = new KeyedHandler<ShapeToken>(EasingNames.TA, ShapeToken.Ascender);

	public static readonly INode PropertyDefault019 = new StringKey(EasingNames.n);

	public static readonly INode PropertyDefault020 = new KeyedHandler<object>(EasingNames.n, null);

	/// <summary>
	/// PropertyDefault021 to 024 share EasingNames.b but carry four different token types.
	/// </summary>
	public static readonly INode PropertyDefault021 = new KeyedHandler<TextToken2>(EasingNames.b, TextToken2.Left);

	public static readonly INode PropertyDefault022 = new KeyedHandler<FontToken>(EasingNames.b, FontToken.By);

	public static readonly INode PropertyDefault023 = new KeyedHandler<BorderStyle>(EasingNames.b, BorderStyle.Underline);

	public static readonly INode PropertyDefault024 = new KeyedHandler<FillToken>(EasingNames.b, FillToken.All);

	public static readonly INode PropertyDefault025 = new KeyedHandler<Length2>(EasingNames.R9, Length2.Three);

	public static readonly INode PropertyDefault026 = new IdentifierValue("");

	public static readonly INode PropertyDefault027 = new KeyedHandler<Length2>(EasingNames.R9, Length2.Three);

	public static readonly INode PropertyDefault028 = new KeyedHandler<ElementKind3>(EasingNames.n, ElementKind3.Read);

	public static readonly INode PropertyDefault029 = new KeyedHandler<Color2>(EasingNames.RB, Color2.Sequence);

	public static readonly INode PropertyDefault030 = new KeyedHandler<Length2>(EasingNames.b, Length2.Unset);

	/// <summary>
	/// PropertyDefault031 to 034 repeat one construction, as do 035 to 038 with ElementKind3.Read
	/// and 039 to 042 with Color2.Sequence; every new call yields a separate instance even when the
	/// arguments match.
	/// </summary>
	public static readonly INode PropertyDefault031 = new KeyedHandler<Length2>(EasingNames.R9, Length2.Three);

	public static readonly INode PropertyDefault032 = new KeyedHandler<Length2>(EasingNames.R9, Length2.Three);

	public static readonly INode PropertyDefault033 = new KeyedHandler<Length2>(EasingNames.R9, Length2.Three);

	public static readonly INode PropertyDefault034 = new KeyedHandler<Length2>(EasingNames.R9, Length2.Three);

	public static readonly INode PropertyDefault035 = new KeyedHandler<ElementKind3>(EasingNames.n, ElementKind3.Read);

	public static readonly INode PropertyDefault036 = new KeyedHandler<ElementKind3>(EasingNames.n, ElementKind3.Read);

	public static readonly INode PropertyDefault037 = new KeyedHandler<ElementKind3>(EasingNames.n, ElementKind3.Read);

	public static readonly INode PropertyDefault038 = new KeyedHandler<ElementKind3>(EasingNames.n, ElementKind3.Read);

	public static readonly INode PropertyDefault039 = new KeyedHandler<Color2>(EasingNames.RB, Color2.Sequence);

	public static readonly INode PropertyDefault040 = new KeyedHandler<Color2>(EasingNames.RB, Color2.Sequence);

	public static readonly INode PropertyDefault041 = new KeyedHandler<Color2>(EasingNames.RB, Color2.Sequence);

	public static readonly INode PropertyDefault042 = new KeyedHandler<Color2>(EasingNames.RB, Color2.Sequence);

	public static readonly INode PropertyDefault043 = new KeyedHandler<Length2>(EasingNames.Q, Length2.Auto);

	public static readonly INode PropertyDefault044 = new KeyedHandler<Length2>(EasingNames.Q, Length2.Auto);

	public static readonly INode PropertyDefault045 = new KeyedHandler<Length2>(EasingNames.R9, Length2.Three);

	public static readonly INode PropertyDefault046 = new KeyedHandler<ElementKind3>(EasingNames.n, ElementKind3.Read);

	public static readonly INode PropertyDefault047 = new KeyedHandler<Color2>(EasingNames.RB, Color2.Sequence);

	public static readonly INode PropertyDefault048 = new KeyedHandler<object>(EasingNames.n, null);

	/// <summary>
	/// CssTime.Zero is read again for PropertyDefault051, 056 and 057, and CubicBezierEasing.Ease
	/// for 050 and 059.
	/// </summary>
	public static readonly INode PropertyDefault049 = CssTime.Zero;

	public static readonly INode PropertyDefault050 = CubicBezierEasing.Ease;

	public static readonly INode PropertyDefault051 = CssTime.Zero;

	/// <summary>
	/// Unitless 1.0 via MeasureUnit.None; PropertyDefault063, 101, 142, 148 and 164 construct the
	/// same value again, each as a fresh Length2.
	/// </summary>
	public static readonly INode PropertyDefault052 = new Length2(1.0, Length2.MeasureUnit.None);

	public static readonly INode PropertyDefault053 = new KeyedHandler<RenderToken>(EasingNames.b, RenderToken.Gost7034);

	public static readonly INode PropertyDefault054 = new KeyedHandler<FormatToken>(EasingNames.n, FormatToken.Internal);

	public static readonly INode PropertyDefault055 = new KeyedHandler<ScaleToken>(EasingNames.wg, ScaleToken.Start);

	public static readonly INode PropertyDefault056 = CssTime.Zero;

	public static readonly INode PropertyDefault057 = CssTime.Zero;

	public static readonly INode PropertyDefault058 = new StringKey(EasingNames.zg);

	public static readonly INode PropertyDefault059 = CubicBezierEasing.Ease;

	public static readonly INode PropertyDefault060 = new KeyedHandler<CursorToken>(EasingNames.Sg, CursorToken.GC);

	/// <summary>
	/// Bool handlers later in the table switch between true and false on different EasingNames
	/// arguments, so check both the key and the flag when editing one.
	/// </summary>
	public static readonly INode PropertyDefault061 = new KeyedHandler<bool>(EasingNames.Qg, true);

	/// <summary>
	/// Zero built by the constructor with MeasureUnit.None, while PropertyDefault068 and later
	/// entries read Length2.Zero; the two forms need not yield the same object.
	/// </summary>
	public static readonly INode PropertyDefault062 = new Length2(0.0, Length2.MeasureUnit.None);

	public static readonly INode PropertyDefault063 = new Length2(1.0, Length2.MeasureUnit.None);

	public static readonly INode PropertyDefault064 = new KeyedHandler<Length2>(EasingNames.Q, Length2.Auto);

	public static readonly INode PropertyDefault065 = new KeyedHandler<ImageToken>(EasingNames.t, ImageToken.None);

	public static readonly INode PropertyDefault066 = new KeyedHandler<LayoutToken>(EasingNames.yA, LayoutToken.Flexi);

	public static readonly INode PropertyDefault067 = new KeyedHandler<ModeToken>(EasingNames.n, ModeToken.None);

	public static readonly INode PropertyDefault068 = Length2.Zero;

	public static readonly INode PropertyDefault069 = new KeyedHandler<bool>(EasingNames.Yg, false);

	public static readonly INode PropertyDefault070 = new KeyedHandler<object>(EasingNames.n, null);

	public static readonly INode PropertyDefault071 = new KeyedHandler<SizeToken>(EasingNames.a9, SizeToken.LowerRight);

	/// <summary>
	/// PropertyDefault072 to 077 are six identical BorderEdge.O handlers on EasingNames.Q, and
	/// PropertyDefault122 repeats the construction once more.
	/// </summary>
	public static readonly INode PropertyDefault072 = new KeyedHandler<BorderEdge>(EasingNames.Q, BorderEdge.O);

	public static readonly INode PropertyDefault073 = new KeyedHandler<BorderEdge>(EasingNames.Q, BorderEdge.O);

	public static readonly INode PropertyDefault074 = new KeyedHandler<BorderEdge>(EasingNames.Q, BorderEdge.O);

	public static readonly INode PropertyDefault075 = new KeyedHandler<BorderEdge>(EasingNames.Q, BorderEdge.O);

	public static readonly INode PropertyDefault076 = new KeyedHandler<BorderEdge>(EasingNames.Q, BorderEdge.O);

	public static readonly INode PropertyDefault077 = new KeyedHandler<BorderEdge>(EasingNames.Q, BorderEdge.O);

	/// <summary>
	/// PropertyDefault078 to 083 match 043, 044, 064, 141 and 183 in arguments, but each is
	/// constructed separately.
	/// </summary>
	public static readonly INode PropertyDefault078 = new KeyedHandler<Length2>(EasingNames.Q, Length2.Auto);

	public static readonly INode PropertyDefault079 = new KeyedHandler<Length2>(EasingNames.Q, Length2.Auto);

	public static readonly INode PropertyDefault080 = new KeyedHandler<Length2>(EasingNames.Q, Length2.Auto);

	public static readonly INode PropertyDefault081 = new KeyedHandler<Length2>(EasingNames.Q, Length2.Auto);

	public static readonly INode PropertyDefault082 = new KeyedHandler<Length2>(EasingNames.Q, Length2.Auto);

	public static readonly INode PropertyDefault083 = new KeyedHandler<Length2>(EasingNames.Q, Length2.Auto);

	public static readonly INode PropertyDefault084 = new KeyedHandler<object>(EasingNames.n, null);

	public static readonly INode PropertyDefault085 = new KeyedHandler<object>(EasingNames.n, null);

	/// <summary>
	/// PropertyDefault086 to 093, along with 068, 112, 129, 130, 145, 165 and 168, hold what
	/// Length2.Zero yielded when each initializer ran.
	/// </summary>
	public static readonly INode PropertyDefault086 = Length2.Zero;

	public static readonly INode PropertyDefault087 = Length2.Zero;

	public static readonly INode PropertyDefault088 = Length2.Zero;

	public static readonly INode PropertyDefault089 = Length2.Zero;

	public static readonly INode PropertyDefault090 = Length2.Zero;

	public static readonly INode PropertyDefault091 = Length2.Zero;

	public static readonly INode PropertyDefault092 = Length2.Zero;

	public static readonly INode PropertyDefault093 = Length2.Zero;

	public static readonly INode PropertyDefault094 = new KeyedHandler<bool>(EasingNames.ah, true);

	public static readonly INode PropertyDefault095 = new KeyedHandler<OrderToken>(EasingNames.Q, OrderToken.No);

	public static readonly INode PropertyDefault096 = new KeyedHandler<ChannelToken>(EasingNames.b, ChannelToken.Type1);

	/// <summary>
	/// Same construction as PropertyDefault030, 131 and 132; PropertyDefault194 instead stores
	/// Length2.Unset without a KeyedHandler.
	/// </summary>
	public static readonly INode PropertyDefault097 = new KeyedHandler<Length2>(EasingNames.b, Length2.Unset);

	public static readonly INode PropertyDefault098 = new KeyedHandler<LineToken>(EasingNames.b, LineToken.None);

	/// <summary>
	/// Repeated exactly in PropertyDefault161, while PropertyDefault102 pairs the same
	/// EasingNames.LA argument with an AnchorToken.
	/// </summary>
	public static readonly INode PropertyDefault099 = new KeyedHandler<PaddingToken>(EasingNames.LA, PaddingToken.Normal);

	public static readonly INode PropertyDefault100 = new KeyedHandler<BaselineToken>(EasingNames.Rh, BaselineToken.Baseline);

	public static readonly INode PropertyDefault101 = new Length2(1.0, Length2.MeasureUnit.None);

	public static readonly INode PropertyDefault102 = new KeyedHandler<AnchorToken>(EasingNames.LA, AnchorToken.Unknown);

	public static readonly INode PropertyDefault103 = new KeyedHandler<Length2>(EasingNames.R9, Length2.Three);

	public static readonly INode PropertyDefault104 = new KeyedHandler<ElementKind3>(EasingNames.n, ElementKind3.Read);

	/// <summary>
	/// The only Color2 handler with EasingNames.hg and Color2.SampleShade; all other Color2
	/// handlers use EasingNames.RB with Color2.Sequence.
	/// </summary>
	public static readonly INode PropertyDefault105 = new KeyedHandler<Color2>(EasingNames.hg, Color2.SampleShade);

	public static readonly INode PropertyDefault106 = new KeyedHandler<object>(EasingNames.n, null);

	public static readonly INode PropertyDefault107 = new KeyedHandler<object>(EasingNames.n, null);

	/// <summary>
	/// Null object handlers do not all share one key: this one, 126 and 127 use EasingNames.Q, 110
	/// uses r, 155 and 172 use b, 173 uses U, and the rest use n.
	/// </summary>
	public static readonly INode PropertyDefault108 = new KeyedHandler<object>(EasingNames.Q, null);

	public static readonly INode PropertyDefault109 = new KeyedHandler<AnchorToken>(EasingNames.Q, AnchorToken.TXT);

	public static readonly INode PropertyDefault110 = new KeyedHandler<object>(EasingNames.r, null);

	public static readonly INode PropertyDefault111 = new KeyedHandler<CornerToken>(EasingNames.Q, CornerToken.None);

	public static readonly INode PropertyDefault112 = Length2.Zero;

	public static readonly INode PropertyDefault113 = new KeyedHandler<JustifyToken>(EasingNames.L, JustifyToken.Left);

	public static readonly INode PropertyDefault114 = new KeyedHandler<ClipToken>(EasingNames.Q, ClipToken.NoAction);

	public static readonly INode PropertyDefault115 = new KeyedHandler<object>(EasingNames.n, null);

	/// <summary>
	/// ElementKind3.Head on EasingNames.Qh, unlike the ElementKind3.Read handlers on EasingNames.n
	/// in PropertyDefault028, 035 to 038, 046 and 104.
	/// </summary>
	public static readonly INode PropertyDefault116 = new KeyedHandler<ElementKind3>(EasingNames.Qh, ElementKind3.Head);

	public static readonly INode PropertyDefault117 = new KeyedHandler<Color2>(EasingNames.RB, Color2.Sequence);

	public static readonly INode PropertyDefault118 = new KeyedHandler<OverflowToken>(EasingNames.og, OverflowToken.No);

	public static readonly INode PropertyDefault119 = new KeyedHandler<DirectionToken>(EasingNames.Dg, DirectionToken.Yes);

	public static readonly INode PropertyDefault120 = new KeyedHandler<Underline>(EasingNames.f9, Underline.Yes);

	public static readonly INode PropertyDefault121 = new KeyedHandler<object>(EasingNames.n, null);

	public static readonly INode PropertyDefault122 = new KeyedHandler<BorderEdge>(EasingNames.Q, BorderEdge.O);

	public static readonly INode PropertyDefault123 = new KeyedHandler<object>(EasingNames.n, null);

	public static readonly INode PropertyDefault124 = new KeyedHandler<object>(EasingNames.n, null);

	public static readonly INode PropertyDefault125 = new KeyedHandler<object>(EasingNames.n, null);

	public static readonly INode PropertyDefault126 = new KeyedHandler<object>(EasingNames.Q, null);

	public static readonly INode PropertyDefault127 = new KeyedHandler<object>(EasingNames.Q, null);

	public static readonly INode PropertyDefault128 = new KeyedHandler<bool>(EasingNames.yA, false);

	public static readonly INode PropertyDefault129 = Length2.Zero;

	public static readonly INode PropertyDefault130 = Length2.Zero;

	public static readonly INode PropertyDefault131 = new KeyedHandler<Length2>(EasingNames.b, Length2.Unset);

	public static readonly INode PropertyDefault132 = new KeyedHandler<Length2>(EasingNames.b, Length2.Unset);

	public static readonly INode PropertyDefault133 = new KeyedHandler<object>(EasingNames.n, null);

	/// <summary>
	/// ColorPair.Plain is read here and again for PropertyDefault138 and 181.
	/// </summary>
	public static readonly INode PropertyDefault134 = ColorPair.Plain;

	public static readonly INode PropertyDefault135 = new KeyedHandler<OpacityToken>(EasingNames.KA, OpacityToken.None);

	public static readonly INode PropertyDefault136 = new KeyedHandler<object>(EasingNames.n, null);

	public static readonly INode PropertyDefault137 = new KeyedHandler<bool>(EasingNames.jg, true);

	public static readonly INode PropertyDefault138 = ColorPair.Plain;

	public static readonly INode PropertyDefault139 = new KeyedHandler<bool>(EasingNames.Q, false);

	public static readonly INode PropertyDefault140 = new KeyedHandler<TimeoutToken>(EasingNames.n, TimeoutToken.bc);

	public static readonly INode PropertyDefault141 = new KeyedHandler<Length2>(EasingNames.Q, Length2.Auto);

	public static readonly INode PropertyDefault142 = new Length2(1.0, Length2.MeasureUnit.None);

	public static readonly INode PropertyDefault143 = new KeyedHandler<KeyToken>(EasingNames.H, KeyToken.true0);

	public static readonly INode PropertyDefault144 = new KeyedHandler<HeaderToken>(EasingNames.q, HeaderToken.White);

	public static readonly INode PropertyDefault145 = Length2.Zero;

	public static readonly INode PropertyDefault146 = new KeyedHandler<object>(EasingNames.n, null);

	/// <summary>
	/// PropertyDefault147 and 148 differ only in unit, Px here and unitless in the next field.
	/// </summary>
	public static readonly INode PropertyDefault147 = new Length2(1.0, Length2.MeasureUnit.Px);

	public static readonly INode PropertyDefault148 = new Length2(1.0, Length2.MeasureUnit.None);

	public static readonly INode PropertyDefault149 = new KeyedHandler<CacheToken>(EasingNames.WB, CacheToken.HR);

	public static readonly INode PropertyDefault150 = new KeyedHandler<StrokeToken>(EasingNames.n, StrokeToken.ND);

	public static readonly INode PropertyDefault151 = new KeyedHandler<SpacingToken>(EasingNames.cA, SpacingToken.aa);

	public static readonly INode PropertyDefault152 = new KeyedHandler<VisibilityToken>(EasingNames.n, VisibilityToken.Normal);

	/// <summary>
	/// The only entry built as a QualifiedName, from two literal strings.
	/// </summary>
	public static readonly INode PropertyDefault153 = new QualifiedName("JBIG2Decode", "JBIG2");

	public static readonly INode PropertyDefault154 = new KeyedHandler<ThemeToken>(EasingNames.Q, ThemeToken.Wide);

	public static readonly INode PropertyDefault155 = new KeyedHandler<object>(EasingNames.b, null);

	public static readonly INode PropertyDefault156 = new KeyedHandler<object>(EasingNames.n, null);

	public static readonly INode PropertyDefault157 = new KeyedHandler<object>(EasingNames.n, null);

	public static readonly INode PropertyDefault158 = new KeyedHandler<BlendToken>(EasingNames.KA, BlendToken.Golb);

	public static readonly INode PropertyDefault159 = new KeyedHandler<bool>(EasingNames.Bg, true);

	public static readonly INode PropertyDefault160 = new KeyedHandler<bool>(EasingNames.n, false);

	public static readonly INode PropertyDefault161 = new KeyedHandler<PaddingToken>(EasingNames.LA, PaddingToken.Normal);

	public static readonly INode PropertyDefault162 = new KeyedHandler<object>(EasingNames.n, null);

	/// <summary>
	/// The only entry read from Length2.Percent100; the zero percent lengths in PropertyDefault007
	/// and 008 are constructed instead.
	/// </summary>
	public static readonly INode PropertyDefault163 = Length2.Percent100;

	public static readonly INode PropertyDefault164 = new Length2(1.0, Length2.MeasureUnit.None);

	public static readonly INode PropertyDefault165 = Length2.Zero;

	public static readonly INode PropertyDefault166 = new KeyedHandler<ShadowToken>(EasingNames.XA, ShadowToken.Off);

	public static readonly INode PropertyDefault167 = new KeyedHandler<bool>(EasingNames.lg, true);

	public static readonly INode PropertyDefault168 = Length2.Zero;

	/// <summary>
	/// MarginToken values follow the key: ALine with EasingNames.Q here and in PropertyDefault174,
	/// Dashed with EasingNames.b in 170 and 171.
	/// </summary>
	public static readonly INode PropertyDefault169 = new KeyedHandler<MarginToken>(EasingNames.Q, MarginToken.ALine);

	public static readonly INode PropertyDefault170 = new KeyedHandler<MarginToken>(EasingNames.b, MarginToken.Dashed);

	public static readonly INode PropertyDefault171 = new KeyedHandler<MarginToken>(EasingNames.b, MarginToken.Dashed);

	public static readonly INode PropertyDefault172 = new KeyedHandler<object>(EasingNames.b, null);

	public static readonly INode PropertyDefault173 = new KeyedHandler<object>(EasingNames.U, null);

	public static readonly INode PropertyDefault174 = new KeyedHandler<MarginToken>(EasingNames.Q, MarginToken.ALine);

	public static readonly INode PropertyDefault175 = new KeyedHandler<GlyphToken>(EasingNames.b, GlyphToken.None);

	/// <summary>
	/// Repeats PropertyDefault096 exactly: ChannelToken.Type1 on EasingNames.b.
	/// </summary>
	public static readonly INode PropertyDefault176 = new KeyedHandler<ChannelToken>(EasingNames.b, ChannelToken.Type1);

	/// <summary>
	/// Two unitless 2.0 lengths followed by a unitless 0.0, all three constructed rather than read
	/// from Length2 members.
	/// </summary>
	public static readonly INode PropertyDefault177 = new Length2(2.0, Length2.MeasureUnit.None);

	public static readonly INode PropertyDefault178 = new Length2(2.0, Length2.MeasureUnit.None);

	public static readonly INode PropertyDefault179 = new Length2(0.0, Length2.MeasureUnit.None);

	public static readonly INode PropertyDefault180 = new KeyedHandler<TransformToken>(EasingNames.uB, TransformToken._2);

	public static readonly INode PropertyDefault181 = ColorPair.Plain;

	public static readonly INode PropertyDefault182 = new KeyedHandler<FilterToken>(EasingNames.b, FilterToken.Ditto);

	public static readonly INode PropertyDefault183 = new KeyedHandler<Length2>(EasingNames.Q, Length2.Auto);

	/// <summary>
	/// Length2.Auto is stored without a wrapper, while PropertyDefault183 just above wraps the same
	/// member in a KeyedHandler on EasingNames.Q.
	/// </summary>
	public static readonly INode PropertyDefault184 = Length2.Auto;

	public static readonly INode PropertyDefault185 = Length2.Auto;

	/// <summary>
	/// ResourceLookup.Z runs during type initialization. An exception from any of these calls fails
	/// the PropertyDefaults type initializer, and every later access to any field then throws
	/// TypeInitializationException.
	/// </summary>
	public static readonly INode PropertyDefault186 = ResourceLookup.Z("Blue");

	/// <summary>
	/// "Darkgray" is passed twice, here and for PropertyDefault190, and each call's result is
	/// stored in its own field.
	/// </summary>
	public static readonly INode PropertyDefault187 = ResourceLookup.Z("Darkgray");

	public static readonly INode PropertyDefault188 = ResourceLookup.Z("Gray");

	public static readonly INode PropertyDefault189 = ResourceLookup.Z("Lightgray");

	public static readonly INode PropertyDefault190 = ResourceLookup.Z("Darkgray");

	/// <summary>
	/// The same Color2.Transparent member read by PropertyDefault002.
	/// </summary>
	public static readonly INode PropertyDefault191 = Color2.Transparent;

	public static readonly INode PropertyDefault192 = ResourceLookup.Z("Silver");

	public static readonly INode PropertyDefault193 = Color2.White;

	public static readonly INode PropertyDefault194 = Length2.Unset;

	/// <summary>
	/// The only Em length in the table, 1.0 with MeasureUnit.Em.
	/// </summary>
	public static readonly INode PropertyDefault195 = new Length2(1.0, Length2.MeasureUnit.Em);
}

/*
 * Builds a shared table of IResolver objects from small TokenReader2 readers and combinators, each
 * kept in a static field. Readers are wrapped by FromReference, FromValue or jA, sometimes after
 * ToLength or ToIdentifier turn their raw result into an INode value. The pieces are then joined
 * with Sequence, Union, Intersection, KeyedValue, BoolPair and the QueryExtensions wrappers.
 * AllOfNode and AnyOfNode pair a resolver with rules for splitting a value into an array and
 * joining an array back into one value.
 */
using System;
using System.Linq;

internal static class RuleSets
{
	public static IResolver EmptyMatcher = new NameParser();

	/// <summary>
	/// This is built the same way as KeyedValue&lt;object&gt;(EasingNames.n, null). The next two
	/// matchers pair their keys with Length2.Auto and Length2.AutoPercent.
	/// </summary>
	public static IResolver AnyValueMatcher = new PA<object>(EasingNames.n, null);

	public static IResolver DefaultKeywordMatcher = new PA<Length2>(EasingNames.Q, Length2.Auto);

	public static IResolver DefaultFontMatcher = new PA<Length2>(EasingNames.W, Length2.AutoPercent);

	/// <summary>
	/// FromReference takes readers that return a class INode. FromValue and the direct jA fields
	/// both build jA from a reader that returns a nullable struct.
	/// </summary>
	public static readonly IResolver ElementValueRule = FromReference<INode>(ValueParser2.ReadOrLookupValue);

	public static readonly IResolver ZeroLengthRule = FromReference<ParseResult>(ExpressionParser3.ParseExpression);

	public static readonly IResolver OptionalKeywordA = new jA<Length2>(ValueParser2.ReadValueNotAuto);

	public static readonly IResolver OptionalKeywordB = new jA<Measure>(ValueParser2.ReadSizeUnit);

	public static readonly IResolver OptionalKeywordC = new jA<CssTime>(ValueParser2.ReadAngleUnit);

	public static readonly IResolver OptionalKeywordD = new jA<Length2>(ValueParser2.ReadValueStrict);

	/// <summary>
	/// ToIdentifier adapts the string reader so that a null string yields no IdentifierValue.
	/// </summary>
	public static readonly IResolver PrefixedStringRule = new jA<IdentifierValue>(ToIdentifier(StringLiteralReader.Z));

	public static readonly IResolver ParsedColorRule = FromReference<StringValueNode>(ML.Z);

	public static readonly IResolver ParsedVectorRule = FromReference<ArrayDefinition>(F2.Z);

	/// <summary>
	/// StringSelectorRule takes string readers directly, without the ToIdentifier adaptation used
	/// for PrefixedStringRule.
	/// </summary>
	public static readonly IResolver TextRuleA = new StringSelectorRule(CssValueParser.ReadLowerIdentifier);

	public static readonly IResolver TextRuleB = new StringSelectorRule(CssValueParser.ReadKnownKeyword);

	/// <summary>
	/// ToLength wraps each numeric reader's result in a Length2 with MeasureUnit.Z. The int? or
	/// double? overload is chosen by the reader's return type.
	/// </summary>
	public static readonly IResolver IntRuleA = new jA<Length2>(ToLength(NumberExtensions.ParseInt));

	public static readonly IResolver IntRuleB = new jA<Length2>(ToLength(NumberExtensions.ParseNonNegativeInt));

	public static readonly IResolver IntRuleC = new jA<Length2>(ToLength(NumberExtensions.ParseHundredsInt));

	public static readonly IResolver IntRuleD = new jA<Length2>(ToLength(NumberExtensions.ParsePositiveInt));

	public static readonly IResolver IntRuleE = new jA<Length2>(ToLength(NumberExtensions.ParseBinaryInt));

	public static readonly IResolver DoubleRuleA = new jA<Length2>(ToLength(NumberExtensions.ParseDouble));

	/// <summary>
	/// Static readonly fields are initialized in declaration order, so each composite must stay
	/// below every field it uses. Moving it above one of its parts would capture null for that
	/// part.
	/// </summary>
	public static readonly IResolver HeightRuleA = Sequence(DoubleRuleA, ZeroLengthRule);

	public static readonly IResolver WidthRuleA = Sequence(OptionalKeywordA, ZeroLengthRule);

	public static readonly IResolver MarginRule = Sequence(OptionalKeywordB, ZeroLengthRule);

	public static readonly IResolver PaddingRule = Sequence(OptionalKeywordC, ZeroLengthRule);

	public static readonly IResolver OffsetRule = Sequence(IntRuleA, ZeroLengthRule);

	public static readonly IResolver ScaleRule = Sequence(OptionalKeywordD, ZeroLengthRule);

	public static readonly IResolver DoubleRuleB = new jA<Length2>(ToLength(NumberExtensions.ParseNonNegative));

	public static readonly IResolver TimeRule = new jA<Color2>(ValueReader.Z);

	public static readonly IResolver TransformRule = new jA<ColorPair>(ParserExtensions.TryParseOperandPair);

	public static readonly IResolver ZRule = FromReference<RangeReference>(ParserExtensions.ParseRangeReference);

	public static readonly IResolver ValueRuleA = FromReference<INode>(ParserExtensions.ReadLeftOperand);

	public static readonly IResolver ValueRuleB = FromReference<INode>(ParserExtensions.ReadRightOperand);

	public static readonly IResolver ShapeRule = FromReference<QuadValue>(QuadParser.ReadQuad);

	public static readonly IResolver PositionRule = FromReference<NamedDeclaration>(ExpressionParsers.TryParseKeyword);

	public static readonly IResolver ItemRule = FromReference<NameSelector>(ExpressionParsers.TryParseSimple);

	public static readonly IResolver OptionalLengthRule = FromValue<VersionedName>(ExpressionParsers.TryParseOptional);

	public static readonly IResolver LengthRule = FromReference<NamedValue2>(ExpressionParsers.TryParseMarker);

	/// <summary>
	/// Each ToSource rule takes one ColorTable member, with the node type as the type argument. The
	/// same type can recur, as BorderEdge does for four members.
	/// </summary>
	public static readonly IResolver NodeRuleA = QueryExtensions.ToSource<AccessLevel>(ColorTable.f);

	public static readonly IResolver NodeRuleB = QueryExtensions.ToSource<ElementKind3>(ColorTable.M);

	public static readonly IResolver NodeRuleC = QueryExtensions.ToSource<StyleToken>(ColorTable.P);

	public static readonly IResolver NodeRuleD = QueryExtensions.ToSource<un>(ColorTable.F);

	public static readonly IResolver NodeRuleE = QueryExtensions.ToSource<SizeToken>(ColorTable.e);

	public static readonly IResolver NodeRuleF = QueryExtensions.ToSource<RenderToken>(ColorTable.p);

	public static readonly IResolver NodeRuleG = QueryExtensions.ToSource<FormatToken>(ColorTable.k);

	public static readonly IResolver NodeRuleH = QueryExtensions.ToSource<ClearMode>(ColorTable.H);

	/// <summary>
	/// The inner ToSource rule is passed to WithLimits with bounds 1 and 65535 before
	/// AnyValueMatcher is appended.
	/// </summary>
	public static readonly IResolver SequenceRule = Sequence(QueryExtensions.WithLimits(QueryExtensions.ToSource<FillPattern>(ColorTable.q), 1, 65535), AnyValueMatcher);

	public static readonly IResolver NodeRuleI = QueryExtensions.ToSource<Underline>(ColorTable.v);

	public static readonly IResolver NodeRuleJ = QueryExtensions.ToSource<DirectionToken>(ColorTable.E);

	public static readonly IResolver NodeRuleK = QueryExtensions.ToSource<BorderEdge>(ColorTable.T);

	public static readonly IResolver NodeRuleL = QueryExtensions.ToSource<BorderEdge>(ColorTable.g);

	public static readonly IResolver NodeRuleM = QueryExtensions.ToSource<BorderEdge>(ColorTable.J);

	public static readonly IResolver NodeRuleN = QueryExtensions.ToSource<BorderEdge>(ColorTable.n);

	public static readonly IResolver NodeRuleO = QueryExtensions.ToSource<GlyphToken>(ColorTable.h);

	public static readonly IResolver NodeRuleP = QueryExtensions.ToSource<PaddingToken>(ColorTable.O);

	public static readonly IResolver NodeRuleQ = QueryExtensions.ToSource<ScaleToken>(ColorTable.I);

	public static readonly IResolver NodeRuleR = QueryExtensions.ToSource<FontToken>(ColorTable.d);

	public static readonly IResolver NodeRuleS = QueryExtensions.ToSource<CursorToken>(ColorTable.x);

	public static readonly IResolver NodeRuleT = QueryExtensions.ToSource<JustifyToken>(ColorTable.D);

	public static readonly IResolver NodeRuleU = QueryExtensions.ToSource<BaselineToken>(ColorTable.t);

	public static readonly IResolver NodeRuleV = QueryExtensions.ToSource<FilterToken>(ColorTable.Z);

	public static readonly IResolver NodeRuleW = QueryExtensions.ToSource<OverflowMode>(ColorTable.C);

	public static readonly IResolver NodeRuleX = QueryExtensions.ToSource<ClipToken>(ColorTable.y);

	public static readonly IResolver NodeRuleY = QueryExtensions.ToSource<OverflowToken>(ColorTable.U);

	public static readonly IResolver NodeRuleZ = QueryExtensions.ToSource<CornerToken>(ColorTable.b);

	public static readonly IResolver NodeRuleAA = QueryExtensions.ToSource<TransformToken>(ColorTable.B);

	public static readonly IResolver ChoiceRule = Sequence(QueryExtensions.ToSource<OpacityToken>(ColorTable.i), LengthRule);

	public static readonly IResolver NodeRuleAB = QueryExtensions.ToSource<AnchorToken>(ColorTable.W);

	public static readonly IResolver NodeRuleAC = QueryExtensions.ToSource<AnchorToken>(ColorTable.Y);

	public static readonly IResolver NodeRuleAD = QueryExtensions.ToSource<ModeToken>(ColorTable.s);

	public static readonly IResolver NodeRuleAE = QueryExtensions.ToSource<BlendToken>(ColorTable.w);

	public static readonly IResolver NodeRuleAF = QueryExtensions.ToSource<TimeoutToken>(ColorTable.R);

	public static readonly IResolver NodeRuleAG = QueryExtensions.ToSource<FillToken>(ColorTable.K);

	public static readonly IResolver NodeRuleAH = QueryExtensions.ToSource<TextToken2>(ColorTable.G);

	public static readonly IResolver NodeRuleAI = QueryExtensions.ToSource<BorderStyle>(ColorTable.l);

	public static readonly IResolver NodeRuleAJ = QueryExtensions.ToSource<VisibilityToken>(ColorTable.UA);

	public static readonly IResolver NodeRuleAK = QueryExtensions.ToSource<SpacingToken>(ColorTable.bA);

	public static readonly IResolver NodeRuleAL = QueryExtensions.ToSource<StrokeToken>(ColorTable.tA);

	public static readonly IResolver NodeRuleAM = QueryExtensions.ToSource<CacheToken>(ColorTable.DA);

	public static readonly IResolver NodeRuleAN = QueryExtensions.ToSource<ThemeToken>(ColorTable.MA);

	public static readonly IResolver NodeRuleAO = QueryExtensions.ToSource<B0>(ColorTable.o);

	public static readonly IResolver NodeRuleAP = QueryExtensions.ToSource<KeyToken>(ColorTable.ZA);

	public static readonly IResolver NodeRuleAQ = QueryExtensions.ToSource<HeaderToken>(ColorTable.uA);

	public static readonly IResolver NodeRuleAR = QueryExtensions.ToSource<LineToken>(ColorTable.CA);

	public static readonly IResolver NodeRuleAS = QueryExtensions.ToSource<ChannelToken>(ColorTable.yA);

	/// <summary>
	/// WithLimits receives bounds 1 and 2 here, narrower than the 1 and 65535 used elsewhere.
	/// </summary>
	public static readonly IResolver SlashRule = QueryExtensions.WithLimits(QueryExtensions.ToSource<ShadowToken>(ColorTable.c), 1, 2);

	public static readonly IResolver LeafRule = QueryExtensions.ToSource<i0>(ColorTable.L);

	public static readonly IResolver NodeRuleAT = QueryExtensions.ToSource<E0>(ColorTable.S);

	public static readonly IResolver NodeRuleAU = QueryExtensions.ToSource<Outcome>(ColorTable.a);

	public static readonly IResolver NodeRuleAV = QueryExtensions.ToSource<MarginToken>(ColorTable.kA);

	public static readonly IResolver NodeRuleAW = QueryExtensions.ToSource<MarginToken>(ColorTable.pA);

	public static readonly IResolver NodeRuleAX = QueryExtensions.ToSource<MarginToken>(ColorTable.IA);

	public static readonly IResolver NodeRuleAY = QueryExtensions.ToSource<MarginToken>(ColorTable.OA);

	public static readonly IResolver NodeRuleAZ = QueryExtensions.ToSource<LayoutToken>(ColorTable.eA);

	public static readonly IResolver NodeRuleBA = QueryExtensions.ToSource<ImageToken>(ColorTable.mA);

	public static readonly IResolver NodeRuleBB = QueryExtensions.ToSource<AlignToken>(ColorTable.dA);

	public static readonly IResolver NodeRuleBC = QueryExtensions.ToSource<ShapeToken>(ColorTable.EA);

	public static readonly IResolver NodeRuleBD = QueryExtensions.ToSource<WeightToken>(ColorTable.xA);

	public static readonly IResolver NodeRuleBE = Sequence(OffsetRule, DefaultKeywordMatcher);

	/// <summary>
	/// KeyedValue infers T from the value, here double, so the key EasingNames.Vg carries positive
	/// infinity.
	/// </summary>
	public static readonly IResolver NodeRuleBF = Sequence(DoubleRuleB, KeyedValue(EasingNames.Vg, double.PositiveInfinity));

	public static readonly IResolver NodeRuleBG = Sequence(HeightRuleA, AnyValueMatcher);

	/// <summary>
	/// KeyedValue infers Length2 from Length2.Unset. The same key and value are built again as
	/// separate instances in NodeRuleBM and NodeRuleBN.
	/// </summary>
	public static readonly IResolver NodeRuleBH = Sequence(WidthRuleA, KeyedValue(EasingNames.b, Length2.Unset));

	public static readonly IResolver NodeRuleBI = Sequence(WidthRuleA, DefaultKeywordMatcher);

	public static readonly IResolver NodeRuleBJ = Sequence(ScaleRule, AnyValueMatcher);

	public static readonly IResolver NodeRuleBK = Sequence(ScaleRule, DefaultKeywordMatcher);

	public static readonly IResolver NodeRuleBL = Sequence(ScaleRule, QueryExtensions.ToSource(ColorTable.N));

	public static readonly IResolver NodeRuleBM = Sequence(ScaleRule, HeightRuleA, KeyedValue(EasingNames.b, Length2.Unset));

	public static readonly IResolver NodeRuleBN = Sequence(ScaleRule, KeyedValue(EasingNames.b, Length2.Unset));

	public static readonly IResolver NodeRuleBO = FromReference<BoxShorthand>(F2.jrk);

	public static readonly IResolver NodeRuleBP = FromReference<INode>(ValueParser2.ReadValueOrKeyword);

	public static readonly IResolver NodeRuleBQ = QueryExtensions.AsDeferred(NodeRuleBP);

	public static readonly IResolver NodeRuleBR = FromReference<EasingBase>(ExpressionParser.ParseToken);

	public static readonly IResolver NodeRuleBS = FromReference<INamed2>(FunctionParser.ParseFunction);

	public static readonly IResolver NodeRuleBT = FromReference<IStyleConverter>(CommandParser.ParseCommand);

	public static readonly IResolver NodeRuleBU = new jA<Color2>(ValueReader.u);

	public static readonly IResolver NodeRuleBV = Sequence(NodeRuleBU, KeyedValue(EasingNames.hg, Color2.SampleShade));

	public static readonly IResolver NodeRuleBW = Sequence(ParsedColorRule, NodeRuleBU, AnyValueMatcher);

	/// <summary>
	/// ScaleRule followed by HeightRuleA is passed to WithLimits as one unit, and AnyValueMatcher
	/// follows it.
	/// </summary>
	public static readonly IResolver NodeRuleBX = Sequence(QueryExtensions.WithLimits(Sequence(ScaleRule, HeightRuleA), 1, 65535), AnyValueMatcher);

	public static readonly IResolver DoubleRuleC = new jA<Length2>(ToLength(NumberExtensions.ParseAtLeastOne));

	public static readonly IResolver DoubleRuleD = new jA<Length2>(ToLength(NumberExtensions.ParseFraction));

	public static readonly IResolver NodeRuleBY = Sequence(QueryExtensions.AsGroup(FromReference<CompoundSpec>(RecordReaderExtensions.ReadGroup)), AnyValueMatcher);

	public static readonly IResolver NodeRuleBZ = Sequence(ParsedColorRule, NodeRuleBS, AnyValueMatcher);

	/// <summary>
	/// NodeRuleBZ must be declared above this field, because AsGroup receives its value when this
	/// field initializes.
	/// </summary>
	public static readonly IResolver NodeRuleCA = QueryExtensions.AsGroup(NodeRuleBZ);

	/// <summary>
	/// AsCounted receives ScaleRule, which is itself Sequence(OptionalKeywordD, ZeroLengthRule).
	/// </summary>
	public static readonly IResolver NodeRuleCB = QueryExtensions.AsCounted(ScaleRule);

	public static readonly IResolver NodeRuleCC = QueryExtensions.AsGroup(FromReference<INode>(CssValueParser.ReadValue));

	public static readonly IResolver NodeRuleCD = FromReference<AreaReference>(ParserExtensions.ParseAreaReference);

	public static readonly IResolver NodeRuleCE = FromReference<PairDefinition>(F2.jrl);

	/// <summary>
	/// Four rules in a fixed order form one item, and WithLimits receives that whole sequence with
	/// bounds 1 and 65535.
	/// </summary>
	public static readonly IResolver NodeRuleCF = QueryExtensions.WithLimits(Sequence(PrefixedStringRule, OptionalLengthRule, PositionRule, ItemRule), 1, 65535);

	/// <summary>
	/// Each BoolPair is equivalent to Sequence(KeyedValue(first, true), KeyedValue(second, false)).
	/// Some keys, such as EasingNames.Q, recur across pairs and other rules.
	/// </summary>
	public static readonly IResolver NodeRuleCG = BoolPair(EasingNames.DB, EasingNames.tB);

	public static readonly IResolver NodeRuleCH = BoolPair(EasingNames.pA, EasingNames.Q);

	public static readonly IResolver NodeRuleCI = BoolPair(EasingNames.eB, EasingNames.MB);

	public static readonly IResolver NodeRuleCJ = BoolPair(EasingNames.Qg, EasingNames.rg);

	public static readonly IResolver NodeRuleCK = BoolPair(EasingNames.ah, EasingNames.zh);

	public static readonly IResolver NodeRuleCL = BoolPair(EasingNames.LA, EasingNames.SA);

	public static readonly IResolver NodeRuleCM = BoolPair(EasingNames.lg, EasingNames.aA);

	public static readonly IResolver NodeRuleCN = BoolPair(EasingNames.sg, EasingNames.Yg);

	public static readonly IResolver NodeRuleCO = BoolPair(EasingNames.zg, EasingNames.n);

	public static readonly IResolver NodeRuleCP = BoolPair(EasingNames.Bg, EasingNames.Q);

	public static readonly IResolver NodeRuleCQ = new jA<StringSequence>(ExpressionParser2.ParseOptionalNameList);

	public static readonly IResolver NodeRuleCR = FromReference<INode>(ExpressionParser2.ParseFunctionOrGroup);

	public static readonly IResolver NodeRuleCS = FromReference<INode>(ExpressionParser2.ParseCallOrPrimary);

	public static readonly IResolver NodeRuleCT = FromReference<INode>(ExpressionParser2.ParseAlternatives);

	public static readonly IResolver NodeRuleCU = FromReference<INode>(ExpressionParser2.ParseStarSequence);

	public static readonly IResolver NodeRuleCV = FromReference<INode>(ExpressionParser2.ParseSequence);

	public static readonly IResolver NodeRuleCW = FromReference<INode>(ExpressionParser2.ParseTerm);

	public static readonly IResolver NodeRuleCX = FromReference<INode>(ExpressionParser2.ParseWrappedSequence);

	public static readonly IResolver NodeRuleCY = Sequence(AnyValueMatcher, QueryExtensions.AsFiltered(NodeRuleCW), QueryExtensions.AsFiltered(NodeRuleCX));

	public static readonly IResolver NodeRuleCZ = QueryExtensions.WithLimits(NodeRuleCR, 1, 65535);

	/// <summary>
	/// The key EasingNames.Q is paired with itself as a string value. Intersection then combines a
	/// true flag under EasingNames.HA with OffsetRule and TextRuleA.
	/// </summary>
	public static readonly IResolver NodeRuleDA = Sequence(KeyedValue(EasingNames.Q, EasingNames.Q), Intersection(KeyedValue(EasingNames.HA, true), OffsetRule, TextRuleA));

	/// <summary>
	/// Union receives two alternatives: ParsedColorRule followed by ReadResourceKey, or
	/// ReadNamedNodeSet followed by AnyValueMatcher. AsGroup wraps the whole union.
	/// </summary>
	public static readonly IResolver NodeRuleDB = QueryExtensions.AsGroup(Union(Sequence(ParsedColorRule, FromReference<IAxisLike>(ReadResourceKey)), Sequence(FromReference<IAxisLike>(ReadNamedNodeSet), AnyValueMatcher)));

	/// <summary>
	/// Returns a CompositeResolver over the given resolvers in argument order. Every call builds a
	/// new instance, so shared fields such as ZeroLengthRule appear as the same object inside
	/// several composites.
	/// </summary>
	public static IResolver Sequence(params IResolver[] resolvers)
	{
		return new CompositeResolver(resolvers);
	}

	public static IResolver PathSeparated(IResolver resolver)
	{
		return new rA(resolver, '/');
	}

	public static IResolver Leaf(INode node)
	{
		return new hA(node);
	}

	/// <summary>
	/// A fresh resolver is built on every call, unlike the static fields above.
	/// </summary>
	public static IResolver CachedSelector()
	{
		return FromReference<CachedResult>(ExpressionParsers.ParseGroups);
	}

	public static IResolver KeyedValue<T>(string key, T value)
	{
		return new PA<T>(key, value);
	}

	public static IResolver BoolPair(string trueKey, string falseKey)
	{
		return RuleSets.Sequence(RuleSets.KeyedValue(trueKey, true), RuleSets.KeyedValue(falseKey, false));
	}

	public static IResolver Union(params IResolver[] resolvers)
	{
		return new SequenceParser(resolvers);
	}

	public static IResolver Intersection(params IResolver[] resolvers)
	{
		return new iA(resolvers);
	}

	/// <summary>
	/// ElementValueRule, NodeRuleB and NodeRuleBU each get WithFallback with their own node, and
	/// the three are intersected. AnyOfNode wraps the result, so its ConvertFromArray can join the
	/// parts into an ArrayDefinition.
	/// </summary>
	public static IResolver ThreeWayMatch(INode first, INode second, INode third)
	{
		return RuleSets.AnyOfWrap(RuleSets.Intersection(QueryExtensions.WithFallback(ElementValueRule, first), QueryExtensions.WithFallback(NodeRuleB, second), QueryExtensions.WithFallback(NodeRuleBU, third)));
	}

	/// <summary>
	/// The struct constraint makes T? a Nullable&lt;T&gt;, so readers of value-type nodes can
	/// return null. FromReference below takes reference-type nodes instead.
	/// </summary>
	private static IResolver FromValue<T>(Func<TokenReader2, T?> reader) where T : struct, INode
	{
		return new jA<T>(reader);
	}

	private static IResolver FromReference<T>(Func<TokenReader2, T> reader) where T : class, INode
	{
		return new qA<T>(reader);
	}

	/// <summary>
	/// A null string from the reader becomes a null IdentifierValue?, and any other string is
	/// wrapped.
	/// </summary>
	private static Func<TokenReader2, IdentifierValue?> ToIdentifier(Func<TokenReader2, string> reader)
	{
		return (TokenReader2 tokens) =>
		{
			string text = reader(tokens);
			return (text == null) ? default(IdentifierValue?) : new IdentifierValue(text);
		};
	}

	/// <summary>
	/// Example: a reader result of 5 becomes new Length2(5, MeasureUnit.Z), and a null result stays
	/// null without calling the constructor.
	/// </summary>
	private static Func<TokenReader2, Length2?> ToLength(Func<TokenReader2, int?> reader)
	{
		return (TokenReader2 tokens) =>
		{
			int? value = reader(tokens);
			return (!value.HasValue) ? default(Length2?) : new Length2(value.Value, Length2.MeasureUnit.Z);
		};
	}

	/// <summary>
	/// This is the same mapping for double readers, so 0.5 becomes Length2(0.5, MeasureUnit.Z).
	/// </summary>
	private static Func<TokenReader2, Length2?> ToLength(Func<TokenReader2, double?> reader)
	{
		return (TokenReader2 tokens) =>
		{
			double? value = reader(tokens);
			return (!value.HasValue) ? default(Length2?) : new Length2(value.Value, Length2.MeasureUnit.Z);
		};
	}

	/// <summary>
	/// Accepts a function start named EasingNames.OA, then one argument from StringLiteralReader.Z
	/// or, when that yields null, from CssValueParser.ReadIdentifier, then a ')' from
	/// CharReader.mew. Any other shape gives null.
	/// </summary>
	private static IAxisLike ReadResourceKey(this TokenReader2 tokens)
	{
		if (CssValueParser.ReadFunctionStart(tokens, EasingNames.OA))
		{
			string text = (StringLiteralReader.Z(tokens) ?? CssValueParser.ReadIdentifier(tokens));
			// The char is read even when text is null, and both checks must pass before a
			// ResourceKey is made.
			char c = CharReader.mew(tokens);
			if (text != null && c == ')')
			{
				return new ResourceKey(text);
			}
		}
		return null;
	}

	/// <summary>
	/// Same shape as ReadResourceKey, but with the function name EasingNames.w, producing a
	/// NamedNodeSet.
	/// </summary>
	private static IAxisLike ReadNamedNodeSet(this TokenReader2 tokens)
	{
		if (CssValueParser.ReadFunctionStart(tokens, EasingNames.w))
		{
			string text = (StringLiteralReader.Z(tokens) ?? CssValueParser.ReadIdentifier(tokens));
			char c = CharReader.mew(tokens);
			if (text != null && c == ')')
			{
				return new NamedNodeSet(text);
			}
		}
		return null;
	}

	/// <summary>
	/// AllOfWrap and AnyOfWrap both attach array conversion to a resolver, but only AllOfWrap also
	/// routes it through QueryExtensions.AsDeferred.
	/// </summary>
	public static IResolver AllOfWrap(IResolver resolver)
	{
		return new RuleSets.AllOfNode(resolver);
	}

	public static IResolver AnyOfWrap(IResolver resolver)
	{
		return new RuleSets.AnyOfNode(resolver);
	}

	/// <summary>
	/// Joins per-part values into one value when all are equal, and splits one value into four
	/// identical parts, so the two conversions round-trip.
	/// </summary>
	private sealed class AllOfNode : IItemConverter, IResolver
	{
		private readonly IResolver inner;

		public AllOfNode(IResolver resolver)
		{
			inner = QueryExtensions.AsDeferred(resolver);
		}

		public INode Resolve(TokenReader2 tokens)
		{
			return inner.Resolve(tokens);
		}

		public INode ConvertFromArray(INode[] values)
		{
			// An empty array throws IndexOutOfRangeException here. A null first entry returns
			// null, whatever the rest holds.
			INode first = values[0];
			if (first == null)
			{
				return null;
			}
			// object.Equals compares each entry with first, so a later null entry counts as
			// different. Example: [a, a, a, a] returns a, while [a, b, a, b] returns a ValueGroup
			// of all four.
			if (!values.All((INode value) => object.Equals(value, first)))
			{
				return new ValueGroup(values);
			}
			return first;
		}

		public INode[] ConvertToArray(INode value)
		{
			ValueGroup group = value as ValueGroup;
			if (group != null)
			{
				return group.ToArray();
			}
			// A non-group value, null included, becomes four copies. ConvertFromArray turns four
			// equal copies back into that value, and four nulls back into null.
			return new INode[] { value, value, value, value };
		}
	}

	/// <summary>
	/// Unlike AllOfNode, this uses the resolver as given, without deferring it, and keeps joined
	/// values as an ArrayDefinition instead of collapsing them.
	/// </summary>
	private sealed class AnyOfNode : IItemConverter, IResolver
	{
		private readonly IResolver inner;

		public AnyOfNode(IResolver resolver)
		{
			inner = resolver;
		}

		public INode Resolve(TokenReader2 tokens)
		{
			return inner.Resolve(tokens);
		}

		public INode ConvertFromArray(INode[] values)
		{
			// Returns null only when every entry is null or the array is empty. One non-null entry
			// is enough for the whole array, nulls included, to go to ArrayDefinition.
			if (values.Any((INode value) => value != null))
			{
				return new ArrayDefinition(values, null);
			}
			return null;
		}

		public INode[] ConvertToArray(INode value)
		{
			ArrayDefinition definition = value as ArrayDefinition;
			if (definition != null)
			{
				return definition.ToArray();
			}
			// Anything that is not an ArrayDefinition, null included, yields null instead of an
			// array.
			return null;
		}
	}
}

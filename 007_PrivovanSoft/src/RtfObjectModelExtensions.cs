/*
 * Holds several separate building blocks: a label with render options, a lockable node base class
 * that can clone itself deeply or shallowly, two binary record types, a parser for CSS-style
 * numbers with units, a base class for channels with per-item flags, and a scanner over a piece of
 * source text. A ClonableNode's read-only state also depends on the chain of nodes returned by
 * CanMerge(), and cloning goes through CloneMapped with a function that decides how each
 * referenced LazyNode is copied. Every public parser method saves the reader's position, reads one
 * token and rewinds if the token does not fit, so callers can try alternatives one after another.
 * Many of them end by falling back to ExpressionParser3.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Pairs a label with a RenderOptions. Details is never null after construction, because a new
/// RenderOptions is created when none is passed.
/// </summary>
internal sealed class NamedContainer {
    public string Label;
    public RenderOptions Details;

    public NamedContainer(string Z, RenderOptions u = null) {
        this.Label = Z;
        if (u != null) {
            this.Details = u;
        } else {
            this.Details = new RenderOptions();
        }
    }
}
internal abstract partial class ClonableNode : VisitableNode {
    /// <summary>
    /// This node's own lock. The effective read-only state also depends on the CanMerge() chain, as
    /// IsReadOnly shows.
    /// </summary>
    private bool isLocked;

    internal abstract void ApplyValue(Document4 Z);

    internal abstract ClonableNode WithReadOnly(bool Z);

    internal abstract VisitableNode CloneMapped(Func<LazyNode, VisitableNode> Z);

    /// <summary>
    /// Throws if this node is locked, then repeats the check on the node returned by CanMerge(). A
    /// write is therefore refused when any node up that chain is locked, and a null from CanMerge()
    /// ends the walk.
    /// </summary>
    private protected virtual void ValidateWritable() {
        if (isLocked) {
            throw new InvalidOperationException("The node is read-only.");
        }

        this.CanMerge()?.ValidateWritable();
    }

    /// <summary>
    /// Returns the CanMerge() result only when it is a LazyNode, and null otherwise.
    /// </summary>
    public LazyNode GetEmpty() {
        return CanMerge() as LazyNode;
    }

    /// <summary>
    /// True when this node is locked or any node up the CanMerge() chain reports read-only. A null
    /// CanMerge() counts as not read-only.
    /// </summary>
    public bool IsReadOnly
    {
        get
        {
            if (!isLocked) {
                return CanMerge()?.IsReadOnly == true;
            }

            return true;
        }
    }

    internal void SetLocked(bool Z) {
        isLocked = Z;
    }

    /// <summary>
    /// Reuses the enclosing LazyNode when one exists. Otherwise it wraps this node in a new
    /// LazyNode via LazyNode.Create.
    /// </summary>
    internal virtual LazyNode GetFrameOrDefault() {
        return GetEmpty() ?? LazyNode.Create(this);
    }

    internal IEnumerable<ClonableNode> EnumerateDescendants(bool Z) {
        return new AncestorIterator(this, Z);
    }

    /// <summary>
    /// Each deep clone gets a fresh CopyContext, so the map from original to copied LazyNodes is
    /// never shared between separate clone operations.
    /// </summary>
    private ClonableNode CloneDeep() {
        return (ClonableNode)CloneMapped(new CopyContext().CopyNode);
    }

    /// <summary>
    /// With Z true, the identity mapping makes the copy share every referenced LazyNode with the
    /// original. With Z false, each one is copied through CopyContext.
    /// </summary>
    public ClonableNode Copy(bool Z) {
        if (!Z) {
            return CloneDeep();
        }

        return (ClonableNode)CloneMapped((LazyNode node) => node);
    }

    /// <summary>
    /// A null mapping falls back to a full deep clone instead of failing.
    /// </summary>
    public ClonableNode CloneWith(Func<LazyNode, VisitableNode> Z) {
        if (Z != null) {
            return (ClonableNode)CloneMapped(Z);
        }

        return CloneDeep();
    }

    /// <summary>
    /// Equals and GetHashCode are sealed, so no derived node can redefine equality or hashing.
    /// Equals applies == to the object argument, and hashing defers to the base implementation.
    /// </summary>
    public sealed override bool Equals(object Z) {
        return this == Z;
    }

    public sealed override int GetHashCode() {
        return base.GetHashCode();
    }

    /// <summary>
    /// Memoizes deep copies of LazyNodes. The dictionary is a reference, so every copy of this
    /// struct shares one map, including the copy captured by the CopyNode delegate.
    /// </summary>
    private readonly struct CopyContext {
        public readonly Dictionary<LazyNode, LazyNode> copied;

        public CopyContext() {
            copied = new Dictionary<LazyNode, LazyNode>();
        }

        /// <summary>
        /// A node seen before returns its existing copy. For example, if A's value refers to B and
        /// B's value refers to A, copying A creates A′ and then copies B to B′. Inside B, the
        /// request for A returns A′ instead of recursing forever.
        /// </summary>
        public VisitableNode CopyNode(LazyNode Z) {
            LazyNode result;
            if (copied.TryGetValue(Z, out result)) {
                return result;
            }
            // The placeholder is registered before the value is cloned. This is what lets cycles
            // and shared references resolve to a single copy.
            result = LazyNode.CreateEmpty();
            copied[Z] = result;
            ClonableNode clonable = Z.EnsureValue() as ClonableNode;
            // A value that is not a ClonableNode is shared by the copy rather than cloned.
            result.SetValue(clonable != null ? clonable.CloneMapped(CopyNode) : Z.EnsureValue());
            return result;
        }
    }
}
/// <summary>
/// ReadFrom consumes 8 bytes: the break count, then the extra space, each read as a little-endian
/// Int32 by BinaryReader.
/// </summary>
[Record(Type = RecordType.EMR_SETTEXTJUSTIFICATION, Size = 16u)]
internal sealed class SetTextJustificationRecord : RecordBase5 {
    private int breakCount;
    private int extraSpace;

    public int GetBreakCount() {
        return breakCount;
    }

    public void SetBreakCount(int Z) {
        breakCount = Z;
    }

    public int GetExtraSpace() {
        return extraSpace;
    }

    public void SetExtraSpace(int Z) {
        extraSpace = Z;
    }

    public override void ReadFrom(BinaryReader Z) {
        SetBreakCount(Z.ReadInt32());
        SetExtraSpace(Z.ReadInt32());
    }
}
/// <summary>
/// The payload size comes from GetSpec().Code, the record id from GetSpec().Start and the name from
/// GetSpec().Name, so a subclass defines its layout only through GetSpec.
/// </summary>
internal abstract class FixedSizeRecord : BiffRecord {
    protected byte[] payload;

    protected abstract ErrorRecord GetSpec();

    /// <summary>
    /// GetSpec runs in the base constructor, before the derived constructor body, so a subclass's
    /// GetSpec must not depend on its own instance fields. BinaryReader.ReadBytes returns fewer
    /// than Code bytes if the stream ends first.
    /// </summary>
    public FixedSizeRecord(int Z, BinaryReader u, BiffRecord C, Binding2 y) {
        payload = u.ReadBytes(GetSpec().Code);
    }
    /// <summary>
    /// A new record starts with a zero-filled payload of the size the spec gives.
    /// </summary>
    public FixedSizeRecord() {
        payload = new byte[GetSpec().Code];
    }

    /// <summary>
    /// Copies Z into payload starting at index u and leaves u just past the last byte written, so
    /// consecutive calls pack fields back to back. For example, u=4 with three bytes fills indexes
    /// 4 to 6 and leaves u=7. Writing past the end of payload throws IndexOutOfRangeException.
    /// </summary>
    protected void CopyBytesAt(byte[] Z, ref int u) {
        byte[] array = Z;
        foreach (byte value in array) {
            payload[u] = value;
            u++;
        }
    }

    internal override int GetId() {
        return GetSpec().Start;
    }

    protected override int GetSize() {
        return GetSpec().Code;
    }

    public override string GetName() {
        return GetSpec().Name;
    }

    /// <summary>
    /// The payload is written as it stands. Its length matches GetSize only while the array keeps
    /// the spec's size.
    /// </summary>
    protected override void WriteTo(BinaryWriter Z) {
        Z.Write(payload);
    }
}
internal static class ValueParser2 {
    /// <summary>
    /// Reads one number with an optional unit as a (number text, unit text) pair. When no number
    /// starts here, the reader is rewound and null is returned.
    /// </summary>
    public static NamePair2 ReadToken(this TokenReader2 Z) {
        int position = Z.GetPosition();
        NamePair2 token = ReadNumberToken(Z);
        if (token == null) {
            CharReader.RestorePosition(Z, position);
        }
        return token;
    }

    public static INode ReadDefaultKeyword(this TokenReader2 Z) {
        if (CssValueParser.ReadKeywordMatch(Z, EasingNames.Auto)) {
            return Length2.Auto;
        }
        return null;
    }

    public static Length2? ReadOptionalKeyword(this TokenReader2 Z) {
        if (CssValueParser.ReadKeywordMatch(Z, EasingNames.None)) {
            return Length2.Unset;
        }
        return null;
    }

    /// <summary>
    /// Attempts run in order: a non-percent length or an expression, then a percent or unitless
    /// number, and finally the Auto keyword.
    /// </summary>
    public static INode ReadValueOrKeyword(this TokenReader2 Z) {
        INode node = ReadNonAutoValue(Z);
        if (node == null) {
            Length2? u = ReadNumberWithUnit(Z);
            if (!u.HasValue) {
                return ReadDefaultKeyword(Z);
            }
            return u.GetValueOrDefault();
        }
        return node;
    }

    public static INode ReadOrLookupValue(this TokenReader2 Z) {
        // The keyword lookup in ColorTable.LengthKeywords runs only when the length-or-expression
        // attempt yields null.
        return ReadNonAutoValue(Z) ?? CssValueParser.ReadKeywordValue<Length2>(Z, ColorTable.LengthKeywords);
    }

    /// <summary>
    /// Tries the same first two steps as ReadValueOrKeyword, but the last fallback is the None
    /// keyword, which produces Length2.Unset.
    /// </summary>
    public static INode ReadNumberOrKeyword(this TokenReader2 Z) {
        INode node = ReadNonAutoValue(Z);
        if (node == null) {
            Length2? y = ReadNumberWithUnit(Z);
            return y ?? ReadOptionalKeyword(Z);
        }
        return node;
    }

    /// <summary>
    /// "50%" gives 0.5. Any other token, including a unitless number, rewinds and returns null.
    /// </summary>
    public static double? ReadPercentage(this TokenReader2 Z) {
        int position = Z.GetPosition();
        NamePair2 token = ReadToken(Z);
        double result;
        if (token?.Second() == "%" && double.TryParse(token.First(), NumberStyles.Float, CultureInfo.InvariantCulture, out result)) {
            return result * 0.01;
        }
        CharReader.RestorePosition(Z, position);
        return null;
    }

    /// <summary>
    /// A "%" unit gives Percent and an empty unit gives None. Any other unit, such as "5px",
    /// rewinds and yields null.
    /// </summary>
    public static Length2? ReadNumberWithUnit(this TokenReader2 Z) {
        int position = Z.GetPosition();
        NamePair2 token = ReadToken(Z);
        if (token != null && double.TryParse(token.First(), NumberStyles.Float, CultureInfo.InvariantCulture, out double result)) {
            if (token.Second() == "%") {
                return new Length2(result, Length2.MeasureUnit.Percent);
            }
            if (token.Second().Length == 0) {
                return new Length2(result, Length2.MeasureUnit.None);
            }
        }
        CharReader.RestorePosition(Z, position);
        return null;
    }

    /// <summary>
    /// Rewinds only when a token was read, since ReadToken already rewinds when it finds none. A
    /// unit that parses to 0 is rejected.
    /// </summary>
    public static Angle? ReadTypedUnit(this TokenReader2 Z) {
        int position = Z.GetPosition();
        NamePair2 token = ReadToken(Z);
        if (token != null) {
            Angle.AngleUnit z = Angle.ParseUnit(token.Second());
            if (z != 0 && double.TryParse(token.First(), NumberStyles.Float, CultureInfo.InvariantCulture, out double result)) {
                return new Angle(result, z);
            }
            CharReader.RestorePosition(Z, position);
        }
        return null;
    }

    public static INode ReadTypedUnitOrKeyword(this TokenReader2 Z) {
        return OrExpression(ReadTypedUnit(Z), Z);
    }

    public static Dimension? ReadRelativeUnit(this TokenReader2 Z) {
        int position = Z.GetPosition();
        NamePair2 token = ReadToken(Z);
        if (token != null) {
            Dimension.LengthUnit z = Dimension.ParseUnit(token.Second());
            if (z != 0 && double.TryParse(token.First(), NumberStyles.Float, CultureInfo.InvariantCulture, out double result)) {
                return new Dimension(result, z);
            }
            CharReader.RestorePosition(Z, position);
        }
        return null;
    }

    public static INode ReadNamedValue(this TokenReader2 Z) {
        return ReadStrictValueOrKeyword(Z) ?? CssValueParser.ReadKeywordValue<Length2>(Z, ColorTable.NamedLengths);
    }

    /// <summary>
    /// Tries a length first. If the token instead has a flex unit, it is accepted only when u is
    /// true. When no numeric token exists, the min-content, max-content and auto identifiers are
    /// checked. Every other outcome rewinds and falls back to expression parsing.
    /// </summary>
    public static INode ReadUnitOrValue(this TokenReader2 Z, bool u) {
        int position = Z.GetPosition();
        NamePair2 token = ReadToken(Z);
        Length2? length = ParseLength(token);
        if (length.HasValue) {
            return length.Value;
        }
        if (token != null) {
            FlexValue.FlexUnit unit = FlexValue.ParseUnit(token.Second());
            if (u && unit != 0 && double.TryParse(token.First(), NumberStyles.Float, CultureInfo.InvariantCulture, out double result)) {
                return new FlexValue(result, unit);
            }
        } else {
            // The identifier is consumed even when it matches none of the three names; the rewind
            // below undoes that.
            string text = CssValueParser.ReadIdentifier(Z);
            if (text != null) {
                if (StringUtil.EqualsIgnoreCase(text, EasingNames.MinContent)) {
                    return new StringKey(EasingNames.MinContent);
                }
                if (StringUtil.EqualsIgnoreCase(text, EasingNames.MaxContent)) {
                    return new StringKey(EasingNames.MaxContent);
                }
                if (StringUtil.EqualsIgnoreCase(text, EasingNames.Auto)) {
                    return new StringKey(EasingNames.Auto);
                }
            }
        }
        CharReader.RestorePosition(Z, position);
        return ExpressionParser3.ParseExpression(Z);
    }

    public static Length2? ReadValueStrict(this TokenReader2 Z) {
        int position = Z.GetPosition();
        Length2? length = ParseLength(ReadToken(Z));
        if (!length.HasValue) {
            CharReader.RestorePosition(Z, position);
        }
        return length;
    }

    public static INode ReadStrictValueOrKeyword(this TokenReader2 Z) {
        return OrExpression(ReadValueStrict(Z), Z);
    }

    /// <summary>
    /// Percentages are rejected: "50%" rewinds and returns null, while "10px" is kept.
    /// </summary>
    public static Length2? ReadValueNotAuto(this TokenReader2 Z) {
        int position = Z.GetPosition();
        Length2? length = ParseLength(ReadToken(Z));
        if (!length.HasValue || length.Value.GetUnit() == Length2.MeasureUnit.Percent) {
            CharReader.RestorePosition(Z, position);
            return null;
        }
        return length;
    }

    public static INode ReadNonAutoValue(this TokenReader2 Z) {
        return OrExpression(ReadValueNotAuto(Z), Z);
    }

    public static Measure? ReadSizeUnit(this TokenReader2 Z) {
        int position = Z.GetPosition();
        NamePair2 token = ReadToken(Z);
        if (token != null) {
            Measure.Unit z = Measure.ParseUnit(token.Second());
            if (z != 0 && double.TryParse(token.First(), NumberStyles.Float, CultureInfo.InvariantCulture, out double result)) {
                return new Measure(result, z);
            }
            CharReader.RestorePosition(Z, position);
        }
        return null;
    }

    public static CssTime? ReadAngleUnit(this TokenReader2 Z) {
        int position = Z.GetPosition();
        NamePair2 token = ReadToken(Z);
        if (token != null) {
            CssTime.TimeUnit z = CssTime.ParseUnit(token.Second());
            if (z != 0 && double.TryParse(token.First(), NumberStyles.Float, CultureInfo.InvariantCulture, out double result)) {
                return new CssTime(result, z);
            }
            CharReader.RestorePosition(Z, position);
        }
        return null;
    }

    public static INode ReadAngleValue(this TokenReader2 Z) {
        return OrExpression(ReadAngleUnit(Z), Z);
    }

    /// <summary>
    /// A unitless number is accepted only when its text is exactly "0", which yields 0 Px. "5" and
    /// "0.0" return null. Because of short-circuiting, z is assigned from ParseUnit only when that
    /// zero test fails, and a unit that parses to 0 is rejected.
    /// </summary>
    private static Length2? ParseLength(NamePair2 Z) {
        if (Z != null && double.TryParse(Z.First(), NumberStyles.Float, CultureInfo.InvariantCulture, out double result)) {
            Length2.MeasureUnit z = Length2.MeasureUnit.Px;
            if ((Z.Second() == string.Empty && Z.First() == "0") || (z = Length2.ParseUnit(Z.Second())) != 0) {
                return new Length2(result, z);
            }
        }
        return null;
    }

    /// <summary>
    /// Accepts an optional sign followed by a digit or '.': "+.5" goes to the fraction reader and
    /// "-3" to the integer reader. "+x" returns null after moving past the sign, leaving ReadToken
    /// to rewind.
    /// </summary>
    private static NamePair2 ReadNumberToken(TokenReader2 Z) {
        char c = Z.Current();
        if (CharClassifier.IsOneOf(c, '+', '-')) {
            char c2 = Z.Next();
            if (c2 == '.') {
                StringBuilder stringBuilder = BuilderPool.RentBuilder().Append(c).Append(c2);
                return ReadFractionPart(Z, stringBuilder);
            }
            if (CharClassifier.IsDigit(c2)) {
                StringBuilder stringBuilder2 = BuilderPool.RentBuilder().Append(c).Append(c2);
                return ReadIntegerPart(Z, stringBuilder2);
            }
        } else {
            if (c == '.') {
                return ReadFractionPart(Z, BuilderPool.RentBuilder().Append(c));
            }
            if (CharClassifier.IsDigit(c)) {
                return ReadIntegerPart(Z, BuilderPool.RentBuilder().Append(c));
            }
        }
        return null;
    }

    /// <summary>
    /// Traces: "12px" gives ("12","px"), "12%" gives ("12","%") with the '%' consumed, "12.5"
    /// continues in ReadFractionPart, and "12-x" goes to ReadDashUnit.
    /// </summary>
    private static NamePair2 ReadIntegerPart(TokenReader2 Z, StringBuilder u) {
        char c = Z.Next();
        while (true) {
            if (CharClassifier.IsDigit(c)) {
                u.Append(c);
            } else {
                // 'e' and 'E' are kept out of the unit branch so that ReadExponent decides between
                // an exponent such as "1e5" and a unit such as "1em".
                if ((!CharClassifier.IsNameStart(c) || c == 'e' || c == 'E') && !CssReaderExtensions.IsEscapeSequence(Z)) {
                    break;
                }
                string text = u.ToString();
                return ReadUnit(Z, text, u.Clear());
            }
            c = Z.Next();
        }
        switch (c) {
            case '.':
                c = Z.Next();
                if (CharClassifier.IsDigit(c)) {
                    u.Append('.').Append(c);
                    return ReadFractionPart(Z, u);
                }
                return new NamePair2(BuilderPool.ReturnBuilder(u), string.Empty);
            case '%':
                Z.Next();
                return new NamePair2(BuilderPool.ReturnBuilder(u), "%");
            case 'E':
            case 'e':
                return ReadExponent(Z, u);
            case '-':
                return ReadDashUnit(Z, u);
            default:
                return new NamePair2(BuilderPool.ReturnBuilder(u), string.Empty);
        }
    }

    /// <summary>
    /// Works like ReadIntegerPart without a second '.' branch. For example, "0.5e3" goes on to
    /// ReadExponent.
    /// </summary>
    private static NamePair2 ReadFractionPart(TokenReader2 Z, StringBuilder u) {
        char c = Z.Next();
        while (true) {
            if (CharClassifier.IsDigit(c)) {
                u.Append(c);
            } else {
                if ((!CharClassifier.IsNameStart(c) || c == 'e' || c == 'E') && !CssReaderExtensions.IsEscapeSequence(Z)) {
                    break;
                }
                string text = u.ToString();
                return ReadUnit(Z, text, u.Clear());
            }
            c = Z.Next();
        }
        switch (c) {
            case 'E':
            case 'e':
                return ReadExponent(Z, u);
            case '%':
                Z.Next();
                return new NamePair2(BuilderPool.ReturnBuilder(u), "%");
            case '-':
                return ReadDashUnit(Z, u);
            default:
                return new NamePair2(BuilderPool.ReturnBuilder(u), string.Empty);
        }
    }

    /// <summary>
    /// Collects name characters and decoded escapes, starting at the current character, until
    /// neither continues. The collected text becomes the unit, and u is the number text.
    /// </summary>
    private static NamePair2 ReadUnit(TokenReader2 Z, string u, StringBuilder C) {
        char c = Z.Current();
        while (true) {
            if (CharClassifier.IsNameChar(c)) {
                C.Append(c);
            } else if (CssReaderExtensions.IsEscapeSequence(Z)) {
                c = Z.Next();
                C.Append(CssReaderExtensions.ReadUnicodeEscape(Z));
            } else {
                return new NamePair2(u, BuilderPool.ReturnBuilder(C));
            }
            c = Z.Next();
        }
    }

    /// <summary>
    /// Appends the digits after the exponent, so "1e10" gives ("1e10",""). double.TryParse with
    /// NumberStyles.Float accepts that form.
    /// </summary>
    private static NamePair2 ReadExponentDigits(TokenReader2 Z, StringBuilder u) {
        while (true) {
            char c = Z.Next();
            if (!CharClassifier.IsDigit(c)) {
                break;
            }
            u.Append(c);
        }
        return new NamePair2(BuilderPool.ReturnBuilder(u), string.Empty);
    }

    /// <summary>
    /// In "10-foo", the character after '-' starts a name, so the result is ("10","-foo"). In
    /// "10-5", the reader steps back so the '-' stays unread, and the result is ("10","").
    /// </summary>
    private static NamePair2 ReadDashUnit(TokenReader2 Z, StringBuilder u) {
        if (CharClassifier.IsNameStart(Z.Next()) || CssReaderExtensions.IsEscapeSequence(Z)) {
            string text = u.ToString();
            return ReadUnit(Z, text, u.Clear().Append('-'));
        }
        Z.Back();
        return new NamePair2(BuilderPool.ReturnBuilder(u), string.Empty);
    }

    /// <summary>
    /// Traces: "1e5" gives ("1e5",""); "1e-5" gives ("1e-5",""); "1em" gives ("1","em"). In "1e-x"
    /// the reader steps back onto '-', so the unit read is "e-x".
    /// </summary>
    private static NamePair2 ReadExponent(TokenReader2 Z, StringBuilder u) {
        char c = Z.Current();
        char c2 = Z.Next();
        if (CharClassifier.IsDigit(c2)) {
            u.Append(c).Append(c2);
            return ReadExponentDigits(Z, u);
        }
        if (c2 == '+' || c2 == '-') {
            char value = c2;
            c2 = Z.Next();
            if (CharClassifier.IsDigit(c2)) {
                u.Append(c).Append(value).Append(c2);
                return ReadExponentDigits(Z, u);
            }
            Z.Back();
        }
        string text = u.ToString();
        return ReadUnit(Z, text, u.Clear().Append(c));
    }

    /// <summary>
    /// When no typed value was read, an expression is parsed from the current position, which the
    /// caller has already rewound.
    /// </summary>
    private static INode OrExpression<T>(this T? Z, TokenReader2 u) where T : struct, INode {
        if (Z.HasValue) {
            return Z.Value;
        }
        return ExpressionParser3.ParseExpression(u);
    }
}
/// <summary>
/// flags is sized to the count passed at construction, giving one flag per counted item.
/// </summary>
internal abstract class ChannelBase {
    protected internal ValueSlot[] items;

    protected internal int count;

    protected internal bool[] flags;

    protected internal bool dirty;

    public abstract bool TryProcess(ChannelState Z, QuadTreeNode2 u, int C, int y);

    public abstract void Process(QuadTreeNode2 Z, int u, int C);

    public ChannelBase(ValueSlot[] Z, int u) {
        this.items = Z;
        this.count = u;
        flags = new bool[u];
    }

    public virtual ValueSlot[] GetEntries() {
        return items;
    }

    /// <summary>
    /// Clears only the first count flags.
    /// </summary>
    public virtual void ResetFlags() {
        for (int i = 0; i < count; i++) {
            flags[i] = false;
        }
    }
}
/// <summary>
/// Wraps a piece of source text together with its kind and position. The text shrinks as
/// ConsumeLeadingWhitespace and SkipLeadingNewline consume it.
/// </summary>
internal class SourceScanner {
    private readonly KeyKind kind;
    private readonly SourcePosition position;
    private string text;
    private bool isFlagged;

    public SourceScanner(KeyKind Z, SourcePosition u, string C = null) {
        kind = Z;
        position = u;
        text = C;
    }

    /// <summary>
    /// Empty text has no non-whitespace character, so it returns false.
    /// </summary>
    public bool HasNonWhitespace() {
        for (int i = 0; i < text.Length; i++) {
            if (!CharClassifier.IsWhitespace(text[i])) {
                return true;
            }
        }
        return false;
    }

    public string GetText() {
        return text;
    }

    public void SetText(string Z) {
        text = Z;
    }

    public bool IsEmpty() {
        return string.IsNullOrEmpty(text);
    }

    public string GetRemainingText() {
        return text;
    }

    public SourcePosition Context {
        get {
            return position;
        }
    }

    /// <summary>
    /// Keyword and Block both count as block kinds.
    /// </summary>
    public bool IsBlockKind() {
        return kind == KeyKind.Keyword || kind == KeyKind.Block;
    }

    public bool HasLeadingBh() {
        return MatchesKeyword(KeyNames.Bh);
    }

    public bool IsEndOfItem() {
        // && binds before ||, so this is true for Block kind regardless of the text. Otherwise it
        // is true when the text starts with neither embedded string; for kinds other than Keyword,
        // MatchesKeyword is always false, so those also give true.
        return !MatchesKeyword(EmbeddedStrings.GetString(-1352070198)) && !MatchesKeyword(EmbeddedStrings.GetString(-1352070145)) || kind == KeyKind.Block;
    }

    public KeyKind GetKind() {
        return kind;
    }

    public bool IsFlagged() {
        return isFlagged;
    }

    internal void SetFlagged(bool Z) {
        isFlagged = Z;
    }

    /// <summary>
    /// Splits the text at the first non-whitespace character: for "  ab" it returns "  " and leaves
    /// "ab". Text that is all whitespace is returned whole and leaves the text empty.
    /// </summary>
    public string ConsumeLeadingWhitespace() {
        int num = 0;
        for (num = 0; num < text.Length && CharClassifier.IsWhitespace(text[num]); num++) {
        }
        string result = text.Substring(0, num);
        text = text.Substring(num);
        return result;
    }

    /// <summary>
    /// Removes at most one '\n', and only at position 0.
    /// </summary>
    public void SkipLeadingNewline() {
        if (StringUtil.HasCharAt(text, '\n', 0)) {
            text = text.Substring(1);
        }
    }

    /// <summary>
    /// A direct cast, so it throws InvalidCastException when this scanner is not a KeyValueSection.
    /// </summary>
    public KeyValueSection AsQp() {
        return (KeyValueSection)this;
    }

    /// <summary>
    /// An ordinal prefix test that applies only to Keyword kind; any other kind returns false.
    /// </summary>
    public bool MatchesKeyword(string Z) {
        if (kind == KeyKind.Keyword) {
            return StringUtil.StartsWithOrdinal(text, Z);
        }
        return false;
    }
}

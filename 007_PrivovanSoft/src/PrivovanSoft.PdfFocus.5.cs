/*
 * Several unrelated internal types sit side by side; the largest is a recursive-descent formula
 * parser that turns text starting with '=' into a flat list of FieldBase tokens in postfix order,
 * each operator emitted after its operands. The parser keeps its position in a TextScanner and
 * tracks whether it is inside function arguments and whether an operand was consumed; each grammar
 * level calls the next tighter one, so the call chain encodes operator precedence. Around it are
 * small option and value holders, a metafile record reader that bounds its item count by the bytes
 * left, a color/name conversion struct, and a settings object whose equality separates "unset"
 * from "set to default". A shape builder registers each object it creates with a shared parent,
 * and a chart-format wrapper reads style properties directly but writes them through style
 * actions.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;

#nullable disable
/// <summary>
/// Mutable render settings exposed through paired getter and setter methods; fields the constructor
/// does not assign (layout, top, columns, optionA, optionB, secondary, primary) start at the
/// language defaults of null, 0 or false.
/// </summary>
internal sealed class RenderOptions3 : IBoxMetrics, IRenderOptions
{
  private LayoutInfo layout;
  private int right;
  private int top;
  private int columns;
  private int left;
  private bool optionA;
  private bool optionB;
  private bool enabled;
  private int secondary;
  private int center;
  private int bottom;
  private int primary;
  private double ratio;

  /// <summary>
  /// Non-zero defaults: right 32, left 60, center 16, bottom 96, ratio 16.0, and enabled true.
  /// </summary>
  public RenderOptions3()
  {
    this.right = 32;
    this.left = 60;
    this.enabled = true;
    this.center = 16;
    this.bottom = 96;
    this.ratio = 16.0;
  }

  public LayoutInfo Layout() => this.layout;

  public void SetLayout(LayoutInfo value) => this.layout = value;

  public int GetRight() => this.right;

  public void SetRight(int value) => this.right = value;

  public int GetTop() => this.top;

  public void SetTop(int value) => this.top = value;

  public int Columns() => this.columns;

  public void SetColumns(int value) => this.columns = value;

  public int GetLeft() => this.left;

  public void SetLeft(int value) => this.left = value;

  public bool IsOptionA() => this.optionA;

  public void SetOptionA(bool value) => this.optionA = value;

  public bool IsOptionB() => this.optionB;

  public void SetOptionB(bool value) => this.optionB = value;

  public bool IsEnabled() => this.enabled;

  public void SetEnabled(bool value) => this.enabled = value;

  public int GetCenter() => this.center;

  public void SetCenter(int value) => this.center = value;

  public int GetBottom() => this.bottom;

  public void SetBottom(int value) => this.bottom = value;

  public int GetSecondary() => this.secondary;

  public void SetSecondary(int value) => this.secondary = value;

  public int GetPrimary() => this.primary;

  public void SetPrimary(int value) => this.primary = value;

  /// <summary>
  /// Widens the integer primary value to double through GetPrimary, so a primary of 5 reads back as
  /// 5.0; SecondaryValue does the same for secondary.
  /// </summary>
  public double PrimaryValue() => this.GetPrimary();

  public double SecondaryValue() => this.GetSecondary();

  public double Ratio() => this.ratio;

  public void SetRatio(double value) => this.ratio = value;
}

/// <summary>
/// Payload layout is a bounds header, a uint item count, then that many Int32PairRecord items read
/// back to back.
/// </summary>
[RecordAttribute(RecordType = RecordType.EMR_POLYBEZIERTO, IsCompact = true)]
internal sealed class ItemListRecord2 : RecordBase5
{
  private BoundsRecord2 header;
  private uint recordCount;
  private Int32PairRecord[] items;

  /// <summary>
  /// The header is created here so that ReadPayload can fill it in place instead of allocating one.
  /// </summary>
  public ItemListRecord2() => this.SetHeader(new BoundsRecord2());

  public BoundsRecord2 Header() => this.header;

  public void SetHeader(BoundsRecord2 value) => this.header = value;

  public uint RecordCount() => this.recordCount;

  public void SetRecordCount(uint value) => this.recordCount = value;

  public Int32PairRecord[] Items() => this.items;

  public void SetItems(Int32PairRecord[] value) => this.items = value;

  /// <summary>
  /// Fields must be read in stream order: header, then count, then items, because each read
  /// advances the same reader.
  /// </summary>
  public override void ReadPayload(BinaryReader reader)
  {
    this.Header().ReadFrom(reader);
    this.SetRecordCount(reader.ReadUInt32());
    // On seekable streams the count is checked against the remaining bytes divided by 8, the size
    // each item is assumed to take; with 40 bytes left a count of 5 passes and 6 throws
    // EndOfStreamException before any array is allocated. Non-seekable streams skip this check.
    if (reader.BaseStream.CanSeek && (long) this.RecordCount() > (reader.BaseStream.Length - reader.BaseStream.Position) / 8L)
      throw new EndOfStreamException();
    this.SetItems(new Int32PairRecord[(int) this.RecordCount()]);
    // Each slot gets a fresh Int32PairRecord that reads itself, so items are filled in the order
    // they appear in the stream.
    for (int index = 0; (long) index < (long) this.RecordCount(); ++index)
    {
      this.Items()[index] = new Int32PairRecord();
      this.Items()[index].ReadFrom(reader);
    }
  }
}

/// <summary>
/// Wraps a Color that can be built from a Color or from a name and printed back as a name; all
/// lookups go through ValueNameMap, and Empty holds default(Color).
/// </summary>
internal struct NameValue2
{
  private Color value;
  public static readonly NameValue2 Empty;

  public static implicit operator NameValue2(Color color)
  {
    NameValue2 result;
    // Colors that ValueNameMap does not know are replaced by Color.Default, so the stored value is
    // either mapped or Color.Default.
    result.value = ValueNameMap.HasValue(color) ? color : Color.Default;
    return result;
  }

  public static implicit operator NameValue2(string name)
  {
    NameValue2 result;
    // Name conversion relies entirely on ValueNameMap.FromName, including for names it does not
    // recognise.
    result.value = ValueNameMap.FromName(name);
    return result;
  }

  /// <summary>
  /// Returns the stored color as is; no further mapping happens on the way out.
  /// </summary>
  public static explicit operator Color(NameValue2 nameValue) => nameValue.value;

  public override string ToString() => ValueNameMap.ToName(this.value);
}

/// <summary>
/// Each nullable field stands for a setting that may be left unset (null); Label counts as unset
/// when empty or whitespace.
/// </summary>
internal sealed class OptionalSettings : ReferenceCounted
{
  public HorizontalAlign? Alignment;
  public bool? WrapText;
  public string Label;
  public double? Angle;
  public BorderStyle2? Border;
  public int? FirstLine;
  public int? LastLine;
  public double? Indent;
  public ILineStyle? Fill;
  public bool? Locked;

  /// <summary>
  /// Label starts as an empty string rather than null; GetHashCode calls Label.GetHashCode, so
  /// Label must stay non-null for hashing to work.
  /// </summary>
  public OptionalSettings() => this.Label = string.Empty;

  public override int GetHashCode()
  {
    // Every field contributes both its HasValue flag and its value, matching the fields Equals
    // compares, so objects that compare equal also hash equally.
    return HashCombiner.Combine(this.Alignment.HasValue.GetHashCode(), this.Alignment.GetHashCode(), this.WrapText.HasValue.GetHashCode(), this.WrapText.GetHashCode(), this.Label.GetHashCode(), this.Angle.HasValue.GetHashCode(), this.Angle.GetHashCode(), this.Border.HasValue.GetHashCode(), this.Border.GetHashCode(), this.FirstLine.HasValue.GetHashCode(), this.FirstLine.GetHashCode(), this.LastLine.HasValue.GetHashCode(), this.LastLine.GetHashCode(), this.Indent.HasValue.GetHashCode(), this.Indent.GetHashCode(), this.Fill.HasValue.GetHashCode(), this.Fill.GetHashCode(), this.Locked.HasValue.GetHashCode(), this.Locked.GetHashCode());
  }

  public override bool Equals(object obj)
  {
    if ((object) this == obj)
      return true;
    if (!(obj is OptionalSettings other))
      return false;
    // Values and HasValue flags are compared separately, so an unset Angle and an Angle set to 0.0
    // differ: both give 0.0 from GetValueOrDefault, but HasValue is false in one and true in the
    // other. Label uses string equality, so "" and " " are different here.
    return this.Alignment.GetValueOrDefault() == other.Alignment.GetValueOrDefault() && this.Alignment.HasValue == other.Alignment.HasValue && this.WrapText.GetValueOrDefault() == other.WrapText.GetValueOrDefault() && this.WrapText.HasValue == other.WrapText.HasValue && this.Label == other.Label && this.Angle.GetValueOrDefault() == other.Angle.GetValueOrDefault() && this.Angle.HasValue == other.Angle.HasValue && this.Border.GetValueOrDefault() == other.Border.GetValueOrDefault() && this.Border.HasValue == other.Border.HasValue && this.FirstLine.GetValueOrDefault() == other.FirstLine.GetValueOrDefault() && this.FirstLine.HasValue == other.FirstLine.HasValue && this.LastLine.GetValueOrDefault() == other.LastLine.GetValueOrDefault() && this.LastLine.HasValue == other.LastLine.HasValue && this.Indent.GetValueOrDefault() == other.Indent.GetValueOrDefault() && this.Indent.HasValue == other.Indent.HasValue && this.Fill.GetValueOrDefault() == other.Fill.GetValueOrDefault() && this.Fill.HasValue == other.Fill.HasValue && this.Locked.GetValueOrDefault() == other.Locked.GetValueOrDefault() && this.Locked.HasValue == other.Locked.HasValue;
  }

  internal bool GetOwner()
  {
    // Returns true as soon as any setting is present. A whitespace-only Label counts as absent
    // here even though Equals still tells it apart from an empty one.
    return this.Alignment.HasValue || this.WrapText.HasValue || !string.IsNullOrWhiteSpace(this.Label) || this.Angle.HasValue || this.Border.HasValue || this.FirstLine.HasValue || this.LastLine.HasValue || this.Indent.HasValue || this.Fill.HasValue || this.Locked.HasValue;
  }

  /// <summary>
  /// Copies every setting field into a new instance; the base-class state of the copy comes from
  /// its own constructor, not from this object.
  /// </summary>
  public OptionalSettings Clone()
  {
    return new OptionalSettings()
    {
      Alignment = this.Alignment,
      WrapText = this.WrapText,
      Label = this.Label,
      Angle = this.Angle,
      Border = this.Border,
      FirstLine = this.FirstLine,
      LastLine = this.LastLine,
      Indent = this.Indent,
      Fill = this.Fill,
      Locked = this.Locked
    };
  }
}

/// <summary>
/// Builds child objects that all share this builder's parent; when the parent is null the objects
/// are returned without being registered anywhere.
/// </summary>
internal class ShapeBuilder
{
  private readonly ParentNode parent;

  internal ShapeBuilder(ParentNode parent) => this.parent = parent;

  internal ShapeBuilder()
    : this((ParentNode) null)
  {
  }

  public virtual bool IsTopLevel() => true;

  /// <summary>
  /// The new builder gets this builder's parent, not this builder, so it sits next to this one
  /// under the same parent rather than beneath it.
  /// </summary>
  public ShapeBuilder CreateChild()
  {
    ShapeBuilder child = new ShapeBuilder(this.parent);
    if (this.parent != null)
      this.parent.AddChild(child);
    return child;
  }

  /// <summary>
  /// The color is applied before the style is registered with the parent, so the parent never holds
  /// a ColorStyle without its color.
  /// </summary>
  public ColorStyle WithColor(SkiaSharp.SKColor color)
  {
    ColorStyle colorStyle = new ColorStyle(this.parent);
    colorStyle.WithColor(color);
    if (this.parent != null)
      this.parent.AddChild((ShapeBuilder) colorStyle);
    return colorStyle;
  }

  internal UnknownStateWrapper WithSource(ImageSource source)
  {
    UnknownStateWrapper wrapper = new UnknownStateWrapper(this.parent, source);
    if (this.parent != null)
      this.parent.AddChild((ShapeBuilder) wrapper);
    return wrapper;
  }

  /// <summary>
  /// Loads the image through ImageSource.FromStream and wraps it the same way WithSource does.
  /// </summary>
  public UnknownStateWrapper FromStream(Stream stream, ImageFormat3 format)
  {
    ImageSource source = ImageSource.FromStream(stream);
    UnknownStateWrapper wrapper = new UnknownStateWrapper(this.parent, source);
    if (this.parent != null)
      this.parent.AddChild((ShapeBuilder) wrapper);
    return wrapper;
  }

  public UnknownStateWrapper FromPath(string path)
  {
    ImageSource source = ImageSource.FromFile(path, false);
    UnknownStateWrapper wrapper = new UnknownStateWrapper(this.parent, source);
    if (this.parent != null)
      this.parent.AddChild((ShapeBuilder) wrapper);
    return wrapper;
  }

  /// <summary>
  /// Virtual factory that lets subclasses supply their own builder type for a given parent.
  /// </summary>
  internal virtual ShapeBuilder Create(ParentNode parent) => new ShapeBuilder(parent);
}

/// <summary>
/// Precedence runs from loosest to tightest: comparison, '&amp;', '+' and '-', '*' and '/', '^',
/// '%', leading signs, ',' union, space intersection, then primaries. Each binary level parses a
/// left operand, then loops: it consumes an operator, marks the start of the operand, parses the
/// right side, checks that something was consumed, and emits the opcode. If the scanner returns
/// each digit run as one token, =1+2*3 yields 1, 2, 3, Mul, Add.
/// </summary>
internal sealed class FormulaParser2
{
  private TextScanner scanner;
  /// <summary>
  /// True while parsing function arguments; commas then separate arguments instead of forming
  /// unions, spaces do not form intersections, and names and sheet references use their argument
  /// variants.
  /// </summary>
  private bool inArguments;
  private IdentifiedItem currentFunction;
  /// <summary>
  /// Parse appends to this list without clearing it, so a second Parse on the same instance returns
  /// the earlier formula's tokens first.
  /// </summary>
  private readonly ArrayList tokens = new ArrayList();
  private readonly Worksheet worksheet;
  /// <summary>
  /// Scanner position after whitespace where the current operand began; CheckOperand compares
  /// against it to detect an operand that is missing.
  /// </summary>
  private int operandStart;
  /// <summary>
  /// Set while parsing what follows a '%', so ReportUnexpected stays silent when no operand
  /// follows.
  /// </summary>
  private bool inPercent;
  /// <summary>
  /// Tokens are upper-cased before being looked up in this list, so the match ignores case.
  /// </summary>
  private static readonly ArrayList booleanLiterals = new ArrayList((ICollection) new string[2]
  {
    EmbeddedStrings.GetString(-1351879533),
    EmbeddedStrings.GetString(-1351913337)
  });

  public FormulaParser2(Worksheet worksheet) => this.worksheet = worksheet;

  /// <summary>
  /// Creates a new scanner for the formula, runs the grammar from the top, and returns the
  /// accumulated tokens as FieldBase[].
  /// </summary>
  public FieldBase[] Parse(string formula)
  {
    this.Initialize(formula);
    this.ParseFormula();
    return (FieldBase[]) this.tokens.ToArray(typeof (FieldBase));
  }

  public void AddToken(FieldBase token) => this.tokens.Add((object) token);

  public void AddOpcode(FieldKind2 kind) => this.tokens.Add((object) TokenFactory.Create(this.worksheet, kind));

  public void AddOpcode(FieldKind2 kind, object argument) => this.AddOpcode(kind, new object[1]{ argument });

  /// <summary>
  /// The token is added to the list before its arguments are set, so it keeps its place in postfix
  /// order.
  /// </summary>
  public void AddOpcode(FieldKind2 kind, object[] arguments)
  {
    FieldBase token = TokenFactory.Create(this.worksheet, kind);
    this.tokens.Add((object) token);
    token.SetArguments(arguments);
  }

  /// <summary>
  /// The formula must start with '='. A leading '{' is reported instead of parsed, and any text
  /// left after the expression is reported as a syntax error.
  /// </summary>
  private void ParseFormula()
  {
    this.Expect('=');
    if (this.TryRead('{'))
      this.ReportError(EmbeddedStrings.GetString(-1351980884));
    else
      this.ParseExpression();
    if (this.scanner.IsAtEnd())
      return;
    this.ReportSyntaxError(EmbeddedStrings.GetString(-1351980858));
  }

  /// <summary>
  /// A leading '(' is handled here instead of in ParsePrimary: the group is parsed, StartParen is
  /// emitted after its tokens, then operators found by ReadOperator are consumed. Each operator's
  /// right side is parsed as a full expression and the operator is emitted after it. The loop stops
  /// at ',' or when no operator follows.
  /// </summary>
  private void ParseExpression()
  {
    if (this.TryRead('('))
    {
      this.ParseComparison();
      this.Expect(')');
      this.AddOpcode(FieldKind2.StartParen);
      while (this.scanner.PeekChar() != ',')
      {
        FieldKind2 kind = this.ReadOperator();
        if (kind == FieldKind2.Empty)
          break;
        this.MarkOperandStart();
        this.ParseExpression();
        this.CheckOperand(EmbeddedStrings.GetString(-1351980832));
        this.AddOpcode(kind);
      }
    }
    else
      this.ParseComparison();
  }

  /// <summary>
  /// Chains comparisons left to right, each opcode emitted after both operands.
  /// </summary>
  private void ParseComparison()
  {
    this.ParseConcat();
    while (true)
    {
      if (this.scanner.PeekChar() == '=')
      {
        this.scanner.Advance();
        this.MarkOperandStart();
        this.ParseConcat();
        this.CheckOperand(EmbeddedStrings.GetString(-1351980832));
        this.AddOpcode(FieldKind2.Equal);
      }
      else if (this.scanner.PeekChar() == '<')
      {
        // After '<', a following '>' makes NotEqual and '=' makes LessEqual; anything else leaves
        // plain Less and is not consumed.
        char ch = '<';
        this.scanner.Advance();
        if (this.scanner.PeekChar() == '>' || this.scanner.PeekChar() == '>' || this.scanner.PeekChar() == '=')
        {
          ch = this.scanner.PeekChar();
          this.scanner.Advance();
        }
        this.MarkOperandStart();
        this.ParseConcat();
        this.CheckOperand(EmbeddedStrings.GetString(-1351980832));
        if (ch == '=')
          this.AddOpcode(FieldKind2.LessEqual);
        else if (ch == '>')
          this.AddOpcode(FieldKind2.NotEqual);
        else
          this.AddOpcode(FieldKind2.Less);
      }
      else if (this.scanner.PeekChar() == '>')
      {
        // '>' followed by '=' becomes GreaterEqual; otherwise the next character is left for the
        // right operand.
        char ch1 = '>';
        this.scanner.Advance();
        if (this.scanner.PeekChar() == '=')
        {
          ch1 = '=';
          this.scanner.Advance();
        }
        this.MarkOperandStart();
        this.ParseConcat();
        this.CheckOperand(EmbeddedStrings.GetString(-1351980832));
        if (ch1 == '=')
          this.AddOpcode(FieldKind2.GreaterEqual);
        else
          this.AddOpcode(FieldKind2.Greater);
      }
      else
        break;
    }
  }

  private void ParseConcat()
  {
    this.ParseAdditive();
    while (this.TryRead('&'))
    {
      this.MarkOperandStart();
      this.ParseAdditive();
      this.CheckOperand(EmbeddedStrings.GetString(-1351980832));
      this.AddOpcode(FieldKind2.Concat);
    }
  }

  /// <summary>
  /// Only '+' or '-' seen after a left operand are binary here; signs at the start of an operand
  /// are taken earlier by ParseUnary. =1-2-3 yields 1, 2, Sub, 3, Sub (left to right).
  /// </summary>
  private void ParseAdditive()
  {
    this.ParseMultiplicative();
    while (this.scanner.PeekChar() == '+' || this.scanner.PeekChar() == '-')
    {
      char ch = this.scanner.PeekChar();
      this.scanner.Advance();
      this.MarkOperandStart();
      this.ParseMultiplicative();
      this.CheckOperand(EmbeddedStrings.GetString(-1351980832));
      if (ch == '+')
        this.AddOpcode(FieldKind2.Add);
      else
        this.AddOpcode(FieldKind2.Sub);
    }
  }

  private void ParseMultiplicative()
  {
    this.ParsePower();
    while (this.scanner.PeekChar() == '*' || this.scanner.PeekChar() == '/')
    {
      char ch = this.scanner.PeekChar();
      this.scanner.Advance();
      this.MarkOperandStart();
      this.ParsePower();
      this.CheckOperand(EmbeddedStrings.GetString(-1351980832));
      if (ch == '*')
        this.AddOpcode(FieldKind2.Mul);
      else
        this.AddOpcode(FieldKind2.Div);
    }
  }

  /// <summary>
  /// '^' is left-associative at this level: 2^3^2 yields 2, 3, Power, 2, Power.
  /// </summary>
  private void ParsePower()
  {
    this.ParsePercent();
    while (this.TryRead('^'))
    {
      this.MarkOperandStart();
      this.ParsePercent();
      this.CheckOperand(EmbeddedStrings.GetString(-1351980832));
      this.AddOpcode(FieldKind2.Power);
    }
  }

  /// <summary>
  /// UnaryPercent is emitted right after the operand already in the list, so it applies as a
  /// postfix to that operand. ParseUnary then reads whatever follows, with inPercent set so a
  /// missing operand is not reported.
  /// </summary>
  private void ParsePercent()
  {
    this.ParseUnary();
    while (this.TryRead('%'))
    {
      this.inPercent = true;
      this.AddOpcode(FieldKind2.UnaryPercent);
      this.ParseUnary();
      this.inPercent = false;
    }
  }

  /// <summary>
  /// Collects any run of leading signs, parses one operand, then emits the signs in reverse so the
  /// sign nearest the operand comes first: -+5 yields 5, UnaryPlus, UnaryMinus.
  /// </summary>
  private void ParseUnary()
  {
    if (this.scanner.IsAtEnd())
      return;
    ArrayList list = new ArrayList();
    while (this.ReadSign(list))
      ;
    this.MarkOperandStart();
    this.ParseUnion();
    // The operand is checked only when signs were read, because a bare empty operand is handled by
    // the callers' own checks.
    if (list.Count > 0)
      this.CheckOperand(EmbeddedStrings.GetString(-1351980225));
    list.Reverse();
    for (int index = 0; index < list.Count; ++index)
    {
      if ((char) list[index] == '+')
        this.AddOpcode(FieldKind2.UnaryPlus);
      else
        this.AddOpcode(FieldKind2.UnaryMinus);
    }
  }

  private bool ReadSign(ArrayList signs)
  {
    bool flag = false;
    if (this.TryRead('+'))
    {
      signs.Add((object) '+');
      flag = true;
    }
    else if (this.TryRead('-'))
    {
      signs.Add((object) '-');
      flag = true;
    }
    return flag;
  }

  private void ParseUnion()
  {
    this.ParseIntersection();
    // ',' acts as the union operator only when the last token is an operand and the parser is
    // outside function arguments; inside arguments the comma is left for ParseArguments.
    while (TokenChecks.IsOperand(this.LastTokenCode()) && (!this.inArguments && this.TryRead(',')))
    {
      this.MarkOperandStart();
      this.ParseIntersection();
      this.CheckOperand(EmbeddedStrings.GetString(-1351980195));
      this.AddOpcode(FieldKind2.Comma);
    }
  }

  private void ParseIntersection()
  {
    this.ParsePrimary();
    // Intersection is a single space read without skipping whitespace, under the same operand and
    // argument conditions as union.
    while (TokenChecks.IsOperand(this.LastTokenCode()) && (!this.inArguments && this.TryRead(' ', false)))
    {
      this.MarkOperandStart();
      this.ParsePrimary();
      this.CheckOperand(EmbeddedStrings.GetString(-1351980165));
      this.AddOpcode(FieldKind2.Space);
    }
  }

  /// <summary>
  /// The order of checks matters: IsSheetName, IsFunction, IsStringLiteral and IsErrorLiteral
  /// consume characters when they succeed, so each is called once and in this sequence. A token
  /// that is both a defined name and a function is parsed as a defined name.
  /// </summary>
  private void ParsePrimary()
  {
    if (this.scanner.IsAtEnd())
      return;
    if (this.scanner.PeekChar() == '{')
    {
      this.ReportError(EmbeddedStrings.GetString(-1351980139));
    }
    else
    {
      if (this.TryRead('('))
      {
        this.ParseParenthesized();
      }
      else
      {
        string name = this.scanner.ReadToken(false);
        // The boolean lookup is done before the defined-name and sheet checks, but it is only used
        // when those fail.
        bool flag = FormulaParser2.booleanLiterals.Contains((object) name.ToUpper());
        if (this.IsDefinedName(name))
        {
          this.ParseName(name);
        }
        else
        {
          if (this.IsSheetName(name))
          {
            this.ParseSheetReference(name);
            return;
          }
          if (flag)
          {
            this.ParseBoolean(name);
            return;
          }
          if (this.IsFunction(name))
          {
            this.ParseFunction(name);
            return;
          }
          if (this.IsReference(name))
          {
            this.ParseReference(name);
            return;
          }
          if (IsNumber(name))
          {
            this.ParseNumber(name);
            return;
          }
          if (this.IsStringLiteral())
          {
            this.ParseStringLiteral();
            return;
          }
          if (this.IsErrorLiteral())
          {
            this.ParseErrorLiteral(name);
            return;
          }
          this.ReportUnexpected(name);
        }
      }
    }
  }

  /// <summary>
  /// Returns the argument count. A comma met where an argument should start emits Arg for an empty
  /// argument and counts it; an expression counts only if the scanner moved. Tracing (1,,2): 1
  /// counts as one, the loop condition eats the first comma, the second comma emits Arg for two,
  /// and 2 makes three. An empty list () returns 0.
  /// </summary>
  private byte ParseArguments()
  {
    byte num = 0;
    bool flag = false;
    do
    {
      flag = false;
      this.scanner.SkipWhitespace();
      int position = this.scanner.GetPosition();
      if (this.TryRead(','))
      {
        this.AddOpcode(FieldKind2.Arg);
        ++num;
        flag = true;
      }
      else
      {
        this.ParseExpression();
        if (this.scanner.GetPosition() > position)
          ++num;
      }
    }
    while (flag || this.TryRead(','));
    return num;
  }

  /// <summary>
  /// Stays silent for an empty token just before ')' inside arguments, which is how an empty
  /// argument list passes, and while inPercent is set. Otherwise the message depends on the next
  /// character: '(', '@' (nothing left), or anything else, where the token or that character is
  /// included.
  /// </summary>
  private void ReportUnexpected(string text)
  {
    if (this.inArguments && text.Length == 0 && this.scanner.PeekChar() == ')' || this.inPercent)
      return;
    if (this.scanner.PeekChar() == '(')
    {
      this.ReportError(EmbeddedStrings.GetString(-1351980111) + text + EmbeddedStrings.GetString(-1351980078));
    }
    else
    {
      if (this.scanner.PeekChar() == '@')
      {
        this.ReportError(EmbeddedStrings.GetString(-1351980539));
      }
      else
      {
        if (text.Length > 0)
          this.ReportError(EmbeddedStrings.GetString(-1351980508) + text);
        else
          this.ReportError(EmbeddedStrings.GetString(-1351980508) + this.scanner.PeekChar().ToString());
      }
    }
  }

  private void MarkOperandStart()
  {
    this.scanner.SkipWhitespace();
    this.operandStart = this.scanner.GetPosition();
  }

  /// <summary>
  /// Reports the given message when nothing was consumed since MarkOperandStart; for =1+ the mark
  /// and the position after ParseMultiplicative are both at the end, so the operand counts as
  /// missing.
  /// </summary>
  private void CheckOperand(string message)
  {
    if (this.scanner.GetPosition() != this.operandStart)
      return;
    this.ReportSyntaxError(message);
  }

  /// <summary>
  /// An empty token emits nothing. Values that NumberParser.IsUInt16 accepts are narrowed to ushort
  /// and emitted as Integer; all others stay double and become Number.
  /// </summary>
  private void ParseNumber(string text)
  {
    if (text.Length == 0)
      return;
    double number = NumberParser.Parse(text);
    if (NumberParser.IsUInt16(number))
      this.AddOpcode(FieldKind2.Integer, (object) (ushort) number);
    else
      this.AddOpcode(FieldKind2.Number, (object) number);
  }

  private void ParseErrorLiteral(string text)
  {
    // IsErrorLiteral has already consumed '#', so the passed text is ignored and rebuilt as '#',
    // the characters up to '!' or '?', and that terminator: #DIV/0! reads DIV/0 and then '!'. An
    // unknown code is reported but still emitted as an Error token.
    text = "#" + this.scanner.ReadUntilAny(new char[2]{ '!', '?' }) + this.scanner.Advance().ToString();
    if (!ReservedNames.ErrorCodes.Contains((object) text.ToUpper()))
      this.ReportSyntaxError(EmbeddedStrings.GetString(-1351980463));
    this.AddOpcode(FieldKind2.Error, (object) text);
  }

  private bool IsErrorLiteral() => this.TryRead('#');

  /// <summary>
  /// The opening quote was consumed by IsStringLiteral; the text up to the next quote becomes the
  /// String token, and the closing quote is then required.
  /// </summary>
  private void ParseStringLiteral()
  {
    this.AddOpcode(FieldKind2.String, (object) this.scanner.ReadUntil('"'));
    this.Expect('"');
  }

  private bool IsStringLiteral() => this.TryRead('"');

  /// <summary>
  /// Only a leading digit or '.' marks a number; signs are handled as unary operators.
  /// </summary>
  private static bool IsNumber(string text)
  {
    return text.Length > 0 && (char.IsDigit(text[0]) || text[0] == '.');
  }

  /// <summary>
  /// If an absolute marker follows the token, ReadCellAddress extends the text first. A ':' then
  /// makes an area from both addresses joined by a separator; an invalid end address is reported
  /// and nothing is emitted. Otherwise a single Ref is emitted.
  /// </summary>
  private void ParseReference(string text)
  {
    if (this.scanner.PeekChar() == CellReference.AbsoluteMarker)
      text = this.ReadCellAddress(text);
    if (this.TryRead(':'))
    {
      string end = this.ReadCellAddress((string) null);
      if (CellReference.IsValidReference(end))
      {
        this.AddAreaReference(text + EmbeddedStrings.GetString(-1352013753) + end);
        return;
      }
      this.ReportSyntaxError(EmbeddedStrings.GetString(-1351980475));
    }
    else
      this.AddOpcode(FieldKind2.Ref, (object) text);
  }

  private bool IsDefinedName(string name) => DataConvert.ArrayContains((Array) this.worksheet.GetAutoFilter().GetNames(), (object) name);

  /// <summary>
  /// On a registry match, this also requires and consumes '(' right after the name without skipping
  /// whitespace, so a name followed by a space and then '(' is reported as missing its parenthesis.
  /// </summary>
  private bool IsFunction(string name)
  {
    if (name == null || name.Length == 0)
      return false;
    int num = ItemRegistry.GetInstance().ContainsName(name) ? 1 : 0;
    if (num != 0)
      this.Expect('(', false);
    return num != 0;
  }

  private bool IsReference(string text) => this.scanner.PeekChar() == CellReference.AbsoluteMarker || CellReference.IsValidReference(text);

  /// <summary>
  /// inArguments is saved and restored so a nested call inside arguments leaves the outer call's
  /// state intact. The closing ')' is taken with TryRead, so its absence is not reported here.
  /// </summary>
  private void ParseFunction(string name)
  {
    bool wasInArguments = this.inArguments;
    this.inArguments = true;
    this.currentFunction = ItemRegistry.GetInstance().FindByName(name);
    byte num1 = this.ParseArguments();
    this.inArguments = wasInArguments;
    this.TryRead(')');
    IdentifiedItem function = ItemRegistry.GetInstance().FindByName(name);
    // GetPriority serves as the expected argument count; byte.MaxValue means the count is not
    // checked, and the message suffix is chosen by whether exactly one argument is expected.
    byte expectedArgs = function.GetPriority();
    if (expectedArgs != byte.MaxValue)
    {
      string str = expectedArgs == (byte) 1 ? EmbeddedStrings.GetString(-1351980441) : EmbeddedStrings.GetString(-1351980423);
      int num2 = (int) num1;
      byte num3 = expectedArgs;
      if ((int) num2 != (int) num3)
        this.ReportError(EmbeddedStrings.GetString(-1351980396) + ItemRegistry.GetInstance()[(int) function.GetId()].GetName() + EmbeddedStrings.GetString(-1351980411) + ((int) expectedArgs).ToString() + str);
    }
    // The token records the name, the function's scope and the number of arguments actually
    // parsed, even after a count mismatch was reported.
    this.AddToken(TokenFactory.CreateFunction(name, function.GetOwner(), num1));
  }

  /// <summary>
  /// A boolean literal followed by () becomes a zero-argument function token with default scope;
  /// otherwise bool.Parse, which ignores case, turns it into a Logical value.
  /// </summary>
  private void ParseBoolean(string text)
  {
    if (this.TryRead('('))
    {
      this.Expect(')');
      this.AddToken(TokenFactory.CreateFunction(text, default (ItemScope), (byte) 0));
    }
    else
      this.AddOpcode(FieldKind2.Logical, (object) bool.Parse(text));
  }

  /// <summary>
  /// Defined names become Var inside function arguments and Delayed elsewhere; both carry the name
  /// and the worksheet.
  /// </summary>
  private void ParseName(string name)
  {
    if (this.inArguments)
    {
      this.AddOpcode(FieldKind2.Var, new object[2]{ (object) name, (object) this.worksheet });
    }
    else
    {
      this.AddOpcode(FieldKind2.Delayed, new object[2]{ (object) name, (object) this.worksheet });
    }
  }

  /// <summary>
  /// IsSheetName has already consumed '!'. The reference text is the sheet name, a separator and
  /// the address; variant 1 of Ref3d or Area3d is used inside arguments and variant 2 outside, both
  /// carrying the parent book.
  /// </summary>
  private void ParseSheetReference(string sheetName)
  {
    string address = this.ReadCellAddress((string) null);
    if (address == string.Empty)
      this.ReportSyntaxError(EmbeddedStrings.GetString(-1351980363));
    string reference = sheetName + EmbeddedStrings.GetString(-1351913360) + address;
    if (this.TryRead(':'))
    {
      string end = this.ReadCellAddress((string) null);
      if (CellReference.IsValidReference(end))
      {
        FieldKind2 areaKind = this.inArguments ? FieldKind2.Area3d1 : FieldKind2.Area3d2;
        this.AddOpcode(areaKind, new object[2]{ (object) (reference + EmbeddedStrings.GetString(-1352013753) + end), (object) this.worksheet.GetParentBook() });
      }
      else
      {
        this.ReportSyntaxError(EmbeddedStrings.GetString(-1351980332));
      }
    }
    else
    {
      FieldKind2 refKind = this.inArguments ? FieldKind2.Ref3d1 : FieldKind2.Ref3d2;
      this.AddOpcode(refKind, new object[2]{ (object) reference, (object) this.worksheet.GetParentBook() });
    }
  }

  /// <summary>
  /// Short-circuits so that '!' is consumed only when the token matches a sheet name.
  /// </summary>
  private bool IsSheetName(string name)
  {
    return DataConvert.ArrayContains((Array) this.worksheet.GetParentBook().GetSheetNames(), (object) name) && this.TryRead('!');
  }

  /// <summary>
  /// ParsePrimary has already consumed '('; StartParen follows the inner tokens, which keeps the
  /// group marker in postfix order.
  /// </summary>
  private void ParseParenthesized()
  {
    this.ParseComparison();
    this.Expect(')');
    this.AddOpcode(FieldKind2.StartParen);
  }

  /// <summary>
  /// Without a starting address, reads one token, with an absolute marker prepended if one comes
  /// first. A marker that follows immediately (whitespace not skipped) appends itself and the next
  /// token, which joins the column and row parts. An invalid result is reported but still returned.
  /// </summary>
  private string ReadCellAddress(string address)
  {
    if (string.IsNullOrEmpty(address))
    {
      if (this.TryRead(CellReference.AbsoluteMarker))
      {
        char ch = CellReference.AbsoluteMarker;
        address = ch.ToString() + this.scanner.ReadToken(false);
      }
      else
        address = this.scanner.ReadToken(false);
    }
    if (this.TryRead(CellReference.AbsoluteMarker, false))
      address = address + CellReference.AbsoluteMarker.ToString() + this.scanner.ReadToken(false);
    if (!CellReference.IsValidReference(address))
      this.ReportSyntaxError(EmbeddedStrings.GetString(-1351980291));
    return address;
  }

  private ushort LastTokenCode()
  {
    // Returns 0 when no token exists yet; otherwise the code of the last token, which the union
    // and intersection loops test.
    return this.tokens.Count == 0 ? (ushort) 0 : (this.tokens[this.tokens.Count - 1] as FieldBase).GetCode();
  }

  private void AddAreaReference(string reference) => this.AddOpcode(FieldKind2.Area, (object) reference);

  /// <summary>
  /// Tries a two-character operator first, then one character. '@' from the scanner means no
  /// character is available.
  /// </summary>
  private FieldKind2 ReadOperator()
  {
    if (this.scanner.PeekAhead(1) == '@')
      return FieldKind2.Empty;
    char c1 = this.scanner.PeekChar();
    if (this.scanner.PeekAhead(1) == '@')
      return FieldKind2.Empty;
    char c2 = this.scanner.PeekAhead(1);
    // The two-character pair is looked up before the single character, so a pair listed in
    // AllSymbols wins and both characters are consumed.
    if (OperatorToken2.AllSymbols.Contains((object) (c1.ToString() + c2.ToString())))
    {
      FieldKind2 kind2 = (FieldKind2) OperatorToken2.OperatorBySymbol[(object) (c1.ToString() + c2.ToString())];
      this.scanner.Advance();
      this.scanner.Advance();
      return kind2;
    }
    if (OperatorToken2.AllSymbols.Contains((object) c1.ToString()))
    {
      FieldKind2 kind = (FieldKind2) OperatorToken2.OperatorBySymbol[(object) c1.ToString()];
      this.scanner.Advance();
      return kind;
    }
    return FieldKind2.Empty;
  }

  private bool TryRead(char ch) => this.TryRead(ch, true);

  /// <summary>
  /// ExpectChar returns '@' when the character is not there, so any other result means it was
  /// matched.
  /// </summary>
  private bool TryRead(char ch, bool skipWhitespace) => this.scanner.ExpectChar(ch, skipWhitespace) != '@';

  private void Expect(char ch) => this.Expect(ch, true);

  /// <summary>
  /// On a mismatch the scanner is not advanced and the expected character is passed to
  /// ReportMissing.
  /// </summary>
  private void Expect(char ch, bool skipWhitespace)
  {
    if (skipWhitespace)
      this.scanner.SkipWhitespace();
    if (this.scanner.PeekChar() != ch)
      this.ReportMissing(ch);
    else
      this.scanner.Advance();
  }

  /// <summary>
  /// A new scanner is made for each formula, and leading whitespace is skipped before the '='
  /// check.
  /// </summary>
  private void Initialize(string formula)
  {
    this.scanner = new TextScanner(formula);
    this.scanner.SkipWhitespace();
  }

  private void ReportError(string message)
  {
  }

  private void ReportMissing(char ch) => this.ReportSyntaxError(ch.ToString());

  private void ReportSyntaxError(string message) => this.ReportError(EmbeddedStrings.GetString(-1351980303) + message);
}

/// <summary>
/// Registering CodePagesEncodingProvider lets .NET resolve legacy code-page encodings; the encoding
/// in use starts as ASCII and can be replaced, but not with null.
/// </summary>
internal sealed class TextEncodingSource : CodecProviderBase
{
  private Encoding encoding;

  public TextEncodingSource()
  {
    Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    this.encoding = Encoding.ASCII;
  }

  internal override ParserBase CreateHandler() => (ParserBase) new DefaultCodec();

  public Encoding CreatePkHandler() => this.encoding;

  public void SetEncoding(Encoding encoding)
  {
    if (encoding == null)
      throw new ArgumentNullException();
    this.encoding = encoding;
  }
}

/// <summary>
/// The constructor reads RecordAttribute2 from the runtime type. Without the attribute, kind and
/// type keep their defaults; with it, kind always comes from RecordType, and Options is stored as
/// the type only when IsCompact is false.
/// </summary>
internal abstract class BinaryRecord6 : BinaryRecord4
{
  private uint type;
  private MetaRecordType kind;

  public BinaryRecord6()
  {
    RecordAttribute2 customAttribute = Attribute.GetCustomAttribute((MemberInfo) this.GetType(), typeof (RecordAttribute2)) as RecordAttribute2;
    if (customAttribute == null)
      return;
    this.SetKind(customAttribute.RecordType);
    if (customAttribute.IsCompact)
      return;
    this.SetType(customAttribute.Options);
  }

  public uint Type() => this.type;

  public void SetType(uint value) => this.type = value;

  /// <summary>
  /// Size is twice Type, so it is always even. SetSize halves with integer division: SetSize(11)
  /// stores 5, and Size then reads 10.
  /// </summary>
  public uint Size() => this.Type() * 2U;

  public void SetSize(uint value) => this.SetType(value / 2U);

  public MetaRecordType Kind() => this.kind;

  public void SetKind(MetaRecordType value) => this.kind = value;

  public override string ToString()
  {
    string str = this.GetDescription();
    if (str == null)
      str = this.Kind().ToString();
    return str;
  }

  public virtual void ReadFields(BinaryReader reader)
  {
    if (this.Size() - 6U <= 0U)
      return;
    reader.BaseStream.Seek(0L, SeekOrigin.Current);
  }

  /// <summary>
  /// Types below 3 are rejected with a RenderException naming the runtime class. The output is Type
  /// as a uint followed by Kind as a ushort, six bytes in all.
  /// </summary>
  public virtual void WriteFields(BinaryWriter writer)
  {
    if (this.Type() < 3U)
      throw new RenderException(EmbeddedStrings.GetString(-1351971656) + this.GetType()?.ToString());
    writer.Write(this.Type());
    writer.Write((ushort) this.Kind());
  }

  public string GetDescription()
  {
    StringBuilder stringBuilder = new StringBuilder();
    this.AppendDescription(stringBuilder);
    return stringBuilder.ToString();
  }

  /// <summary>
  /// Virtual so derived records can add lines after the three base lines: class name, type and
  /// size, then kind as a number and a name.
  /// </summary>
  protected virtual void AppendDescription(StringBuilder builder)
  {
    builder.AppendFormat(EmbeddedStrings.GetString(-1351971648), (object) this.GetType().Name).AppendLine();
    builder.AppendFormat(EmbeddedStrings.GetString(-1351971600), (object) this.Type(), (object) this.Size()).AppendLine();
    builder.AppendFormat(EmbeddedStrings.GetString(-1351971064), (object) (ushort) this.Kind(), (object) this.Kind().ToString()).AppendLine();
  }
}

/// <summary>
/// Getters read the target's key properties directly; setters go through ApplyStyleAction with a
/// lambda that updates each affected item's properties.
/// </summary>
internal sealed class PlotAreaFormat
{
  private readonly StyledObject2 target;

  internal PlotAreaFormat(StyledObject2 target) => this.target = target;

  internal StyledObject2 Target() => this.target;

  /// <summary>
  /// Visible is true when the key's Visible flag is set, or when the target is a ChartLayout whose
  /// outline is visible.
  /// </summary>
  public bool Visible()
  {
    return this.Target().Key().Visible.IsTrue() || this.Target() is ChartLayout && this.Target().GetStyleAccessor().GetOutline().IsVisible();
  }

  /// <summary>
  /// Also updates the outline's visibility for items that are PathLengthTable instances.
  /// </summary>
  public void SetVisible(bool visible)
  {
    this.Target().ApplyStyleAction((Action<StyledObject2, ElementProperties>) ((item, properties) =>
    {
      properties.Visible = BooleanValue.From(visible);
      if (!(item is PathLengthTable))
        return;
      item.GetStyleAccessor().GetOutline().SetVisible(visible);
    }), true);
  }

  public ColorValue Anchor()
  {
    // Falls back to the anchor in ElementProperties.Default when the key has none.
    return this.Target().Key().Anchor.GetValueOrDefault(ElementProperties.Default.Anchor.Value);
  }

  public void SetAnchor(ColorValue anchor)
  {
    // The keyed value is computed once, outside the lambda, so every item touched by the action
    // receives the same value.
    ColorValue keyed = NodeKeyExtensions.AssignKeyToPair(anchor, ((LayoutNode3) this.Target()).Key());
    this.Target().ApplyStyleAction((Action<StyledObject2, ElementProperties>) ((item, properties) => properties.Anchor = new ColorValue?(keyed)), true);
  }

  /// <summary>
  /// Uses ChangeSet.Default.Transparency when the fill has no transparency of its own.
  /// </summary>
  public double Transparency() => (this.Target().Key().Fill.Transparency ?? ChangeSet.Default.Transparency).GetEmpty();

  public void SetTransparency(double value)
  {
    // Accepts 0 through 1 inclusive: 1.0 passes and 1.01 throws.
    if (value < 0.0 || value > 1.0)
      throw ExceptionFactory.OutOfRangeIndexed((object) EmbeddedStrings.GetString(-1352025634), (object) value, (object) 0, (object) 1);
    NumericValue transparency = NumericValue.FromDouble(value);
    this.Target().ApplyStyleAction((Action<StyledObject2, ElementProperties>) ((item, properties) => properties.Fill.Transparency = transparency), true);
  }

  /// <summary>
  /// Only a true EvenOddFill gives EvenOdd; every other state reads as NonzeroWindingNumber.
  /// </summary>
  public FillRule FillRule()
  {
    return !this.Target().Key().EvenOddFill.IsTrue() ? global::FillRule.NonzeroWindingNumber : global::FillRule.EvenOdd;
  }

  public void SetFillRule(FillRule rule)
  {
    // Only the enum values 0 and 1 are accepted; the rule is stored as the EvenOddFill boolean.
    if ((int) rule < 0 || (int) rule > 1)
      throw ExceptionFactory.OutOfRangeIndexed((object) EmbeddedStrings.GetString(-1352025634), (object) rule, (object) EmbeddedStrings.GetString(-1351748751), (object) EmbeddedStrings.GetString(-1351748716));
    this.Target().ApplyStyleAction((Action<StyledObject2, ElementProperties>) ((item, properties) => properties.EvenOddFill = BooleanValue.From(rule == global::FillRule.EvenOdd)), true);
  }
}

/// <summary>
/// These defaults are public, non-readonly statics set when the type is initialised; reassigning
/// one changes it for every later reader.
/// </summary>
internal static class DefaultSettings20
{
  public static string DefaultText = StringTable.DefaultName;
  public static IResolver DefaultKind = RuleSets.NodeRuleBJ;
  public static INode DefaultSource = PropertyDefaults.PropertyDefault084;
  public static DisplayMode2 DefaultLevel = DisplayMode2.Default;
}

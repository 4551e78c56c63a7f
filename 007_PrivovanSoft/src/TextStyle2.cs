/// <summary>
/// Holds a set of text style options as private fields, each read by a parameterless method and
/// replaced by a one-argument overload of the same name with no checks. It also has three public
/// StrokeStyle fields and a public owner reference.
/// </summary>
internal sealed class TextStyle2
{
	private bool enabled;
	
	private bool locked;
	
	private bool selected;
	
	private bool expanded;
	
	private bool wrapped;
	
	private bool hyphenated;
	
	/// <summary>
	/// Holds an UnderlineStyle value, set to UnderlineStyle.None by the constructor; fontWeight
	/// holds a ScriptPosition and category a HorizontalAlignment.
	/// </summary>
	private UnderlineStyle alignment;
	
	private bool italic;
	
	private ScriptPosition fontWeight;
	
	private bool underlined;
	
	/// <summary>
	/// Starts at 10 after construction; the int fields level and order start at 0.
	/// </summary>
	private float spacing;
	
	private bool strikethrough;
	
	/// <summary>
	/// header, footer and body are public, and each gets its own StrokeStyle in the constructor, so
	/// changing one leaves the other two alone.
	/// </summary>
	public StrokeStyle header;
	
	private string fontName;
	
	private bool bulleted;
	
	private AnchorKind anchor;
	
	private bool indented;
	
	public StrokeStyle footer;
	
	public StrokeStyle body;
	
	private HorizontalAlignment category;
	
	private bool pinned;
	
	private JustificationKind justification;
	
	private bool collapsed;
	
	private int level;
	
	private bool numbered;
	
	private bool breakable;
	
	private bool capitalized;
	
	private int order;
	
	private bool reversed;
	
	private bool kerned;
	
	private bool shadowed;
	
	private bool outlined;
	
	private bool embossed;
	
	/// <summary>
	/// Public and set to null by the constructor; no method in this class assigns it afterwards.
	/// </summary>
	public OwnerRef owner;
	
	/// <summary>
	/// Fields the constructor does not touch keep their C# defaults: locked, expanded, hyphenated,
	/// italic, underlined, strikethrough, bulleted, indented, pinned, collapsed, numbered,
	/// capitalized, reversed, shadowed and embossed all start false.
	/// </summary>
	public TextStyle2()
	{
		Enabled(false);
		Selected(false);
		Wrapped(false);
		Alignment(UnderlineStyle.None);
		FontWeight(ScriptPosition.Normal);
		Spacing(10f);
		header = new StrokeStyle();
		footer = new StrokeStyle();
		body = new StrokeStyle();
		FontName(null);
		// default(AnchorKind) is the enum's zero value, the same value the field holds before this
		// call.
		Anchor(default(AnchorKind));
		Category(HorizontalAlignment.General);
		// Besides spacing, the values set here that can differ from the type defaults are the
		// named enum members and the three StrokeStyle objects; the false, null and 0 settings
		// restate the defaults.
		Justification(JustificationKind.Justify);
		Level(0);
		Breakable(false);
		Order(0);
		Kerned(false);
		Outlined(false);
		owner = null;
	}
	
	public bool Enabled()
	{
		return enabled;
	}
	
	public void Enabled(bool enabled)
	{
		this.enabled = enabled;
	}
	
	public bool Locked()
	{
		return locked;
	}
	
	public void Locked(bool locked)
	{
		this.locked = locked;
	}
	
	public bool Selected()
	{
		return selected;
	}
	
	public void Selected(bool selected)
	{
		this.selected = selected;
	}
	
	public bool Expanded()
	{
		return expanded;
	}
	
	public void Expanded(bool expanded)
	{
		this.expanded = expanded;
	}
	
	public bool Wrapped()
	{
		return wrapped;
	}
	
	public void Wrapped(bool wrapped)
	{
		this.wrapped = wrapped;
	}
	
	public bool Hyphenated()
	{
		return hyphenated;
	}
	
	public void Hyphenated(bool hyphenated)
	{
		this.hyphenated = hyphenated;
	}
	
	public UnderlineStyle Alignment()
	{
		return alignment;
	}
	
	public void Alignment(UnderlineStyle alignment)
	{
		this.alignment = alignment;
	}
	
	public bool Italic()
	{
		return italic;
	}
	
	public void Italic(bool italic)
	{
		this.italic = italic;
	}
	
	public ScriptPosition FontWeight()
	{
		return fontWeight;
	}
	
	public void FontWeight(ScriptPosition fontWeight)
	{
		this.fontWeight = fontWeight;
	}
	
	public bool Underlined()
	{
		return underlined;
	}
	
	public void Underlined(bool underlined)
	{
		this.underlined = underlined;
	}
	
	public float Spacing()
	{
		return spacing;
	}
	
	/// <summary>
	/// Stored as given; negative or NaN spacing is not rejected.
	/// </summary>
	public void Spacing(float spacing)
	{
		this.spacing = spacing;
	}
	
	public bool Strikethrough()
	{
		return strikethrough;
	}
	
	public void Strikethrough(bool strikethrough)
	{
		this.strikethrough = strikethrough;
	}
	
	public string FontName()
	{
		return fontName;
	}
	
	public void FontName(string fontName)
	{
		this.fontName = fontName;
	}
	
	public bool Bulleted()
	{
		return bulleted;
	}
	
	public void Bulleted(bool bulleted)
	{
		this.bulleted = bulleted;
	}
	
	public AnchorKind Anchor()
	{
		return anchor;
	}
	
	public void Anchor(AnchorKind anchor)
	{
		this.anchor = anchor;
	}
	
	public bool Indented()
	{
		return indented;
	}
	
	public void Indented(bool indented)
	{
		this.indented = indented;
	}
	
	public HorizontalAlignment Category()
	{
		return category;
	}
	
	public void Category(HorizontalAlignment category)
	{
		this.category = category;
	}
	
	public bool Pinned()
	{
		return pinned;
	}
	
	public void Pinned(bool pinned)
	{
		this.pinned = pinned;
	}
	
	public JustificationKind Justification()
	{
		return justification;
	}
	
	public void Justification(JustificationKind justification)
	{
		this.justification = justification;
	}
	
	public bool Collapsed()
	{
		return collapsed;
	}
	
	public void Collapsed(bool collapsed)
	{
		this.collapsed = collapsed;
	}
	
	public int Level()
	{
		return level;
	}
	
	/// <summary>
	/// Stored as given; level and order accept any int, including negative values.
	/// </summary>
	public void Level(int level)
	{
		this.level = level;
	}
	
	public bool Numbered()
	{
		return numbered;
	}
	
	public void Numbered(bool numbered)
	{
		this.numbered = numbered;
	}
	
	public bool Breakable()
	{
		return breakable;
	}
	
	public void Breakable(bool breakable)
	{
		this.breakable = breakable;
	}
	
	public bool Capitalized()
	{
		return capitalized;
	}
	
	public void Capitalized(bool capitalized)
	{
		this.capitalized = capitalized;
	}
	
	public int Order()
	{
		return order;
	}
	
	public void Order(int order)
	{
		this.order = order;
	}
	
	public bool Reversed()
	{
		return reversed;
	}
	
	public void Reversed(bool reversed)
	{
		this.reversed = reversed;
	}
	
	public bool Kerned()
	{
		return kerned;
	}
	
	public void Kerned(bool kerned)
	{
		this.kerned = kerned;
	}
	
	public bool Shadowed()
	{
		return shadowed;
	}
	
	public void Shadowed(bool shadowed)
	{
		this.shadowed = shadowed;
	}
	
	public bool Outlined()
	{
		return outlined;
	}
	
	public void Outlined(bool outlined)
	{
		this.outlined = outlined;
	}
	
	public bool Embossed()
	{
		return embossed;
	}
	
	public void Embossed(bool embossed)
	{
		this.embossed = embossed;
	}
}

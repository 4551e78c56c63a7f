/*
 * Holds the option set of a form field bound to one Context: text values, flags, two glyph
 * markers, a culture, a list of name pairs with a selected entry, a fill and a validator. The
 * constructor sets defaults, Fill keeps only the current CacheSettings attached to the context,
 * and Validator accepts only bindings from the context's document. CloneFor creates fresh options
 * for another context, copies plain values through CopyFrom, then supplies its own Fill and
 * Validator, either cloned or rebound through a ReferenceResolver.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

internal sealed class FormatOptions
{
	private Context context;
	private string title;
	private CacheSettings fill;
	private bool isLocked;
	private Marker outline;
	private Color alignment;
	private DateTime? dueDate;
	private KyKind status;
	private string label;
	private CultureInfo culture;
	private EyKind mode;
	private Orientation rule;
	private string format;
	private int? limit;
	private bool enabled;
	private readonly IList<NamePair> children;
	private bool editable;
	private bool required;
	private bool isReadonly;
	private bool hidden;
	private int maxLines;
	private string placeholder;
	private bool multiline;
	private string suffix;
	private NamePair selected;
	private string tooltip;
	private string hint;
	private Marker border;
	private bool visible;
	private DocumentPropertyBinding validator;

	internal FormatOptions(Context context)
	{
		// The context must be stored before Fill is called, since Fill hands it to the new
		// CacheSettings.
		this.context = context;
		Title(null);
		Fill(new CacheSettings());
		Alignment(Color.q);
		Format(null);
		// Outline starts as a marker with '☒' and Border as one with '☐'; both get the same
		// embedded string.
		Marker checkedMarker = new Marker();
		checkedMarker.Z('☒');
		checkedMarker.Z(EmbeddedStrings.GetString(-1351909914));
		Outline(checkedMarker);
		Marker uncheckedMarker = new Marker();
		uncheckedMarker.Z('☐');
		uncheckedMarker.Z(EmbeddedStrings.GetString(-1351909914));
		Border(uncheckedMarker);
		children = new List<NamePair>();
		// MaxLines starts at 1, the smallest value its setter allows.
		MaxLines(1);
	}

	public string Title()
	{
		return title;
	}

	public void Title(string value)
	{
		title = value;
	}

	public CacheSettings Fill()
	{
		return fill;
	}

	public void Fill(CacheSettings value)
	{
		// Null throws ArgumentNullException; setting the current instance again returns early so
		// it is not detached from the context.
		if (value == null)
		{
			throw new ArgumentNullException();
		}
		if (value == fill)
		{
			return;
		}
		// The old fill is detached before the new one is attached, so only the current fill holds
		// this context.
		if (fill != null)
		{
			((BoundNode)fill).SetContext(null);
		}
		((BoundNode)value).SetContext(context);
		fill = value;
	}

	public bool IsLocked()
	{
		return isLocked;
	}

	public void IsLocked(bool value)
	{
		isLocked = value;
	}

	public Marker Outline()
	{
		return outline;
	}

	internal void Outline(Marker value)
	{
		outline = value;
	}

	public Color Alignment()
	{
		return alignment;
	}

	public void Alignment(Color value)
	{
		alignment = value;
	}

	public DateTime? DueDate()
	{
		return dueDate;
	}

	public void DueDate(DateTime? value)
	{
		dueDate = value;
	}

	public KyKind Status()
	{
		return status;
	}

	public void Status(KyKind value)
	{
		status = value;
	}

	public string Label()
	{
		return label;
	}

	public void Label(string value)
	{
		label = value;
	}

	public CultureInfo Culture()
	{
		return culture;
	}

	public void Culture(CultureInfo value)
	{
		culture = value;
	}

	public EyKind Mode()
	{
		return mode;
	}

	public void Mode(EyKind value)
	{
		mode = value;
	}

	public Orientation Rule()
	{
		return rule;
	}

	public void Rule(Orientation value)
	{
		rule = value;
	}

	public string Format()
	{
		return format;
	}

	public void Format(string value)
	{
		format = value;
	}

	public int? Limit()
	{
		return limit;
	}

	public void Limit(int? value)
	{
		limit = value;
	}

	public bool Enabled()
	{
		return enabled;
	}

	public void Enabled(bool value)
	{
		enabled = value;
	}

	public IList<NamePair> Children()
	{
		return children;
	}

	public bool Editable()
	{
		return editable;
	}

	public void Editable(bool value)
	{
		editable = value;
	}

	public bool Required()
	{
		return required;
	}

	public void Required(bool value)
	{
		required = value;
	}

	public bool Readonly()
	{
		return isReadonly;
	}

	public void Readonly(bool value)
	{
		isReadonly = value;
	}

	public bool Hidden()
	{
		return hidden;
	}

	public void Hidden(bool value)
	{
		hidden = value;
	}

	public int MaxLines()
	{
		return maxLines;
	}

	public void MaxLines(int value)
	{
		// Values below 1 are raised to 1: 0 or -5 store 1.
		maxLines = Math.Max(1, value);
	}

	public string Placeholder()
	{
		return placeholder;
	}

	public void Placeholder(string value)
	{
		placeholder = value;
	}

	public bool Multiline()
	{
		return multiline;
	}

	public void Multiline(bool value)
	{
		multiline = value;
	}

	public string Suffix()
	{
		return suffix;
	}

	public void Suffix(string value)
	{
		suffix = value;
	}

	public NamePair Selected()
	{
		return selected;
	}

	public void Selected(NamePair value)
	{
		selected = value;
	}

	public string Tooltip()
	{
		return tooltip;
	}

	public void Tooltip(string value)
	{
		tooltip = value;
	}

	public string Hint()
	{
		return hint;
	}

	public void Hint(string value)
	{
		hint = value;
	}

	public Marker Border()
	{
		return border;
	}

	internal void Border(Marker value)
	{
		border = value;
	}

	public bool Visible()
	{
		return visible;
	}

	public void Visible(bool value)
	{
		visible = value;
	}

	public DocumentPropertyBinding Validator()
	{
		return validator;
	}

	public void Validator(DocumentPropertyBinding value)
	{
		// Null clears the validator; otherwise its document must be the very object
		// context.X8FgZ() returns, compared by reference, or ArgumentException is thrown.
		if (value != null && (object)value.GetDocument() != (object)context.X8FgZ())
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351910378));
		}
		validator = value;
	}

	/// <summary>
	/// Copies every value except Fill and Validator, which each CloneFor sets afterwards.
	/// </summary>
	private void CopyFrom(FormatOptions source)
	{
		Title(source.Title());
		IsLocked(source.IsLocked());
		// Markers are cloned so the copy can change its own without affecting the source.
		Outline(source.Outline().CloneMarker());
		Alignment(source.Alignment());
		DueDate(source.DueDate());
		Status(source.Status());
		Label(source.Label());
		Culture(source.Culture());
		Mode(source.Mode());
		Rule(source.Rule());
		Format(source.Format());
		Limit(source.Limit());
		Enabled(source.Enabled());
		// Children are cleared and refilled with duplicates, so the two lists share no items.
		Children().Clear();
		foreach (NamePair item in source.Children())
		{
			Children().Add(item.Duplicate());
		}
		Editable(source.Editable());
		Required(source.Required());
		Readonly(source.Readonly());
		Hidden(source.Hidden());
		MaxLines(source.MaxLines());
		Placeholder(source.Placeholder());
		Multiline(source.Multiline());
		Suffix(source.Suffix());
		// The selection is looked up among the copied children by equal GetSecond value, so it
		// points into this object's list, or becomes null if none matches; this must run after the
		// children are copied.
		Selected(source.Selected() != null ? Children().FirstOrDefault(item => string.Equals(item.GetSecond(), source.Selected().GetSecond())) : null);
		Tooltip(source.Tooltip());
		Hint(source.Hint());
		Border(source.Border().CloneMarker());
		Visible(source.Visible());
	}

	internal FormatOptions CloneFor(Context context)
	{
		FormatOptions copy = new FormatOptions(context);
		copy.CopyFrom(this);
		// Replaces the default fill made by the constructor, which Fill detaches from the context.
		copy.Fill(Fill().Clone());
		if (Validator() != null)
		{
			// The validator is cloned only when set, and the clone must pass the setter's document
			// check against the new context.
			copy.Validator(Validator().Clone());
		}
		return copy;
	}

	internal FormatOptions CloneFor(Context context, ReferenceResolver resolver)
	{
		FormatOptions copy = new FormatOptions(context);
		copy.CopyFrom(this);
		// Here the fill and validator are rebound through the resolver instead of cloned; the
		// validator is copied onto resolver.GetTarget().
		copy.Fill((CacheSettings)Fill().Bind(resolver));
		if (Validator() != null)
		{
			copy.Validator(Validator().CopyTo(resolver.GetTarget()));
		}
		return copy;
	}
}

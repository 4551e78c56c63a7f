/// <summary>
/// Base for an item owned by a FieldNode that holds a caption, tooltip, description, prefix, suffix
/// and four boolean states. It exposes Value and DisplayValue through virtual hooks that return
/// null unless overridden. Each string field starts empty, and every string setter maps null to an
/// empty string, so the string getters never return null. ToString shows the display value, or an
/// empty string when that value is null.
/// </summary>
internal abstract class RecordBase
{
	// Fields
	private bool isEnabled;
	private bool isReadOnly;
	private string caption;

	private string tooltip;

	private FieldNode owner;

	private string description;

	private bool isHidden;

	private bool isRequired;

	private string prefix;

	private string suffix;

	// Methods
	internal RecordBase(FieldNode controller)
	{
		owner = controller;
		caption = string.Empty;
		tooltip = string.Empty;
		this.description = string.Empty;
		this.prefix = string.Empty;
		this.suffix = string.Empty;
	}

	public bool IsEnabled()
	{
		return isEnabled;
	}

	/// <summary>
	/// Sets isEnabled, the value that IsEnabled returns.
	/// </summary>
	public void SetFlag(bool value)
	{
		isEnabled = value;
	}

	public bool IsReadOnly()
	{
		return isReadOnly;
	}

	public void SetReadOnly(bool value)
	{
		isReadOnly = value;
	}

	public string Caption()
	{
		return caption;
	}

	public void SetText(string value)
	{
		caption = value == null ? string.Empty : value;
	}

	public string Tooltip()
	{
		return tooltip;
	}

	public void SetFormatString(string value)
	{
		tooltip = value == null ? string.Empty : value;
	}

	public FieldNode Owner()
	{
		return this.owner;

	}

	public string Description()
	{
		return description;
	}

	public void SetDescription(string value)
	{
		description = value == null ? string.Empty : value;
	}

	public bool IsHidden()
	{
		return isHidden;
	}

	public void SetHidden(bool value)
	{
		isHidden = value;
	}

	public bool IsRequired()
	{
		return isRequired;
	}

	public void SetRequired(bool value)
	{
		isRequired = value;
	}

	public string Prefix()
	{
		return prefix;
	}

	public void SetPrefix(string value)
	{
		prefix = value == null ? string.Empty : value;
	}

	public string Suffix()
	{
		return suffix;
	}

	public void SetSuffix(string value)
	{
		suffix = value == null ? string.Empty : value;
	}

	protected virtual object ReadValue()
	{
		return null;
	}

	public object Value()
	{
		return ReadValue();
	}

	protected virtual object ReadDisplayValue()
	{
		return null;
	}

	public object DisplayValue()
	{
		return ReadDisplayValue();
	}

	/// <summary>
	/// Sealed, so the text ToString shows can only change through ReadDisplayValue.
	/// </summary>
	public sealed override string ToString()
	{
		object obj = this.DisplayValue();
		if (obj != null)
		{
			return obj.ToString();
		}
		return string.Empty;
	}

	/// <summary>
	/// Copies all state except the owner; strings pass through the null-normalising setters again.
	/// </summary>
	internal virtual void CopyFrom(RecordBase other)
	{
		this.SetFlag(other.IsEnabled());
		this.SetReadOnly(other.IsReadOnly());
		this.SetText(other.Caption());
		this.SetFormatString(other.Tooltip());
		this.SetDescription(other.Description());
		this.SetHidden(other.IsHidden());
		this.SetRequired(other.IsRequired());
		this.SetPrefix(other.Prefix());
		this.SetSuffix(other.Suffix());
		this.SetRequired(other.IsRequired());
	}
}

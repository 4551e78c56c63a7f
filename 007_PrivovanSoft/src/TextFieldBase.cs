/*
 * An abstract text-field entry that keeps an edited text over the stored one, a clamped selection
 * with a direction, and a locked flag. Field name, length limits, default text and flags live in
 * PropertyStore. ApplyState derives state flags from the current text length, CloneNode carries
 * the private state over and ResetState clears it.
 */
using System;
using System.Text;

internal abstract class TextFieldBase : StatefulEntry
{
	public TextFieldBase(DocumentContext context, string name, string kind, ElementFlags2 flags = ElementFlags2.None) : base(context, name, kind, flags)
	{
	}

	public abstract void Caption(string value);

	public bool IsLocked()
	{
		return this.locked;
	}

	public void SetMarkedFlag(bool value)
	{
		this.locked = value;
	}

	public string FieldName()
	{
		return PropertyStore.Get(this, PropertyKeys.FieldName);
	}

	public void SetFieldName(string value)
	{
		PropertyStore.Set(this, PropertyKeys.FieldName, value, false);
	}

	public int MaxLength()
	{
		// -1 is passed as ParseInt's fallback, and ApplyState treats -1 as no limit; Alignment()
		// reads MinLength the same way with 0.
		return StringUtil.ParseInt(PropertyStore.Get(this, PropertyKeys.MaxLength), -1);
	}

	public void SetMaxLength(int value)
	{
		PropertyStore.Set(this, PropertyKeys.MaxLength, value.ToString(), false);
	}

	public int Alignment()
	{
		return StringUtil.ParseInt(PropertyStore.Get(this, PropertyKeys.MinLength), 0);
	}

	public void SetAlignment(int value)
	{
		PropertyStore.Set(this, PropertyKeys.MinLength, value.ToString(), false);
	}

	public bool IsOverridden()
	{
		// True when an edited text is held or a Value property is stored.
		return this.editedText != null || PropertyStore.Has(this, PropertyKeys.Value);
	}

	public string Text()
	{
		// An edited text shadows StoredText() until SetText(null) clears it.
		return this.editedText ?? this.StoredText();
	}

	public void SetText(string value)
	{
		this.editedText = value;
	}

	public string DefaultText()
	{
		return PropertyStore.Get(this, PropertyKeys.DefaultText);
	}

	public void SetDefaultText(string value)
	{
		PropertyStore.Set(this, PropertyKeys.DefaultText, value, false);
	}

	public bool Spacing()
	{
		return PropertyStore.GetFlag(this, PropertyKeys.Required);
	}

	public void SetSpacing(bool value)
	{
		PropertyStore.SetFlag(this, PropertyKeys.Required, value);
	}

	public bool IsReadOnly()
	{
		return PropertyStore.GetFlag(this, PropertyKeys.ReadOnly);
	}

	public void SetReadOnly(bool value)
	{
		PropertyStore.SetFlag(this, PropertyKeys.ReadOnly, value);
	}

	public int Title()
	{
		return this.selectionStart;
	}

	public void SetSelectionStart(int value)
	{
		// Keeps the current end and direction, so a start past the end collapses to the end: 2..4
		// with start 6 becomes 4..4.
		this.ApplySelection(value, this.selectionEnd, this.direction);
	}

	public int SelectionEnd()
	{
		return this.selectionEnd;
	}

	public void SetSelectionEnd(int value)
	{
		this.ApplySelection(this.selectionStart, value, this.direction);
	}

	public string DirectionName()
	{
		// Gives the enum member name in lower case: none, forward or backward.
		return this.direction.ToString().ToLowerInvariant();
	}

	public override ContainerNode3 CloneNode(DocumentContext context, bool deep)
	{
		// The private fields are copied onto the base clone so edits and selection carry over.
		TextFieldBase clone = (TextFieldBase)base.CloneNode(context, deep);
		clone.locked = this.locked;
		clone.editedText = this.editedText;
		clone.direction = this.direction;
		clone.selectionStart = this.selectionStart;
		clone.selectionEnd = this.selectionEnd;
		return clone;
	}

	public void SetSelection(int start, int end, string direction = null)
	{
		this.ApplySelection(start, end, StringUtil.ParseEnum<TextFieldBase.SelectionDirection>(direction, TextFieldBase.SelectionDirection.Forward));
	}

	public void SelectAll()
	{
		this.ApplySelection(0, (this.Text() ?? string.Empty).Length, TextFieldBase.SelectionDirection.Forward);
	}

	protected override void ApplyState(FlagSet2 state)
	{
		int length = (this.Text() ?? string.Empty).Length;
		int maxLength = this.MaxLength();
		int minLength = this.Alignment();
		// With text length L, SetEnabled is set when Spacing() holds and L is 0. SetSelected is
		// set when locked and L exceeds a set maximum: maxLength 5 with 6 characters gives true.
		// SetActive is set when locked and 0 < L < Alignment().
		state.SetEnabled(this.Spacing() && length == 0);
		state.SetSelected(this.locked && maxLength > -1 && length > maxLength);
		state.SetActive(this.locked && length > 0 && length < minLength);
		base.ApplyState(state);
	}

	protected override bool IsBlank()
	{
		return !this.IsReadOnly() && !TreeExtensions.HasContent(this);
	}

	protected void AddFieldInfo(PayloadBuilder builder, string kind)
	{
		builder.SetNamedEntry(base.GetName(), this.Text(), kind);
		if (!string.IsNullOrEmpty(PropertyStore.Get(this, PropertyKeys.FieldName)))
		{
			// A second entry, keyed by the FieldName property, is added only when that property is
			// non-empty.
			builder.SetNamedEntry(PropertyStore.Get(this, PropertyKeys.FieldName), this.OnUnload().ToString().ToLowerInvariant(), EmbeddedStrings.GetString(-1352035453));
		}
	}

	private void ApplySelection(int start, int end, TextFieldBase.SelectionDirection direction)
	{
		// End is clamped to the text length, then start down to end; values below zero pass
		// unchanged. On "hello", SetSelection(7, 9) gives 5..5.
		int length = (this.Text() ?? string.Empty).Length;
		if (end > length)
		{
			end = length;
		}
		if (end < start)
		{
			start = end;
		}
		this.selectionStart = start;
		this.selectionEnd = end;
		this.direction = direction;
	}

	internal override void ResetState()
	{
		// Text is cleared first so the int.MaxValue selection clamps to the stored text's length,
		// leaving a caret at its end.
		this.SetText(null);
		this.SetSelection(int.MaxValue, int.MaxValue, null);
	}

	private bool locked;

	private string editedText;

	private TextFieldBase.SelectionDirection direction;

	private int selectionStart;

	private int selectionEnd;

	internal enum SelectionDirection : byte
	{
		None,
		Forward,
		Backward
	}
}

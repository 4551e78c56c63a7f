/*
 * Models a document field that can carry a form control, with two element lists: content and
 * fallback. Every constructor chains to the two-argument one. That one rejects four field types,
 * links a new container, builds both lists, clears the locked and read-only flags and picks the
 * control from the field type. The other constructors then append content and fallback elements in
 * the order given. Both clone paths build a new field of the same type, copy the container,
 * format, flags and control state, always clone the content, and clone the fallback only when
 * deep.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PrivovanSoft.Document;

internal sealed class FormField : FieldElement, IPartContainer, IFieldOwner
{
	/// <summary>
	/// Set true only as the last step of the two-argument constructor, so it is still false while
	/// the field type and lists are being set up; SetInitialized can change it later.
	/// </summary>
	private bool initialized;

	private ElementContainer container;

	private FieldType fieldType;

	private FormControl formControl;

	private bool locked;

	private bool readOnly;

	public FormField(DocumentContext document, FieldType fieldType)
		: base(document)
	{
		// These four types throw ArgumentException before any container or list is created.
		if (fieldType == FieldType.Index || fieldType == FieldType.TOC || fieldType == FieldType.TOA || fieldType == FieldType.Bibliography)
		{
			throw new System.ArgumentException("This field type has been removed in this version of library");
		}
		SetContainer(new ElementContainer());
		// Content accepts the six element kinds listed here, while the fallback list below is
		// built with an empty kind array.
		contentElements = new ElementList(this, new FieldKind[6]
		{
			FieldKind.Run,
			FieldKind.Field,
			FieldKind.SpecialCharacter,
			FieldKind.Picture,
			FieldKind.Shape,
			FieldKind.Bookmark
		});
		SetLocked(false);
		SetReadOnly(false);
		fallbackElements = new ElementList(this, Array.Empty<FieldKind>());
		// Runs UpdateFormControl, so a form checkbox, drop-down or text type gets its control
		// here, and any other type leaves the control null.
		SetFieldType(fieldType);
		initialized = true;
	}

	public FormField(DocumentContext document, FieldType fieldType, params FieldElement[] content)
		: this(document, fieldType)
	{
		foreach (FieldElement item in content)
		{
			GetContent().Add(item);
		}
	}

	public FormField(DocumentContext document, FieldType fieldType, IEnumerable<FieldElement> content, params FieldElement[] fallback)
		: this(document, fieldType)
	{
		// Works like a foreach over content: the enumerator is disposed in finally even if an Add
		// throws, and all content is added before any fallback.
		IEnumerator<FieldElement> enumerator = content.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				FieldElement current = enumerator.Current;
				GetContent().Add(current);
			}
		}
		finally
		{
			if (enumerator != null)
			{
				enumerator.Dispose();
			}
		}
		FieldElement[] array = fallback;
		foreach (FieldElement item in array)
		{
			GetFallback().Add(item);
		}
	}

	public FormField(DocumentContext document, FieldType fieldType, IEnumerable<FieldElement> content, IEnumerable<FieldElement> fallback)
		: this(document, fieldType)
	{
		IEnumerator<FieldElement> enumerator = content.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				FieldElement current = enumerator.Current;
				GetContent().Add(current);
			}
		}
		finally
		{
			if (enumerator != null)
			{
				enumerator.Dispose();
			}
		}
		IEnumerator<FieldElement> enumerator2 = fallback.GetEnumerator();
		try
		{
			while (enumerator2.MoveNext())
			{
				FieldElement current2 = enumerator2.Current;
				GetFallback().Add(current2);
			}
		}
		finally
		{
			if (enumerator2 != null)
			{
				enumerator2.Dispose();
			}
		}
	}

	/// <summary>
	/// A null or empty string adds no content; any other string becomes one PlaceholderText in this
	/// field's document.
	/// </summary>
	public FormField(DocumentContext document, FieldType fieldType, string content, params FieldElement[] fallback)
		: this(document, fieldType)
	{
		string text = content;
		if (!string.IsNullOrEmpty(text))
		{
			GetContent().Add(new PlaceholderText(document, text));
		}
		FieldElement[] array = fallback;
		foreach (FieldElement item in array)
		{
			GetFallback().Add(item);
		}
	}

	public FormField(DocumentContext document, FieldType fieldType, string content, IEnumerable<FieldElement> fallback)
		: this(document, fieldType)
	{
		string text = content;
		if (!string.IsNullOrEmpty(text))
		{
			GetContent().Add(new PlaceholderText(document, text));
		}
		IEnumerator<FieldElement> enumerator = fallback.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				FieldElement current = enumerator.Current;
				GetFallback().Add(current);
			}
		}
		finally
		{
			if (enumerator != null)
			{
				enumerator.Dispose();
			}
		}
	}

	public FormField(DocumentContext document, FieldType fieldType, string content, string fallback)
		: this(document, fieldType)
	{
		if (!string.IsNullOrEmpty(content))
		{
			GetContent().Add(new PlaceholderText(document, content));
		}
		// Each string is checked on its own, so a field can end up with content but no fallback,
		// or the reverse.
		if (!string.IsNullOrEmpty(fallback))
		{
			GetFallback().Add(new PlaceholderText(document, fallback));
		}
	}

	/// <summary>
	/// Reports Field for every instance, whatever its FieldType.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override FieldKind GetKind()
	{
		return FieldKind.Field;
	}

	internal bool IsInitialized()
	{
		return initialized;
	}

	internal void SetInitialized(bool value)
	{
		initialized = value;
	}

	public ElementContainer GetContainer()
	{
		return container;
	}

	/// <summary>
	/// Null throws, and passing the current container does nothing. Otherwise the old container's
	/// owner is cleared before the new one is linked, so the replaced container no longer points at
	/// this field.
	/// </summary>
	public void SetContainer(ElementContainer value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException();
		}
		if (value == container)
		{
			return;
		}
		if (container != null)
		{
			((IContainerLink)container).SetOwner((IFieldOwner)null);
		}
		((IContainerLink)value).SetOwner(this);
		container = value;
	}

	public FieldType GetFieldType()
	{
		return fieldType;
	}

	/// <summary>
	/// Changing the type goes through UpdateFormControl, which may keep, replace or drop the
	/// current control.
	/// </summary>
	internal void SetFieldType(FieldType value)
	{
		fieldType = value;
		UpdateFormControl();
	}

	public FormControl GetFormControl()
	{
		return formControl;
	}

	internal void SetFormControl(FormControl value)
	{
		formControl = value;
	}

	public ElementList GetContent()
	{
		return contentElements;
	}

	public bool IsLocked()
	{
		return locked;
	}

	public void SetLocked(bool value)
	{
		locked = value;
	}

	public bool IsReadOnly()
	{
		return readOnly;
	}

	public void SetReadOnly(bool value)
	{
		readOnly = value;
	}

	public ElementList GetFallback()
	{
		return fallbackElements;
	}

	/// <summary>
	/// Keeps the current control when it already has the class the type needs, so its state
	/// survives when the same type is set again. For example, FormText to FormText keeps the
	/// TextBoxControl, FormText to FormCheckBox creates a new CheckBoxControl, and any non-form
	/// type sets the control to null.
	/// </summary>
	private void UpdateFormControl()
	{
		switch (fieldType)
		{
		case FieldType.FormCheckBox:
			if (!(formControl is CheckBoxControl))
			{
				formControl = new CheckBoxControl(this);
			}
			break;
		case FieldType.FormDropDown:
			if (!(formControl is DropDownControl))
			{
				formControl = new DropDownControl(this);
			}
			break;
		case FieldType.FormText:
			if (!(formControl is TextBoxControl))
			{
				formControl = new TextBoxControl(this);
			}
			break;
		default:
			formControl = null;
			break;
		}
	}

	/// <summary>
	/// The constructor has already made a control matching the type, so CopyFrom fills that new
	/// control from this field's control. Content is always cloned deeply, while with deep false
	/// the clone's fallback stays empty. The container is cloned in either case.
	/// </summary>
	protected override ElementClone Clone(bool deep)
	{
		FormField clone = new FormField(GetDocument(), GetFieldType());
		clone.SetContainer(GetContainer().Clone());
		clone.SetFormat(GetFormat()?.Clone());
		clone.SetLocked(IsLocked());
		clone.SetReadOnly(IsReadOnly());
		if (clone.GetFormControl() != null)
		{
			clone.GetFormControl().CopyFrom(GetFormControl());
		}
		foreach (FieldElement item in GetContent())
		{
			clone.GetContent().Add(item.CloneElement(true));
		}
		if (deep)
		{
			foreach (FieldElement item2 in GetFallback())
			{
				clone.GetFallback().Add(item2.CloneElement(true));
			}
		}
		return clone;
	}

	public FormField CloneField(bool deep)
	{
		return (FormField)Clone(deep);
	}

	/// <summary>
	/// The loop keeps overwriting the result, so the last fallback element that resolves a
	/// container wins; this field's own container is returned only when none does.
	/// </summary>
	internal override ElementContainer ResolveContainer()
	{
		ElementContainer result = null;
		foreach (FieldElement item in fallbackElements)
		{
			ElementContainer candidate = item.ResolveContainer();
			if (candidate != null)
			{
				result = candidate;
			}
		}
		if (result != null)
		{
			return result;
		}
		return container;
	}

	/// <summary>
	/// Mirrors Clone, but creates the field in the context's document and clones the container and
	/// every element through the context.
	/// </summary>
	internal override ElementClone CloneInContext(TransformContext context, bool deep)
	{
		FormField clone = new FormField(context.GetDocument(), GetFieldType());
		clone.SetContainer((ElementContainer)GetContainer().CloneInContext(context));
		clone.SetFormat(GetFormat()?.Clone());
		clone.SetLocked(IsLocked());
		clone.SetReadOnly(IsReadOnly());
		if (clone.GetFormControl() != null)
		{
			clone.GetFormControl().CopyFrom(GetFormControl());
		}
		foreach (FieldElement item in GetContent())
		{
			clone.GetContent().Add((FieldElement)item.CloneInContext(context, true));
		}
		if (deep)
		{
			foreach (FieldElement item2 in GetFallback())
			{
				clone.GetFallback().Add((FieldElement)item2.CloneInContext(context, true));
			}
		}
		return clone;
	}

	/// <summary>
	/// Reads only the leading text. Placeholder text is appended, separators, spaces, breaks and
	/// shapes are passed over without adding anything, and the first element of any other class
	/// ends the scan. For example, placeholder "a", a space, placeholder "b", a nested FormField,
	/// placeholder "c" gives "ab".
	/// </summary>
	public string GetText()
	{
		CharBuffer buffer = new CharBuffer();
		foreach (FieldElement item in contentElements)
		{
			if (item is PlaceholderText)
			{
				buffer.Append(((PlaceholderText)item).GetBuffer(), 0, ((PlaceholderText)item).GetBuffer().GetLength());
			}
			else if (!(item is SeparatorElement) && !(item is SpaceElement) && !(item is BreakElement) && !(item is ShapeElement))
			{
				break;
			}
		}
		return buffer.ToString();
	}

	public void Accept()
	{
		FieldWriter.Visit(this);
	}

	/// <summary>
	/// Exposes only the fallback list as a part; the content list is not returned here.
	/// </summary>
	IEnumerable<FieldPart> IPartContainer.GetParts()
	{
		return new FieldPart[1] { fallbackElements };
	}
}

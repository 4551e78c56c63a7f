/*
 * Models a field in a document tree with two link collections. Content accepts text runs, nested
 * fields, line breaks, image references, bookmarks and drawings, and arguments is built with an
 * empty kind list. The field kind decides the attached behaviour object: form check boxes,
 * drop-downs and text fields each get one, and other kinds get none. Every constructor chains to
 * the base one, which rejects some kinds and then sets up properties, collections and kind before
 * the overloads fill content and arguments. Copies are made within the same document or through a
 * resolver into a target document, and ToText gathers the content as plain text.
 */
using System;
using System.Collections.Generic;

internal sealed class FieldNode : NodeAxis, ContainerNode4, Context
{
	/// <summary>
	/// Set to true as the last step of the base constructor; read through Context2 and changed
	/// through Ancestors.
	/// </summary>
	private bool initialized;
	private CacheSettings properties;
	private FieldType kind;
	private RecordBase behavior;
	private bool locked;
	private bool dirty;

	public FieldNode(DocumentModel document, FieldType kind) : base(document)
	{
		// Index, TOC, TOA and Bibliography kinds are rejected before properties or collections are
		// created.
		switch (kind)
		{
			case FieldType.Index:
			case FieldType.TOC:
			case FieldType.TOA:
			case FieldType.Bibliography:
				throw new ArgumentException(EmbeddedStrings.GetString(-1351943990));
		}
		// Goes through SetProperties so that the new settings get this node as their context.
		SetProperties(new CacheSettings());
		content = new LinkCollection(this, new NodeKind[] { NodeKind.TextRun, NodeKind.Field, NodeKind.LineBreak, NodeKind.ImageReference, NodeKind.Bookmark, NodeKind.Drawing });
		// Both flags start false; copies take their values from the source node.
		Descendants(false);
		Siblings(false);
		arguments = new LinkCollection(this, Array.Empty<NodeKind>());
		// SetKind also creates the behaviour object for form kinds.
		SetKind(kind);
		initialized = true;
	}

	public FieldNode(DocumentModel document, FieldType kind, params NodeAxis[] items) : this(document, kind)
	{
		foreach (NodeAxis item in items)
		{
			GetContent().Add(item);
		}
	}

	public FieldNode(DocumentModel document, FieldType kind, IEnumerable<NodeAxis> items, params NodeAxis[] results) : this(document, kind)
	{
		foreach (NodeAxis item in items)
		{
			GetContent().Add(item);
		}
		foreach (NodeAxis result in results)
		{
			GetArguments().Add(result);
		}
	}

	public FieldNode(DocumentModel document, FieldType kind, IEnumerable<NodeAxis> items, IEnumerable<NodeAxis> results) : this(document, kind)
	{
		foreach (NodeAxis item in items)
		{
			GetContent().Add(item);
		}
		foreach (NodeAxis result in results)
		{
			GetArguments().Add(result);
		}
	}

	public FieldNode(DocumentModel document, FieldType kind, string code, params NodeAxis[] results) : this(document, kind)
	{
		if (!string.IsNullOrEmpty(code))
		{
			GetContent().Add(new TextRun5(document, code));
		}
		foreach (NodeAxis result in results)
		{
			GetArguments().Add(result);
		}
	}

	public FieldNode(DocumentModel document, FieldType kind, string code, IEnumerable<NodeAxis> results) : this(document, kind)
	{
		if (!string.IsNullOrEmpty(code))
		{
			GetContent().Add(new TextRun5(document, code));
		}
		foreach (NodeAxis result in results)
		{
			GetArguments().Add(result);
		}
	}

	/// <summary>
	/// Null or empty strings are skipped, so either collection may stay empty.
	/// </summary>
	public FieldNode(DocumentModel document, FieldType kind, string code, string result) : this(document, kind)
	{
		if (!string.IsNullOrEmpty(code))
		{
			GetContent().Add(new TextRun5(document, code));
		}
		if (!string.IsNullOrEmpty(result))
		{
			GetArguments().Add(new TextRun5(document, result));
		}
	}

	public override NodeKind CreateRange()
	{
		return NodeKind.Field;
	}

	internal bool Context2()
	{
		return initialized;
	}

	internal void Ancestors(bool value)
	{
		initialized = value;
	}

	public CacheSettings GetProperties()
	{
		return properties;
	}

	public void SetProperties(CacheSettings value)
	{
		// Null throws, and passing the current object does nothing. Otherwise the old settings are
		// detached by clearing their context before the new ones are bound to this node.
		if (value == null)
		{
			throw new ArgumentNullException();
		}
		if (ReferenceEquals(value, properties))
		{
			return;
		}
		if (properties != null)
		{
			((BoundNode)properties).SetContext((Context)null);
		}
		((BoundNode)value).SetContext(this);
		properties = value;
	}

	public FieldType GetKind()
	{
		return kind;
	}

	internal void SetKind(FieldType value)
	{
		kind = value;
		UpdateBehavior();
	}

	public RecordBase GetBehavior()
	{
		return behavior;
	}

	internal void SetBehavior(RecordBase value)
	{
		behavior = value;
	}

	public LinkCollection GetContent()
	{
		return content;
	}

	public bool Range()
	{
		return locked;
	}

	public void Descendants(bool value)
	{
		locked = value;
	}

	public bool Next()
	{
		return dirty;
	}

	public void Siblings(bool value)
	{
		dirty = value;
	}

	public LinkCollection GetArguments()
	{
		return arguments;
	}

	/// <summary>
	/// A behaviour of the right type is kept, so setting the same form kind again keeps its state;
	/// any other kind clears it.
	/// </summary>
	private void UpdateBehavior()
	{
		switch (kind)
		{
			case FieldType.FormCheckBox:
				if (!(behavior is NullableValueHolder))
				{
					behavior = new NullableValueHolder(this);
				}
				break;
			case FieldType.FormDropDown:
				if (!(behavior is ChoiceList))
				{
					behavior = new ChoiceList(this);
				}
				break;
			case FieldType.FormText:
				if (!(behavior is FormattedField))
				{
					behavior = new FormattedField(this);
				}
				break;
			default:
				behavior = null;
				break;
		}
	}

	protected override TreeNode2 CreateCopy(bool deep)
	{
		FieldNode copy = new FieldNode(((TreeNode2)this).Context2(), GetKind());
		copy.SetProperties(GetProperties().Clone());
		// The revision is cloned when present and left null otherwise.
		copy.SetRevision(GetRevision()?.Clone());
		copy.Descendants(Range());
		copy.Siblings(Next());
		// The constructor has already built the behaviour for this kind, so only its state is
		// copied across.
		if (copy.GetBehavior() != null)
		{
			copy.GetBehavior().CopyFrom(GetBehavior());
		}
		// Content is always cloned deeply; the deep flag decides only whether arguments are
		// copied.
		foreach (NodeAxis item in GetContent())
		{
			copy.GetContent().Add(item.Clone(true));
		}
		if (deep)
		{
			foreach (NodeAxis result in GetArguments())
			{
				copy.GetArguments().Add(result.Clone(true));
			}
		}
		return copy;
	}

	public FieldNode CloneTyped(bool deep)
	{
		return (FieldNode)CreateCopy(deep);
	}

	/// <summary>
	/// The last argument that reports a style wins. For example, arguments reporting null, s1 and
	/// s2 give s2; if none reports one, this node's own properties are returned.
	/// </summary>
	internal override CacheSettings FindStyle()
	{
		CacheSettings style = null;
		foreach (NodeAxis result in arguments)
		{
			CacheSettings found = result.FindStyle();
			if (found != null)
			{
				style = found;
			}
		}
		if (style != null)
		{
			return style;
		}
		return properties;
	}

	internal override TreeNode2 CreateFragment(ReferenceResolver resolver, bool deep)
	{
		FieldNode copy = new FieldNode(resolver.GetTarget(), GetKind());
		// Properties are bound through the resolver instead of cloned, and the copy belongs to the
		// resolver's target document.
		copy.SetProperties((CacheSettings)GetProperties().Bind(resolver));
		copy.Descendants(Range());
		copy.Siblings(Next());
		if (copy.GetBehavior() != null)
		{
			copy.GetBehavior().CopyFrom(GetBehavior());
		}
		foreach (NodeAxis item in GetContent())
		{
			copy.GetContent().Add((NodeAxis)item.CreateFragment(resolver, true));
		}
		if (deep)
		{
			foreach (NodeAxis result in GetArguments())
			{
				copy.GetArguments().Add((NodeAxis)result.CreateFragment(resolver, true));
			}
		}
		return copy;
	}

	public string ToText()
	{
		CharBuffer buffer = new CharBuffer();
		foreach (NodeAxis item in content)
		{
			// Text runs add their characters and nested fields add their Range text. Line breaks,
			// image references, bookmarks and drawings are skipped, and any other item ends the
			// scan, keeping the text gathered so far.
			if (item is TextRun5)
			{
				buffer.AppendRange((item as TextRun5).TextBuffer(), 0, (item as TextRun5).TextBuffer().GetCount());
			}
			else
			{
				FieldNode field = item as FieldNode;
				if (field != null)
				{
					buffer.Append(((TreeNode2)field).Range().ToString());
				}
				else if (!(item is LineBreak) && !(item is ImageReference) && !(item is BookmarkNode) && !(item is DrawingElement))
				{
					break;
				}
			}
		}
		return buffer.ToString();
	}

	public void Refresh()
	{
		FormFieldRenderer.TryRender(this);
	}

	/// <summary>
	/// Only the arguments collection is exposed here, not content.
	/// </summary>
	IEnumerable<ChildCollection2> ContainerNode4.GetChildCollections()
	{
		return new ChildCollection2[] { arguments };
	}
}

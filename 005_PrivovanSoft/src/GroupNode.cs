/*
 * A content node of kind 18 holding an ordered child collection, a style, a label and a depth
 * value inside a document. Every constructor runs the private one, which sets up an empty child
 * list, an annotation collection with kind 12 and a fresh style. The public constructors then
 * append the given children in order, or a single CellParagraph. Clone and CloneFor copy the style
 * and label and, when deep, clone the children one by one.
 */
using System;
using System.Collections.Generic;

internal sealed class GroupNode : ContentNode, V8, N8
{
	private VZ owner;

	private FontInfo2 style;

	private string label;

	private int depth;

	private GroupNode(Document2 document, VZ owner)
		: base(document)
	{
		this.owner = owner;
		this.u = new K8(this, new pW[0]);
		label = null;
		depth = 0;
		this.b = new AnnotationCollection(this, new pW[1] { (pW)12 });
		SetStyle(new FontInfo2());
	}

	public GroupNode(Document2 document, VZ owner, params X8[] children)
		: this(document, owner)
	{
		foreach (X8 item in children)
		{
			this.u.Add(item);
		}
	}

	public GroupNode(Document2 document, VZ owner, IEnumerable<X8> children)
		: this(document, owner)
	{
		foreach (X8 item in children)
		{
			this.u.Add(item);
		}
	}

	public GroupNode(Document2 document, VZ owner, string text)
		: this(document, owner)
	{
		this.u.Add(new CellParagraph(document, text));
	}

	public override pW GetKind()
	{
		return (pW)18;
	}

	public VZ GetOwner()
	{
		return owner;
	}

	public K8 GetChildren()
	{
		return this.u;
	}

	public FontInfo2 GetStyle()
	{
		return style;
	}

	public void SetStyle(FontInfo2 value)
	{
		// A null style throws. Assigning the current instance does nothing. Otherwise the old
		// style receives Z(null) and the new one Z(this) through j8 before the field changes.
		if (value == null)
		{
			throw new ArgumentNullException();
		}
		if ((object)value != style)
		{
			if (style != null)
			{
				((j8)style).Z((N8)null);
			}
			((j8)value).Z((N8)this);
			style = value;
		}
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		label = value;
	}

	internal int GetDepth()
	{
		return depth;
	}

	internal void SetDepth(int value)
	{
		depth = value;
	}

	internal AnnotationCollection GetBlockRef()
	{
		return this.b;
	}

	protected override DocumentContext Clone(bool deep)
	{
		// Depth is not copied, so clones start at depth 0.
		GroupNode clone = new GroupNode(((DocumentContext)this).Z(), owner);
		clone.Z(nsa()?.jvd());
		clone.SetStyle(GetStyle().muo());
		clone.SetLabel(GetLabel());
		if (deep)
		{
			foreach (X8 item in GetChildren())
			{
				clone.GetChildren().Add(item.Z(true));
			}
		}
		return clone;
	}

	internal override FontInfo2 GetStyleOverride()
	{
		return style;
	}

	internal override DocumentContext CloneFor(vZ context, bool deep)
	{
		// Unlike Clone, this takes the document from context.u() and does not pass nsa()?.jvd() to
		// the clone.
		GroupNode clone = new GroupNode(context.u(), owner);
		clone.SetStyle((FontInfo2)GetStyle().j8FgZ(context));
		clone.SetLabel(GetLabel());
		if (deep)
		{
			foreach (X8 item in GetChildren())
			{
				clone.GetChildren().Add((X8)item.CloneFor(context, true));
			}
		}
		return clone;
	}

	IEnumerable<P8> V8.V8FgZ()
	{
		return new P8[1] { this.u };
	}
}

/*
 * A DOM Entity node whose members are exposed under the names in its P attributes. The public and
 * system identifiers, encodings and version have no public setters; CloneNode copies them into the
 * new node. The notation name and node value can be set directly. Only the TextContent setter is
 * overridden, and it passes the value to tQ.nqiFgB.
 */
using System.Runtime.CompilerServices;

[P("Entity")]
internal sealed class XmlEntityNode : iR
{
	private string publicId;

	private string systemId;

	private string notationName;

	private string inputEncoding;

	private string xmlVersion;

	private string xmlEncoding;

	private string nodeValue;

	[P("publicId")]
	public string PublicId => this.publicId;

	[P("systemId")]
	public string SystemId => this.systemId;

	[P("notationName")]
	public string NotationName
	{
		get
		{
			return this.notationName;
		}
		set
		{
			this.notationName = value;
		}
	}

	[P("inputEncoding")]
	public string InputEncoding => this.inputEncoding;

	[P("xmlEncoding")]
	public string XmlEncoding => this.xmlEncoding;

	[P("xmlVersion")]
	public string XmlVersion => this.xmlVersion;

	[P("textContent")]
	public override string TextContent
	{
		set
		{
			((tQ)this).nqiFgB(value);
		}
	}

	[P("nodeValue")]
	public override string NodeValue
	{
		get
		{
			return this.nodeValue;
		}
		set
		{
			this.nodeValue = value;
		}
	}

	public XmlEntityNode(IDocumentContext context)
		: this(context, string.Empty)
	{
	}

	public XmlEntityNode(IDocumentContext context, string name)
		: base(context, name, QC.Entity, JC.None)
	{
	}

	public override iR CloneNode(IDocumentContext context, bool deep)
	{
		XmlEntityNode clone = new XmlEntityNode(context, c0Fgu());
		// Z copies the base node's state into the clone, following the deep flag, before the
		// entity-specific fields are copied.
		this.Z(clone, context, deep);
		clone.xmlEncoding = this.xmlEncoding;
		clone.xmlVersion = this.xmlVersion;
		clone.systemId = this.systemId;
		clone.publicId = this.publicId;
		clone.inputEncoding = this.inputEncoding;
		clone.notationName = this.notationName;
		return clone;
	}
}

/*
 * DOM entity node holding public and system identifiers, notation name, encoding and version
 * details, and a node value. Only the notation name and node value can be set from outside; the
 * textContent setter goes through c0FgZ. Cloning builds a new entity with the same name, lets
 * CopyTo handle the base state and the deep flag, and then copies the identifier, notation and
 * encoding fields across.
 */
using System;
using System.Collections.Generic;

[DomName("Entity")]
internal sealed class EntityNode : ContainerNode3
{
  // Fields
  private string? publicId;
  private string? systemId;
  private string? notationName;
  private string? inputEncoding;
  private string? xmlVersion;
  private string? xmlEncoding;
  private string? data;

  // Constructors
  public EntityNode(DocumentContext context) : this(context, string.Empty)
  {
  }

  /// <summary>
  /// The one-argument constructor passes string.Empty as the name; both create an Entity node with
  /// no flags.
  /// </summary>
  public EntityNode(DocumentContext context, string name) : base(context, name, ElementKind.Entity, ElementFlags2.None)
  {
  }

  // Properties
  [DomName("publicId")]
  public string? PublicId => this.publicId;

  [DomName("systemId")]
  public string? SystemId => this.systemId;

  [DomName("notationName")]
  public string? NotationName
  {
    get => this.notationName;
    set => this.notationName = value;
  }

  [DomName("inputEncoding")]
  public string? InputEncoding => this.inputEncoding;

  [DomName("xmlEncoding")]
  public string? XmlEncoding => this.xmlEncoding;

  [DomName("xmlVersion")]
  public string? XmlVersion => this.xmlVersion;

  [DomName("textContent")]
  public override string? D
  {
    set => this.c0FgZ(value);
  }

  [DomName("nodeValue")]
  public override string? t
  {
    get => this.data;
    set => this.data = value;
  }

  // Methods
  public override ContainerNode3 CloneNode(DocumentContext context, bool deep)
  {
    // Create new entity
    var clone = new EntityNode(context, this.c0Fgu());

    // CopyTo receives the deep flag, so the base type decides what else is carried over; the
    // fields below are set afterwards.
    this.CopyTo(clone, context, deep);

    // Assign some fields
    clone.xmlEncoding = this.xmlEncoding;
    clone.xmlVersion = this.xmlVersion;
    clone.systemId = this.systemId;
    clone.publicId = this.publicId;
    clone.inputEncoding = this.inputEncoding;
    clone.notationName = this.notationName;

    // Return a new entity
    return clone;
  }
}

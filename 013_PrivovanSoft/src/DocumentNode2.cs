/*
 * Holds a rule list together with media, a context and a source, and keeps track of what owns it.
 * SetSelected, SetParent and SetScope each replace the selected rule, the parent and the scope
 * together, so only one way of attaching is in effect at a time. Attach, Detach, RemoveAt and
 * AddChildNamed change the list and set or clear each rule's back reference to this node.
 * LookupValue searches the Fn entries in the list for a name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class DocumentNode2 : ex, Mx, YT
{
  private readonly UA context;
  private readonly iE source;
  private readonly M0 media;
  private readonly Cx rules;
  private ex parent;
  private On selected;
  private IChildNode scope;
  private bool hidden;
  private string label;

  internal DocumentNode2(UA context, iE source)
  {
    this.context = context;
    this.source = source;
    this.media = new M0(context);
    this.rules = new Cx();
  }

  public string Type
  {
    get
    {
      return m7.t;
    }
  }

  public string Href
  {
    get
    {
      // Null when no scope is set.
      return this.Scope?.G0FgZ(PropertyKey.d);
    }
  }

  public IMediaList Media
  {
    get
    {
      return (IMediaList) this.media;
    }
  }

  public ICssRuleList Rules
  {
    get
    {
      return (ICssRuleList) this.rules;
    }
  }

  public UA Context
  {
    get
    {
      return this.context;
    }
  }

  public iE Source
  {
    get
    {
      return this.source;
    }
  }

  public bool Hidden
  {
    get
    {
      return this.hidden;
    }
    set
    {
      this.hidden = value;
    }
  }

  public IChildNode Scope
  {
    get
    {
      return this.scope;
    }
  }

  public ex Parent
  {
    get
    {
      return this.parent;
    }
  }

  public On Selected
  {
    get
    {
      return this.selected;
    }
  }

  public string Label
  {
    get
    {
      return this.label;
    }
  }

  public void SetLabel(string value)
  {
    this.label = value;
  }

  public void WriteTo(TextWriter writer, ITextVisitor visitor)
  {
    writer.Write(visitor.RAFgZ((IEnumerable<YT>) this.Rules));
  }

  public void Attach(On rule)
  {
    this.rules.u(rule);
    rule.OnFgZ((ex) this);
  }

  public void Detach(On rule)
  {
    this.rules.Z(rule);
    rule.OnFgZ((ex) null);
  }

  public void RemoveAt(int index)
  {
    // Indexes out of range are ignored without an error.
    if (index < 0 || index >= this.rules.uxFgZ())
      return;
    On rule = this.rules[index];
    this.Detach(rule);
  }

  public int AddChildNamed(string text, int index)
  {
    // The context's IStreamReader service parses the text with this node as owner, and the rule is
    // inserted at index; the same index is returned.
    On rule = this.context.UAFgZ<IStreamReader>().z2FgZ((ex) this, text);
    this.rules.Z(index, rule);
    rule.OnFgZ((ex) this);
    return index;
  }

  public void SetSelected(On rule)
  {
    this.selected = rule;
    this.parent = rule != null ? rule.y : (ex) null;
    // The parent must be an Mx or null, otherwise the cast throws; with a null rule, parent and
    // scope both become null.
    this.scope = ((Mx) this.parent)?.C;
  }

  public void SetParent(ex sheet)
  {
    this.selected = (On) null;
    this.parent = sheet;
    this.scope = sheet != null ? ((Mx) sheet).C : (IChildNode) null;
  }

  public void SetScope(IChildNode node)
  {
    this.selected = (On) null;
    this.parent = (ex) null;
    this.scope = node;
  }

  public string LookupValue(string name)
  {
    // A hidden node answers null for every name; otherwise the first Fn whose u matches wins, so
    // earlier entries take precedence.
    if (!this.Hidden)
    {
      foreach (Fn fn in Enumerable.OfType<Fn>((IEnumerable) this.rules))
      {
        if (PathJoiner.Z(fn.u, name))
          return fn.Z;
      }
    }
    return (string) null;
  }
}

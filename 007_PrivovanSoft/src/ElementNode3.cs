/*
 * Holds an ordered list of rules and a media list, and tracks where this object sits: an owning
 * rule, a parent Context2 and an owner node. The three setters keep these links consistent, each
 * one clearing some links or deriving them from the others. Rules are added, removed, inserted
 * from text through the host's IDocumentLoader, and written out through a WriteContext. Each add
 * or remove also tells the rule its container through OnFgZ.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class ElementNode3 : Context2, ElementFlags3, IWritable
{
    private readonly Host host;

    private readonly EventSource events;

    private readonly NodeRegistry media;

    private readonly EditList rules;

    private Context2 parent;

    private ElementState ownerRule;

    private IMeasurable ownerNode;

    private bool disabled;

    private string title;

    public string Type
    {
        get
        {
            return AttributeValues.t;
        }
    }

    public string Href
    {
        get
        {
            IMeasurable node = this.OwnerNode;
            // Without an owner node there is nothing to read, so the result is null.
            if (node == null)
            {
                return null;
            }
            return node.G0FgZ(PropertyKeys.d);
        }
    }

    public IMediaList Media
    {
        get
        {
            return this.media;
        }
    }

    public ICssRuleList Rules
    {
        get
        {
            return this.rules;
        }
    }

    public Host Host
    {
        get
        {
            return this.host;
        }
    }

    public EventSource Events
    {
        get
        {
            return this.events;
        }
    }

    public bool IsDisabled
    {
        get
        {
            return this.disabled;
        }
        set
        {
            this.disabled = value;
        }
    }

    public IMeasurable OwnerNode
    {
        get
        {
            return this.ownerNode;
        }
    }

    public Context2 Parent
    {
        get
        {
            return this.parent;
        }
    }

    public ElementState OwnerRule
    {
        get
        {
            return this.ownerRule;
        }
    }

    public string Title
    {
        get
        {
            return this.title;
        }
    }

    internal ElementNode3(Host host, EventSource events)
	{
		this.host = host;
		this.events = events;
		// media and rules are readonly, so these empty collections are the ones used for the
		// object's whole life.
		this.media = new NodeRegistry(host);
		this.rules = new EditList();
	}

    public void SetTitle(string value)
	{
		this.title = value;
	}

	public void Write(TextWriter writer, WriteContext context)
	{
		writer.Write(context.RAFgZ((IEnumerable<IWritable>)this.Rules));
	}

    public void AddRule(ElementState rule)
	{
		this.rules.Add(rule);
		// The rule is added first and then given this object through OnFgZ; RemoveRule passes null
		// to undo this.
		rule.OnFgZ(this);
	}

    public void RemoveRule(ElementState rule)
	{
		this.rules.Remove(rule);
		rule.OnFgZ((Context2)null);
	}

    public void DeleteRule(int index)
	{
		// An out-of-range index is ignored without error.
		if (index >= 0 && index < this.rules.Count)
		{
			ElementState rule = this.rules[index];
			this.RemoveRule(rule);
		}
	}

    public int InsertRule(string text, int index)
	{
		// The loader from the host builds the rule from text with this object passed in, and the
		// given index is returned unchanged.
		ElementState rule = this.host.UAFgZ<IDocumentLoader>().z2FgZ(this, text);
		this.rules.Insert(index, rule);
		rule.OnFgZ(this);
		return index;
	}

    public void SetOwnerRule(ElementState rule)
	{
		this.ownerRule = rule;
		// The parent comes from the rule's y, and a null rule clears both the parent and the owner
		// node.
		this.parent = rule == null ? null : rule.y;
		// The parent must implement ElementFlags3 or the cast throws InvalidCastException; a null
		// parent casts to null. The same holds in SetParent.
		ElementFlags3 sheet = (ElementFlags3)this.parent;
		this.ownerNode = ((sheet == null) ? null : sheet.C);
	}

    public void SetParent(Context2 value)
	{
		this.ownerRule = null;
		this.parent = value;
		this.ownerNode = ((value == null) ? null : ((ElementFlags3)value).C);
	}

    public void SetOwnerNode(IMeasurable node)
	{
		// Attaching directly to a node drops any owning rule and parent.
		this.ownerRule = null;
		this.parent = null;
		this.ownerNode = node;
	}

    public string LookupNamespace(string prefix)
	{
		// A disabled object resolves no prefix. Otherwise the first ILabeledValue rule in list
		// order whose u matches prefix under StringUtil.Z wins, and no match gives null.
		if (!this.IsDisabled)
		{
			foreach (ILabeledValue item in this.rules.OfType<ILabeledValue>())
			{
				if (StringUtil.Z(item.u, prefix))
				{
					return item.Z;
				}
			}
		}
		return null;
	}
}

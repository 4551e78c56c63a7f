/*
 * Implements an element node for a markup document tree, along with related helpers. ElementNode2
 * keeps a namespaced name and its own attribute collection, and routes named properties through
 * PropertyStore. It navigates and edits its children, evaluates selectors parsed by the owning
 * document, and queues change notifications on its context. ScopedElement hooks the same
 * attribute-announcement step to refresh a script binding and caches a lazily created document.
 * InlineContentControlLayout measures a content control inside a paragraph line, and the record
 * classes read or write metafile fields in a fixed order, loading bitmap data only when a
 * bitmap-info size is present.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PrivovanSoft.Document;

/// <summary>
/// Children live in the base container and are read through klx(). This class adds name parts fixed
/// at construction, one attribute collection owned by this element, and lazily built views. Each
/// public property setter writes through PropertyStore under the same key its getter reads.
/// </summary>
internal abstract class ElementNode2 : ContainerBase, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder
{
	/// <summary>
	/// Created once in the constructor with this element as owner and never replaced; clones
	/// receive fresh Item copies instead of sharing entries.
	/// </summary>
	private readonly ElementCollection2 attributes;

	private readonly string namespaceUri;

	private readonly string prefix;

	private readonly string localName;

	/// <summary>
	/// Built on the first GetChildren call and reused afterwards, so repeated calls return the same
	/// collection object.
	/// </summary>
	private LS<CallOptions> children;

	/// <summary>
	/// Null until GetClassList runs. Once built, it stays in sync in both directions with the value
	/// stored under FieldKey.U, which GetValue and SetValue also use.
	/// </summary>
	private fC classList;

	private kC ownerScope;

	/// <summary>
	/// Static table shared by every ElementNode2, keyed by element. AttachBehavior adds at most one
	/// entry per element, and GetBehavior reads it.
	/// </summary>
	private static readonly tA<ElementNode2, OwnerMarker> behaviors = new tA<ElementNode2, OwnerMarker>();

	public abstract CallOptions ResolveItem(string name);

	/// <summary>
	/// Joins prefix and local name with a separator from the string table. With a null prefix the
	/// qualified name is just the local name, so prefix null and local name "div" give "div".
	/// </summary>
	public ElementNode2(ContainerContext context, string localName, string prefix, string namespaceUri, ElementFlags flags = (ElementFlags)0u)
		: this(context, (prefix == null) ? localName : (prefix + StringTable.Z(-1806760707) + localName), localName, prefix, namespaceUri, flags)
	{
	}

	/// <summary>
	/// The kind passed to the base, (ElementKind2)1, is the value CountElementChildren tests for.
	/// </summary>
	public ElementNode2(ContainerContext context, string qualifiedName, string localName, string prefix, string namespaceUri, ElementFlags flags = (ElementFlags)0u)
		: base(context, qualifiedName, (ElementKind2)1, flags)
	{
		this.localName = localName;
		this.prefix = prefix;
		this.namespaceUri = namespaceUri;
		attributes = new ElementCollection2(this);
	}

	internal UA GetDocument()
	{
		return kly()?.DSFgZ();
	}

	internal ElementCollection2 GetAttributes()
	{
		return attributes;
	}

	/// <summary>
	/// Returns null when there is no parent or the parent's p holds no OwnerMarker. Otherwise
	/// ChildEnumerator resolves this element's label (FieldKey.lh) against that marker.
	/// </summary>
	public CallOptions GetAssignedTarget()
	{
		CallOptions parent = ((ContainerBase)this).c0FgZ();
		if (parent == null)
		{
			return null;
		}
		OwnerMarker marker = parent.p;
		if (marker == null)
		{
			return null;
		}
		return ChildEnumerator.Z(marker, GetLabel());
	}

	public string GetLabel()
	{
		return PropertyStore.Z(this, FieldKey.lh);
	}

	public void SetLabel(string value)
	{
		PropertyStore.Z(this, FieldKey.lh, value, false);
	}

	public OwnerMarker GetBehavior()
	{
		return behaviors.Z(this);
	}

	public string GetPrefix()
	{
		return prefix;
	}

	public string GetLocalName()
	{
		return localName;
	}

	/// <summary>
	/// Falls back to a PropertyStore lookup only when no namespace was given at construction.
	/// Attribute-name normalization compares the raw field, not this result.
	/// </summary>
	public string GetNamespaceUri()
	{
		return namespaceUri ?? PropertyStore.Z((CallOptions)this);
	}

	/// <summary>
	/// Concatenates the text of the NodeWrapper items that ChildEnumerator.irc yields, in that
	/// order, reading each as HtmlText. The final string comes from StringBuilderPool.Z.
	/// </summary>
	public override string GetTextContent()
	{
		StringBuilder builder = StringBuilderPool.ips();
		foreach (NodeWrapper item in ChildEnumerator.irc(this).OfType<NodeWrapper>())
		{
			builder.Append(((HtmlText)item).Z);
		}
		return StringBuilderPool.Z(builder);
	}

	/// <summary>
	/// A null or empty value creates no text node, so this.Z receives null rather than an empty
	/// text child.
	/// </summary>
	public override void SetTextContent(string value)
	{
		Cw textNode = !string.IsNullOrEmpty(value) ? new Cw(kly(), value) : null;
		this.Z((ContainerBase)textNode, false);
	}

	/// <summary>
	/// On the first call, seeds the list from the current FieldKey.U value and subscribes
	/// OnClassListChanged, so list edits write back through SetPropertyValue. Later calls return
	/// the same instance and rely on RaiseValueChanged to push newer values in.
	/// </summary>
	public MC GetClassList()
	{
		if (classList == null)
		{
			classList = new fC(PropertyStore.Z(this, FieldKey.U));
			classList.eAFgZ(OnClassListChanged);
		}
		return classList;
	}

	public string GetValue()
	{
		return PropertyStore.Z(this, FieldKey.U);
	}

	public void SetValue(string value)
	{
		PropertyStore.Z(this, FieldKey.U, value, false);
	}

	public string GetCaption()
	{
		return PropertyStore.Z(this, FieldKey.eA);
	}

	public void SetCaption(string value)
	{
		PropertyStore.Z(this, FieldKey.eA, value, false);
	}

	public string GetNodeText()
	{
		return c0Fgu();
	}

	public kC GetOwnerScope()
	{
		return ownerScope;
	}

	public void SetOwnerScope(kC scope)
	{
		ownerScope = scope;
	}

	/// <summary>
	/// Walks the parent's items backwards. The found flag turns on at this node, and the first
	/// CallOptions seen after that is returned. Example: items [A, text, this, B] are visited B,
	/// this, text, A. B is skipped because found is still false, text is not a CallOptions, so A is
	/// returned. A detached node gives null.
	/// </summary>
	public CallOptions FindPreviousElementSibling()
	{
		ContainerBase parent = this.U();
		if (parent != null)
		{
			bool found = false;
			for (int index = parent.klx().bCFgZ() - 1; index >= 0; index--)
			{
				if ((object)parent.klx()[index] == this)
				{
					found = true;
				}
				else if (found && (object)parent.klx()[index] is CallOptions)
				{
					return (CallOptions)(object)parent.klx()[index];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Same scan run forwards, so for [A, this, text, B] the result is B.
	/// </summary>
	public CallOptions FindNextElementSibling()
	{
		ContainerBase parent = this.U();
		if (parent != null)
		{
			int count = parent.klx().bCFgZ();
			bool found = false;
			for (int index = 0; index < count; index++)
			{
				if ((object)parent.klx()[index] == this)
				{
					found = true;
				}
				else if (found && (object)parent.klx()[index] is CallOptions)
				{
					return (CallOptions)(object)parent.klx()[index];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Counts by the kind each item reports, whereas GetFirstElementChild and GetLastElementChild
	/// test for CallOptions instances.
	/// </summary>
	public int CountElementChildren()
	{
		ItemList items = klx();
		int count = items.bCFgZ();
		int elementCount = 0;
		for (int i = 0; i < count; i++)
		{
			if (items[i].c0FgZ() == (ElementKind2)1)
			{
				elementCount++;
			}
		}
		return elementCount;
	}

	public FS<CallOptions> GetChildren()
	{
		return children ?? (children = new LS<CallOptions>(this, false, null));
	}

	public CallOptions GetFirstElementChild()
	{
		ItemList items = klx();
		int count = items.bCFgZ();
		for (int index = 0; index < count; index++)
		{
			CallOptions element = (object)items[index] as CallOptions;
			if (element != null)
			{
				return element;
			}
		}
		return null;
	}

	public CallOptions GetLastElementChild()
	{
		ItemList items = klx();
		for (int index = items.bCFgZ() - 1; index >= 0; index--)
		{
			CallOptions element = (object)items[index] as CallOptions;
			if (element != null)
			{
				return element;
			}
		}
		return null;
	}

	/// <summary>
	/// Both path methods hand ew.Z an IContainer. Here it is the item list from klx(); GetNodePath
	/// passes this element itself.
	/// </summary>
	public string GetParentPath()
	{
		return ew.Z((IContainer)klx());
	}

	public void AppendTextChild(string text)
	{
		this.Z((ContainerBase)new mS(this, text), false);
	}

	public string GetNodePath()
	{
		return ew.Z((IContainer)this);
	}

	/// <summary>
	/// A parent of kind 9 is rejected with error 7. A parent of kind 11 is swapped for a new
	/// MetadataWrapper before the type check. A null parent, or one that is not an ElementNode2,
	/// ends in error 9.
	/// </summary>
	public void ReplaceWith(string text)
	{
		ContainerBase parent = this.U();
		if (parent != null)
		{
			switch (parent.c0FgZ())
			{
			case (ElementKind2)9:
				throw new LookupException((LookupError)7);
			case (ElementKind2)11:
				parent = new MetadataWrapper(kly(), null);
				break;
			}
		}
		ElementNode2 target = (parent as ElementNode2) ?? throw new LookupException((LookupError)9);
		// The text node is inserted at the index this node holds in target, and only then is this
		// node passed to c0Fgu, so the index is taken while this node still occupies it.
		target.Z(ChildEnumerator.iri(target, this), new mS(target, text));
		((ContainerBase)target).c0Fgu(this);
	}

	ItemCollectionBase CallOptions.AttributeCollection => attributes;

	/// <summary>
	/// True only when a context exists and its lgn() is this exact instance; without a context the
	/// comparison yields false.
	/// </summary>
	public bool IsActiveElement()
	{
		return kly()?.lgn() == this;
	}

	/// <summary>
	/// Does nothing without a context. Otherwise it passes a delegate to MS.Z. With connected true,
	/// the delegate registers this element on the context and raises EventKind.G on the handler
	/// PS.Z provides. With false, it clears the context entry with null and raises EventKind.M.
	/// </summary>
	protected void QueueChangeNotification(bool connected)
	{
		ContainerContext context = kly();
		if (context != null)
		{
			MS.Z(context, delegate
			{
				if (connected)
				{
					context.Z((CallOptions)this);
					PS.Z(this, delegate(QS handler)
					{
						handler.Z(EventKind.G, false, false);
					}, null);
				}
				else
				{
					context.Z((CallOptions)null);
					PS.Z(this, delegate(QS handler)
					{
						handler.Z(EventKind.M, false, false);
					}, null);
				}
			});
		}
	}

	/// <summary>
	/// Rejects local names listed in CurveDefaults.U9 with error 9, and a second attachment with
	/// error 11. Each element therefore holds at most one SC behavior in the shared table.
	/// </summary>
	public OwnerMarker AttachBehavior(aC mode = (aC)0)
	{
		if (CurveDefaults.U9.Contains(localName))
		{
			throw new LookupException((LookupError)9);
		}
		if (GetBehavior() != null)
		{
			throw new LookupException((LookupError)11);
		}
		SC behavior = new SC(this, mode);
		behaviors.u(this, behavior);
		return behavior;
	}

	/// <summary>
	/// The query methods all start from klx(); only the selector variants also pass this element as
	/// the scope.
	/// </summary>
	public CallOptions QuerySelector(string selector)
	{
		return YC.Z(klx(), selector, this);
	}

	public FS<CallOptions> QueryAll(string selector)
	{
		return YC.jxl(klx(), selector, this);
	}

	public FS<CallOptions> GetElementsByTagName(string tagName)
	{
		return YC.Z(klx(), tagName);
	}

	public FS<CallOptions> GetElementsByClassName(string classNames)
	{
		return YC.u(klx(), classNames);
	}

	public FS<CallOptions> GetElementsByTagNameNs(string attributeNamespace, string tagName)
	{
		return YC.Z(klx(), attributeNamespace, tagName);
	}

	/// <summary>
	/// Parses the selector through the document's uL service on every call, and a null parse result
	/// throws error 12. This element serves as both candidate and scope.
	/// </summary>
	public bool Matches(string selector)
	{
		return (GetDocument().UAFgZ<uL>().uLFgZ(selector) ?? throw new LookupException((LookupError)12)).Matches(this, this);
	}

	/// <summary>
	/// Parses once, then tests this element first and each ancestor reached through IElement.U.
	/// Returns the first match, or null after passing the root.
	/// </summary>
	public CallOptions FindClosestMatch(string selector)
	{
		IItem filter = GetDocument().UAFgZ<uL>().uLFgZ(selector) ?? throw new LookupException((LookupError)12);
		for (CallOptions current = this; current != null; current = ((IElement)current).U)
		{
			if (filter.Matches(current, current))
			{
				return current;
			}
		}
		return null;
	}

	/// <summary>
	/// When this element's own namespace field equals PC.Z, the name goes through Convert2.Z before
	/// lookup. GetAttribute, SetAttribute and RemoveAttribute apply the same rule, so all four
	/// agree on keys.
	/// </summary>
	public bool HasAttribute(string name)
	{
		if (Convert2.Z(namespaceUri, PC.Z))
		{
			name = Convert2.Z(name);
		}
		return attributes.FindByName(name) != null;
	}

	/// <summary>
	/// An empty namespace becomes null, so empty and null address the same attributes; the Get and
	/// Remove namespace variants do the same.
	/// </summary>
	public bool HasAttributeNs(string attributeNamespace, string name)
	{
		if (string.IsNullOrEmpty(attributeNamespace))
		{
			attributeNamespace = null;
		}
		return attributes.FindByPath(attributeNamespace, name) != null;
	}

	public string GetAttribute(string name)
	{
		if (Convert2.Z(namespaceUri, PC.Z))
		{
			name = Convert2.Z(name);
		}
		return attributes.FindByName(name)?.C;
	}

	public string GetAttributeNs(string attributeNamespace, string name)
	{
		if (string.IsNullOrEmpty(attributeNamespace))
		{
			attributeNamespace = null;
		}
		return attributes.FindByPath(attributeNamespace, name)?.C;
	}

	/// <summary>
	/// A null value means removal and skips name validation. A non-null value needs sE.Z to accept
	/// the name (otherwise error 5) and is written through PropertyStore, not straight into the
	/// collection.
	/// </summary>
	public void SetAttribute(string name, string value)
	{
		if (value != null)
		{
			if (!sE.Z(name))
			{
				throw new LookupException((LookupError)5);
			}
			if (Convert2.Z(namespaceUri, PC.Z))
			{
				name = Convert2.Z(name);
			}
			PropertyStore.Z(this, name, value, false);
		}
		else
		{
			RemoveAttribute(name);
		}
	}

	/// <summary>
	/// ContainerBase.Z splits the qualified name into prefix and local name and may rewrite the
	/// namespace through ref; Replace then stores a new Item built from those parts. A null value
	/// removes instead, passing the qualified name unchanged.
	/// </summary>
	public void SetAttributeNs(string attributeNamespace, string qualifiedName, string value)
	{
		if (value != null)
		{
			ContainerBase.Z(qualifiedName, ref attributeNamespace, out var attributePrefix, out var attributeName);
			attributes.Replace(new Item(attributePrefix, attributeName, value, attributeNamespace));
		}
		else
		{
			RemoveAttributeNs(attributeNamespace, qualifiedName);
		}
	}

	public void AddAttribute(Item attribute)
	{
		attributes.Add(attribute);
	}

	public bool RemoveAttribute(string name)
	{
		if (Convert2.Z(namespaceUri, PC.Z))
		{
			name = Convert2.Z(name);
		}
		return attributes.RemoveByName(name) != null;
	}

	public bool RemoveAttributeNs(string attributeNamespace, string name)
	{
		if (string.IsNullOrEmpty(attributeNamespace))
		{
			attributeNamespace = null;
		}
		return attributes.RemoveByPath(attributeNamespace, name) != null;
	}

	public void PrependNodes(params IElement[] nodes)
	{
		ArrayHelper.kls(this, nodes);
	}

	public void AppendNodes(params IElement[] nodes)
	{
		ArrayHelper.u(this, nodes);
	}

	/// <summary>
	/// Requires a CallOptions whose namespace matches GetNamespaceUri (fallback included) and whose
	/// attributes RR.Z judges equal. Only then does the base comparison decide; anything else is
	/// false.
	/// </summary>
	public override bool Equals(IElement node)
	{
		CallOptions other = node as CallOptions;
		if (other != null && Convert2.Z(GetNamespaceUri(), other.C) && RR.Z(attributes, other.AttributeCollection))
		{
			return base.Equals(node);
		}
		return false;
	}

	public void InsertNodes(params IElement[] nodes)
	{
		ArrayHelper.C(this, nodes);
	}

	public void RemoveNodes(params IElement[] nodes)
	{
		ArrayHelper.y(this, nodes);
	}

	public void ReplaceNodes(params IElement[] nodes)
	{
		ArrayHelper.U(this, nodes);
	}

	public void Detach()
	{
		ArrayHelper.Z(this);
	}

	/// <summary>
	/// Positions 1 and 2 insert into this element. Positions 0 and 3 insert into the parent, which
	/// must be an ElementNode2 or a LookupException is thrown. The text node is created with the
	/// chosen target as owner. Position 3 goes at this node's index plus one, so index 2 gives 3,
	/// and position 1 goes at index 0 of its own children. Other values build the node but insert
	/// nothing.
	/// </summary>
	public void InsertRelative(jR position, string text)
	{
		ElementNode2 target;
		if (position == (jR)1 || position == (jR)2)
		{
			target = this;
		}
		else
		{
			target = (this.U() as ElementNode2) ?? throw new LookupException(StringTable.Z(-1806742328));
		}
		mS textNode = new mS(target, text);
		switch (position)
		{
		case (jR)0:
			U().c0FgZ(textNode, this);
			break;
		case (jR)3:
			U().Z(ChildEnumerator.iri(U(), this) + 1, textNode);
			break;
		case (jR)1:
			this.Z(0, textNode);
			break;
		case (jR)2:
			((ContainerBase)this).c0FgZ(textNode);
			break;
		}
	}

	/// <summary>
	/// The clone is always a NamedValueItem carrying the same name parts, whatever the runtime
	/// subclass. CopyTo then adds base state and attributes and notifies listeners on the clone.
	/// </summary>
	public override ContainerBase CloneNode(ContainerContext context, bool deep)
	{
		NamedValueItem clone = new NamedValueItem(context, GetLocalName(), prefix, namespaceUri, ((ContainerBase)this).c0FgZ());
		CopyTo(clone, context, deep);
		return clone;
	}

	/// <summary>
	/// Returns before touching GetDocument when there are no attributes. Otherwise every SL
	/// listener is called once per attribute with its name and value, iterating attributes in the
	/// outer loop. ScopedElement extends this step.
	/// </summary>
	internal virtual void NotifyAttributeListeners()
	{
		ElementCollection2 attributeList = attributes;
		if (attributeList.Count() > 0)
		{
			IEnumerable<SL> listeners = GetDocument().UAFgu<SL>();
			foreach (HtmlAttributeNode item in attributeList)
			{
				string name = item.Z;
				string value = item.C;
				foreach (SL listener in listeners)
				{
					listener.SLFgZ(this, name, value);
				}
			}
		}
	}

	/// <summary>
	/// Only non-namespaced changes reach the SL listeners, which receive the new value. Every
	/// change is queued on the context through MS.Z as an AC.Z record carrying the previous value.
	/// </summary>
	internal void NotifyAttributeChanged(string name, string attributeNamespace, string previousValue, string value)
	{
		if (attributeNamespace == null)
		{
			foreach (SL listener in GetDocument().UAFgu<SL>())
			{
				listener.SLFgZ(this, name, value);
			}
		}
		MS.Z(kly(), AC.Z(this, name, attributeNamespace, previousValue));
	}

	/// <summary>
	/// Does nothing until GetClassList has built the list; after that it pushes the new value into
	/// it.
	/// </summary>
	internal void RaiseValueChanged(string value)
	{
		classList?.eAFgZ(value);
	}

	/// <summary>
	/// Used by the class-list write-back; it passes true as PropertyStore's last argument, where
	/// the public setters pass false.
	/// </summary>
	protected void SetPropertyValue(string name, string value)
	{
		PropertyStore.Z(this, name, value, true);
	}

	protected sealed override string GetStoredValue(string name)
	{
		return PropertyStore.u((CallOptions)this, name);
	}

	protected sealed override string GetInheritedValue(string name)
	{
		return PropertyStore.Z((CallOptions)this, name);
	}

	/// <summary>
	/// Each attribute becomes a new Item with the same prefix, name, value and namespace, so source
	/// and copy hold distinct entries. Listeners on the target run once all attributes are in
	/// place.
	/// </summary>
	protected void CopyTo(ElementNode2 target, ContainerContext context, bool deep)
	{
		base.Z((ContainerBase)target, context, deep);
		foreach (HtmlAttributeNode item in attributes)
		{
			Item copy = new Item(item.U, item.Z, item.C, item.y);
			target.attributes.Add(copy);
		}
		target.NotifyAttributeListeners();
	}

	private void OnClassListChanged(string value)
	{
		SetPropertyValue(FieldKey.U, value);
	}
}
/// <summary>
/// Event arguments that add a persisted flag to the base event fields. The flag can only be set
/// through the constructor or InitPageTransitionEvent.
/// </summary>
[CssProperty("PageTransitionEvent")]
internal sealed class PageTransitionEvent : EventArgsBase
{
	private bool persisted;

	[CssProperty("persisted")]
	public bool Persisted
	{
		get
		{
			return persisted;
		}
		private set
		{
			persisted = value;
		}
	}

	public PageTransitionEvent()
	{
	}

	/// <summary>
	/// Delegates to InitPageTransitionEvent so both paths set the base fields before the flag; the
	/// parameterless constructor leaves everything at defaults.
	/// </summary>
	[E]
	[q(1, true)]
	public PageTransitionEvent(string type, bool bubbles = false, bool cancelable = false, bool persisted = false)
	{
		InitPageTransitionEvent(type, bubbles, cancelable, persisted);
	}

	[CssProperty("initPageTransitionEvent")]
	public void InitPageTransitionEvent(string type, bool bubbles, bool cancelable, bool persisted)
	{
		Z(type, bubbles, cancelable);
		Persisted = persisted;
	}
}
/// <summary>
/// Stateless selector that accepts every element regardless of scope. A single instance is created
/// in the static constructor, and ApplyTo writes the same text that GetSelectorText returns.
/// </summary>
internal sealed class AlwaysMatchFilter : IItem
{
	public static readonly IItem Instance;

	private AlwaysMatchFilter()
	{
	}

	static AlwaysMatchFilter()
	{
		Instance = new AlwaysMatchFilter();
	}

	public Measure GetMeasure()
	{
		return Measure.b;
	}

	public string GetSelectorText()
	{
		return StringTable.Z(-1806760799);
	}

	public void ApplyTo(RuleWriter writer)
	{
		writer.h2FgZ(GetSelectorText());
	}

	public bool Matches(CallOptions element, CallOptions scope)
	{
		return true;
	}
}
/// <summary>
/// Adds (ElementFlags)2 to the caller's flags. The script context is created eagerly from
/// context.DSFgZ(), so a context is required at construction.
/// </summary>
internal abstract class ScopedElement : iU
{
	private UA cachedDocument;

	private E7 scriptContext;

	/// <summary>
	/// Created on the first request and kept. CreateCachedDocument also registers the document with
	/// the context, so that registration happens once per element.
	/// </summary>
	public UA GetCachedDocument()
	{
		return cachedDocument ?? (cachedDocument = CreateCachedDocument());
	}

	public ScopedElement(ContainerContext context, string localName, string namespaceUri, ElementFlags flags = (ElementFlags)0u)
		: base(context, localName, namespaceUri, flags | (ElementFlags)2u)
	{
		scriptContext = new E7(context.DSFgZ(), this);
	}

	public C7 GetScopeInfo()
	{
		return scriptContext?.I7FgZ();
	}

	public string GetSourceUri()
	{
		return PropertyStore.Z(this, FieldKey.Z);
	}

	public void SetSourceUri(string value)
	{
		PropertyStore.Z(this, FieldKey.Z, value, false);
	}

	/// <summary>
	/// Reads through PropertyStore.u, while the other getters here use PropertyStore.Z.
	/// </summary>
	public string GetTargetName()
	{
		return PropertyStore.u(this, FieldKey.i);
	}

	public void SetTargetName(string value)
	{
		PropertyStore.Z(this, FieldKey.i, value, false);
	}

	public string GetDescription()
	{
		return PropertyStore.Z(this, FieldKey.w);
	}

	public void SetDescription(string value)
	{
		PropertyStore.Z(this, FieldKey.w, value, false);
	}

	public SourceDocument GetSourceDocument()
	{
		return scriptContext?.Z();
	}

	public string GetLocation()
	{
		return PropertyStore.Z(this, FieldKey.R);
	}

	public void SetLocation(string value)
	{
		PropertyStore.Z(this, FieldKey.R, value, false);
	}

	public string GetRole()
	{
		return PropertyStore.Z(this, FieldKey.F);
	}

	public void SetRole(string value)
	{
		PropertyStore.Z(this, FieldKey.F, value, false);
	}

	/// <summary>
	/// Returns null here, so in this class RefreshScriptBinding reacts only to the target name;
	/// overrides that return text always trigger a rebind.
	/// </summary>
	internal virtual string GetScriptSource()
	{
		return null;
	}

	/// <summary>
	/// Rebinds only when a value exists under FieldKey.i, and only after the base has informed the
	/// attribute listeners.
	/// </summary>
	internal override void NotifyAttributeListeners()
	{
		base.NotifyAttributeListeners();
		if (PropertyStore.Z(this, FieldKey.i) != null)
		{
			RefreshScriptBinding();
		}
	}

	/// <summary>
	/// Rebinds when a target name is set and differs from the context's DSFgC() value, or whenever
	/// a script source exists. The binding ChildEnumerator.Z finds is stored against scriptContext.
	/// With a source but no target name, the lookup receives null.
	/// </summary>
	internal void RefreshScriptBinding()
	{
		string scriptSource = GetScriptSource();
		string targetName = GetTargetName();
		if ((targetName != null && targetName != kly().DSFgC()) || scriptSource != null)
		{
			wE binding = ChildEnumerator.Z(this, targetName);
			PropertyStore.Z(this, (I7)scriptContext, binding);
		}
	}

	private UA CreateCachedDocument()
	{
		UA document = GetDocument().UAFgZ(null, (uA)0);
		kly().Z((object)document);
		return document;
	}
}
/// <summary>
/// Layout node for one content control; GetElement reports the control itself, and the box width
/// depends on the control type.
/// </summary>
internal sealed class InlineContentControlLayout : FootnoteMarker
{
	private readonly PrivovanSoft.Document.CustomMarkups.InlineContentControl contentControl;

	public InlineContentControlLayout(ElementGroup group, TextStyle style, PrivovanSoft.Document.CustomMarkups.InlineContentControl contentControl, byte level)
		: base(group, style, level, (ElementFlags2)0)
	{
		this.contentControl = contentControl;
	}

	public override Element GetElement()
	{
		return contentControl;
	}

	/// <summary>
	/// Takes the first node from EnumerateGroupNext(false) that is not a floating shape and whose
	/// QYFgZ() holds, and starts at its right edge. If the border styles or b() differ, both border
	/// widths are added; a right edge of 40 with widths 1 and 2 gives 43. Without such a node, the
	/// box starts at its own border width.
	/// </summary>
	public override LayoutResult ArrangeLayout(PaginationContext context)
	{
		double left = 0.0;
		if (Enumerable.FirstOrDefault(EnumerateGroupNext(false), (LayoutNode c) => !(c is FloatingShapeElement) && ((LayoutNode)(c as FootnoteMarker)).QYFgZ()) is FootnoteMarker previous)
		{
			left = previous.Bounds().Right;
			if (kmt().BorderStyle != previous.kmt().BorderStyle || previous.b() != b())
			{
				left = left + (previous.kmt().BorderStyle.Value.Z() + kmt().BorderStyle.Value.Z());
			}
		}
		else
		{
			left = kmt().BorderStyle.Value.Z();
		}
		// Width is the widest measured display name plus 20, plus the style offset, so any list
		// entry fits.
		if (contentControl.ContentControlType == PrivovanSoft.Document.CustomMarkups.ContentControlType.ComboBox || contentControl.ContentControlType == PrivovanSoft.Document.CustomMarkups.ContentControlType.DropDownList)
		{
			double listWidth = Enumerable.Max(from d in contentControl.Properties.ListItems
				select d.DisplayName, (string d) => context.Analyzer.lkr(d, kmt())) + 20.0;
			Bounds(new PrivovanSoft.Document.Drawing.Rectangle(left, iYFgZ().u(), listWidth + kmt().Offset.Value, iYFgZ().y()));
		}
		else if (contentControl.ContentControlType == PrivovanSoft.Document.CustomMarkups.ContentControlType.PlainText || contentControl.ContentControlType == PrivovanSoft.Document.CustomMarkups.ContentControlType.RichText)
		{
			// Defaults to one line. Multiline with more than one line multiplies the height by
			// NumberOfLines and adds 1 to the width; 3 lines at height 12 give 36. Width comes
			// from the inlines, otherwise from the placeholder, otherwise 0.
			double lineCount = 1.0;
			double extraWidth = 0.0;
			if (contentControl.Properties.NumberOfLines > 1 && contentControl.Properties.Multiline)
			{
				lineCount = contentControl.Properties.NumberOfLines;
				extraWidth = 1.0;
			}
			string text = contentControl.Content.ToString();
			double textWidth = 0.0;
			if (!string.IsNullOrEmpty(text))
			{
				textWidth = context.Analyzer.Z(contentControl.Inlines);
			}
			else if (!string.IsNullOrEmpty(contentControl.Properties.PlaceholderText))
			{
				textWidth = context.Analyzer.lkr(contentControl.Properties.PlaceholderText, kmt());
			}
			Bounds(new PrivovanSoft.Document.Drawing.Rectangle(left, iYFgZ().u(), textWidth + kmt().Offset.Value + extraWidth, iYFgZ().y() * lineCount));
		}
		else
		{
			// Any other control type gets both width and height from iYFgZ().u(), plus the offset
			// on the width.
			Bounds(new PrivovanSoft.Document.Drawing.Rectangle(left, iYFgZ().u(), iYFgZ().u() + kmt().Offset.Value, iYFgZ().u()));
		}
		// A dirty context returns 3 without checking for overflow. Otherwise 4 is returned when
		// the right edge plus border exceeds the group width by at least 0.05; right 100, border 1
		// and width 100.5 give 0.5, so 4. Smaller excess still returns 3.
		if (context.IsDirty)
		{
			return (LayoutResult)3;
		}
		if (Bounds().Right + kmt().BorderStyle.Value.Z() - Group().Bounds().Width >= 0.05)
		{
			return (LayoutResult)4;
		}
		return (LayoutResult)3;
	}

	/// <summary>
	/// Hands the element to the canvas first, then draws a rectangle whose width removes the offset
	/// ArrangeLayout added. The top is taken from the paragraph layout's Bounds() value minus
	/// scaling and this box's top.
	/// </summary>
	public override void Draw(Canvas canvas, RenderOptions options, Matrix matrix)
	{
		canvas.xYFgZ(GetElement());
		PrivovanSoft.Document.Drawing.Rectangle rectangle = new PrivovanSoft.Document.Drawing.Rectangle(Bounds().Left, ((object)Group() as ParagraphLayout2).Bounds() - kmt().Scaling.Value - Bounds().Top, Bounds().Width - kmt().Offset.Value, Bounds().Height);
		canvas.xYFgZ(rectangle, matrix);
	}
}
/// <summary>
/// WordCount() returns the stored record offset and ByteSize() returns destY. WordCount(uint) and
/// ByteSize(uint) set the bitmap-info offset and size. These new members hide base members of the
/// same names.
/// </summary>
[EmfRecord(y = EmfRecordType.EMR_BITBLT, b = true)]
internal sealed class BitBltRecord2 : EmfRecordBase
{
	private long recordOffset;

	private RecordHeader bounds;

	private int destX;

	private int destY;

	private int destWidth;

	private int destHeight;

	private zc rasterOperation;

	private int sourceX;

	private int sourceY;

	private TransformData transform;

	private RgbColorRecord backgroundColor;

	private RecordMode2 colorUsage;

	private uint bmiOffset;

	private uint bmiSize;

	private uint bitsOffset;

	private uint bitsSize;

	private DibBitmap dibData;

	/// <summary>
	/// Pre-creates bounds, transform and background colour because ReadFields fills them in place
	/// rather than replacing them.
	/// </summary>
	public BitBltRecord2()
	{
		SetBounds(new RecordHeader());
		SetTransform(new TransformData());
		SetBackgroundColor(new RgbColorRecord());
	}

	public new long WordCount()
	{
		return recordOffset;
	}

	public void SetRecordOffset(long value)
	{
		recordOffset = value;
	}

	public RecordHeader GetBounds()
	{
		return bounds;
	}

	public void SetBounds(RecordHeader value)
	{
		bounds = value;
	}

	public int GetDestX()
	{
		return destX;
	}

	public void SetDestX(int value)
	{
		destX = value;
	}

	public new int ByteSize()
	{
		return destY;
	}

	public void SetDestY(int value)
	{
		destY = value;
	}

	public int GetDestWidth()
	{
		return destWidth;
	}

	public void SetDestWidth(int value)
	{
		destWidth = value;
	}

	public int GetDestHeight()
	{
		return destHeight;
	}

	public void SetDestHeight(int value)
	{
		destHeight = value;
	}

	public zc GetRasterOperation()
	{
		return rasterOperation;
	}

	public void SetRasterOperation(zc value)
	{
		rasterOperation = value;
	}

	public int GetSourceX()
	{
		return sourceX;
	}

	public void SetSourceX(int value)
	{
		sourceX = value;
	}

	public int GetSourceY()
	{
		return sourceY;
	}

	public void SetSourceY(int value)
	{
		sourceY = value;
	}

	public TransformData GetTransform()
	{
		return transform;
	}

	public void SetTransform(TransformData value)
	{
		transform = value;
	}

	public RgbColorRecord GetBackgroundColor()
	{
		return backgroundColor;
	}

	public void SetBackgroundColor(RgbColorRecord value)
	{
		backgroundColor = value;
	}

	public RecordMode2 GetColorUsage()
	{
		return colorUsage;
	}

	public void SetColorUsage(RecordMode2 value)
	{
		colorUsage = value;
	}

	public uint GetBmiOffset()
	{
		return bmiOffset;
	}

	public new void WordCount(uint value)
	{
		bmiOffset = value;
	}

	public uint GetBmiSize()
	{
		return bmiSize;
	}

	public new void ByteSize(uint value)
	{
		bmiSize = value;
	}

	public uint GetBitsOffset()
	{
		return bitsOffset;
	}

	public void SetBitsOffset(uint value)
	{
		bitsOffset = value;
	}

	public uint GetBitsSize()
	{
		return bitsSize;
	}

	public void SetBitsSize(uint value)
	{
		bitsSize = value;
	}

	public DibBitmap GetDibData()
	{
		return dibData;
	}

	public void SetDibData(DibBitmap value)
	{
		dibData = value;
	}

	/// <summary>
	/// Subtracting 8 steps back over bytes already read before these fields, so the stored value
	/// marks the record start. Fields must be read in exactly this sequence. Bitmap data loads only
	/// for a non-zero bitmap-info size, and DibBitmap receives both offsets and sizes plus the
	/// record start.
	/// </summary>
	public override void ReadFields(System.IO.BinaryReader reader)
	{
		SetRecordOffset(reader.BaseStream.Position - 8);
		GetBounds().jWFgZ(reader);
		SetDestX(reader.ReadInt32());
		SetDestY(reader.ReadInt32());
		SetDestWidth(reader.ReadInt32());
		SetDestHeight(reader.ReadInt32());
		SetRasterOperation((zc)reader.ReadInt32());
		SetSourceX(reader.ReadInt32());
		SetSourceY(reader.ReadInt32());
		GetTransform().jWFgZ(reader);
		GetBackgroundColor().jWFgZ(reader);
		SetColorUsage((RecordMode2)reader.ReadInt32());
		WordCount(reader.ReadUInt32());
		ByteSize(reader.ReadUInt32());
		SetBitsOffset(reader.ReadUInt32());
		SetBitsSize(reader.ReadUInt32());
		if (GetBmiSize() != 0)
		{
			SetDibData(new DibBitmap(GetBmiOffset(), GetBmiSize(), GetBitsOffset(), GetBitsSize(), WordCount()));
			GetDibData().ReadPixelData(reader);
		}
	}
}
/// <summary>
/// Colour is stored as four bytes: red, green, blue, then zero. Reading ignores the fourth byte,
/// and SKColor's three-argument constructor gives full alpha.
/// </summary>
[RecordAttribute2(y = MetaRecordType.META_SETTEXTCOLOR, U = 5u)]
internal sealed class SetTextColorRecord : RecordBase
{
	private SkiaSharp.SKColor color;

	public SetTextColorRecord()
	{
	}

	public SkiaSharp.SKColor GetColor()
	{
		return color;
	}

	public void SetColor(SkiaSharp.SKColor value)
	{
		color = value;
	}

	public override void ReadFields(System.IO.BinaryReader reader)
	{
		byte[] array = reader.ReadBytes(4);
		SetColor(new SkiaSharp.SKColor(array[0], array[1], array[2]));
	}

	/// <summary>
	/// Base fields come before the colour; the trailing zero keeps the four bytes ReadFields
	/// consumes.
	/// </summary>
	public override void WriteFields(System.IO.BinaryWriter writer)
	{
		base.WriteFields(writer);
		writer.Write(GetColor().Red);
		writer.Write(GetColor().Green);
		writer.Write(GetColor().Blue);
		writer.Write((byte)0);
	}

	protected override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(StringTable.Z(-1807012726) + GetColor());
	}
}
/// <summary>
/// Passes null and (GroupKind)2 to the base and carries one BoundingBox assigned from outside.
/// </summary>
internal sealed class ObjectRecord : ElementList
{
	private BoundingBox objectData;

	public ObjectRecord()
		: base(null, (GroupKind)2)
	{
	}

	public BoundingBox GetObjectData()
	{
		return objectData;
	}

	public void SetObjectData(BoundingBox value)
	{
		objectData = value;
	}
}
/// <summary>
/// Like BitBltRecord2 but without transform or background colour, and with source width and height
/// added. Colour usage and raster operation come after the bitmap offsets, and WordCount and
/// ByteSize have the same overloaded meanings.
/// </summary>
[EmfRecord(y = EmfRecordType.EMR_STRETCHDIBITS, b = true)]
internal sealed class StretchDibitsRecord : EmfRecordBase
{
	private long recordOffset;

	private RecordHeader bounds;

	private int destX;

	private int destY;

	private int destWidth;

	private int destHeight;

	private int sourceX;

	private int sourceY;

	private uint bmiOffset;

	private uint bmiSize;

	private uint bitsOffset;

	private uint bitsSize;

	private RecordMode2 colorUsage;

	private zc rasterOperation;

	private int sourceWidth;

	private int sourceHeight;

	private DibBitmap dibData;

	public StretchDibitsRecord()
	{
		SetBounds(new RecordHeader());
	}

	public new long WordCount()
	{
		return recordOffset;
	}

	public void SetRecordOffset(long value)
	{
		recordOffset = value;
	}

	public RecordHeader GetBounds()
	{
		return bounds;
	}

	public void SetBounds(RecordHeader value)
	{
		bounds = value;
	}

	public int GetDestX()
	{
		return destX;
	}

	public void SetDestX(int value)
	{
		destX = value;
	}

	public new int ByteSize()
	{
		return destY;
	}

	public void SetDestY(int value)
	{
		destY = value;
	}

	public int GetDestWidth()
	{
		return destWidth;
	}

	public void SetDestWidth(int value)
	{
		destWidth = value;
	}

	public int GetDestHeight()
	{
		return destHeight;
	}

	public void SetDestHeight(int value)
	{
		destHeight = value;
	}

	public int GetSourceX()
	{
		return sourceX;
	}

	public void SetSourceX(int value)
	{
		sourceX = value;
	}

	public int GetSourceY()
	{
		return sourceY;
	}

	public void SetSourceY(int value)
	{
		sourceY = value;
	}

	public uint GetBmiOffset()
	{
		return bmiOffset;
	}

	public new void WordCount(uint value)
	{
		bmiOffset = value;
	}

	public uint GetBmiSize()
	{
		return bmiSize;
	}

	public new void ByteSize(uint value)
	{
		bmiSize = value;
	}

	public uint GetBitsOffset()
	{
		return bitsOffset;
	}

	public void SetBitsOffset(uint value)
	{
		bitsOffset = value;
	}

	public uint GetBitsSize()
	{
		return bitsSize;
	}

	public void SetBitsSize(uint value)
	{
		bitsSize = value;
	}

	public RecordMode2 GetColorUsage()
	{
		return colorUsage;
	}

	public void SetColorUsage(RecordMode2 value)
	{
		colorUsage = value;
	}

	public zc GetRasterOperation()
	{
		return rasterOperation;
	}

	public void SetRasterOperation(zc value)
	{
		rasterOperation = value;
	}

	public int GetSourceWidth()
	{
		return sourceWidth;
	}

	public void SetSourceWidth(int value)
	{
		sourceWidth = value;
	}

	public int GetSourceHeight()
	{
		return sourceHeight;
	}

	public void SetSourceHeight(int value)
	{
		sourceHeight = value;
	}

	public DibBitmap GetDibData()
	{
		return dibData;
	}

	public void SetDibData(DibBitmap value)
	{
		dibData = value;
	}

	/// <summary>
	/// Computes the record start the same way as BitBltRecord2, but follows this record's own field
	/// order. Bitmap data is read only for a non-zero bitmap-info size.
	/// </summary>
	public override void ReadFields(System.IO.BinaryReader reader)
	{
		SetRecordOffset(reader.BaseStream.Position - 8);
		GetBounds().jWFgZ(reader);
		SetDestX(reader.ReadInt32());
		SetDestY(reader.ReadInt32());
		SetDestWidth(reader.ReadInt32());
		SetDestHeight(reader.ReadInt32());
		SetSourceX(reader.ReadInt32());
		SetSourceY(reader.ReadInt32());
		WordCount(reader.ReadUInt32());
		ByteSize(reader.ReadUInt32());
		SetBitsOffset(reader.ReadUInt32());
		SetBitsSize(reader.ReadUInt32());
		SetColorUsage((RecordMode2)reader.ReadInt32());
		SetRasterOperation((zc)reader.ReadInt32());
		SetSourceWidth(reader.ReadInt32());
		SetSourceHeight(reader.ReadInt32());
		if (GetBmiSize() != 0)
		{
			SetDibData(new DibBitmap(GetBmiOffset(), GetBmiSize(), GetBitsOffset(), GetBitsSize(), WordCount()));
			GetDibData().ReadPixelData(reader);
		}
	}
}

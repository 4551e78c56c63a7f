/*
 * Defines an element node whose attributes are read and written through PropertyStore with
 * PropertyKeys keys. Bool and int values are stored as text and converted back through StringUtil
 * on read. Numbered add and remove methods forward a handler and a Constants key to the inherited
 * hFgZ and hFgu. Parent, tokens and data properties are resolved or built on demand and kept in
 * fields. The class hides the inherited GetStyleSheet with a method that hands RaiseClick, which
 * fires a MouseEvent from this node, to ChangeTracker.u; calls written as base.GetStyleSheet()
 * still reach the inherited member.
 */
using System;
using System.Text;

/// <summary>
/// Most accessors keep nothing locally: each call goes to PropertyStore, so two reads can differ if
/// the stored value changes in between. The three fields below are the only state this class adds.
/// </summary>
internal class NodeBase3 : NodeBase, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
	/// <summary>
	/// Null until the first DataProperties call, then reused.
	/// </summary>
	private PrefixedStore dataStore;

	/// <summary>
	/// Set only through SetParent. While it is null, GetParent looks up the id stored under
	/// PropertyKeys.tA, so a non-null value here overrides that id.
	/// </summary>
	private Hd parentItem;

	/// <summary>
	/// Created by GetTokens. NotifyChanged does nothing while it is null, so values only reach the
	/// notifier after some caller has asked for the tokens.
	/// </summary>
	private ValueNotifier tokenList;

	/// <summary>
	/// The base receives the upper-cased name from QualifiedUpperName, the unchanged localName and
	/// prefix, the NameScopes.KeyOne scope, and the caller's flags with ElementFlags2.HtmlMember
	/// added, so every instance has that flag even when flags is left at its default.
	/// </summary>
	public NodeBase3(DocumentContext context, string localName, string prefix = null, ElementFlags2 flags = default(ElementFlags2))
		: base(context, NodeBase3.QualifiedUpperName(prefix, localName), localName, prefix, NameScopes.KeyOne, flags | ElementFlags2.HtmlMember)
	{
	}

	/// <summary>
	/// Each AddHandlerNN passes its handler, a Constants key of its own and false to the inherited
	/// hFgZ. The RemoveHandlerNN with the same number passes the same key and false to hFgu.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler01(NodeEventHandler handler)
	{
		hFgZ(Constants.t, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler01(NodeEventHandler handler)
	{
		hFgu(Constants.t, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler02(NodeEventHandler handler)
	{
		hFgZ(Constants.M, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler02(NodeEventHandler handler)
	{
		hFgu(Constants.M, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler03(NodeEventHandler handler)
	{
		hFgZ(Constants.e, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler03(NodeEventHandler handler)
	{
		hFgu(Constants.e, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler04(NodeEventHandler handler)
	{
		hFgZ(Constants.O, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler04(NodeEventHandler handler)
	{
		hFgu(Constants.O, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler05(NodeEventHandler handler)
	{
		hFgZ(Constants.p, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler05(NodeEventHandler handler)
	{
		hFgu(Constants.p, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler06(NodeEventHandler handler)
	{
		hFgZ(Constants.k, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler06(NodeEventHandler handler)
	{
		hFgu(Constants.k, handler, false);
	}

	/// <summary>
	/// Constants.m is also the key InitClickEvent gives to the MouseEvent raised by RaiseClick.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler07(NodeEventHandler handler)
	{
		hFgZ(Constants.m, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler07(NodeEventHandler handler)
	{
		hFgu(Constants.m, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler08(NodeEventHandler handler)
	{
		hFgZ(Constants.I, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler08(NodeEventHandler handler)
	{
		hFgu(Constants.I, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler09(NodeEventHandler handler)
	{
		hFgZ(Constants.d, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler09(NodeEventHandler handler)
	{
		hFgu(Constants.d, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler10(NodeEventHandler handler)
	{
		hFgZ(Constants.x, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler10(NodeEventHandler handler)
	{
		hFgu(Constants.x, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler11(NodeEventHandler handler)
	{
		hFgZ(Constants.E, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler11(NodeEventHandler handler)
	{
		hFgu(Constants.E, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler12(NodeEventHandler handler)
	{
		hFgZ(Constants.v, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler12(NodeEventHandler handler)
	{
		hFgu(Constants.v, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler13(NodeEventHandler handler)
	{
		hFgZ(Constants.N, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler13(NodeEventHandler handler)
	{
		hFgu(Constants.N, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler14(NodeEventHandler handler)
	{
		hFgZ(Constants.H, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler14(NodeEventHandler handler)
	{
		hFgu(Constants.H, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler15(NodeEventHandler handler)
	{
		hFgZ(Constants.q, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler15(NodeEventHandler handler)
	{
		hFgu(Constants.q, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler16(NodeEventHandler handler)
	{
		hFgZ(Constants.c, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler16(NodeEventHandler handler)
	{
		hFgu(Constants.c, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler17(NodeEventHandler handler)
	{
		hFgZ(Constants.A, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler17(NodeEventHandler handler)
	{
		hFgu(Constants.A, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler18(NodeEventHandler handler)
	{
		hFgZ(Constants.X, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler18(NodeEventHandler handler)
	{
		hFgu(Constants.X, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler19(NodeEventHandler handler)
	{
		hFgZ(Constants.P, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler19(NodeEventHandler handler)
	{
		hFgu(Constants.P, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler20(NodeEventHandler handler)
	{
		hFgZ(Constants.j, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler20(NodeEventHandler handler)
	{
		hFgu(Constants.j, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler21(NodeEventHandler handler)
	{
		hFgZ(Constants.y, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler21(NodeEventHandler handler)
	{
		hFgu(Constants.y, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler22(NodeEventHandler handler)
	{
		hFgZ(Constants.G, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler22(NodeEventHandler handler)
	{
		hFgu(Constants.G, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler23(NodeEventHandler handler)
	{
		hFgZ(Constants.g, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler23(NodeEventHandler handler)
	{
		hFgu(Constants.g, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler24(NodeEventHandler handler)
	{
		hFgZ(Constants.Z, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler24(NodeEventHandler handler)
	{
		hFgu(Constants.Z, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler25(NodeEventHandler handler)
	{
		hFgZ(Constants.Q, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler25(NodeEventHandler handler)
	{
		hFgu(Constants.Q, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler26(NodeEventHandler handler)
	{
		hFgZ(Constants.r, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler26(NodeEventHandler handler)
	{
		hFgu(Constants.r, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler27(NodeEventHandler handler)
	{
		hFgZ(Constants.h, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler27(NodeEventHandler handler)
	{
		hFgu(Constants.h, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler28(NodeEventHandler handler)
	{
		hFgZ(Constants.u, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler28(NodeEventHandler handler)
	{
		hFgu(Constants.u, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler29(NodeEventHandler handler)
	{
		hFgZ(Constants.i, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler29(NodeEventHandler handler)
	{
		hFgu(Constants.i, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler30(NodeEventHandler handler)
	{
		hFgZ(Constants.W, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler30(NodeEventHandler handler)
	{
		hFgu(Constants.W, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler31(NodeEventHandler handler)
	{
		hFgZ(Constants.s, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler31(NodeEventHandler handler)
	{
		hFgu(Constants.s, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler32(NodeEventHandler handler)
	{
		hFgZ(Constants.a, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler32(NodeEventHandler handler)
	{
		hFgu(Constants.a, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler33(NodeEventHandler handler)
	{
		hFgZ(Constants.S, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler33(NodeEventHandler handler)
	{
		hFgu(Constants.S, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler34(NodeEventHandler handler)
	{
		hFgZ(Constants.L, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler34(NodeEventHandler handler)
	{
		hFgu(Constants.L, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler35(NodeEventHandler handler)
	{
		hFgZ(Constants.f, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler35(NodeEventHandler handler)
	{
		hFgu(Constants.f, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler36(NodeEventHandler handler)
	{
		hFgZ(Constants.V, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler36(NodeEventHandler handler)
	{
		hFgu(Constants.V, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler37(NodeEventHandler handler)
	{
		hFgZ(Constants.F, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler37(NodeEventHandler handler)
	{
		hFgu(Constants.F, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler38(NodeEventHandler handler)
	{
		hFgZ(Constants.R, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler38(NodeEventHandler handler)
	{
		hFgu(Constants.R, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler39(NodeEventHandler handler)
	{
		hFgZ(Constants.w, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler39(NodeEventHandler handler)
	{
		hFgu(Constants.w, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler40(NodeEventHandler handler)
	{
		hFgZ(Constants.z, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler40(NodeEventHandler handler)
	{
		hFgu(Constants.z, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler41(NodeEventHandler handler)
	{
		hFgZ(Constants.B, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler41(NodeEventHandler handler)
	{
		hFgu(Constants.B, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler42(NodeEventHandler handler)
	{
		hFgZ(Constants.l, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler42(NodeEventHandler handler)
	{
		hFgu(Constants.l, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler43(NodeEventHandler handler)
	{
		hFgZ(Constants.o, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler43(NodeEventHandler handler)
	{
		hFgu(Constants.o, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler44(NodeEventHandler handler)
	{
		hFgZ(Constants.ZA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler44(NodeEventHandler handler)
	{
		hFgu(Constants.ZA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler45(NodeEventHandler handler)
	{
		hFgZ(Constants.IA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler45(NodeEventHandler handler)
	{
		hFgu(Constants.IA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler46(NodeEventHandler handler)
	{
		hFgZ(Constants.OA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler46(NodeEventHandler handler)
	{
		hFgu(Constants.OA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler47(NodeEventHandler handler)
	{
		hFgZ(Constants.pA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler47(NodeEventHandler handler)
	{
		hFgu(Constants.pA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler48(NodeEventHandler handler)
	{
		hFgZ(Constants.kA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler48(NodeEventHandler handler)
	{
		hFgu(Constants.kA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler49(NodeEventHandler handler)
	{
		hFgZ(Constants.mA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler49(NodeEventHandler handler)
	{
		hFgu(Constants.mA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler50(NodeEventHandler handler)
	{
		hFgZ(Constants.eA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler50(NodeEventHandler handler)
	{
		hFgu(Constants.eA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler51(NodeEventHandler handler)
	{
		hFgZ(Constants.MA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler51(NodeEventHandler handler)
	{
		hFgu(Constants.MA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler52(NodeEventHandler handler)
	{
		hFgZ(Constants.tA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler52(NodeEventHandler handler)
	{
		hFgu(Constants.tA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler53(NodeEventHandler handler)
	{
		hFgZ(Constants.DA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler53(NodeEventHandler handler)
	{
		hFgu(Constants.DA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler54(NodeEventHandler handler)
	{
		hFgZ(Constants.bA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler54(NodeEventHandler handler)
	{
		hFgu(Constants.bA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler55(NodeEventHandler handler)
	{
		hFgZ(Constants.UA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler55(NodeEventHandler handler)
	{
		hFgu(Constants.UA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler56(NodeEventHandler handler)
	{
		hFgZ(Constants.yA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler56(NodeEventHandler handler)
	{
		hFgu(Constants.yA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler57(NodeEventHandler handler)
	{
		hFgZ(Constants.CA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler57(NodeEventHandler handler)
	{
		hFgu(Constants.CA, handler, false);
	}

	/// <summary>
	/// A new pair follows the same pattern: one unused Constants key, hFgZ in the add method, hFgu
	/// in the remove method, and false in both.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void AddHandler58(NodeEventHandler handler)
	{
		hFgZ(Constants.uA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHandler58(NodeEventHandler handler)
	{
		hFgu(Constants.uA, handler, false);
	}

	/// <summary>
	/// Unlike the text-valued attributes below, this one goes through bool overloads,
	/// PropertyStore.mti and PropertyStore.Z, so no text conversion happens in this class.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsCollapsed()
	{
		return PropertyStore.mti(this, PropertyKeys.MA);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCollapsed(bool value)
	{
		PropertyStore.Z(this, PropertyKeys.MA, value);
	}

	/// <summary>
	/// Returns parentItem when it is set. Otherwise it reads the id under PropertyKeys.tA and, if
	/// the id is non-empty, looks it up with mvw().bSFgZ. An object that is not an Hd becomes null
	/// through the as cast. The found value is not stored in parentItem, so the lookup repeats on
	/// every call until SetParent is used. A missing or empty id returns the null field.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public Hd GetParent()
	{
		if (parentItem == null)
		{
			string text = PropertyStore.Z(this, PropertyKeys.tA);
			if (!string.IsNullOrEmpty(text))
			{
				return mvw().bSFgZ(text) as Hd;
			}
		}
		return parentItem;
	}

	/// <summary>
	/// Writes only the field, not PropertyKeys.tA; passing null restores the lookup by stored id.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void SetParent(Hd value)
	{
		parentItem = value;
	}

	/// <summary>
	/// On the first call this builds a ValueNotifier seeded with the current PropertyKeys.uA text
	/// and passes UpdateTokens to eAFgZ; UpdateTokens writes its argument back to that same key.
	/// Later calls return the same instance, so the seed is read only once.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public IValueNotifier GetTokens()
	{
		if (this.tokenList == null)
		{
			this.tokenList = new ValueNotifier(PropertyStore.Z(this, PropertyKeys.uA));
			this.tokenList.eAFgZ(UpdateTokens);
		}
		return this.tokenList;
	}

	/// <summary>
	/// SetVisible stores bool.ToString(), that is "True" or "False", and this getter converts the
	/// stored text back with StringUtil.moh, passing false as the second argument. IsEnabled and
	/// SetEnabled use the same convention.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsVisible()
	{
		return StringUtil.moh(PropertyStore.Z(this, PropertyKeys.CA), false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetVisible(bool value)
	{
		PropertyStore.Z(this, PropertyKeys.CA, value.ToString(), false);
	}

	/// <summary>
	/// Never returns null: a missing PropertyKeys.N value becomes string.Empty. Description and
	/// Tooltip return their stored values as they are.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public string Title()
	{
		return PropertyStore.Z(this, PropertyKeys.N) ?? string.Empty;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTitle(string value)
	{
		PropertyStore.Z(this, PropertyKeys.N, value, false);
	}

	/// <summary>
	/// Same value as Title, including the empty-string fallback.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public string Caption2()
	{
		return Title();
	}

	/// <summary>
	/// The stored PropertyKeys.k value is used first; only when it is null does InheritedName
	/// supply one. A stored empty string is returned unchanged, because ?? reacts only to null.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public string Name()
	{
		return PropertyStore.Z(this, PropertyKeys.k) ?? InheritedName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetName(string value)
	{
		PropertyStore.Z(this, PropertyKeys.k, value, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Description()
	{
		return PropertyStore.Z(this, PropertyKeys.d);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetDescription(string value)
	{
		PropertyStore.Z(this, PropertyKeys.d, value, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Tooltip()
	{
		return PropertyStore.Z(this, PropertyKeys.r);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTooltip(string value)
	{
		PropertyStore.Z(this, PropertyKeys.r, value, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsEnabled()
	{
		return StringUtil.moh(PropertyStore.Z(this, PropertyKeys.yA), false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetEnabled(bool value)
	{
		PropertyStore.Z(this, PropertyKeys.yA, value.ToString(), false);
	}

	/// <summary>
	/// SetOrder stores int.ToString() text, and this getter converts it back with StringUtil.Z,
	/// passing 0 as the second argument; for example, SetOrder(3) stores "3".
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public int Order()
	{
		return StringUtil.Z(PropertyStore.Z(this, PropertyKeys.UA), 0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetOrder(int value)
	{
		PropertyStore.Z(this, PropertyKeys.UA, value.ToString(), false);
	}

	/// <summary>
	/// Builds the PrefixedStore once, from an embedded-string prefix and this node, and caches it
	/// in dataStore, so all callers share one collection.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public PropertyCollection DataProperties()
	{
		return dataStore ?? (dataStore = new PrefixedStore(EmbeddedStrings.GetString(-1352036119), this));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Icon()
	{
		return PropertyStore.Z(this, PropertyKeys.bA);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIcon(string value)
	{
		PropertyStore.Z(this, PropertyKeys.bA, value, false);
	}

	/// <summary>
	/// Converts the Icon text to TriState2, passing Off as the second argument. True returns true
	/// at once. Inherited returns the parent's M when c0FgZ() yields a StyledNode, and false
	/// otherwise. Any other state returns false. For example, an Inherited icon whose parent is not
	/// a StyledNode is inactive.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsIconActive()
	{
		TriState2 state = StringUtil.Z(Icon(), TriState2.Off);
		if (state != TriState2.True)
		{
			StyledNode parent = c0FgZ() as StyledNode;
			return state == TriState2.Inherited && parent != null && parent.M;
		}
		return true;
	}

	/// <summary>
	/// Only YesNo.Yes counts as expanded; the stored text is converted with YesNo.No as the second
	/// argument. SetExpanded writes HeaderKeys.HeaderKey05 for true and HeaderKeys.HeaderKey06 for
	/// false.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsExpanded()
	{
		return StringUtil.Z(PropertyStore.Z(this, PropertyKeys.DA), YesNo.No) == YesNo.Yes;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetExpanded(bool value)
	{
		PropertyStore.Z(this, PropertyKeys.DA, value ? HeaderKeys.HeaderKey05 : HeaderKeys.HeaderKey06, false);
	}

	/// <summary>
	/// Delegates entirely to PropertyStore.mth with this node and the requested name.
	/// </summary>
	public override IMeasurable CreateChild(string name)
	{
		return PropertyStore.mth(this, name);
	}

	/// <summary>
	/// Uses base.GetStyleSheet(), the inherited member, not the Task-returning method declared
	/// below, and discards what FindMatchingLocale returns.
	/// </summary>
	public void Register()
	{
		HostExtensions.FindMatchingLocale(base.GetStyleSheet(), Name());
	}

	/// <summary>
	/// Calls the GetStyleSheet declared in this class, which hands RaiseClick to ChangeTracker.u;
	/// the returned Task&lt;bool&gt; is dropped.
	/// </summary>
	public virtual void Refresh()
	{
		GetStyleSheet();
	}

	/// <summary>
	/// Empty hooks that subclasses may override; this class does nothing on load or unload.
	/// </summary>
	public virtual void OnLoad()
	{
	}

	public virtual void OnUnload()
	{
	}

	/// <summary>
	/// Fetches an IPropertyResolver from the inherited style sheet. It resolves a NodeBase3 for the
	/// target context using this node's NamePrefix() and ResolvedScope() with default flags, then
	/// passes the clone, the context and deep to CopyTo. The resolver, not a constructor call here,
	/// decides the clone's concrete type.
	/// </summary>
	public override ContainerNode3 CloneNode(DocumentContext context, bool deep)
	{
		NodeBase3 clone = HostExtensions.Z<IPropertyResolver<DocumentContext, NodeBase3>>(base.GetStyleSheet()).Resolve(context, NamePrefix(), ResolvedScope(), default(ElementFlags2));
		this.CopyTo(clone, context, deep);
		return clone;
	}

	/// <summary>
	/// Passes the value to the token notifier through eAFgZ; does nothing until GetTokens has
	/// created the notifier.
	/// </summary>
	internal void NotifyChanged(string value)
	{
		tokenList?.eAFgZ(value);
	}

	/// <summary>
	/// Hides the inherited GetStyleSheet. Unqualified calls in this class, as in Refresh, reach
	/// this method, while base.GetStyleSheet() reaches the inherited one. It passes the document
	/// from mvw() and RaiseClick to ChangeTracker.u&lt;bool&gt; and returns that Task&lt;bool&gt;.
	/// </summary>
	protected new System.Threading.Tasks.Task<bool> GetStyleSheet()
	{
		return ChangeTracker.u<bool>(mvw(), RaiseClick);
	}

	/// <summary>
	/// Follows U upward from this node and stops at the first ItemState. If the chain ends without
	/// one, it falls back to the id stored under PropertyKeys.zA and looks it up in the document. A
	/// missing document or an empty id returns null, and a found object that is not an ItemState
	/// also yields null through the final as cast.
	/// </summary>
	protected ItemState FindAncestor()
	{
		CompletionOption node = U();
		while (node != null && !(node is ItemState))
		{
			node = node.U;
		}
		if (node == null)
		{
			string text = PropertyStore.Z(this, PropertyKeys.zA);
			DocumentContext document = mvw();
			if (document == null || string.IsNullOrEmpty(text))
			{
				return null;
			}
			node = document.bSFgZ(text);
		}
		return node as ItemState;
	}

	/// <summary>
	/// Used by Name when no name is stored. It returns the parent's Z when c0FgZ() yields a
	/// StyledNode, and otherwise HostExtensions.GetCultureName applied to the inherited style
	/// sheet.
	/// </summary>
	private string InheritedName()
	{
		if (!(c0FgZ() is StyledNode parent))
		{
			return HostExtensions.GetCultureName(base.GetStyleSheet());
		}
		return parent.Z;
	}

	/// <summary>
	/// With no prefix the result is localName upper-cased, so "div" gives "DIV". With a prefix it
	/// joins the prefix, an embedded separator and localName, then upper-cases the whole string,
	/// separator included, with the invariant culture so the result does not depend on the current
	/// culture.
	/// </summary>
	private static string QualifiedUpperName(string prefix, string localName)
	{
		return (prefix != null ? (prefix + EmbeddedStrings.GetString(-1352013753) + localName) : localName).ToUpperInvariant();
	}

	/// <summary>
	/// Writes through base.SetProperty to the same PropertyKeys.uA key that GetTokens reads its
	/// seed from.
	/// </summary>
	private void UpdateTokens(string value)
	{
		base.SetProperty(PropertyKeys.uA, value);
	}

	/// <summary>
	/// Matches the CancellationToken-taking delegate passed to ChangeTracker.u but ignores the
	/// token. It raises a MouseEvent on this node through EventBus.Z, with InitClickEvent as the
	/// initialiser, and returns EventBus.Z's bool.
	/// </summary>
	private bool RaiseClick(System.Threading.CancellationToken cancellationToken)
	{
		return EventBus.Z<MouseEvent>(this, InitClickEvent, null);
	}

	/// <summary>
	/// Uses Constants.m, the key AddHandler07 registers under, then true for both flags, the view
	/// from mvw().DSFgZ(), zero for all five numbers, false for all four booleans, a default Xw and
	/// this node. mvw() must return a document here, because DSFgZ is called on its result
	/// directly.
	/// </summary>
	private void InitClickEvent(MouseEvent mouseEvent)
	{
		mouseEvent.InitMouseEvent(Constants.m, true, true, mvw().DSFgZ(), 0, 0, 0, 0, 0, false, false, false, false, default(Xw), this);
	}
}

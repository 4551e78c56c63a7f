/*
 * Declares interface contracts for a DOM-style object model, with no implementations. Most types
 * and most members carry a DomName attribute holding a script-style name such as "getElementById",
 * and that name often differs from the C# member name. Element interfaces build on a shared chain
 * in which CompletionOption extends EventTarget and ITextSerializer. Every interface that declares
 * events also extends EventTarget. Some types and members also carry TypeMarker, Target or
 * PropertyName attributes.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Tagged "CSSProperty" only at the type level; its four boolean queries carry no DomName of their
/// own.
/// </summary>
[DomName("CSSProperty")]
[TypeMarker]
internal interface NodeBase2 : IWritable
{
	bool IsImportant();
	bool IsEmpty();
	bool IsInherited();
	bool IsValid();
}

internal interface AccessRequest : IWritable
{
	bool IsActive();
}

[DomName("NodeList")]
internal interface Group : IEnumerable<CompletionOption>, ITextSerializer
{
	/// <summary>
	/// The indexer is tagged as the "item" member and, through Target(TargetHandle.Getter), as the
	/// collection's getter.
	/// </summary>
	[DomName("item")]
	[Target(TargetHandle.Getter)]
	CompletionOption this[int index]
	{
		get;
	}
}

[DomName("NonElementParentNode")]
[TypeMarker]
internal interface INonElementParentNode
{
	[DomName("getElementById")]
	IMeasurable GetElementById(string elementId);
}

[DomName("Node")]
internal interface CompletionOption : EventTarget, ITextSerializer
{
	[DomName("cloneNode")]
	CompletionOption CloneNode(bool deep);

	/// <summary>
	/// Overloads Equals with a CompletionOption parameter and is tagged "isEqualNode".
	/// Implementations also inherit object.Equals(object), which stays a separate method.
	/// </summary>
	[DomName("isEqualNode")]
	bool Equals(CompletionOption other);

	[DomName("insertBefore")]
	CompletionOption InsertBefore(CompletionOption newElement, CompletionOption referenceElement);

	[DomName("replaceChild")]
	CompletionOption ReplaceChild(CompletionOption newChild, CompletionOption oldChild);
}

/// <summary>
/// Has TypeMarker but no DomName. It is enumerable as NodeBase2 items, so callers can iterate the
/// entries and also read and write values by property name.
/// </summary>
[TypeMarker]
internal interface ElementWrapper2 : IEnumerable<NodeBase2>
{
	[DomName("getPropertyValue")]
	string GetPropertyValue(string propertyName);

	[DomName("getPropertyPriority")]
	string GetPropertyPriority(string propertyName);

	/// <summary>
	/// Takes priority as its own string argument, the same type that GetPropertyPriority returns.
	/// </summary>
	[DomName("setProperty")]
	void SetProperty(string propertyName, string propertyValue, string priority);

	[DomName("removeProperty")]
	string RemoveProperty(string propertyName);
}

/// <summary>
/// EventTarget and ITextSerializer are already bases of CompletionOption, so listing them again
/// adds no members.
/// </summary>
[DomName("Text")]
internal interface SplittableText : TextNode2, CompletionOption, EventTarget, ITextSerializer, IVersioned, IAnchor
{
	[DomName("splitText")]
	SplittableText SplitText(int offset);
}

[DomName("CSSStyleSheet")]
internal interface Context2 : ElementFlags3, IWritable
{
	[DomName("insertRule")]
	int InsertRule(string rule, int index);

	[DomName("deleteRule")]
	void DeleteRule(int index);

	/// <summary>
	/// AddRule and Merge carry no DomName, so only InsertRule and DeleteRule record a script name.
	/// </summary>
	void AddRule(ElementState rule);

	void Merge(Context2 other);
}

[DomName("TextTrack")]
internal interface ItemOwner : EventTarget
{
	[DomName("label")]
	string Label
	{
		get;
	}

	[DomName("language")]
	string Language
	{
		get;
	}

	/// <summary>
	/// The only property of ItemOwner with a setter; Label, Language, Cues and ActiveCues are
	/// read-only.
	/// </summary>
	[DomName("mode")]
	TrackMode Mode
	{
		get;
		set;
	}

	[DomName("cues")]
	ICueList Cues
	{
		get;
	}

	[DomName("activeCues")]
	ICueList ActiveCues
	{
		get;
	}

	[DomName("addCue")]
	void AddCue(ITextCue cue);

	[DomName("removeCue")]
	void RemoveCue(ITextCue cue);
}

[DomName("CSSFontFeatureValuesRule")]
internal interface ICssFontFeatureValuesRule : ElementState, IWritable
{
	[DomName("fontFamily")]
	string FontFamily
	{
		get;
		set;
	}
}

[DomName("CSSImportRule")]
internal interface ItemSource : ElementState, IWritable
{
	[DomName("media")]
	[PropertyName("mediaText")]
	IMediaList Media
	{
		get;
	}
}

[DomName("EventTarget")]
internal interface EventTarget
{
	/// <summary>
	/// Subscribe and Unsubscribe take the same three arguments in the same order.
	/// </summary>
	[DomName("addEventListener")]
	void Subscribe(string type, NodeEventHandler callback, bool capture);

	[DomName("removeEventListener")]
	void Unsubscribe(string type, NodeEventHandler callback, bool capture);
}

[DomName("HTMLOptionsCollection")]
internal interface IOptionsCollection : IHtmlCollection<IToggleable>, IEnumerable<IToggleable>
{
	/// <summary>
	/// This indexer setter is declared as a method: Target(TargetHandle.Setter) marks SetItem,
	/// which has no DomName. The two Add overloads below share the tag "add" and differ only in the
	/// type of their first parameter.
	/// </summary>
	[Target(TargetHandle.Setter)]
	void SetItem(int index, IToggleable option);

	[DomName("add")]
	void Add(IToggleable element, StyledNode before);

	[DomName("add")]
	void Add(IElement element, StyledNode before);
}

[DomName("MessagePort")]
internal interface IMessagePort : EventTarget
{
	[DomName("postMessage")]
	void PostMessage(object message);

	[DomName("start")]
	void Start();

	[DomName("close")]
	void Close();

	/// <summary>
	/// Declared as a C# event tagged "onmessage", so handlers attach and detach with += and -=.
	/// </summary>
	[DomName("onmessage")]
	event NodeEventHandler Message;
}

[DomName("HTMLFormElement")]
internal interface ItemState : StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
	[DomName("elements")]
	ViewBase Elements
	{
		get;
	}

	/// <summary>
	/// Positional getter with Target(TargetHandle.Getter) but no DomName, unlike the indexer in
	/// Group.
	/// </summary>
	[Target(TargetHandle.Getter)]
	IMeasurable this[int index]
	{
		get;
	}
}

[DomName("CSSKeyframesRule")]
internal interface ListNode : ElementState, IWritable
{
	[DomName("appendRule")]
	void AppendRule(string rule);

	/// <summary>
	/// Takes a string key, whereas Context2.DeleteRule, which has the same tag, takes an int index.
	/// </summary>
	[DomName("deleteRule")]
	void DeleteRule(string key);
}

[DomName("History")]
internal interface ServiceRegistry
{
	[DomName("length")]
	int Length
	{
		get;
	}

	[DomName("state")]
	object State
	{
		get;
	}

	[DomName("back")]
	void Back();

	[DomName("pushState")]
	void PushState(object data, string title, string url);

	[DomName("replaceState")]
	void ReplaceState(object data, string title, string url);
}

[DomName("ApplicationCache")]
internal interface IApplicationCache : EventTarget
{
	[DomName("update")]
	void Update();

	[DomName("abort")]
	void Abort();

	[DomName("swapCache")]
	void SwapCache();

	[DomName("onerror")]
	event NodeEventHandler Error;

	[DomName("onnoupdate")]
	event NodeEventHandler NoUpdate;

	[DomName("ondownloading")]
	event NodeEventHandler Downloading;

	[DomName("onprogress")]
	event NodeEventHandler Progress;

	[DomName("onupdateready")]
	event NodeEventHandler UpdateReady;

	[DomName("oncached")]
	event NodeEventHandler Cached;

	[DomName("onobsolete")]
	event NodeEventHandler Obsolete;
}

[DomName("HTMLTableElement")]
internal interface ITableElement : StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
	[DomName("createTFoot")]
	ITableSection CreateTFoot();

	[DomName("createTBody")]
	ITableSection CreateTBody();
}

[DomName("HTMLCommandElement")]
internal interface ICommandElement : StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
	[DomName("type")]
	string CommandType
	{
		get;
		set;
	}

	[DomName("label")]
	string Label
	{
		get;
		set;
	}

	[DomName("icon")]
	string Icon
	{
		get;
		set;
	}

	[DomName("disabled")]
	bool IsDisabled
	{
		get;
		set;
	}

	[DomName("checked")]
	bool IsChecked
	{
		get;
		set;
	}

	[DomName("radiogroup")]
	string RadioGroup
	{
		get;
		set;
	}

	[DomName("command")]
	StyledNode Command
	{
		get;
	}
}

[DomName("HTMLSelectElement")]
internal interface ISelectElement : StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed, IFormValidity
{
	/// <summary>
	/// AddItem and AddByKey share the tag "add", and SelectIndex is tagged "remove". The attribute
	/// records these strings, not the C# names.
	/// </summary>
	[DomName("add")]
	void AddItem(IToggleable element, StyledNode before);

	[DomName("add")]
	void AddByKey(IElement element, StyledNode before);

	[DomName("remove")]
	void SelectIndex(int index);
}

[DomName("CSSSupportsRule")]
internal interface ICssSupportsRule : ITextValued, GroupNode, ElementState, IWritable
{
	IMatchFilter Target();
}

[DomName("VideoTrackList")]
internal interface IVideoTrackList : EventTarget, IEnumerable<IVideoTrack>
{
	[Target(TargetHandle.Getter)]
	IVideoTrack this[int index]
	{
		get;
	}

	[DomName("getTrackById")]
	IVideoTrack GetTrackById(string id);

	[DomName("onremovetrack")]
	event NodeEventHandler TrackRemoved;
}

[DomName("FileList")]
internal interface ItemCollectionBase : IEnumerable<IFile>
{
	[DomName("item")]
	[Target(TargetHandle.Getter)]
	IFile this[int index]
	{
		get;
	}
}

[DomName("HTMLCanvasElement")]
internal interface ICanvasElement : StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
	/// <summary>
	/// Returns void and takes an Action&lt;Stream&gt; callback, so any output reaches the caller
	/// only through that callback.
	/// </summary>
	[DomName("toBlob")]
	void ToBlob(Action<Stream> callback, string type);

	[DomName("setContext")]
	void SetContext(IRenderingContext context);
}

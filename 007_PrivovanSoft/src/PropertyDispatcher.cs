/*
 * Routes property-change notifications to type-specific handlers. Each registration wraps a typed
 * callback in a closure that fires only when the element is of the registered type or derives from
 * it, and the property name matches. Dispatch runs every stored closure in registration order, so
 * one notification can reach several handlers, and an unmatched property does nothing. The
 * constructor installs the default table, and later Register calls append after it.
 */
using System;
using System.Collections.Generic;

internal sealed class PropertyDispatcher : IRecordDispatcher
{
	private readonly List<Action<IMeasurable, string, string>> handlers;

	public PropertyDispatcher()
	{
		handlers = new List<Action<IMeasurable, string, string>>();
		RegisterDefaults();
	}

	/// <summary>
	/// Several keys are shared between types: Type goes to TitledElement2 and PageModel, and Value
	/// to five types. An element matching more than one registration receives each call in this
	/// order, and some handlers ignore the value and only trigger a refresh.
	/// </summary>
	protected void RegisterDefaults()
	{
		Register<NodeBase>(PropertyKeys.Header, delegate(NodeBase z, string u)
		{
			z.NotifyChanged(u);
		});
		Register<NodeBase3>(PropertyKeys.Name, delegate(NodeBase3 z, string u)
		{
			z.NotifyChanged(u);
		});
		Register<TitledElement2>(PropertyKeys.Type, delegate(TitledElement2 z, string u)
		{
			z.NotifyChanged(u);
		});
		Register<ProjectItem>(PropertyKeys.Value, delegate(ProjectItem z, string u)
		{
			z.NotifyChanged(u);
		});
		Register<PageModel>(PropertyKeys.Text, delegate(PageModel z, string u)
		{
			z.UpdateText(u);
		});
		Register<PageModel>(PropertyKeys.Size, delegate(PageModel z, string u)
		{
			z.UpdateSize(u);
		});
		Register<PageModel>(PropertyKeys.Caption, delegate(PageModel z, string u)
		{
			z.UpdateCaption(u);
		});
		Register<PageModel>(PropertyKeys.Type, delegate(PageModel z, string u)
		{
			z.UpdateType(u);
		});
		Register<RecordBase4>(PropertyKeys.Link, delegate(RecordBase4 z, string u)
		{
			z.NotifyBody(u);
		});
		Register<RecordBase4>(PropertyKeys.Target, delegate(RecordBase4 z, string u)
		{
			z.NotifyValue(u);
		});
		Register<PropertyBag>(PropertyKeys.Key, delegate(PropertyBag z, string u)
		{
			z.UpdateKey(u);
		});
		Register<AsyncDocumentItem>(PropertyKeys.Size, delegate(AsyncDocumentItem z, string u)
		{
			z.NotifyChanged(u);
		});
		Register<ItemList4>(PropertyKeys.Offset, delegate(ItemList4 z, string u)
		{
			z.SelectByName(u);
		});
		Register<LabelledNode>(PropertyKeys.Data, delegate(LabelledNode z, string u)
		{
			z.Notify(u);
		});
		Register<ConfigurableNode2>(PropertyKeys.Color, delegate(ConfigurableNode2 z, string u)
		{
			z.UpdateName(u);
		});
		Register<ControlSource>(PropertyKeys.Value, delegate(ControlSource z, string u)
		{
			z.NotifyChanged(u);
		});
		Register<FontRecord>(PropertyKeys.Value, delegate(FontRecord z, string u)
		{
			z.NotifyChanged(u);
		});
		// All four StyledObject3 keys lead to the same call, which does not receive the value.
		Register<StyledObject3>(PropertyKeys.Value, delegate(StyledObject3 z, string u)
		{
			z.GetStyleSheet();
		});
		Register<StyledObject3>(PropertyKeys.Source, delegate(StyledObject3 z, string u)
		{
			z.GetStyleSheet();
		});
		Register<StyledObject3>(PropertyKeys.Text, delegate(StyledObject3 z, string u)
		{
			z.GetStyleSheet();
		});
		Register<StyledObject3>(PropertyKeys.Image, delegate(StyledObject3 z, string u)
		{
			z.GetStyleSheet();
		});
		Register<StatefulItem>(PropertyKeys.Label, delegate(StatefulItem z, string u)
		{
			z.NotifyChanged(u);
		});
		Register<StatefulItem>(PropertyKeys.State, delegate(StatefulItem z, string u)
		{
			z.RefreshSource();
		});
		Register<ScopedNode>(PropertyKeys.Value, delegate(ScopedNode z, string u)
		{
			z.RefreshSource();
		});
		Register<FormField>(PropertyKeys.Property, delegate(FormField z, string u)
		{
			z.LoadSource(u);
		});
	}

	/// <summary>
	/// The name is captured in the closure and compared with StringUtil.AreEqual; the type test
	/// uses pattern matching, so subclasses of TElement match and a null element never does.
	/// </summary>
	public void Register<TElement>(string name, Action<TElement, string> handler) where TElement : IMeasurable
	{
		handlers.Add(delegate(IMeasurable element, string propertyName, string value)
		{
			if (element is TElement target && StringUtil.AreEqual(propertyName, name))
			{
				handler(target, value);
			}
		});
	}

	/// <summary>
	/// Every handler is invoked and filters for itself, so the cost of a dispatch grows with the
	/// number of registrations.
	/// </summary>
	void IRecordDispatcher.Dispatch(IMeasurable element, string propertyName, string value)
	{
		foreach (Action<IMeasurable, string, string> item in handlers)
		{
			item(element, propertyName, value);
		}
	}
}

/*
 * Resolves services by type from a list that holds either instances or Func<Host, T> factories,
 * taking entries in list order. A factory is replaced by its result the first time it is used.
 * CreateScope builds a child provider from this provider's original entries and takes a snapshot
 * of its current scope document. A named child can be found again through FindScope. Dispose
 * releases the current scope document.
 */
using System;
using System.Collections.Generic;

internal sealed class ServiceProvider : MessageDispatcher, Host, EventTarget, IDisposable
{
	public ServiceProvider(Encoder encoder = null)
		: this((encoder ?? ObjectSequence.Create()).Items(), ResolveMode2.None)
	{
	}

	private ServiceProvider(ResolveMode2 mode)
	{
		this.services = new List<object>();
		this.originalServices = this.services;
		this.mode = mode;
		this.namedScopes = new Dictionary<string, WeakReference<Host>>();
	}

	internal ServiceProvider(IEnumerable<object> services, ResolveMode2 mode)
		: this(mode)
	{
		// Resolution overwrites entries in this copied list, but originalServices keeps the
		// enumerable as it was given. Child scopes start from that enumerable, so factories run
		// again in each child.
		this.services.AddRange(services);
		this.originalServices = services;
		this.registry = base.GetService<ServiceRegistry>();
	}

	internal ServiceProvider(Host parent, ResolveMode2 mode)
		: this(parent.GetOriginalServices(), mode)
	{
		this.parent = parent;
		// A snapshot: a later SetScope on the parent leaves this value unchanged.
		this.rootScope = this.parent.GetScope();
	}

	public IDocument GetScope()
	{
		return this.scope;
	}

	public void SetScope(IDocument value)
	{
		this.scope = value;
	}

	public IDocument GetRootScope()
	{
		return this.rootScope;
	}

	public IEnumerable<object> GetOriginalServices()
	{
		return this.originalServices;
	}

	public IWindow GetWindow()
	{
		IDocument ds = this.GetScope();
		if (ds == null)
		{
			return null;
		}
		return ds.g;
	}

	public Host GetParent()
	{
		return this.parent;
	}

	public ServiceRegistry GetRegistry()
	{
		return this.registry;
	}

	public ResolveMode2 GetMode()
	{
		return this.mode;
	}

	public T GetService<T>() where T : class
	{
		int num = this.services.Count;
		// The first entry that is a T or a Func<Host, T> wins. If a factory returns null, that
		// null is stored and returned, and the entry is skipped on later lookups.
		for (int i = 0; i < num; i++)
		{
			object obj = this.services[i];
			T t = obj as T;
			if (t == null)
			{
				Func<Host, T> func = obj as Func<Host, T>;
				if (func == null)
				{
					continue;
				}
				t = func(this);
				this.services[i] = t;
			}
			return t;
		}
		return default(T);
	}

	public IEnumerable<T> GetServices<T>() where T : class
	{
		// This is a lazy iterator. Entries are resolved only as the caller enumerates, and the
		// count is fixed when enumeration begins.
		int count = this.services.Count;
		for (int i = 0; i < count; i++)
		{
			object obj = this.services[i];
			T t = obj as T;
			if (t == null)
			{
				Func<Host, T> func = obj as Func<Host, T>;
				if (func == null)
				{
					continue;
				}
				t = func(this);
				this.services[i] = t;
			}
			yield return t;
		}
	}

	public Host CreateScope(string name, ResolveMode2 mode)
	{
		Host host = new ServiceProvider(this, mode);
		if (!string.IsNullOrEmpty(name))
		{
			// Scopes are held weakly, so this map does not keep them alive. Reusing a name
			// replaces the earlier entry.
			this.namedScopes[name] = new WeakReference<Host>(host);
		}
		return host;
	}

	public Host FindScope(string name)
	{
		Host host = null;
		WeakReference<Host> weakReference;
		// A null or empty name, an unknown name or a collected scope all return null.
		if (!string.IsNullOrEmpty(name) && this.namedScopes.TryGetValue(name, out weakReference))
		{
			weakReference.TryGetTarget(out host);
		}
		return host;
	}

	public static Host CreateRoot(Encoder encoder)
	{
		if (encoder == null)
		{
			encoder = ObjectSequence.Create();
		}
		return new ServiceProvider(encoder.Items(), ResolveMode2.None);
	}

	public static Host IsSubscribed<TService>(TService service)
	{
		return new ServiceProvider(ServiceBinder.Z<TService>(ObjectSequence.Create(), service).Items(), ResolveMode2.None);
	}

	void IDisposable.Dispose()
	{
		// Clearing the scope after disposing it means a second Dispose does nothing. rootScope is
		// not touched.
		IDocument document = this.GetScope();
		if (document != null)
		{
			document.Dispose();
		}
		this.SetScope(null);
	}

	private readonly IEnumerable<object> originalServices;

	private readonly List<object> services;

	private readonly ResolveMode2 mode;

	private readonly Host parent;

	private readonly IDocument rootScope;

	private readonly ServiceRegistry registry;

	private readonly Dictionary<string, WeakReference<Host>> namedScopes;

	private IDocument scope;
}

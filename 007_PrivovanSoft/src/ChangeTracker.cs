/*
 * Extension methods on DocumentContext and IDocument that enumerate and act on text ranges, build
 * components by reflection and adopt them, release container nodes, and run work through a
 * cancellable runner on the context. They also send change records to the context's change queues
 * and register transient observers. The queue methods share the collection returned by
 * context.oay().Z(). ApplyPolicy enqueues copies of a record and then calls Flush, which calls
 * ntt() on the same object. The task helpers collect pending tasks from the document's DSFgZ()
 * node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

internal static class ChangeTracker
{
	/// <summary>
	/// Runs action on every TextRange from context.Z&lt;TextRange&gt;() that predicate accepts, in
	/// enumeration order.
	/// </summary>
	internal static void ForEachMatching(this DocumentContext context, Predicate<TextRange> predicate, Action<TextRange> action)
	{
		foreach (TextRange item in context.Z<TextRange>())
		{
			if (predicate(item))
			{
				action(item);
			}
		}
	}

	public static TElement CreateComponent<TElement>(this IDocument document) where TElement : IMeasurable
	{
		if (document == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1352031912));
		}
		Type type = TypeReflectionExtensions.GetAssembly(typeof(ServiceProvider)).GetTypes().Where((Type candidate) => TypeReflectionExtensions.ImplementsInterface<TElement>(candidate)).FirstOrDefault((Type candidate) => !TypeReflectionExtensions.ImplementsInterface(candidate));
		if (type != null)
		{
			foreach (ConstructorInfo constructor in from c in type.GetConstructors()
				orderby c.GetParameters().Length
				select c)
			{
				ParameterInfo[] parameters = constructor.GetParameters();
				object[] arguments = new object[parameters.Length];
				for (int i = 0; i < parameters.Length; i++)
				{
					bool isContext = parameters[i].ParameterType == typeof(DocumentContext);
					arguments[i] = (isContext ? ((object)document) : parameters[i].DefaultValue);
				}
				object instance = constructor.Invoke(arguments);
				if (instance != null)
				{
					TElement element = (TElement)instance;
					(element as NodeBase)?.ApplyEntries();
					document.AdoptNode((CompletionOption)(object)element);
					return element;
				}
			}
		}
		// Reached when no type matches or no constructor yields an instance.
		throw new ArgumentException(EmbeddedStrings.GetString(-1352031921));
	}

	/// <summary>
	/// Only ContainerNode3 nodes can be released; any other node throws DomException with
	/// NotSupported. The node is first passed to U()'s u with false when U() is not null, then
	/// handed to Z with the document as a DocumentContext.
	/// </summary>
	public static void Release(this IDocument document, CompletionOption node)
	{
		if (!(node is ContainerNode3 container))
		{
			throw new DomException(ErrorCode2.NotSupported);
		}
		container.U()?.u(container, false);
		container.Z(document as DocumentContext);
	}

	/// <summary>
	/// Runs work on the runner from context.Z(); cancellation is configured to throw.
	/// </summary>
	internal static void StartWork(this DocumentContext context, Action work)
	{
		CancellableExtensions.RunCancellable(context.Z(), work, CancelSettings.ThrowOnCancel);
	}

	/// <summary>
	/// Wraps the token-taking action in a function that returns true, so the result-returning
	/// runner can be reused.
	/// </summary>
	internal static Task StartWork(this DocumentContext context, Action<CancellationToken> work)
	{
		return CancellableExtensions.RunCancellableResult(context.Z(), (CancellationToken token) =>
		{
			work(token);
			return true;
		}, CancelSettings.ThrowOnCancel);
	}

	internal static Task<T> StartWorkWithResultAsync<T>(this DocumentContext context, Func<CancellationToken, T> work)
	{
		return CancellableExtensions.RunCancellableResult(context.Z(), work, CancelSettings.ThrowOnCancel);
	}

	/// <summary>
	/// For each queue, every inactive node option is ignored. A node other than record.Name()
	/// counts only if its options have subtree set. The node must also pass the filters that go
	/// with the record's kind. Any queue with at least one passing node receives
	/// record.Duplicate(result). With no queues the method returns before walking nodes or calling
	/// Flush.
	/// </summary>
	internal static void ApplyPolicy(this DocumentContext context, RecordBuilder record)
	{
		ChangeQueue[] queues = context.oay().Z().ToArray();
		if (queues.Length == 0)
		{
			return;
		}
		IEnumerable<CompletionOption> nodes = TreeExtensions.NodesBeforeSelf(record.Name());
		foreach (ChangeQueue queue in queues)
		{
			bool? result = null;
			foreach (CompletionOption node in nodes)
			{
				ChangeQueue.ObserveOptions options = queue.GetOptions(node);
				if (!options.IsInactive())
				{
					if (!ReferenceEquals(node, record.Name()) && !options.subtree)
					{
						continue;
					}
					if (record.IsPrefixed() && !options.attributesSpecified)
					{
						continue;
					}
					// With an attributeFilter, a prefixed record passes only if the filter
					// contains its Alias and its Origin is null.
					if (record.IsPrefixed() && options.attributeFilter != null && !(options.attributeFilter.Contains(record.Alias()) && record.Origin() == null))
					{
						continue;
					}
					if (record.IsNamedOnly() && !options.attributes)
					{
						continue;
					}
					if (record.IsTargeted() && !options.childList)
					{
						continue;
					}
					// result can only stay true or turn false: once a passing node sets it false,
					// later nodes cannot raise it again. For example, with passing nodes giving
					// true then false, the copy gets false; with false then true, it also gets
					// false.
					if (!result.HasValue || result.Value)
					{
						result = (record.IsPrefixed() && !options.characterData) || (record.IsNamedOnly() && !options.attributeOldValue);
					}
				}
			}
			if (result.HasValue)
			{
				queue.Enqueue(record.Duplicate(result.Value));
			}
		}
		Flush(context);
	}

	/// <summary>
	/// Adds one transient observer, with node as its source, for every pair of descendant and
	/// queue. The queue sequence is enumerated again for each descendant.
	/// </summary>
	internal static void Broadcast(this DocumentContext context, CompletionOption node)
	{
		IEnumerable<CompletionOption> nodes = TreeExtensions.DescendantNodes(node);
		IEnumerable<ChangeQueue> queues = context.oay().Z();
		foreach (CompletionOption item in nodes)
		{
			foreach (ChangeQueue queue in queues)
			{
				queue.AddTransientObserver(item, node);
			}
		}
	}

	internal static void ValidateName(this DocumentContext context)
	{
		if (!context.y() || !(context.DSFgZ() is StyleNode styleNode))
		{
			return;
		}
		string name = styleNode.Z;
		Predicate<string> isReserved = (string value) => false;
		if (!string.IsNullOrEmpty(name))
		{
			isReserved(name);
		}
	}

	internal static void Flush(this DocumentContext context)
	{
		context.oay().ntt();
	}

	internal static void Reset(this DocumentContext context)
	{
	}

	public static IEnumerable<Task> GetStartTasks(this IDocument document)
	{
		return HostExtensions.GetPendingTasks<EmbedNode>(document.DSFgZ());
	}

	public static IEnumerable<Task> GetStopTasks(this IDocument document)
	{
		return HostExtensions.GetPendingTasks<PageModel>(document.DSFgZ());
	}

	/// <summary>
	/// Start tasks are awaited before the stop tasks are collected. Any stop tasks that appear
	/// while the start tasks run are therefore included. ConfigureAwait(false) lets the
	/// continuations run off the caller's synchronization context.
	/// </summary>
	public static async Task StartAllAsync(this IDocument document)
	{
		Task[] startTasks = GetStartTasks(document).ToArray();
		await Task.WhenAll(startTasks).ConfigureAwait(continueOnCapturedContext: false);
		Task[] stopTasks = GetStopTasks(document).ToArray();
		await Task.WhenAll(stopTasks).ConfigureAwait(continueOnCapturedContext: false);
	}

	/// <summary>
	/// Throws on a null document. Otherwise it lazily yields FwFgZ() for each IChangeTracker in
	/// document.Z, skipping nulls.
	/// </summary>
	public static IEnumerable<AsyncOperation> GetFrameworkItems(this IDocument document)
	{
		if (document == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1352031855));
		}
		return from tracker in document.Z.OfType<IChangeTracker>()
			select tracker.FwFgZ() into item
			where item != null
			select item;
	}
}

/*
 * Queues change records and hands them to a callback in batches, keeping one registration per
 * observed target, each pairing the target with its options and a list of transient targets.
 * Observe validates the option flags, adds this queue to the target context's observer collection
 * and replaces any earlier registration for the same target. Enqueue only appends; Deliver
 * snapshots and empties the queue, clears every registration's transient targets, then calls the
 * callback if at least one record was waiting. AddTransientObserver lets a subtree registration
 * also cover another target until the next Deliver, and GetOptions matches a target either
 * directly or through those transients.
 */
using System;
using System.Collections.Generic;

[DomName("MutationObserver")]
internal sealed partial class ChangeQueue
{
	/// <summary>
	/// Pending records, in arrival order, until Deliver or Disconnect empties them.
	/// </summary>
	private readonly Queue<BaseBuilder> records;

	private readonly ChangeCallback callback;

	private readonly List<ChangeQueue.ObserverRegistration> registrations;

	[Event]
	public ChangeQueue(ChangeCallback callback)
	{
		this.records = new Queue<BaseBuilder>();
		// A null callback is rejected here, so Deliver can call it without a check.
		this.callback = callback ?? throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1352030023));
		this.registrations = new List<ChangeQueue.ObserverRegistration>();
	}

	/// <summary>
	/// Returns the first registration whose own target equals the argument, ignoring transient
	/// targets, or null when none matches.
	/// </summary>
	private ChangeQueue.ObserverRegistration this[CompletionOption target]
	{
		get
		{
			foreach (ChangeQueue.ObserverRegistration registration in this.registrations)
			{
				if (registration.GetTarget() == target)
				{
					ChangeQueue.ObserverRegistration found = registration;

					return found;
				}
			}
			return null;
		}
	}

	internal void Enqueue(RecordBuilder record)
	{
		this.records.Enqueue(record);
	}

	internal void Deliver()
	{
		// The snapshot is taken before Clear, so records enqueued while the callback runs go into
		// the next batch instead of this one.
		BaseBuilder[] pending = this.records.ToArray();
		this.records.Clear();
		// Transient targets last only until the next delivery.
		this.ClearTransients();
		if (pending.Length != 0)
		{
			this.callback(pending, this);
		}
	}

	internal ChangeQueue.ObserveOptions GetOptions(CompletionOption target)
	{
		foreach (ChangeQueue.ObserverRegistration registration in this.registrations)
		{
			if (registration.GetTarget() == target || registration.GetTransientTargets().Contains(target))
			{
				ChangeQueue.ObserveOptions options = registration.GetObserveOptions();

				return options;
			}
		}
		// With no match the default struct comes back, with every flag false and a null filter.
		return default(ChangeQueue.ObserveOptions);
	}

	internal void AddTransientObserver(CompletionOption target, CompletionOption transientTarget)
	{
		ChangeQueue.ObserverRegistration registration = this[target];
		// Transients are added only for an existing registration with subtree set; otherwise the
		// call does nothing.
		if (registration != null && registration.GetObserveOptions().subtree)
		{
			registration.GetTransientTargets().Add(transientTarget);
		}
	}

	internal void ClearTransients()
	{
		foreach (ChangeQueue.ObserverRegistration registration in this.registrations)
		{
			registration.GetTransientTargets().Clear();
		}
	}

	[DomName("disconnect")]
	public void Disconnect()
	{
		// The cast holds because Observe only registers targets that are ContainerNode3.
		foreach (ChangeQueue.ObserverRegistration registration in this.registrations)
		{
			((ContainerNode3)registration.GetTarget()).GetContext().GetMutationObservers().Remove(this);
		}
		this.records.Clear();
	}

	[DomName("observe")]
	[OptionAttribute2(1, false)]
	public void Observe(CompletionOption target, bool childList, bool subtree, bool? attributes, bool? characterData, bool? attributeOldValue, bool? characterDataOldValue, IEnumerable<string> attributeFilter)
	{
		// Targets that are not ContainerNode3 are ignored without an error.
		ContainerNode3 node = target as ContainerNode3;
		if (node != null)
		{
			bool keepCharacterDataOldValue = characterDataOldValue.GetValueOrDefault();
			bool keepAttributeOldValue = attributeOldValue.GetValueOrDefault();
			ChangeQueue.ObserveOptions item = default(ChangeQueue.ObserveOptions);
			item.childList = childList;
			item.subtree = subtree;
			item.attributeOldValue = keepCharacterDataOldValue;
			item.characterData = keepAttributeOldValue;
			item.attributes = characterData.GetValueOrDefault(keepCharacterDataOldValue);
			bool? flag = attributes;
			// An explicit attributes value wins; when it is null, the flag turns true if
			// attributeOldValue was true or a filter was passed, e.g. attributes null with a
			// non-null filter gives true.
			item.attributesSpecified = (flag != null) ? flag.GetValueOrDefault() : (keepAttributeOldValue || attributeFilter != null);
			item.attributeFilter = attributeFilter;
			ChangeQueue.ObserveOptions options = item;
			// These checks reject combinations that contradict each other with TypeMismatch,
			// before anything is registered.
			if (options.characterData && !options.attributesSpecified)
			{
				throw new DomException(ErrorCode2.TypeMismatch);
			}
			if (options.attributeFilter != null && !options.attributesSpecified)
			{
				throw new DomException(ErrorCode2.TypeMismatch);
			}
			if (options.attributeOldValue && !options.attributes)
			{
				throw new DomException(ErrorCode2.TypeMismatch);
			}
			// Options with none of attributesSpecified, attributes or childList set give a Syntax
			// error.
			if (options.IsInactive())
			{
				throw new DomException(ErrorCode2.Syntax);
			}
			// Runs on every Observe call, including a repeat call for a target already registered.
			node.GetContext().GetMutationObservers().Add(this);
			// Observing the same target again drops the old registration and its transients, so
			// only the newest options apply.
			ChangeQueue.ObserverRegistration registration = this[target];
			if (registration != null)
			{
				registration.GetTransientTargets().Clear();
				this.registrations.Remove(registration);
			}
			this.registrations.Add(new ChangeQueue.ObserverRegistration(target, options));
		}
	}

	[DomName("takeRecords")]
	public IEnumerable<BaseBuilder> TakeRecords()
	{
		return new ChangeQueue.ChangeEnumerator(-2)
		{
			y = this
		};
	}

	/// <summary>
	/// A struct, so GetObserveOptions hands out copies and a registration's stored options cannot
	/// be changed through them.
	/// </summary>
	internal struct ObserveOptions
	{
		public bool childList;
		public bool subtree;
		public bool attributes;
		public bool attributesSpecified;
		public bool attributeOldValue;
		public bool characterData;
		public IEnumerable<string> attributeFilter;
		public bool IsInactive()
		{
			return !this.attributesSpecified && !this.attributes && !this.childList;
		}
	}

	/// <summary>
	/// Target and options stay fixed for the registration's life; only the transient list, returned
	/// by reference, changes.
	/// </summary>
	private sealed class ObserverRegistration
	{
		public ObserverRegistration(CompletionOption target, ChangeQueue.ObserveOptions options)
		{
			this.target = target;
			this.options = options;
			this.transientTargets = new List<CompletionOption>();
		}

		public CompletionOption GetTarget()
		{
			return this.target;
		}

		public ChangeQueue.ObserveOptions GetObserveOptions()
		{
			return this.options;
		}

		public List<CompletionOption> GetTransientTargets()
		{
			return this.transientTargets;
		}

		private readonly CompletionOption target;
		private readonly ChangeQueue.ObserveOptions options;
		private readonly List<CompletionOption> transientTargets;
	}
}

/*
 * Keeps a case-insensitive table from names to IRule objects and lets callers add, remove and look
 * up rules by name. The table is filled with a fixed set of entries when the registry is
 * constructed. Most entries wrap a predicate over IMeasurable in a PredicateHandler together with
 * the entry's own key, and one maps to the shared ReferenceEqualityRule instance. Find returns the
 * stored rule, or falls back to ResolveMissing, which returns null.
 */
using System;
using System.Collections.Generic;

internal sealed class HandlerRegistry : HandlerBase
{
	/// <summary>
	/// OrdinalIgnoreCase matches keys without regard to case or culture. The collection initializer
	/// calls Add, so two initial keys that differ only in case would throw when the registry is
	/// created. Predicates that cast to CompletionOption or IParentNode throw InvalidCastException
	/// for other IMeasurable types. The first entry compares y.k with x by reference, because both
	/// sides are typed as object. In the last two entries, &amp;&amp; short-circuits, so C[0] is
	/// read only when O is true.
	/// </summary>
	private readonly Dictionary<string, IRule> handlers = new Dictionary<string, IRule>(StringComparer.OrdinalIgnoreCase)
	{
		{
			StringConstants.Z,
			new PredicateHandler((IMeasurable x) => (object)((CompletionOption)x).y.k == x, StringConstants.Z)
		},
		{
			StringConstants.u,
			ReferenceEqualityRule.Instance
		},
		{
			StringConstants.C,
			new PredicateHandler((IMeasurable x) => PropertyStore.u(x), StringConstants.C)
		},
		{
			StringConstants.y,
			new PredicateHandler((IMeasurable x) => PropertyStore.C(x), StringConstants.y)
		},
		{
			StringConstants.U,
			new PredicateHandler((IMeasurable x) => PropertyStore.y(x), StringConstants.U)
		},
		{
			StringConstants.b,
			new PredicateHandler((IMeasurable x) => PropertyStore.X(x), StringConstants.b)
		},
		{
			StringConstants.D,
			new PredicateHandler((IMeasurable x) => PropertyStore.P(x), StringConstants.D)
		},
		{
			StringConstants.t,
			new PredicateHandler((IMeasurable x) => PropertyStore.G(x), StringConstants.t)
		},
		{
			StringConstants.M,
			new PredicateHandler((IMeasurable x) => ((IParentNode)x).y == 0 && StringUtil.Z(((CompletionOption)x).p, string.Empty), StringConstants.M)
		},
		{
			StringConstants.e,
			new PredicateHandler((IMeasurable x) => PropertyStore.I(x) || PropertyStore.O(x), StringConstants.e)
		},
		{
			StringConstants.m,
			new PredicateHandler((IMeasurable x) => PropertyStore.I(x), StringConstants.m)
		},
		{
			StringConstants.k,
			new PredicateHandler((IMeasurable x) => PropertyStore.O(x), StringConstants.k)
		},
		{
			StringConstants.p,
			new PredicateHandler((IMeasurable x) => PropertyStore.p(x), StringConstants.p)
		},
		{
			StringConstants.O,
			new PredicateHandler((IMeasurable x) => PropertyStore.mta(x), StringConstants.O)
		},
		{
			StringConstants.I,
			new PredicateHandler((IMeasurable x) => x.G0FgZ(), StringConstants.I)
		},
		{
			StringConstants.d,
			new PredicateHandler((IMeasurable x) => PropertyStore.U(x), StringConstants.d)
		},
		{
			StringConstants.x,
			new PredicateHandler((IMeasurable x) => PropertyStore.b(x), StringConstants.x)
		},
		{
			StringConstants.E,
			new PredicateHandler((IMeasurable x) => PropertyStore.D(x), StringConstants.E)
		},
		{
			StringConstants.c,
			new PredicateHandler((IMeasurable x) => PropertyStore.t(x), StringConstants.c)
		},
		{
			StringConstants.v,
			new PredicateHandler((IMeasurable x) => PropertyStore.M(x), StringConstants.v)
		},
		{
			StringConstants.H,
			new PredicateHandler((IMeasurable x) => PropertyStore.e(x), StringConstants.H)
		},
		{
			StringConstants.q,
			new PredicateHandler((IMeasurable x) => PropertyStore.m(x), StringConstants.q)
		},
		{
			StringConstants.N,
			new PredicateHandler((IMeasurable x) => PropertyStore.k(x), StringConstants.N)
		},
		{
			StringConstants.A,
			new PredicateHandler((IMeasurable x) => PropertyStore.N(x), StringConstants.A)
		},
		{
			StringConstants.X,
			new PredicateHandler((IMeasurable x) => PropertyStore.v(x), StringConstants.X)
		},
		{
			StringConstants.P,
			new PredicateHandler((IMeasurable x) => PropertyStore.E(x), StringConstants.P)
		},
		{
			StringConstants.J,
			new PredicateHandler((IMeasurable x) => PropertyStore.H(x), StringConstants.J)
		},
		{
			StringConstants.g,
			new PredicateHandler((IMeasurable x) => PropertyStore.q(x), StringConstants.g)
		},
		{
			StringConstants.G,
			new PredicateHandler((IMeasurable x) => PropertyStore.A(x), StringConstants.G)
		},
		{
			StringConstants.K,
			new PredicateHandler((IMeasurable x) => PropertyStore.c(x), StringConstants.K)
		},
		{
			StringConstants.T,
			new PredicateHandler((IMeasurable x) => PropertyStore.x(x), StringConstants.T)
		},
		{
			StringConstants.n,
			new PredicateHandler((IMeasurable x) => PropertyStore.d(x), StringConstants.n)
		},
		{
			LookupKeys2.LookupKey01,
			new PredicateHandler((IMeasurable x) => PropertyStore.msz(x, LookupKeys2.LookupKey01), LookupKeys2.LookupKey01)
		},
		{
			LookupKeys2.LookupKey02,
			new PredicateHandler((IMeasurable x) => PropertyStore.msz(x, LookupKeys2.LookupKey02), LookupKeys2.LookupKey02)
		},
		{
			LookupKeys2.LookupKey05,
			new PredicateHandler((IMeasurable x) => ((CompletionOption)x).O && ((CompletionOption)x).C[0].m == ElementKind.Z, LookupKeys2.LookupKey05)
		},
		{
			LookupKeys2.LookupKey06,
			new PredicateHandler((IMeasurable x) => ((CompletionOption)x).O && ((CompletionOption)x).C[0].m == ElementKind.Z && ((CompletionOption)x).C[0].p.Length != 0, LookupKeys2.LookupKey06)
		}
	};

	/// <summary>
	/// Does nothing more; the field initializer has already filled the table.
	/// </summary>
	public HandlerRegistry()
	{
	}

	/// <summary>
	/// Throws ArgumentException when the name, ignoring case, is already present, so this cannot
	/// replace an existing rule.
	/// </summary>
	public void Register(string name, IRule model)
	{
		handlers.Add(name, model);
	}

	/// <summary>
	/// Returns the removed rule, or null when the name is absent, because TryGetValue leaves value
	/// at its default.
	/// </summary>
	public IRule Remove(string name)
	{
		if (handlers.TryGetValue(name, out var value))
		{
			handlers.Remove(name);
			return value;
		}
		return value;
	}

	/// <summary>
	/// Fallback that Find uses for unknown names; it returns null.
	/// </summary>
	protected IRule ResolveMissing(string name)
	{
		return null;
	}

	/// <summary>
	/// The lookup ignores case through the dictionary's comparer.
	/// </summary>
	public IRule Find(string name)
	{
		if (handlers.TryGetValue(name, out var value))
		{
			return value;
		}
		return ResolveMissing(name);
	}
}

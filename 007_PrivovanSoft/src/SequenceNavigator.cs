/*
 * Steps forward and backward through a sequence built from a root option. It stops only on items
 * that pass the filter's element-flag test and for which the callback returns Accept. The pair
 * current/atStart marks a position between items: true means just before current, false means just
 * after it. Every move re-enumerates the sequence from its start, so the cost grows with the
 * item's position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed partial class SequenceNavigator : EnumerableBase
{
	public SequenceNavigator(CompletionOption root, wS filter, TC callback)
	{
		this.source = root;
		this.filter = filter;
		// Without a callback, a shared delegate that accepts every option is created on first need
		// and reused by later navigators.
		this.cache = (callback ?? (SequenceNavigator.DefaultCacheHolder.SharedCache ?? (SequenceNavigator.DefaultCacheHolder.SharedCache = new TC(SequenceNavigator.DefaultCacheHolder.Instance.ReturnOne))));
		this.atStart = true;
		this.sequence = SequenceNavigator.CreateIterator(root);
		this.current = root;
	}

	public CompletionOption Source
	{
		get
		{
			return this.source;
		}
	}

	public wS Filter
	{
		get
		{
			return this.filter;
		}
	}

	public TC Cache
	{
		get
		{
			return this.cache;
		}
	}

	public CompletionOption Current
	{
		get
		{
			return this.current;
		}
	}

	public bool IsAtStart
	{
		get
		{
			return this.atStart;
		}
	}

	public CompletionOption MoveToNext()
	{
		SequenceNavigator.NextMatcher matcher = new SequenceNavigator.NextMatcher();
		matcher.nextItem = this.current;
		// When atStart is set, the position lies before current, so current itself is the first
		// candidate; otherwise the search begins after it.
		bool flag = this.atStart;
		do
		{
			if (!flag)
			{
				// Skips up to and including the candidate. The result is null if the candidate is
				// last or absent from the sequence; the move then returns null and leaves the
				// position unchanged.
				matcher.nextItem = this.sequence.SkipWhile(new Func<CompletionOption, bool>(matcher.IsNotNext)).Skip(1).FirstOrDefault<CompletionOption>();
			}
			if (matcher.nextItem == null)
			{
				return null;
			}
			flag = false;
		}
		while (!ExtensionHelpers.HasElementFlag(this.filter, matcher.nextItem) || this.cache(matcher.nextItem) != sS.Accept);
		this.atStart = false;
		this.current = matcher.nextItem;
		return matcher.nextItem;
	}

	public CompletionOption MoveToPrevious()
	{
		SequenceNavigator.PreviousMatcher matcher = new SequenceNavigator.PreviousMatcher();
		matcher.previousItem = this.current;
		bool flag = this.atStart;
		do
		{
			if (flag)
			{
				// TakeWhile stops at the candidate, so the last item taken is the one just before
				// it. The result is null if the candidate is first, and the sequence's last item
				// if the candidate is absent.
				matcher.previousItem = this.sequence.TakeWhile(new Func<CompletionOption, bool>(matcher.IsNotPrevious)).LastOrDefault<CompletionOption>();
			}
			if (matcher.previousItem == null)
			{
				return null;
			}
			flag = true;
		}
		while (!ExtensionHelpers.HasElementFlag(this.filter, matcher.previousItem) || this.cache(matcher.previousItem) != sS.Accept);
		this.atStart = true;
		this.current = matcher.previousItem;
		return matcher.previousItem;
	}

	private static IEnumerable<CompletionOption> CreateIterator(CompletionOption root)
	{
		SequenceNavigator.TokenIterator iterator = new SequenceNavigator.TokenIterator(-2);
		iterator.U = root;
		return iterator;
	}

	private readonly CompletionOption source;

	private readonly wS filter;

	private readonly TC cache;

	private readonly IEnumerable<CompletionOption> sequence;

	private CompletionOption current;

	private bool atStart;

	private sealed class PreviousMatcher
	{
		public PreviousMatcher()
		{
		}

		internal bool IsNotPrevious(CompletionOption option)
		{
			return option != this.previousItem;
		}

		public CompletionOption previousItem;
	}

	[Serializable]
	private sealed class DefaultCacheHolder
	{
		public DefaultCacheHolder()
		{
		}

		internal sS ReturnOne(CompletionOption option)
		{
			return sS.Accept;
		}

		public static TC SharedCache;

		public static readonly SequenceNavigator.DefaultCacheHolder Instance = new SequenceNavigator.DefaultCacheHolder();
	}

	private sealed class NextMatcher
	{
		public NextMatcher()
		{
		}

		internal bool IsNotNext(CompletionOption option)
		{
			return option != this.nextItem;
		}

		public CompletionOption nextItem;
	}
}

/*
 * Presents a CurveContext dictionary as a tree entry with a name, an optional title, page number,
 * creation and update times, a content stream, a parent and children. Each optional getter reads
 * one key from store and returns null when that key is absent or of another type. Each setter
 * writes a wrapped value, or removes the key on null, and for the title also on empty. Parents are
 * found through the CurveProperties.My key, and a root counts only when the topmost dictionary is
 * the state dictionary of the document's annotation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class TaggedEntry : LazyNode
{
	internal static TaggedEntry Wrap(CurveContext context)
	{
		// Goes through NodeResolver.Z with a factory that calls the private constructor.
		return NodeResolver.Z<TaggedEntry>((IDataScope)context, () => new TaggedEntry(context));
	}

	internal static TaggedEntry CreateNew()
	{
		// A fresh CurveContext from lia() is prepared with LJFgu() before it is wrapped.
		CurveContext context = CurveContext.lia();
		context.LJFgu();
		return TaggedEntry.Wrap(context);
	}

	internal override IDataScope GetLazyValue()
	{
		return this.store;
	}

	internal int? GetPageNumber()
	{
		// Returns null when kx is missing or not a number; otherwise the stored number is read
		// back through Z().
		EmphasisKind visitor = DictionaryAccess.C(this.store, CurveProperties.kx, true, new DataTag[]
		{
			DataTag.Number
		}) as EmphasisKind;
		bool flag = visitor == null;
		int? result;
		if (flag)
		{
			result = null;
		}
		else
		{
			result = new int?(visitor.Z());
		}
		return result;
	}

	internal void SetPageNumber(int? pageNumber)
	{
		if (pageNumber == null)
		{
			this.store.Remove(CurveProperties.kx);
		}
		else
		{
			this.store[CurveProperties.kx] = EmphasisKind.Z(pageNumber.GetValueOrDefault());
		}
	}

	internal bool IsRootOwned()
	{
		// True only when this store is the very dictionary the document's annotation holds as its
		// state; false when the document or the annotation is missing.
		bool flag = ((ContextHost)this.store).LJFgZ() != null && ((ContextHost)this.store).LJFgZ().idz() != null;
		return flag && ((ContextHost)this.store).LJFgZ().idz().StateDictionary() == this.store;
	}

	public DateTimeOffset? GetCreatedAt()
	{
		ObjectNode visitor = DictionaryAccess.C(this.store, CurveProperties.Cg, true, new DataTag[]
		{
			DataTag.String
		}) as ObjectNode;
		bool flag = visitor == null;
		DateTimeOffset? result;
		if (flag)
		{
			result = null;
		}
		else
		{
			result = visitor.ibg();
		}
		return result;
	}

	public void SetCreatedAt(DateTimeOffset? createdAt)
	{
		if (createdAt == null)
		{
			this.store.Remove(CurveProperties.Cg);
		}
		else
		{
			this.store[CurveProperties.Cg] = ObjectNode.Z(createdAt.GetValueOrDefault());
		}
	}

	public string GetTitle()
	{
		ObjectNode visitor = DictionaryAccess.C(this.store, CurveProperties.Tg, true, new DataTag[]
		{
			DataTag.String
		}) as ObjectNode;
		bool flag = visitor == null;
		string result;
		if (flag)
		{
			result = null;
		}
		else
		{
			result = visitor.ToString();
		}
		return result;
	}

	public void SetTitle(string title)
	{
		// An empty title removes Tg just as null does.
		if (string.IsNullOrEmpty(title))
		{
			this.store.Remove(CurveProperties.Tg);
		}
		else
		{
			this.store[CurveProperties.Tg] = ObjectNode.Z(title);
		}
	}

	public NamedEntryList GetChildSelector()
	{
		return this.childSelector;
	}

	public ma GetParentSelector()
	{
		return this.parentSelector;
	}

	public DateTimeOffset? GetUpdatedAt()
	{
		ObjectNode visitor = DictionaryAccess.C(this.store, CurveProperties.q2, true, new DataTag[]
		{
			DataTag.String
		}) as ObjectNode;
		bool flag = visitor == null;
		DateTimeOffset? result;
		if (flag)
		{
			result = null;
		}
		else
		{
			result = visitor.ibg();
		}
		return result;
	}

	public void SetUpdatedAt(DateTimeOffset? updatedAt)
	{
		if (updatedAt == null)
		{
			this.store.Remove(CurveProperties.q2);
		}
		else
		{
			this.store[CurveProperties.q2] = ObjectNode.Z(updatedAt.GetValueOrDefault());
		}
	}

	public string GetName()
	{
		// Unlike the optional getters, this casts the lookup result directly: a null result throws
		// at ToString and a non-ObjectNode value throws at the cast.
		return ((ObjectNode)DictionaryAccess.C(this.store, CurveProperties.T2, new DataTag[]
		{
			DataTag.String
		})).ToString();
	}

	public void SetName(string name)
	{
		// Empty names are rejected as well as null.
		if (string.IsNullOrEmpty(name))
		{
			throw new ArgumentNullException(StringTable.Z(-1807016793));
		}
		this.store[CurveProperties.T2] = ObjectNode.Z(name);
	}

	public TaggedEntry GetParent()
	{
		CurveContext visitor = (CurveContext)DictionaryAccess.C(this.store, CurveProperties.My, true, new DataTag[]
		{
			DataTag.Dictionary
		});
		// A parent that is the annotation's state dictionary is hidden, so top-level entries
		// report no parent.
		bool flag = visitor == null || (((ContextHost)this.store).LJFgZ() != null && ((ContextHost)this.store).LJFgZ().idz() != null && ((ContextHost)this.store).LJFgZ().idz().StateDictionary() == visitor);
		TaggedEntry result;
		if (flag)
		{
			result = null;
		}
		else
		{
			result = TaggedEntry.Wrap(visitor);
		}
		return result;
	}

	public ta GetChildren()
	{
		return this.children;
	}

	public dO GetContent()
	{
		PdfStream visitor = DictionaryAccess.C(this.store, CurveProperties.Qw, true, new DataTag[]
		{
			DataTag.Stream
		}) as PdfStream;
		bool flag = visitor == null;
		dO result;
		if (flag)
		{
			result = null;
		}
		else
		{
			result = dO.Z(visitor);
		}
		return result;
	}

	public void SetContent(dO content)
	{
		if (content == null)
		{
			this.store.Remove(CurveProperties.Qw);
		}
		else
		{
			// The content wrapper is resolved to its context, and the result of Z() on that
			// context is stored under Qw.
			this.store[CurveProperties.Qw] = ((ContextHost)NodeResolver.Z((LazyNode)content)).Z();
		}
	}

	public override string ToString()
	{
		int? num = this.GetPageNumber();
		string text = this.GetName();
		// Result is the name plus a fixed separator, followed by the page number between two table
		// strings when one is set; with no page number the suffix is empty.
		string arg = StringTable.Z(-1806754316);
		string arg2;
		if (num == null)
		{
			arg2 = string.Empty;
		}
		else
		{
			arg2 = $"{StringTable.Z(-1807016804)}{num.Value}{StringTable.Z(-1806760919)}";
		}
		return text + arg + arg2;
	}

	internal DocumentAnnotation GetRoot()
	{
		CurveContext current = NodeResolver.Z((LazyNode)this);
		// Walks up through the My keys to the topmost dictionary; an entry with no parent is its
		// own top.
		for (;;)
		{
			CurveContext parent = DictionaryAccess.C(current, CurveProperties.My, true, new DataTag[]
			{
				DataTag.Dictionary
			}) as CurveContext;
			if (parent == null)
			{
				break;
			}
			current = parent;
		}
		DocumentModel document = ((ContextHost)current).LJFgZ();
		if (document != null)
		{
			DocumentAnnotation annotation = document.idz();
			// The annotation is returned only when its state dictionary is that topmost
			// dictionary; otherwise the result is null.
			if (annotation != null && annotation.StateDictionary() == current)
			{
				return annotation;
			}
		}
		return null;
	}

	internal IEnumerable<TaggedEntry> EnumerateChildren(bool includeSelf)
	{
		// Lazy depth-first pre-order in which each entry precedes its subtree: A with children B
		// (which has child D) and C yields A, B, D, C. includeSelf only affects the first entry,
		// because children are always enumerated with themselves.
		if (includeSelf)
		{
			yield return this;
		}
		foreach (TaggedEntry entry in this.children.SelectMany(st => st.EnumerateChildren(true)))
		{
			yield return entry;
		}
	}

	private TaggedEntry(CurveContext context)
	{
		this.store = context;
		// Both selectors capture this entry, and the child list is built over the same store, so
		// all three work on its state.
		this.parentSelector = new ma((bool u) => this);
		this.childSelector = new NamedEntryList((bool u) => this);
		this.children = new ta(this.store);
	}

	private readonly CurveContext store;

	private readonly NamedEntryList childSelector;

	private readonly ma parentSelector;

	private readonly ta children;
}

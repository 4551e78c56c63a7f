/*
 * Keeps a case-insensitive map from names to NodeSlots, where each name has four style slots:
 * regular, bold, italic and bold-italic. GetOrCreate fills the slots, and the first item stored in
 * a slot stays there. Resolve looks a name up in stages: an exact key, then word-prefix scoring,
 * then a whole-string prefix match. If those fail it retries the regular style, then falls back to
 * a slot set the caller supplies. Names that match nothing are recorded in MissingNameLog.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

internal class FuzzyNameIndex : IEnumerable<NodeSlots>,IEnumerable
{
	/// <summary>
	/// Keys are lowercased with the invariant culture, while the NodeSlots built in GetOrCreate
	/// keep the item's original name.
	/// </summary>
	private readonly ConcurrentDictionary<string,NodeSlots> entries;

	public FuzzyNameIndex()
	{
		entries=new ConcurrentDictionary<string,NodeSlots>();
	}

	/// <summary>
	/// Both flags pick the fourth slot, bold alone the second, italic alone the third, and neither
	/// the first. An occupied slot is never overwritten, so the first item stored for a name and
	/// style wins. The slot set is returned either way.
	/// </summary>
	public NodeSlots GetOrCreate(BitIndexReader item,bool bold,bool italic)
	{
		string key=item.GetName().ToLowerInvariant();
		NodeSlots slots;
		if(!entries.TryGetValue(key,out slots))
		{
			slots=new NodeSlots(item.GetName());
			entries[key]=slots;
		}
		if(bold&&italic)
		{
			if(slots.GetFourth()==null)
			{
				slots.SetFourth(item);
			}
		}
		else if(bold)
		{
			if(slots.GetSecond()==null)
			{
				slots.SetSecond(item);
			}
		}
		else if(italic)
		{
			if(slots.GetThird()==null)
			{
				slots.SetThird(item);
			}
		}
		else if(slots.GetFirst()==null)
		{
			slots.SetFirst(item);
		}

		return slots;
	}

	/// <summary>
	/// Takes the style flags from the item's own IsBold and IsItalic.
	/// </summary>
	public NodeSlots GetOrCreate(BitIndexReader item)
	{
		return this.GetOrCreate(item,item.IsBold(),item.IsItalic());
	}

	/// <summary>
	/// Does an exact case-insensitive lookup only, with no fuzzy matching; a null or blank name
	/// gives null.
	/// </summary>
	public NodeSlots Find(string name)
	{
		if(string.IsNullOrWhiteSpace(name))
		{
			return null;
		}
		NodeSlots slots;
		if(entries.TryGetValue(name.ToLowerInvariant(),out slots))
		{
			return slots;
		}

		return null;
	}

	public bool Contains2(string name)
	{
		return this.Find(name)!=null;
	}

	/// <summary>
	/// Overwrites any entry that has the same lowercased name.
	/// </summary>
	protected void Register(string name,NodeSlots slots)
	{
		entries[name.ToLowerInvariant()]=slots;
	}

	/// <summary>
	/// Yields only the values, in dictionary order, not sorted.
	/// </summary>
	IEnumerator<NodeSlots> System.Collections.Generic.IEnumerable<NodeSlots>.GetEnumerator()
	{
		return entries.Values.GetEnumerator();
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return entries.Values.GetEnumerator();
	}

	/// <summary>
	/// Counts equal leading characters; for example "arial" and "arimo" give 3.
	/// </summary>
	private static int CommonPrefixLength(string first,string second)
	{
		int length=0;

		while(length<first.Length&&length<second.Length&&first[length]==second[length])
		{
			length++;
		}
		return length;
	}

	private BitIndexReader ResolveCore(string name,bool bold,bool italic,bool fuzzy,System.Func<NodeSlots,bool> filter)
	{
		if(string.IsNullOrWhiteSpace(name))
		{
			return null;
		}
		name=name.ToLowerInvariant();
		NodeSlots match;
		ConcurrentDictionary<string,NodeSlots> map=entries;
		match=null;
		// An exact hit returns the requested style's slot even if it is null and skips fuzzy
		// search, leaving Resolve to supply a fallback.
		if(map.TryGetValue(name,out match))
		{
			if(bold&&italic)
			{
				return match.GetFourth();
			}
			if(bold)
			{
				return match.GetSecond();
			}
			if(italic)
			{
				return match.GetThird();
			}
			return match.GetFirst();
		}
		if(!fuzzy)
		{
			return null;
		}

		string[] words=name.Split(new[]
		{
			' '
		},StringSplitOptions.RemoveEmptyEntries);
		int bestScore=0;

		// Candidates come in ascending key length, and only a strictly higher score replaces the
		// match, so the shorter key wins ties.
		foreach(WordMatch<NodeSlots,string[]> candidate in map.OrderBy(pair=>pair.Key.Length).Select(pair=>new WordMatch<NodeSlots,string[]>(pair.Value,pair.Key.Split(new[]
		{
			' '
		},StringSplitOptions.RemoveEmptyEntries))))
		{
			if(filter==null||filter(candidate.GetItem()))
			{
				int score=0;
				int lastIndex=-1;
				int matchedWords=0;
				for(int i=0;i<words.Length;i++)
				{
					int best=0;
					// Each query word searches only the candidate words after the last matched
					// one, so word order matters. A shared prefix must be longer than 2 characters
					// to count.
					for(int j=lastIndex+1;j<candidate.GetWords().Length;j++)
					{
						int prefix=CommonPrefixLength(words[i],candidate.GetWords()[j]);
						if(prefix>2&&best<prefix)
						{
							best=prefix;
							lastIndex=j;
						}
					}

					if(best>0)
					{
						matchedWords++;
					}
					score+=best;
				}
				// For example, "times new" against "times new roman" scores 5+3=8 with 2 of 3
				// words matched (0.67), so it is accepted.
				if((double)matchedWords/candidate.GetWords().Length>=0.5&&score>4&&bestScore<score)
				{
					bestScore=score;
					match=candidate.GetItem();
				}
			}
		}
		if(match==null)
		{
			// Removes a table string from both sides and compares whole prefixes. The prefix must
			// be at least 6 characters long, or the query's length if that is shorter.
			string compact=name.Replace(StringTable.GetString(-2022025745),string.Empty).ToLower();
			int prefixLength=0;
			int bestPrefix=0;
			int minPrefix=compact.Length>6 ? 6 : compact.Length;
			foreach(KeyValuePair<string,NodeSlots> pair in map.OrderBy(entry=>entry.Value.GetDisplayName()?.Length??entry.Key.Length))
			{
				if(filter==null||filter(pair.Value))
				{
					prefixLength=CommonPrefixLength(pair.Key.Replace(StringTable.GetString(-2022025745),string.Empty).ToLower(),compact);
					if(prefixLength>=minPrefix&&prefixLength>bestPrefix)
					{
						bestPrefix=prefixLength;
						match=pair.Value;
					}
				}
			}
			if(match==null)
			{
				// Logs the name, first letter uppercased, once per distinct name, and only when
				// the index is non-empty and the name is longer than 3 characters.
				if(map.Count>0&&!string.IsNullOrEmpty(name)&&name.Length>3)
				{
					string missing=char.ToUpper(name[0])+name.Substring(1);
					if(!MissingNameLog.GetNames().Contains(missing))
					{
						MissingNameLog.GetNames().Add(missing);
					}
				}
				return null;
			}
		}

		// Fuzzy matches always return the regular slot, whatever style was asked for.
		return match.GetFirst();
	}

	/// <summary>
	/// Tries the requested style, then the regular style if fallbackToRegular is set, then the
	/// fallback set's slot for the style or else its first slot.
	/// </summary>
	public BitIndexReader Resolve(string name,bool bold,bool italic,bool fuzzy,bool fallbackToRegular,NodeSlots fallback,System.Func<NodeSlots,bool> filter)
	{
		try
		{
			BitIndexReader result=this.ResolveCore(name,bold,italic,fuzzy,filter);
			if(result==null)
			{
				if(fallbackToRegular)
				{
					result=this.ResolveCore(name,false,false,fuzzy,filter);
				}

				if(result==null&&fallback!=null)
				{
					if(bold&&italic&&fallback.GetFourth()!=null)
					{
						return fallback.GetFourth();
					}
					if(bold&&fallback.GetSecond()!=null)
					{
						return fallback.GetSecond();
					}
					if(italic&&fallback.GetThird()!=null)
					{
						return fallback.GetThird();
					}
					return fallback.GetFirst();
				}
			}
			return result;
		}
		catch
		{
			// An exception during lookup is swallowed, and the fallback set is used in the same
			// order.
			if(fallback==null)
			{
				return null;
			}
			if(bold&&italic&&fallback.GetFourth()!=null)
			{
				return fallback.GetFourth();
			}
			if(bold&&fallback.GetSecond()!=null)
			{
				return fallback.GetSecond();
			}
			if(italic&&fallback.GetThird()!=null)
			{
				return fallback.GetThird();
			}
			return fallback.GetFirst();
		}
	}
}

/*
 * Holds three helpers. The first lazily walks a CompletionOption and its filtered children. The
 * second flattens a SkiaSharp path into arrays of transformed points, one array per subpath. The
 * third is SegmentList, which returns its five stored segments and has a nested accessor that
 * keeps six dictionaries on its owner element. The primary dictionary can sit directly under
 * DirectEntry or inside an EntryGroup dictionary, while the other five live only inside
 * EntryGroup. Each setter creates EntryGroup when needed, and each clear removes EntryGroup once
 * it becomes empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

internal sealed class SequenceNavigator : EnumerableBase
{
	/// <summary>
	/// Nothing runs until enumeration starts. Start comes first, followed by whatever
	/// FilterChildren returns when called with true and null.
	/// </summary>
	internal static System.Collections.Generic.IEnumerable<CompletionOption> CreateIterator(CompletionOption start) {
		yield return start;
		foreach(CompletionOption option in ExtensionHelpers.FilterChildren<CompletionOption>(start, true, null))
		{
			yield return option;
		}
	}
}

internal static partial class PathFlattener
{
	/// <summary>
	/// Runs lazily, one array per subpath. A subpath's points are emitted when the next Move
	/// arrives, and the last subpath is emitted after Done. The finally block disposes the raw
	/// iterator even when a caller stops enumerating early, because foreach disposes the
	/// enumerator.
	/// </summary>
	public static System.Collections.Generic.IEnumerable<PageSize[]> FlattenPath(this SKPath path, AffineMatrix matrix) {
		// The state carries the matrix that the transform methods apply to every emitted point.
		FlattenState state = new FlattenState();
		state.matrix = matrix;
		SKPath.RawIterator iterator = path.CreateRawIterator();
		try
		{
			// Four slots hold the largest verb, a cubic, which supplies four points.
			SKPoint[] points = new SKPoint[4];
			List<PageSize> polygon = new List<PageSize>();
			SKPathVerb verb = SKPathVerb.Move;
			PageSize start = default(PageSize);
			while((verb = iterator.Next(points)) != SKPathVerb.Done)
			{
				switch (verb) {
					case SKPathVerb.Move:
						// Only the first Move finds the list empty. A Move that follows another
						// Move emits a one-point array.
						if (polygon.Count > 0)
						{
							yield return polygon.Select(state.Transform).ToArray();
						}
						polygon.Clear();
						start = PathFlattener.ToPoint(points[0]);
						polygon.Add(start);
					break; 
					// Both points the iterator supplies for the line verb are appended.
					case SKPathVerb.Line:
						polygon.Add(PathFlattener.ToPoint(points[0]));
						polygon.Add(PathFlattener.ToPoint(points[1]));
					break; 
					case SKPathVerb.Quad:
						// Curves are replaced by the point sequences GraphTraversal.Flatten
						// produces; the conic overload also gets the iterator's current conic
						// weight.
						polygon.AddRange(GraphTraversal.Flatten(PathFlattener.ToPoint(points[0]), PathFlattener.ToPoint(points[1]), PathFlattener.ToPoint(points[2])));
					break; 
					case SKPathVerb.Conic:
						polygon.AddRange(GraphTraversal.Flatten(PathFlattener.ToPoint(points[0]), PathFlattener.ToPoint(points[1]), PathFlattener.ToPoint(points[2]), iterator.ConicWeight()));
					break; 
					case SKPathVerb.Cubic:
						polygon.AddRange(GraphTraversal.Flatten(PathFlattener.ToPoint(points[0]), PathFlattener.ToPoint(points[1]), PathFlattener.ToPoint(points[2]), PathFlattener.ToPoint(points[3])));
					break; 
					// Close appends the subpath's starting point again, so the ring ends where it
					// began.
					case SKPathVerb.Close:
						polygon.Add(start);
					break; 
				}
			}
			// Emits the subpath still pending when Done is reached; without this the last subpath
			// would be lost.
			if (polygon.Count > 0)
			{
				yield return polygon.Select(state.TransformPoint).ToArray();
			}
			points = null;
			polygon = null;
		}
		finally
		{
			if(iterator != null)
			{
				((System.IDisposable) iterator).Dispose();
			}
		}
	}
}

internal sealed partial class SegmentList : AnnotationList, System.Collections.IList, System.Collections.Generic.IList<TypedObjectBase>	{
	/// <summary>
	/// Returns firstSegment without adding anything; the four getters below do the same for the
	/// other segment fields.
	/// </summary>
	public AnnotationList AddLineBreak()
	{
		return firstSegment;
	}
	
	public AnnotationList GetSecondSegment()
	{
		return secondSegment;
	}
	
	public AnnotationList GetThirdSegment()
	{
		return thirdSegment;
	}
	
	public AnnotationList GetFourthSegment()
	{
		return fourthSegment;
	}
	
	public AnnotationList GetFifthSegment()
	{
		return fifthSegment;
	}
	
	private sealed partial class DictionaryAccessor {
		public DictionaryAccessor() {
		}

		/// <summary>
		/// Prefers a dictionary stored directly under DirectEntry. Otherwise it reads PrimaryKey
		/// inside EntryGroup, and returns null when EntryGroup is absent. The explicit cast throws
		/// if PrimaryKey resolves to something other than a HashDictionary.
		/// </summary>
		internal HashDictionary GetPrimary()
		{
			HashDictionary result;
			if ((DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)owner), Symbol.DirectEntry, true, new ValueKind[] { ValueKind.Dictionary }) is HashDictionary direct))
			{
				result = direct;
			}
			else
			{
				HashDictionary group = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)owner), Symbol.EntryGroup, true, new ValueKind[] { ValueKind.Dictionary }) as HashDictionary;
				result = ((group != null) ? ((HashDictionary)DictionaryChain.GetResolvedValue(group, Symbol.PrimaryKey, true, new ValueKind[] { ValueKind.Dictionary })) : null);
			}
			return result;
		}

		/// <summary>
		/// Writes only DirectEntry. A PrimaryKey left inside EntryGroup stays in place but is
		/// hidden, because GetPrimary checks DirectEntry first.
		/// </summary>
		internal void SetPrimary(HashDictionary value)
		{
			ElementExtensions2.AsYhElement((DeferredBase)owner)[Symbol.DirectEntry] = value.WithReadOnly(true);
		}

		/// <summary>
		/// Clears both places the primary can live. If removing PrimaryKey leaves EntryGroup with
		/// no keys, EntryGroup itself is removed from the owner.
		/// </summary>
		internal void ClearPrimary()
		{
			ElementExtensions2.AsYhElement((DeferredBase)owner).Remove(Symbol.DirectEntry);
			HashDictionary group = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)owner), Symbol.EntryGroup, true, new ValueKind[] { ValueKind.Dictionary }) as HashDictionary;
			if (group != null)
			{
				group.Remove(Symbol.PrimaryKey);
				if (group.Count == 0)
				{
					ElementExtensions2.AsYhElement((DeferredBase)owner).Remove(Symbol.EntryGroup);
				}
			}
		}

		/// <summary>
		/// The secondary lives only inside EntryGroup, so a missing group gives null. The explicit
		/// cast throws on a non-dictionary value.
		/// </summary>
		internal HashDictionary GetSecondary()
		{
			HashDictionary result;
			if (!((DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)owner), Symbol.EntryGroup, true, new ValueKind[] { ValueKind.Dictionary }) is HashDictionary group)))
			{
				result = null;
			}
			else
			{
				result = (HashDictionary)DictionaryChain.GetResolvedValue(group, Symbol.SecondaryKey, true, new ValueKind[] { ValueKind.Dictionary });
			}
			return result;
		}

		/// <summary>
		/// Creates an empty EntryGroup on the owner when none resolves, then stores the value under
		/// SecondaryKey.
		/// </summary>
		internal void SetSecondary(HashDictionary value)
		{
			HashDictionary group = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)owner), Symbol.EntryGroup, true, new ValueKind[] { ValueKind.Dictionary }) as HashDictionary;
			if (group == null)
			{
				group = HashDictionary.CreateDefault();
				ElementExtensions2.AsYhElement((DeferredBase)owner)[Symbol.EntryGroup] = group.WithReadOnly(true);
			}
			group[Symbol.SecondaryKey] = value.WithReadOnly(true);
		}

		/// <summary>
		/// Removes SecondaryKey and drops EntryGroup when that was its last key, so no empty group
		/// is left on the owner.
		/// </summary>
		internal void ClearSecondary()
		{
			HashDictionary group = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)owner), Symbol.EntryGroup, true, new ValueKind[] { ValueKind.Dictionary }) as HashDictionary;
			if (group != null)
			{
				group.Remove(Symbol.SecondaryKey);
				if (group.Count == 0)
				{
					ElementExtensions2.AsYhElement((DeferredBase)owner).Remove(Symbol.EntryGroup);
				}
			}
		}

		/// <summary>
		/// Same lookup as GetSecondary, under TertiaryKey.
		/// </summary>
		internal HashDictionary GetTertiary()
		{
			HashDictionary result;
			if (!((DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)owner), Symbol.EntryGroup, true, new ValueKind[] { ValueKind.Dictionary }) is HashDictionary group)))
			{
				result = null;
			}
			else
			{
				result = (HashDictionary)DictionaryChain.GetResolvedValue(group, Symbol.TertiaryKey, true, new ValueKind[] { ValueKind.Dictionary });
			}
			return result;
		}

		/// <summary>
		/// Same create-on-demand pattern as SetSecondary, under TertiaryKey.
		/// </summary>
		internal void SetTertiary(HashDictionary value)
		{
			HashDictionary group = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)owner), Symbol.EntryGroup, true, new ValueKind[] { ValueKind.Dictionary }) as HashDictionary;
			if (group == null)
			{
				group = HashDictionary.CreateDefault();
				ElementExtensions2.AsYhElement((DeferredBase)owner)[Symbol.EntryGroup] = group.WithReadOnly(true);
			}
			group[Symbol.TertiaryKey] = value.WithReadOnly(true);
		}

		/// <summary>
		/// Same cleanup as ClearSecondary: EntryGroup goes once TertiaryKey was its last entry.
		/// </summary>
		internal void ClearTertiary()
		{
			HashDictionary group = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)owner), Symbol.EntryGroup, true, new ValueKind[] { ValueKind.Dictionary }) as HashDictionary;
			if (group != null)
			{
				group.Remove(Symbol.TertiaryKey);
				if (group.Count == 0)
				{
					ElementExtensions2.AsYhElement((DeferredBase)owner).Remove(Symbol.EntryGroup);
				}
			}
		}

		/// <summary>
		/// Same lookup as GetSecondary, under QuaternaryKey.
		/// </summary>
		internal HashDictionary GetQuaternary()
		{
			HashDictionary result;
			if (!((DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)owner), Symbol.EntryGroup, true, new ValueKind[] { ValueKind.Dictionary }) is HashDictionary group)))
			{
				result = null;
			}
			else
			{
				result = (HashDictionary)DictionaryChain.GetResolvedValue(group, Symbol.QuaternaryKey, true, new ValueKind[] { ValueKind.Dictionary });
			}
			return result;
		}

		/// <summary>
		/// Same create-on-demand pattern as SetSecondary, under QuaternaryKey.
		/// </summary>
		internal void SetQuaternary(HashDictionary value)
		{
			HashDictionary group = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)owner), Symbol.EntryGroup, true, new ValueKind[] { ValueKind.Dictionary }) as HashDictionary;
			if (group == null)
			{
				group = HashDictionary.CreateDefault();
				ElementExtensions2.AsYhElement((DeferredBase)owner)[Symbol.EntryGroup] = group.WithReadOnly(true);
			}
			group[Symbol.QuaternaryKey] = value.WithReadOnly(true);
		}

		/// <summary>
		/// Removes QuaternaryKey, then drops EntryGroup if it became empty.
		/// </summary>
		internal void ClearQuaternary()
		{
			HashDictionary group = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)owner), Symbol.EntryGroup, true, new ValueKind[] { ValueKind.Dictionary }) as HashDictionary;
			if (group != null)
			{
				group.Remove(Symbol.QuaternaryKey);
				if (group.Count == 0)
				{
					ElementExtensions2.AsYhElement((DeferredBase)owner).Remove(Symbol.EntryGroup);
				}
			}
		}

		/// <summary>
		/// Same lookup as GetSecondary, under QuinaryKey.
		/// </summary>
		internal HashDictionary GetQuinary()
		{
			HashDictionary result;
			if (!((DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)owner), Symbol.EntryGroup, true, new ValueKind[] { ValueKind.Dictionary }) is HashDictionary group)))
			{
				result = null;
			}
			else
			{
				result = (HashDictionary)DictionaryChain.GetResolvedValue(group, Symbol.QuinaryKey, true, new ValueKind[] { ValueKind.Dictionary });
			}
			return result;
		}

		/// <summary>
		/// Same create-on-demand pattern as SetSecondary, under QuinaryKey.
		/// </summary>
		internal void SetQuinary(HashDictionary value)
		{
			HashDictionary group = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)owner), Symbol.EntryGroup, true, new ValueKind[] { ValueKind.Dictionary }) as HashDictionary;
			if (group == null)
			{
				group = HashDictionary.CreateDefault();
				ElementExtensions2.AsYhElement((DeferredBase)owner)[Symbol.EntryGroup] = group.WithReadOnly(true);
			}
			group[Symbol.QuinaryKey] = value.WithReadOnly(true);
		}

		/// <summary>
		/// Removes QuinaryKey, then drops EntryGroup if it became empty.
		/// </summary>
		internal void ClearQuinary()
		{
			HashDictionary group = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)owner), Symbol.EntryGroup, true, new ValueKind[] { ValueKind.Dictionary }) as HashDictionary;
			if (group != null)
			{
				group.Remove(Symbol.QuinaryKey);
				if (group.Count == 0)
				{
					ElementExtensions2.AsYhElement((DeferredBase)owner).Remove(Symbol.EntryGroup);
				}
			}
		}

		/// <summary>
		/// Same lookup as GetSecondary, under SenaryKey.
		/// </summary>
		internal HashDictionary GetSenary()
		{
			HashDictionary result;
			if (!((DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)owner), Symbol.EntryGroup, true, new ValueKind[] { ValueKind.Dictionary }) is HashDictionary group)))
			{
				result = null;
			}
			else
			{
				result = (HashDictionary)DictionaryChain.GetResolvedValue(group, Symbol.SenaryKey, true, new ValueKind[] { ValueKind.Dictionary });
			}
			return result;
		}

		/// <summary>
		/// Same create-on-demand pattern as SetSecondary, under SenaryKey.
		/// </summary>
		internal void SetSenary(HashDictionary value)
		{
			HashDictionary group = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)owner), Symbol.EntryGroup, true, new ValueKind[] { ValueKind.Dictionary }) as HashDictionary;
			if (group == null)
			{
				group = HashDictionary.CreateDefault();
				ElementExtensions2.AsYhElement((DeferredBase)owner)[Symbol.EntryGroup] = group.WithReadOnly(true);
			}
			group[Symbol.SenaryKey] = value.WithReadOnly(true);
		}

		/// <summary>
		/// Removes SenaryKey, then drops EntryGroup if it became empty.
		/// </summary>
		internal void ClearSenary()
		{
			HashDictionary group = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)owner), Symbol.EntryGroup, true, new ValueKind[] { ValueKind.Dictionary }) as HashDictionary;
			if (group != null)
			{
				group.Remove(Symbol.SenaryKey);
				if (group.Count == 0)
				{
					ElementExtensions2.AsYhElement((DeferredBase)owner).Remove(Symbol.EntryGroup);
				}
			}
		}
	}
}

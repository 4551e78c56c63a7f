using System;
using SkiaSharp;
using System.Linq;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Base class for PDF stream filters.
/// </summary>
internal abstract class FilterBase2{
	// Wrapped empty PDF dictionary.
	readonly static HashDictionary NullByte = HashDictionary.CreateDefault();

	// Parent PDF dictionary.
	HashDictionary valueDic;

	// Filter's position in the dictionary.
	int index = -1;

	/// <summary>
	/// Encode wraps any exception from this in a ParseException and never passes it an empty array.
	/// </summary>
	private protected abstract byte[] EncodeCore(byte[] ba);

	/// <summary>
	/// Decode has no empty-input shortcut, so implementations receive zero-length arrays too.
	/// </summary>
	private protected abstract byte[] DecodeCore(byte[] ba);

	/// <summary>
	/// Protect default implicit constructor from public access. 
	/// Important to show that this is an abstract class.
	/// </summary>
	private protected FilterBase2 () {}

	/// <summary>
	/// Accesses the filter name at this position.
	/// </summary>
	internal virtual Symbol ResolveType () {
		// An unattached filter (no parent dictionary, or a negative index) resolves to Empty
		// instead of throwing.
		if (valueDic == null || index < 0) {
			return Symbol.Empty;
		}
		VisitableNode value = DictionaryChain.GetResolvedValue(valueDic, Symbol.Filter, true,
			new ValueKind[] { ValueKind.Name, ValueKind.Array });

		// A single name counts only for index 0. An array is indexed by this filter's position,
		// and a non-name entry there yields Empty.
		if (value is Symbol) {
			if (index == 0) {
				return (Symbol) value;
			}
		}
		else {
			NodeList2 target = value as NodeList2;
			if (target != null && index < target.Count) {
				Symbol type = target[index] as Symbol;	
				if (type != null) {
					return type;
				}
			}
		}
		return Symbol.Empty;
	}

	/// <summary>
	/// Compares the underlying dictionaries as a whole and not the position within the dictionary.
	/// </summary>
	public sealed override bool Equals (object obj) {
		// Equality rests on the hash of the resolved filter name, so the same filter at different
		// positions compares equal.
		if (!(obj is FilterBase2)) {
			return false;
		}
		if (this == obj) {
			return true;
		}
		// Objects must be equal but index may differ
		return ((FilterBase2) obj).GetHashCode() == GetHashCode();
	}

	/// <summary>
	/// Dictionary hash code.
	/// </summary>
	public sealed override int GetHashCode () {
		return ResolveType().GetHashCode();
	}

	/// <summary>
	/// Dictionary.
	/// </summary>
	public sealed override string ToString () {
		return ResolveType().ToString();
	}

	internal byte[] Encode(byte[] ba) {
		try {
			// Empty input is returned as the same array without calling EncodeCore.
			return ba.Length == 0 ? ba : EncodeCore(ba);
		}
		catch (Exception ex) {
			// The filter name becomes the exception message and the original failure is kept as
			// the inner exception.
			throw new ParseException(ToString(), ex);
		}	
	}

	internal byte[] Decode(byte[] ba) {
		try {
			return DecodeCore(ba);
		}
		catch (Exception ex) {
			throw new ParseException(ToString(), ex);
		}
	}

	/// <summary>
	/// Accesses the decode parameters dictionary.
	/// </summary>
	/// <remarks>Creates the dictionary if missing and requested.</remarks>
	internal HashDictionary GetOrCreateValue (bool create) {
		// Every unattached call returns the one shared static dictionary instance.
		if (valueDic == null || index < 0) {
			return NullByte;
		}
		NodeList2 array;
		// The long DecodeParms key wins. The short key is read only when the long one resolves to
		// nothing. Writes below always target DecodeParms.
		VisitableNode value = DictionaryChain.GetResolvedValue
			(valueDic, Symbol.DecodeParms, true, new ValueKind[] { ValueKind.Array, ValueKind.Dictionary })
			?? DictionaryChain.GetResolvedValue
			(valueDic, Symbol.DecodeParmsShort, true, new ValueKind[] { ValueKind.Array, ValueKind.Dictionary });

		if ((array = value as NodeList2) != null) {
			if (index < array.Count) {
				// The entry is passed through CanMerge before its type is checked.
				value = array[index].CanMerge();
				
				// Skip further if there is a dictionary.
				HashDictionary dic = value as HashDictionary;
				if (dic != null) {
					return dic;
				}
				// Create this dictionary if missing and requested.
				if (value is NullHandler2) {
					// A null slot is replaced in place by a new dictionary only when creation is
					// requested.
					if (create) {	
						dic = HashDictionary.CreateDefault();
						array[index] = dic;
						return dic;
					}
					return NullByte;
				}
				// Throw an exception if the existing value isn't a dictionary.
				throw BoundCall.CreateOrdered(array, index, value, new ValueKind[] { ValueKind.Dictionary, ValueKind.Null });
			}
			if (create) {
				// Pads with nulls so the new dictionary lands exactly at index. For example, index
				// 3 with Count 1 adds two nulls, then the dictionary at 3.
				while (index > array.Count) {
					// Close indexes gap using the default (null) value.
					array.Add(VisitableNode.GetEmpty());				
				}
				// Append a new dictionary at the end.
				HashDictionary newarray = HashDictionary.CreateDefault();
				array.Add(newarray);
				return newarray;
			}
			return NullByte;
		}
		
		HashDictionary dic2;
		if ((dic2 = value as HashDictionary) != null) {
			if (index == 0) {
				// Return the same dictionary.
				return dic2;
			}
			if (!create) {
				return NullByte;
			}
			// Return a new dictionary inside a new array.
			NodeList2 newArray = NodeList2.CreateWithCapacity(index + 1);
			// A lone dictionary becomes element 0 of a new array. For example, index 2 gives [old,
			// null, new].
			newArray.Add(dic2.SetLocked(true));
			for (int i = 1; i < index; i++) {
				newArray.Add(VisitableNode.GetEmpty());
			}
			HashDictionary dic = HashDictionary.CreateDefault();
			newArray.Add(dic);
			
			// This overwrites DecodeParms even when the value was found under the short key.
			valueDic[Symbol.DecodeParms] = newArray;
			return dic;
		}
		if (create) {
			HashDictionary dic = HashDictionary.CreateDefault();
			// Reached when no array or dictionary was found. Index 0 stores the dictionary
			// directly; any other index gets a null-padded array.
			if (index == 0) {
				// Set the same dictionary object.
				valueDic[Symbol.DecodeParms] = dic;
			}
			else {
				// Replace this dictionary with a new array.
				NodeList2 newArray = NodeList2.CreateWithCapacity(index + 1);
				for (int i = 0; i < index; i++) {
					newArray.Add(VisitableNode.GetEmpty());
				}
				newArray.Add(dic);
				valueDic[Symbol.DecodeParms] = newArray;
			}
			return dic;
		}
		return NullByte;
	}

	/// <summary>
	/// Wraps the specified underlying dictionary and index.
	/// </summary>
	internal static TObject Create<TObject> (HashDictionary valueDict, int index)
		where TObject : FilterBase2, new() {

		TObject obj = new TObject();
		obj.valueDic = valueDict;
		obj.index = index;
		return obj;
	}

	// Get the filter by its type.
	internal static FilterBase2 CreateForType (Symbol type, HashDictionary dic, int index) {		
		// Names not listed here fall through to PassthroughCodec.
		if (type.Equals(Symbol.Ascii85Decode)) {
			return FilterBase2.Create<Ascii85Codec>(dic, index);						

		}
		if (type.Equals(Symbol.AsciiHexDecode)) {
			return FilterBase2.Create<AsciiHexFilter>(dic, index);
		}
		if (type.Equals(Symbol.CcittFaxDecode)) {
			return FilterBase2.Create<FaxFilter>(dic, index);
		}
		if (type.Equals(Symbol.DctDecode)) {
			return FilterBase2.Create<MarkerEntry>(dic, index);
		}
		if (type.Equals(Symbol.JpxDecode)) {
			return FilterBase2.Create<OptionalFlagDictionary>(dic, index);
		}
		if (type.Equals(Symbol.FlateDecode)) {
			return FilterBase2.Create<PredictorFilter>(dic, index);
		}
		if (type.Equals(Symbol.Jbig2Decode)) {
			return FilterBase2.Create<ObjectStream>(dic, index);
		}
		if (type.Equals(Symbol.Crypt)) {
			return FilterBase2.Create<DefaultEncoding>(dic, index);
		}
		if (type.Equals(Symbol.LzwDecode)) {
			return FilterBase2.Create<PredictorFilter2>(dic, index);
		}
		if (type.Equals(Symbol.RunLengthDecode)) {
			return FilterBase2.Create<RunLengthDecoder>(dic, index);
		}		

		return FilterBase2.Create<PassthroughCodec>(dic, index);
	}
}

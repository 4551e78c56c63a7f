/*
 * Immutable record that pairs a value and its allowed kinds with the owner dictionary and the key
 * it belongs to. The constructor is private, so instances come only from the five factory methods.
 * These differ only in the embedded text they pass to the base and, for CreateDefault, in using
 * VisitableNode.GetEmpty() as the value.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

internal sealed class KeyedDefinition : RecordBase3, ISerializable
{
	private readonly HashDictionary _owner;

	private readonly Symbol _key;

	private KeyedDefinition(string text, VisitableNode value, IEnumerable<ValueKind> kinds, HashDictionary owner, Symbol key)
		: base(text, value, kinds)
	{
		_owner = owner;
		_key = key;
	}

	public HashDictionary Owner()
	{
		return _owner;
	}

	public Symbol GetKey()
	{
		return _key;
	}

	internal static KeyedDefinition Create(HashDictionary owner, Symbol key, VisitableNode value, ValueKind[] kinds)
	{
		// Each factory passes its own embedded string as the base text; owner and key are stored
		// unchanged.
		return new KeyedDefinition(EmbeddedStrings.GetString(-1351765831), value, kinds, owner, key);
	}

	internal static KeyedDefinition CreateDefault(HashDictionary owner, Symbol key, ValueKind[] kinds)
	{
		return new KeyedDefinition(EmbeddedStrings.GetString(-1351765811), VisitableNode.GetEmpty(), kinds, owner, key);
	}

	internal static KeyedDefinition CreateNamed(HashDictionary owner, Symbol key, VisitableNode value, ValueKind[] kinds)
	{
		return new KeyedDefinition(EmbeddedStrings.GetString(-1351765784), value, kinds, owner, key);
	}

	internal static KeyedDefinition CreateBound(HashDictionary owner, Symbol key, VisitableNode value, ValueKind[] kinds)
	{
		return new KeyedDefinition(EmbeddedStrings.GetString(-1351765199), value, kinds, owner, key);
	}

	internal static KeyedDefinition CreateRoot(HashDictionary owner, Symbol key, VisitableNode value, ValueKind[] kinds)
	{
		return new KeyedDefinition(EmbeddedStrings.GetString(-1351765182), value, kinds, owner, key);
	}
}

/// <summary>
/// Typed object over a HashDictionary that reports node kind 9 and owns a StringList built over
/// itself. Instances come from GetOrCreate on the dictionary, and CreateDefault first sets
/// Symbol.GS to Symbol.sR.
/// </summary>
internal sealed class ProfileContext : TypedObjectBase {
	private StringList store;

	private ProfileContext(HashDictionary node)
		: base(node) {
		store = new StringList(this);
	}

	public sealed override ActionKind GetNodeKind() {
		return (ActionKind)9;
	}

	public StringList GetStore() {
		return store;
	}

	internal static ProfileContext CreateFromNode(HashDictionary node) {
		return ElementExtensions2.GetOrCreate(node, () => new ProfileContext(node));
	}

	internal static ProfileContext CreateDefault() {
		HashDictionary dictionary = HashDictionary.CreateDefault();
		dictionary[Symbol.GS] = Symbol.sR;
		return CreateFromNode(dictionary);
	}
}

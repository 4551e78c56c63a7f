/*
 * Ties a node to one scope of the same document by writing itself into that scope's metadata slot.
 * The constructor rejects a null scope, a scope from another document, a scope with no parent, or
 * a scope already claimed. Cloning and binding both build through that constructor.
 */
using System;

internal sealed class BookmarkStart : NodeAxis {
	readonly ScopeNode target;

	public BookmarkStart (DocumentModel document, ScopeNode scope) : base(document) {
		if (scope == null) {
			throw new ArgumentNullException();
		}
		if (scope.Context2() != document) {
			throw new ArgumentException(EmbeddedStrings.GetString(-1351912538));
		}
		if (scope.Parent() == null) {
			throw new ArgumentException(EmbeddedStrings.GetString(-1351912944));
		}
		if (scope.GetMetadata() != null) {
			throw new ArgumentException(EmbeddedStrings.GetString(-1351912857));
		}
		scope.SetMetadata(this);
		target = scope;
	}

	public override NodeKind NodeKind () {
		return global::NodeKind.BookmarkStart;
	}

	public ScopeNode Target () {
		return target;
	}

	public BookmarkStart CopyTyped () {
		return (BookmarkStart) Clone(true);
	}

	protected override TreeNode2 Clone (bool deep) {
		BookmarkStart copy = new BookmarkStart(Context2(), Target());
		copy.SetProperties(Properties()?.Copy());
		return copy;
	}

	internal override bool IsTerminal () {
		return false;
	}

	internal override TreeNode2 Bind (ReferenceResolver resolver, bool deep) {
		ScopeNode scope;
		// Reuses the scope already mapped by the resolver. Otherwise it copies the scope as a
		// fragment and adds it to the target document's styles before binding.
		if (!resolver.NodeMappings().TryGetValue(Target(), out scope)) {
			scope = (ScopeNode) Target().CreateFragment(resolver, true);
			resolver.GetTarget().GetStyles().Add(scope);
		}
		return new BookmarkStart(resolver.GetTarget(), scope);
	}
}

/*
 * Gives each CallOptions element a lazily built style object that is cached in a weak table.
 * Setting style text writes field FieldKey.b directly. The built style object reads that field
 * when it is created and writes its own changes back to it, so both paths share one stored text.
 */
using System.Runtime.CompilerServices;

[HtmlTag("HTMLElement")]
[HtmlTag("SVGElement")]
internal static class StyleExtensions {
	/// <summary>
	/// Entries are keyed weakly, so a cached style does not keep its element alive, and at most one
	/// style is built per element.
	/// </summary>
	private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<CallOptions, CssStyleDeclaration> styles = new System.Runtime.CompilerServices.ConditionalWeakTable<CallOptions, CssStyleDeclaration>();

	[CssProperty("style")]
	[CssValue(CssValueKind.Getter)]
	public static CssStyleDeclaration GetStyle(this CallOptions element) {
		return styles.GetValue(element, CreateStyle);
	}

	[CssProperty("style")]
	[CssValue(CssValueKind.Setter)]
	public static void SetStyle(this CallOptions element, string value) {
		element.G0FgZ(FieldKey.b, value);
	}

	/// <summary>
	/// The null-conditional call skips the update when the element has no style, which happens when
	/// BuildStyle returned null.
	/// </summary>
	internal static void UpdateStyleValue(this CallOptions element, string value) {
        ((IStyleSink)element.GetStyle())?.eAFgZ(value);
	}

	private static CssStyleDeclaration CreateStyle(CallOptions element) {
		return BuildStyle(element, null);
	}

	/// <summary>
	/// Returns null unless the owner resolves to an IDocumentRoot, so elements outside a document
	/// get no style object.
	/// </summary>
	private static CssStyleDeclaration BuildStyle(CallOptions element, string value) {
        ElementOwner owner = ((IElement)element).y.DSFgZ();
        if ((owner?.UAFgZ<IDocumentRoot>()) != null) {
            var runContext = new RunContext(owner);
            // An explicit value takes priority; when value is null, the text already stored in
            // FieldKey.b is used as the starting value.
            runContext.eAFgZ(value ?? element.G0FgZ(FieldKey.b));
            // Registers a write-back callback, so each change made through the style object
            // updates FieldKey.b on the element.
            runContext.eAFgZ(text => element.G0FgZ(FieldKey.b, text));
            return runContext;
        }
        return null;
	}
}

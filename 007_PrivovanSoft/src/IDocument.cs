/*
 * DOM Document contract that combines node, event and serialization interfaces with loading, node
 * import and adoption, and command execution, and is also disposable.
 */
using System;

[DomName("Document")]
internal interface IDocument : CompletionOption, EventTarget, ITextSerializer, IParentNode, IDescribed, US, bS, IDisposable
{
	[DomName("load")]
	void Load(string url);

	/// <summary>
	/// The deep flag chooses whether descendants are imported along with the node.
	/// </summary>
	[DomName("importNode")]
	CompletionOption ImportNode(CompletionOption node, bool deep);

	[DomName("adoptNode")]
	CompletionOption AdoptNode(CompletionOption node);

	[DomName("execCommand")]
	bool ExecCommand(string command, bool showUserInterface, string value);
}

/*
 * DOM timer contract: one-shot and repeating callbacks receive the window, and each call returns
 * an integer handle used to cancel it.
 */
using System;

[DomName("WindowTimers")]
[TypeMarker]
internal interface IWindowTimers
{
	[DomName("setTimeout")]
	int SetTimeout(Action<IWindow> handler, int timeout);

	[DomName("clearTimeout")]
	void ClearTimeout(int handle);

	[DomName("setInterval")]
	int SetInterval(Action<IWindow> handler, int timeout);

	[DomName("clearInterval")]
	void ClearInterval(int handle);
}

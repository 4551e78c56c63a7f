/*
 * Registry storing entries under integer keys, where the dictionary is created before Initialize
 * is called.
 */
using System.Collections.Generic;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tools;
internal sealed partial class IndexedRegistry : RegistryBase
{
	private IndexedRegistry(HostContext context)
		: base(context, null)
	{
		entries = new System.Collections.Generic.Dictionary<int, RegistryEntry>();
		Initialize();
	}
}

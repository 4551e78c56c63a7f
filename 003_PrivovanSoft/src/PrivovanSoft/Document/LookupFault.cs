/*
 * An exception with a fixed string-table message; the base receives null as its second argument.
 */
using System.Runtime.Serialization;

namespace PrivovanSoft.Document
{
	internal sealed class LookupFault : ExceptionBase, ISerializable
	{
		internal LookupFault() : base(StringTable.Z(-1807015992), null)
		{
		}
	}
}

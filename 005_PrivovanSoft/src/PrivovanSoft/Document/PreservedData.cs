/*
 * Base for preserved content that can copy itself into another document during an import session.
 */
namespace PrivovanSoft.Document
{
	abstract class PreservedData
	{
		public abstract PreservedData Export(ImportSession session);
	}
}

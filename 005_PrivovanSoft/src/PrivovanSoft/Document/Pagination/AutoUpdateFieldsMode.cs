/*
 * Holds an element and a character index within it, with no behaviour.
 */
namespace PrivovanSoft.Document.Pagination
{
	internal sealed class AutoUpdateFieldsMode
	{
        public Element Element;
		public int CharIndex;

		public AutoUpdateFieldsMode()
		{
		}
    }
}

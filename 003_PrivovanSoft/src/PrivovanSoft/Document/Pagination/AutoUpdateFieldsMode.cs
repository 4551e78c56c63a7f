/*
 * Pairs an element with a character index inside it, as a plain mutable holder.
 */
namespace PrivovanSoft.Document.Pagination
{
	#region Using Directives


	#endregion

    #region AutoUpdateFieldsMode

    internal sealed class AutoUpdateFieldsMode
    {
		#region Data

		public Element Element;
		public int CharIndex;
		#endregion
	}

	#endregion
}

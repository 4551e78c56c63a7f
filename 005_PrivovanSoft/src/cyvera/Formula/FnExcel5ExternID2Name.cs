/*
 * Callback that resolves an Excel5 extern ID to a name string.
 */
namespace cyvera.Formula {
	public delegate string FnExcel5ExternID2Name(int Excel5ExternID);
}

/*
 * Enumerable collection of worksheets that can be indexed by position or by name. Overloads of
 * Add, AddBefore and AddAfter take untyped Before and After anchors and an optional count.
 */
using System.Collections;
using cyvera;
namespace cyvera
{
	public interface IWorksheets : IEnumerable
	{
		IWorksheet this[int index]{get;} 
		IWorksheet this[string Name]{get;} 
		int Count{get;}
		IWorksheet Add();
		IWorksheet Add(object Before, object After, int Count);
		IWorksheet Add(object Before, object After);
		IWorksheet AddBefore(object Before, int Count);
		IWorksheet AddBefore(object Before);
		IWorksheet AddAfter(object After, int Count);
		IWorksheet AddAfter(object After);
		/// <summary>
		/// The new modifier re-declares the GetEnumerator method inherited from IEnumerable.
		/// </summary>
		new IEnumerator GetEnumerator();
	}
}

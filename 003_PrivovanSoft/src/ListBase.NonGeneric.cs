/*
 * Non-generic list base that delegates count, clear and removal to helpers and bumps a version
 * after each change.
 */
using PrivovanSoft.Document.Lib;
using PrivovanSoft.Document.FormFields;
using PrivovanSoft.Document.Shapes;
using System.Collections;
internal abstract partial class ListBase : ObservableBase, IList, ICollection, IEnumerable
{
	private protected ListBase()
	{
		syncRoot = new object();
	}

	public int Count
	{
		get
		{
			return GetCount();
		}
	}

	public void Clear()
	{
		ClearItems();
		// Skipped if ClearItems throws.
		version++;
	}

	public void RemoveAt(int index)
	{
		RemoveItemAt(index);
		version++;
	}
}

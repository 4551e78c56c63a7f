/*
 * Carries the details of one column-mapping event: source, mapping, row, table, index, old value,
 * new value and action. Only the new value and the action can change after construction; every
 * other value stays as passed to the constructor, and GetOldValue keeps reporting the original
 * value even after SetNewValue replaces the new one.
 */
using System;
using System.Data;
using System.Data.Common;

internal sealed class ColumnMappingEventArgs : EventArgs
{
	private MappingSource source;
	private DataColumnMapping mapping;
	private NodeEntry row;
	private DataTable table;
	private int index;
	private object oldValue;
	private object newValue;
	private MappingAction action;

	internal ColumnMappingEventArgs(MappingSource source, DataColumnMapping mapping, NodeEntry row, DataTable table, int index, object oldValue, object newValue, MappingAction action)
	{
		this.source = source;
		this.mapping = mapping;
		this.row = row;
		this.table = table;
		this.index = index;
		this.oldValue = oldValue;
		this.newValue = newValue;
		this.action = action;
	}

	public object GetOldValue()
	{
		return oldValue;
	}

	public object GetNewValue()
	{
		return newValue;
	}

	public void SetNewValue(object value)
	{
		newValue = value;
	}

	public MappingSource GetSource()
	{
		return source;
	}

	public DataColumnMapping GetMapping()
	{
		return mapping;
	}

	public NodeEntry GetRow()
	{
		return row;
	}

	public DataTable GetTable()
	{
		return table;
	}

	public int GetIndex()
	{
		return index;
	}

	public MappingAction GetAction()
	{
		return action;
	}

	public void SetAction(MappingAction value)
	{
		action = value;
	}
}

/*
 * Holds a ListItem list beside three integer counters that callers must keep up to date; nothing
 * here changes them.
 */
using System;
using System.Collections.Generic;
using PrivovanSoft.Document;

internal sealed class ListHolder
{
	public int Capacity;

	public int Used;

	public int Version;

	public List<ListItem> Items = new List<ListItem>();

	public ListHolder()
	{
	}
}

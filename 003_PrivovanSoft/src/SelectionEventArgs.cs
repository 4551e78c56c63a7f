/*
 * Event data holding one CryptoHandlerBase; Matches throws on a null name and returns false unless
 * the item is a ki whose kqn accepts the name.
 */
using System;

internal sealed class SelectionEventArgs : EventArgs
{
	public CryptoHandlerBase GetItem()
	{
		return this.item;
	}

	internal SelectionEventArgs(CryptoHandlerBase item)
	{
		this.item = item;
	}

	public bool Matches(string name)
	{
		if (name == null)
		{
			throw new ArgumentNullException();
		}
		ki ki = this.GetItem() as ki;
		return ki != null && ki.kqn(name);
	}

	private readonly CryptoHandlerBase item;
}

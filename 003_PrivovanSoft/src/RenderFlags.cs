/*
 * A mutable value type holding seven separate boolean switches and an optional callback that takes
 * CallOptions and RenderArgs. Getters are readonly and setters write one field. Because this is a
 * struct, a setter called on a copy, such as one returned from a property, changes only that copy
 * and not the stored value.
 */
using System;

internal struct RenderFlags
{
	private bool flagOne;

	private bool flagTwo;

	private bool flagThree;

	private bool flagFour;

	private bool flagFive;

	private bool flagSix;

	private bool flagSeven;

	private Action<CallOptions, RenderArgs> handler;

	public readonly bool GetFlagOne()
	{
		return flagOne;
	}

	public void SetFlagOne(bool value)
	{
		flagOne = value;
	}

	public readonly bool GetFlagTwo()
	{
		return flagTwo;
	}

	public void SetFlagTwo(bool value)
	{
		flagTwo = value;
	}

	public readonly bool GetFlagThree()
	{
		return flagThree;
	}

	public void SetFlagThree(bool value)
	{
		flagThree = value;
	}

	public readonly bool GetFlagFour()
	{
		return flagFour;
	}

	public void SetFlagFour(bool value)
	{
		flagFour = value;
	}

	public readonly bool GetFlagFive()
	{
		return flagFive;
	}

	public void SetFlagFive(bool value)
	{
		flagFive = value;
	}

	public readonly bool GetFlagSix()
	{
		return flagSix;
	}

	public void SetFlagSix(bool value)
	{
		flagSix = value;
	}

	public readonly bool GetFlagSeven()
	{
		return flagSeven;
	}

	public void SetFlagSeven(bool value)
	{
		flagSeven = value;
	}

	public readonly Action<CallOptions, RenderArgs> GetHandler()
	{
		return handler;
	}

	public void SetHandler(Action<CallOptions, RenderArgs> value)
	{
		handler = value;
	}
}

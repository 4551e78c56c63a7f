/*
 * Immutable pair of a Key and pu settings; both constructors reject a null name and replace null
 * settings with pu.Z().
 */
using System;

internal struct ResourceRef
{
	private readonly Key name;

	private readonly pu settings;

	public ResourceRef(Key name, pu settings)
	{
		if (name == null)
		{
			throw new ArgumentNullException(StringTable.Z(401952903));
		}
		this.name = name;
		this.settings = settings ?? pu.Z();
	}

	public ResourceRef(string name, pu settings)
	{
		if (name == null)
		{
			throw new ArgumentNullException(StringTable.Z(401952914));
		}
		// A string name is converted with Key.Z, so both constructors end up holding a Key.
		this.name = Key.Z(name);
		this.settings = settings ?? pu.Z();
	}

	public Key GetName()
	{
		return this.name;
	}

	public pu GetSettings()
	{
		return this.settings;
	}

	public override string ToString()
	{
		return string.Format(StringTable.Z(401952921), this.GetName().ToString(), this.GetSettings().ToString());
	}
}

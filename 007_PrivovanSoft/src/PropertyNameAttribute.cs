/*
 * Property attribute that stores a name given at construction and returns it from GetName.
 */
using System;

[AttributeUsage(AttributeTargets.Property, Inherited = false)]
internal sealed class PropertyNameAttribute : Attribute
{
	private string name;

	public PropertyNameAttribute(string name)
	{
		SetName(name);
	}

	public string GetName()
	{
		return name;
	}

	private void SetName(string value)
	{
		name = value;
	}
}

/*
 * Attribute that carries one name string, fixed at construction. It can be applied to classes,
 * structs and interfaces, may be repeated on the same target, and is not inherited.
 */
using System;

[global::System.AttributeUsage(global::System.AttributeTargets.Class | global::System.AttributeTargets.Struct | global::System.AttributeTargets.Interface, AllowMultiple = true, Inherited = false)]
internal sealed class NameAttribute : System.Attribute
{
    private string name;

    public NameAttribute(string name)
    {
        SetName(name);
    }

    public string GetName()
    {
        return name;
    }

    private void SetName(string name)
    {
        this.name = name;
    }
}

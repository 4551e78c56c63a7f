/// <summary>
/// Data-free marker for classes, structs and interfaces, not inherited by subclasses.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Interface, Inherited = false)]
internal sealed class TypeMarkerAttribute : System.Attribute
{
    public TypeMarkerAttribute()
    {
    }
}

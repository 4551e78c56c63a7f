/*
 * Reflection helpers over TypeInfo for interface membership, abstractness and owning assembly.
 */
using System;
using System.Linq;
using System.Reflection;

internal static class TypeReflectionExtensions
{
    public static bool ImplementsInterface<T>(this Type type)
    {
        return type.GetTypeInfo().ImplementedInterfaces.Contains(typeof(T));
    }

    /// <summary>
    /// Unlike the generic overload, this reports only IsAbstract, which is true for interfaces and
    /// abstract classes alike.
    /// </summary>
    public static bool ImplementsInterface(this Type type)
    {
        return type.GetTypeInfo().IsAbstract;
    }

    public static Assembly GetAssembly(this Type type)
    {
        return type.GetTypeInfo().Assembly;
    }
}

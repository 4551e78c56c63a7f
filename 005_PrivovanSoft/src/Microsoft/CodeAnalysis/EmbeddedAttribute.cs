#pragma warning disable IDE1006

namespace Microsoft.CodeAnalysis
{
    using System;

    /// <summary>This is a copy of the type of the same name and namespace in the Roslyn shared projects, as this repo does not have access to it</summary>
    [AttributeUsage(
        validOn: AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Delegate,
        AllowMultiple = false,
        Inherited = false)]
    internal sealed class EmbeddedAttribute : Attribute { }
}

/*
 * Abstract base that gives derived classes a shared HostContext and three static Guids, which are
 * built once when the type is first initialized.
 */
using System;
#pragma warning disable CS0618
internal abstract class HostContextBase
{
    protected HostContext Context;
    protected HostContextBase(HostContext context)
    {
        Context = context;
    }
    /// <summary>
    /// Guid(string) throws on a malformed string, so a bad value here would make initialization of
    /// this type fail.
    /// </summary>
    protected static Guid PrimaryGuid = new Guid(StringDecoder.Z(-1320930727));
    protected static Guid SecondaryGuid = new Guid(StringDecoder.Z(-1320866054));
    protected static Guid TertiaryGuid = new Guid(StringDecoder.Z(-1320930700));
}

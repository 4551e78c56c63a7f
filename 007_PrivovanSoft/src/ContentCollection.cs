/// <summary>
/// Resolves a request against a collection seeded with the Content kind: once it holds items it
/// defers to the base, otherwise it adopts or wraps the incoming object as its first jc.
/// </summary>
internal sealed class ContentCollection : n8<jc>
{
    internal ContentCollection(P8 Z)
      : base(Z, new xW[1] { xW.Content })
    {
    }

    internal override yY ResolveFor(P8 Z, uY u)
    {
        if (Count > 0)
        {
            return base.ResolveFor(Z, u);
        }

        if ((object)Z is jc)
        {
            Add((jc)(object)Z);
            return Z.u();
        }

        if (Z is G8 || Z is J8 || Z is yj || Z is pj)
        {
            jc content = new jc(Z.Z());
            Add(content);
            return content.P8Fgu(Z, ((P8)content).u().Z());
        }

        return this.Z().P8Fgu(Z, u);
    }
}

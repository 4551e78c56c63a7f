/*
 * Represents a broken-reference error inside a parsed formula. The token is built for an owner
 * with a null second base argument, and its text form is fixed regardless of any state.
 */
namespace Formulas;

using NZqrWSyU4wcNbb4GB36;
using Utc5yMlpOjMiMLrVZ3l;

internal class ReferenceErrorToken : uCuW7oy2bq71pJuN4jj
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ReferenceErrorToken(Bj3kXalkDPk9ZZMN7eG owner)
        : base(owner, null)
    {
        UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        // The token renders as "#REF!".
        return "#REF!";
    }
}

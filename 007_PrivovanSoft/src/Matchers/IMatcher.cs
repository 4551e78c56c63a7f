/*
 * Cloneable predicate that reports whether a given object matches.
 */
using System;

namespace Matchers
{
    internal interface IMatcher : ICloneable
    {
        bool Match(object obj);
    }
}

/*
 * Local one-method interface; inside this namespace its name takes precedence over
 * System.ICloneable.
 */
using System;

namespace PrivovanSoft.Sources
{
    internal interface ICloneable
    {
        object Clone();
    }
}

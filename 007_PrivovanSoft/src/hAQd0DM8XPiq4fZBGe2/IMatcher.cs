using System;

namespace hAQd0DM8XPiq4fZBGe2
{
    internal interface IMatcher : ICloneable
    {
        bool Match(object obj);
    }
}

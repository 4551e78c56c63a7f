/*
 * Base for records read from a BinaryReader, whose version comes from the OptionAttribute on the
 * concrete type.
 */
using System;
using System.Linq;
using System.Reflection;

internal abstract class RecordBase2 : iq
{
    public abstract void ReadFrom(System.IO.BinaryReader reader);
    protected RecordBase2()
    {
    }
    public virtual Int32 GetVersion()
    {
        // An attribute with Enabled set throws NotSupportedException, and a type without the
        // attribute throws ParseException2 naming that type; otherwise Priority is the version.
        var option = GetType().GetCustomAttributes().FirstOrDefault(static g => g is OptionAttribute) as OptionAttribute;
        if (option != null)
        {
            if (option.Enabled)
            {
                throw new NotSupportedException();
            }
            return option.Priority;
        }
        throw new ParseException2(EmbeddedStrings.GetString(-1351971772) + GetType().ToString() + EmbeddedStrings.GetString(-1351971682));
    }
}

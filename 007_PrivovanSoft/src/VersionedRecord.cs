/*
 * Abstract base for records that subclasses read from and write to binary streams. Record size
 * comes from a ProcessingAttribute on the concrete type, and the description text is assembled
 * through the overridable AppendDescription.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;

internal abstract class VersionedRecord : Vp
{
    public abstract void Read(System.IO.BinaryReader reader);

    public abstract void Write(System.IO.BinaryWriter writer);

    protected VersionedRecord() : base()
    {
    }

    /// <summary>
    /// Looks only at attributes of the runtime type. If the attribute's Enabled is true, the method
    /// throws NotImplementedException; if it is false, Priority is returned. If there is no
    /// attribute, a RenderException naming the type is thrown. Subclasses may override this.
    /// </summary>
    public virtual int GetRecordSize()
    {
        ProcessingAttribute attribute = Attribute.GetCustomAttributes(GetType()).FirstOrDefault(attr => attr is ProcessingAttribute) as ProcessingAttribute;

        if (attribute != null)
        {
            if (attribute.Enabled) throw new NotImplementedException();
            return attribute.Priority;
        }

        throw new RenderException("The Entry class size determination has not been set for " + GetType().ToString() + ".");
    }

    public string GetDescription()
    {
        StringBuilder builder = new StringBuilder();
        AppendDescription(builder);
        return builder.ToString();
    }

    /// <summary>
    /// Overrides that call the base keep the leading "Type:" line, which ends with a newline.
    /// </summary>
    public virtual void AppendDescription(StringBuilder builder)
    {
        builder.AppendFormat("Type: {0}", GetType().Name); builder.AppendLine();
    }
}

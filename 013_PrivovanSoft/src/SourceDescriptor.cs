/*
 * Describes one data source for a DocumentCore: a name, a stream and an enabled flag, with the
 * owner fixed at construction.
 */
using PrivovanSoft.Document;

internal sealed class SourceDescriptor
{
	private readonly DocumentCore owner;

	private string name;

	private System.IO.Stream dataStream;

	private bool enabled;

	internal DocumentCore GetOwner()
	{
		return owner;
	}

	internal SourceDescriptor(DocumentCore owner)
	{
		this.owner = owner;
		// New descriptors start with an empty name, no stream and disabled.
		SetName(string.Empty);
		SetDataStream((System.IO.Stream)null);
		SetEnabled(false);
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}

	public System.IO.Stream GetDataStream()
	{
		return dataStream;
	}

	public void SetDataStream(System.IO.Stream value)
	{
		dataStream = value;
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}
}

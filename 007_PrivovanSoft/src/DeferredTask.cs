/// <summary>
/// Base writer whose Execute first calls the subclass's LoadResources and then hands itself to the
/// source node's Apply.
/// </summary>
internal abstract class DeferredTask : ArchiveWriter
{
	public DeferredTask(XmlSerializableNode node)
	{
		this.source = node;
	}

	protected void Execute()
	{
		this.LoadResources();
		this.source.Apply(this);
	}

	protected abstract void LoadResources();

	protected XmlSerializableNode source;
}

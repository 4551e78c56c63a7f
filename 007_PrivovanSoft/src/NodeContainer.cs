/// <summary>
/// Holds a Context2 root. Root() builds it on first read from pathPrefix, SetRootPath replaces it
/// from a given path, and SetRelativeRootPath builds it from pathPrefix, a fixed embedded separator
/// text and the path. Each build uses a new ServiceClient.
/// </summary>
internal sealed class NodeContainer : YA
{
	public static readonly string pathPrefix = EmbeddedStrings.GetString(-1352011405);

	private Context2 root;

	[System.Runtime.CompilerServices.SpecialName]
	public Context2 Root()
	{
		return root ?? (root = CreateContext(pathPrefix));
	}

	public void Root(Context2 value)
	{
		root = value;
	}

	public void SetRootPath(string path)
	{
		Root(CreateContext(path));
	}

	public void SetRelativeRootPath(string path)
	{
		Root(CreateContext(pathPrefix + EmbeddedStrings.GetString(-1352007764) + path));
	}

	private static Context2 CreateContext(string text)
	{
		ServiceClient client = new ServiceClient();
		return client.CreateFromText(text);
	}
}

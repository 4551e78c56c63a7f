/*
 * Carries the state of one read: the DocumentModel and the SceneNode2 source are fixed at
 * construction and have no setters. The position, stream, image format, name and strict flag can
 * be changed through accessors.
 */
using System.IO;

internal sealed class ReaderContext
{
	private SceneNode2 source;

	private int position;

	private DocumentModel document;

	private Stream stream;

	private ImageFormat kind;

	private string name;

	private bool strict;

	/// <summary>
	/// Starts with no stream, an Unknown image format, an empty (not null) name, strict mode off
	/// and position 0.
	/// </summary>
	internal ReaderContext(DocumentModel document, SceneNode2 source)
	{
		this.document = document;
		this.source = source;
		SetStream(null);
		SetKind(ImageFormat.Unknown);
		SetName(string.Empty);
		SetStrict(false);
	}

	internal SceneNode2 GetSource()
	{
		return source;
	}

	internal int GetPosition()
	{
		return position;
	}

	internal void SetPosition(int value)
	{
		position = value;
	}

	internal DocumentModel GetConfig()
	{
		return document;
	}

	public Stream GetStream()
	{
		return stream;
	}

	public void SetStream(Stream value)
	{
		stream = value;
	}

	internal ImageFormat GetKind()
	{
		return kind;
	}

	internal void SetKind(ImageFormat value)
	{
		kind = value;
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}

	public bool GetStrict()
	{
		return strict;
	}

	public void SetStrict(bool value)
	{
		strict = value;
	}
}

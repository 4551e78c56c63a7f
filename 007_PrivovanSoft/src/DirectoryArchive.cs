/*
 * Exposes a directory on disk as an archive of named streams, where each name is a path relative
 * to the root and starts with '/'. In read mode the files are listed on load and opened read-only.
 * In write mode files are created together with any missing parent directories, and each stream's
 * content type is recorded. Finish runs only once, and in write mode it writes the css entry.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

internal sealed class DirectoryArchive : DeferredTask
{
	private string rootPath;

	private bool isWriting;

	private bool isFinished;

	public DirectoryArchive(string path, FileAccess access, XmlSerializableNode node) : base(node)
	{
		if (!Directory.Exists(path))
		{
			throw new ConfigException(EmbeddedStrings.GetString(-1351978765) + path + EmbeddedStrings.GetString(-1351978783));
		}
		// Backslashes become '/' and one trailing '/' is dropped, so "C:\data\" becomes "C:/data"
		// and every name must start with '/'.
		path = path.Replace('\\', '/');
		if (path[path.Length - 1] == '/')
		{
			this.rootPath = path.Substring(0, path.Length - 1);
		}
		else
		{
			this.rootPath = path;
		}
		if (access == FileAccess.Read)
		{
			this.Z();
			return;
		}
		if (access == FileAccess.Write)
		{
			this.isWriting = true;
			return;
		}
		// ReadWrite, and any access value other than Read or Write, is rejected.
		throw new NotSupportedException();
	}

	private string GetFullPath(string name)
	{
		return this.rootPath + name;
	}

	protected override void LoadResources()
	{
		ArrayList arrayList = new ArrayList();
		DataConvert.CollectFilesRecursive(arrayList, this.rootPath);
		foreach (object entry in arrayList)
		{
			string text = ((string)entry).Substring(this.rootPath.Length).Replace('\\', '/');
			// The css entry is left out of the listing, and every other file is registered with no
			// content type.
			if (text != css.Name())
			{
				this.customProperties.Add(text, null);
			}
		}
	}

	public override Stream OpenStream(string name)
	{
		string text = this.GetFullPath(name);
		if (!File.Exists(text))
		{
			throw new ConfigException(EmbeddedStrings.GetString(-1351978231) + text + EmbeddedStrings.GetString(-1351978783));
		}
		return new FileStream(text, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
	}

	protected override Stream OpenNamedStream(string name, string contentType)
	{
		this.customProperties[name] = contentType;
		return this.CreateFile(name);
	}

	private Stream CreateFile(string name)
	{
		string text = this.GetFullPath(name);
		string directoryName = Path.GetDirectoryName(text);
		if (!Directory.Exists(directoryName))
		{
			Directory.CreateDirectory(directoryName);
		}
		// FileMode.Create truncates a file that already exists.
		return new FileStream(text, FileMode.Create);
	}

	protected override void Finish()
	{
		if (!this.isFinished)
		{
			XmlTextWriter xmlTextWriter = null;
			if (this.isWriting)
			{
				xmlTextWriter = this.CreateXmlWriter(css, this.CreateFile(css.Name()));
			}
			if (xmlTextWriter != null)
			{
				xmlTextWriter.Close();
			}
			this.isFinished = true;
		}
	}
}

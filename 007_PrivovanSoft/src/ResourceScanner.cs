/*
 * Construction registers resource loaders found on disk: an optional project path first as
 * non-system, then four fixed locations and one built from an environment variable as system
 * locations. It then looks up the default chain by name, falling back to one built from a
 * ResourceLoader over ResourceUtils.u. For each project mapping whose key kjw rejects, the first
 * candidate name that resolves to a chain is registered. ScanDirectory does the disk work, and
 * missing directories are skipped without error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using PrivovanSoft.Common;

internal sealed class ResourceScanner : ResourceLocatorBase
{
	internal static readonly string PrimaryName;

	internal static readonly string SecondaryName;

	internal static readonly string TertiaryName;

	private FallbackChain defaultChain;

	public ResourceScanner()
	{
		if (!string.IsNullOrWhiteSpace(ProjectInfo.hyg()))
		{
			this.ScanDirectory(ProjectInfo.hyg(), SearchOption.AllDirectories, false);
		}
		this.ScanDirectory(StringDecoder.Z(-2123532446), SearchOption.AllDirectories, true);
		this.ScanDirectory(StringDecoder.Z(-2123627548), SearchOption.AllDirectories, true);
		this.ScanDirectory(StringDecoder.Z(-2123627636), SearchOption.AllDirectories, true);
		this.ScanDirectory(StringDecoder.Z(-2123627629), SearchOption.AllDirectories, true);
		string text = Environment.GetEnvironmentVariable(StringDecoder.Z(-2123532543));
		// If the variable is unset, the empty string makes the combined path relative, so it
		// resolves against the current directory.
		string text2 = Path.Combine(text ?? string.Empty, StringDecoder.Z(-2123532528));
		this.ScanDirectory(text2, SearchOption.AllDirectories, true);
		FallbackChain chain = base.Z(StringDecoder.Z(-2123627697));
		// A null result from base.Z means no chain was found under the name, so a loader is built
		// as the fallback.
		if (chain == null)
		{
			chain = this.Z(ResourceLoader.Z(() => ResourceUtils.u(StringDecoder.Z(-2123627563)), null, false));
		}
		this.defaultChain = chain;
		foreach (KeyValuePair<string, string[]> entry in from pair in ProjectInfo.hyf()
		where !this.kjw(pair.Key)
		select pair)
		{
			// Candidate names are tried in order and the first non-null chain wins; if none
			// resolve, the key is left unregistered.
			FallbackChain found = (from name in entry.Value
			select base.Z(name)).FirstOrDefault((FallbackChain candidate) => candidate != null);
			if (found != null)
			{
				this.Z(entry.Key, found);
			}
		}
	}

	static ResourceScanner()
	{
		ResourceScanner.PrimaryName = StringDecoder.Z(-2123533210);
		ResourceScanner.SecondaryName = StringDecoder.Z(-2123421472);
		ResourceScanner.TertiaryName = StringDecoder.Z(-2123419823);
	}

	public FallbackChain GetDefaultChain()
	{
		return this.defaultChain;
	}

	/// <summary>
	/// Two file patterns each give at most one loader and the third can give several; every loader
	/// is marked with isSystem and registered. Any exception in the recursive pass reruns the scan
	/// on the top directory only, and an exception during that rerun propagates.
	/// </summary>
	private void ScanDirectory(string path, SearchOption searchOption, bool isSystem)
	{
		try
		{
			if (!Directory.Exists(path))
			{
				return;
			}
			DirectoryInfo directoryInfo = new DirectoryInfo(path);
			foreach (FileInfo f in directoryInfo.GetFiles(StringDecoder.Z(-2123533131), searchOption).Concat(directoryInfo.GetFiles(StringDecoder.Z(-2123533239), searchOption)))
			{
				// The lambda captures the loop's own f, so each loader gets a factory that opens
				// its own file read-only.
				ResourceLoader loader = ResourceLoader.Z(() => new FileStream(f.FullName, FileMode.Open, FileAccess.Read), null, false);
				if (loader != null)
				{
					loader.Z(isSystem);
					this.Z(loader);
				}
			}
			foreach (FileInfo fileInfo in directoryInfo.GetFiles(StringDecoder.Z(-2123533219), searchOption))
			{
				FileInfo collectionFile = fileInfo;
				foreach (ResourceLoader loader in ResourceLoader.Z(() => new FileStream(collectionFile.FullName, FileMode.Open, FileAccess.Read), null))
				{
					loader.Z(isSystem);
					this.Z(loader);
				}
			}
		}
		catch
		{
			searchOption = SearchOption.TopDirectoryOnly;
			if (!Directory.Exists(path))
			{
				return;
			}
			DirectoryInfo directoryInfo2 = new DirectoryInfo(path);
			foreach (FileInfo f in directoryInfo2.GetFiles(StringDecoder.Z(-2123533131), searchOption).Concat(directoryInfo2.GetFiles(StringDecoder.Z(-2123533239), searchOption)))
			{
				ResourceLoader loader = ResourceLoader.Z(() => new FileStream(f.FullName, FileMode.Open, FileAccess.Read), null, false);
				if (loader != null)
				{
					loader.Z(isSystem);
					this.Z(loader);
				}
			}
			foreach (FileInfo fileInfo in directoryInfo2.GetFiles(StringDecoder.Z(-2123533219), searchOption))
			{
				FileInfo collectionFile = fileInfo;
				foreach (ResourceLoader loader in ResourceLoader.Z(() => new FileStream(collectionFile.FullName, FileMode.Open, FileAccess.Read), null))
				{
					loader.Z(isSystem);
					this.Z(loader);
				}
			}
		}
	}

	internal static bool IsUnix()
	{
		return Environment.OSVersion.Platform == PlatformID.Unix;
	}

	/// <summary>
	/// On .NET Core, Environment.OSVersion reports macOS as Unix, so RuntimeInformation is checked
	/// too; for the same reason IsUnix can also be true on macOS.
	/// </summary>
	internal static bool IsMac()
	{
		return Environment.OSVersion.Platform == PlatformID.MacOSX || RuntimeInformation.IsOSPlatform(OSPlatform.OSX);
	}
}

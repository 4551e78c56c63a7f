using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace PrivovanSoft.Common
{
    internal static partial class ResourceUtils
    {
        /// <summary>
        /// Searches for embedded resources that match the filter.
        /// </summary>
        /// <param name="asm">The assembly whose manifest resources are searched.</param>
        /// <param name="baseName">The name prefix the resource names must start with.</param>
        /// <param name="filter">A regular expression string to match the resource name.</param>
        /// <returns>An enumration of System.Func obects that returns a Stream of carrying data of the resource.</returns>
        internal static IEnumerable<Func<Stream>> GetResources(Assembly asm, string baseName, string filter)
        {
            // The base name's dots are escaped so they match literally. Any number of
            // word-plus-dot folder segments may sit between it and the filter, and an optional
            // dotted tail such as ".fr.json" may follow it.
            var filterRegex = new Regex($@"^{baseName.Replace(".", @"\.")}\.?(\w+\.)*{filter}(\.(\w+\.)*((\w+\.[a-z]+)|\w+))?$",
                                        RegexOptions.IgnoreCase);
            // Iterator methods run lazily, so nothing is matched until the caller enumerates. An
            // empty result means no name fitted, not a failure.
            foreach (var resourceName in asm.GetManifestResourceNames().Where(n => filterRegex.IsMatch(n)))
            {
                // Each call opens a new stream, which the caller owns and must dispose. The loop
                // variable is captured per iteration, so every delegate keeps its own name.
                yield return () => asm.GetManifestResourceStream(resourceName);
            }
        }

        /// <summary>
        /// Searches for embedded GZip-compressed resources that match the filter.
        /// </summary>
        /// <param name="filter">A regular expression string to match the resource name.</param>
        /// <returns>An enumration of System.Func obects that returns a Stream of decompressed data of the resource.</returns>
        internal static IEnumerable<Func<Stream>> GetCompressedResources(string filter)
        {
            // The namespace's trailing dot is trimmed because the pattern adds its own optional
            // separator after the base name.
            foreach (var func in GetResources(GetResourceAssembly(), GetResourceNamespace().TrimEnd('.'), filter))
            {
                // The whole resource is decompressed and buffered before yielding, so the source
                // and GZip streams can close right away. Each later call then only wraps the
                // cached bytes.
                using (var streamFunc = func())
                using (var gZipStream = new System.IO.Compression.GZipStream(streamFunc, System.IO.Compression.CompressionMode.Decompress))
                using (var memStream = new MemoryStream())
                {
                    gZipStream.CopyTo(memStream);
                    var bytes = memStream.ToArray();
                    // The byte array is shared between calls, but every call gets its own
                    // MemoryStream with an independent position.
                    yield return () => new MemoryStream(bytes);
                }
            }
        }

        internal static IEnumerable<Func<Stream>> GetAssemblyResources(string assemblyName, string path, string filter)
        {
            if (string.IsNullOrEmpty(assemblyName))
            {
                // With no name given, the entry assembly is searched. It can be null in hosted or
                // unmanaged entry scenarios.
                assemblyName = Assembly.GetEntryAssembly().GetName().Name;
            }
            // Only assemblies already loaded into the current domain are searched; nothing is
            // loaded here.
            var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName);
            if (assembly == null)
            {
                yield break;
            }

            // Surrounding dots are trimmed so the prefix becomes "Asm.Sub" rather than
            // "Asm..Sub.".
            path = !string.IsNullOrWhiteSpace(path) ? assemblyName + "." + path.Trim('.') : assemblyName;
            foreach (var stream in GetResources(assembly, path, filter))
            {
                yield return stream;
            }
        }
    }
}

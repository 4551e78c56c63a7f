/*
 * Turns a short resource path into a full manifest resource name in the assembly that defines
 * ResourceUtils, and returns the contents as raw streams, gzip-decompressed streams or deferred
 * stream factories. Each public method lowercases the executing assembly's name and checks it for
 * a series of substrings in a fixed order; the first match picks the namespace prefix, and the
 * path is appended to it. The two Enumerate methods use that name as a regex stem and pick up
 * every resource ending in digits after it. The class keeps no state besides the constant fallback
 * prefix, so its methods can be called in any order.
 */
#nullable enable

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace PrivovanSoft.Common
{
    /// <summary>
    /// Every method repeats its own copy of the name-to-prefix chain, so a change to the mapping
    /// has to be made in each place.
    /// </summary>
    internal static class ResourceUtils
    {
        /// <summary>
        /// Fallback prefix, used only when the lowercased assembly name contains none of the
        /// substrings tested.
        /// </summary>
        static readonly string resourcePrefix = "SK";
        /// <summary>
        /// Resolves the assembly that defines ResourceUtils through reflection; the stream-opening
        /// calls read from this assembly.
        /// </summary>
        static private Assembly GetOwnAssembly()
        {
            return typeof(ResourceUtils).GetTypeInfo().Assembly;
        }

        /// <summary>
        /// Retrieves a Stream to a resource embedded into the current assembly.
        /// </summary>
        /// <param name="path">
        /// The path within the current assembly to the resource.
        /// </param>
        public static Stream GetEmbeddedStream(string path)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string[] resourceNames = executingAssembly.GetManifestResourceNames();
            // Order matters because the tests are substring checks. "walkinpdf" and "pdfnet" both
            // contain "pdf", so they must come before the plain "pdf" test. For example,
            // "WalkinPdf.Core" lowercases to "walkinpdf.core" and maps to Xpress.Res rather than
            // PdfNetSDK. If no resource has the built name, GetManifestResourceStream gives null
            // and that null is returned unchanged.
            if (Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("potruntime") > -1)
                return GetOwnAssembly().GetManifestResourceStream("PrivovanSoft.PdfNetSDK.Resources.Bundle_Res.res." + path);
            else if (Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("pdfnet") > -1)
                return GetOwnAssembly().GetManifestResourceStream("PrivovanSoft.PdfForWindowsFormsNetSDK.Resources.Bundle_Res.res." + path);
            else if (Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("walkinpdf") > -1)
                return GetOwnAssembly().GetManifestResourceStream("PrivovanSoft.Xpress.Res." + path);
            else if (Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("pdf") > -1)
                return GetOwnAssembly().GetManifestResourceStream("PrivovanSoft.PdfNetSDK.Resources.Bundle_Res.res." + path);
            else if (Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("xpress") > -1)
                return GetOwnAssembly().GetManifestResourceStream("PrivovanSoft.Xpress.Res." + path);
            else if (Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("docx") > -1)
                return GetOwnAssembly().GetManifestResourceStream("PrivovanSoft.Document.Res." + path);
            else if (Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("xls") > -1)
                return GetOwnAssembly().GetManifestResourceStream("PrivovanSoft.Document.Res." + path);
            else if (Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("rtf") > -1)
                return GetOwnAssembly().GetManifestResourceStream("PrivovanSoft.Xpress.Res." + path);
            else
                return GetOwnAssembly().GetManifestResourceStream(resourcePrefix + ".Resources.Bundle_Res.res." + path);
        }

        /// <summary>
        /// Retrieves a compressed Stream to a resource embedded into the current assembly.
        /// </summary>
        /// <param name="path">
        /// The path within the current assembly to the resource.
        /// </param>
        /// <returns>A stream containing the decompressed data.</returns>
        public static Stream ReadCompressedResource(string path)
        {
            // Determine which assembly has the resource
            string basePath = resourcePrefix + ".Resources.Bundle_Res.res.";
            // Same prefix chain as GetEmbeddedStream, including the rtf-to-Xpress mapping, but
            // with no svg branch.
            var assemblyName2 = Assembly.GetExecutingAssembly().GetName().Name;
            var assemblyNameLower = assemblyName2.ToLower();
            if (assemblyNameLower.Contains("potruntime"))
                basePath = "PrivovanSoft.PdfNetSDK.Resources.Bundle_Res.res.";
            else if (assemblyNameLower.Contains("pdfnet"))
                basePath = "PrivovanSoft.PdfForWindowsFormsNetSDK.Resources.Bundle_Res.res.";
            else if (assemblyNameLower.Contains("walkinpdf"))
                basePath = "PrivovanSoft.Xpress.Res.";
            else if (assemblyNameLower.Contains("pdf"))
                basePath = "PrivovanSoft.PdfNetSDK.Resources.Bundle_Res.res.";
            else if (assemblyNameLower.Contains("xpress"))
                basePath = "PrivovanSoft.Xpress.Res.";
            else if (assemblyNameLower.Contains("docx"))
                basePath = "PrivovanSoft.Document.Res.";
            else if (assemblyNameLower.Contains("xls"))
                basePath = "PrivovanSoft.Document.Res.";
            else if (assemblyNameLower.Contains("rtf"))
                basePath = "PrivovanSoft.Xpress.Res.";

            // If the named resource is missing, the stream is null and the GZipStream constructor
            // throws ArgumentNullException. The whole resource is therefore read eagerly, before
            // anything is returned.
            using (Stream stream = GetOwnAssembly().GetManifestResourceStream(basePath + path))
            using (GZipStream unzip = new GZipStream(stream, CompressionMode.Decompress))
            {
                // Decompresses the full resource into memory so both the resource stream and the
                // GZipStream can be disposed before the method returns.
                var memStream = new MemoryStream();
                unzip.CopyTo(memStream);
                // After CopyTo, memStream's position is at its end. Wrapping a copy of its bytes
                // gives the caller a stream that starts at position zero.
                return new MemoryStream(memStream.ToArray());
            }
        }

        /// <summary>
        /// Get a collection of decompressed streams from gzipped resources
        /// </summary>
        /// <param name="path">
        /// The path within the current assembly to the resource.
        /// </param>
        public static IEnumerable<Stream> EnumerateResourceStreams(string path)
        {
            // This is an iterator, so none of this code runs until the caller begins enumerating.
            // The flags are all computed first, but the if-chain below decides which one wins.
            bool isPotRuntime = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("potruntime") > -1;
            bool isPdfNet = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("pdfnet") > -1;
            bool isPdf = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("pdf") > -1;
            bool isXpress = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("xpress") > -1;
            bool isWalkinPdf = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("walkinpdf") > -1;
            bool isDocx = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("docx") > -1;
            bool isXls = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("xls") > -1;
            bool isRtf = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("rtf") > -1;
            bool isSvg = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("svg") > -1;

            // Unlike the single-resource methods, names containing "rtf" map to Document.Res here,
            // and names containing "svg" get their own SvgPlayer prefix.
            string targetPath = "";
            if (isPotRuntime)
                targetPath = "PrivovanSoft.PdfNetSDK.Resources.Bundle_Res.res." + path;
            else if (isPdfNet)
                targetPath = "PrivovanSoft.PdfForWindowsFormsNetSDK.Resources.Bundle_Res.res." + path;
            else if (isWalkinPdf)
                targetPath = "PrivovanSoft.Xpress.Res." + path;
            else if (isPdf)
                targetPath = "PrivovanSoft.PdfNetSDK.Resources.Bundle_Res.res." + path;
            else if (isXpress)
                targetPath = "PrivovanSoft.Xpress.Res." + path;
            else if (isDocx)
                targetPath = "PrivovanSoft.Document.Res." + path;
            else if (isXls)
                targetPath = "PrivovanSoft.Document.Res." + path;
            else if (isRtf)
                targetPath = "PrivovanSoft.Document.Res." + path;
            else if (isSvg)
                targetPath = "PrivovanSoft.SvgPlayer.Resources." + path;
            else
                targetPath = resourcePrefix + ".Resources.Bundle_Res.res." + path;

            Assembly executingAssembly = Assembly.GetExecutingAssembly();

            // Matches resource names that end with the target name followed by one or more digits,
            // ignoring case. For example, path "glyphs" matches "…res.glyphs0" and "…res.glyphs17"
            // but not "…res.glyphs" or "…res.glyphs1.bin".
            Regex regex = new Regex(targetPath + @"\d+$", RegexOptions.IgnoreCase);

            string[] resourceNames = executingAssembly.GetManifestResourceNames();

            // The query is deferred and keeps the order of GetManifestResourceNames; parts come
            // back in that order, not sorted by their numeric suffix.
            IEnumerable<string> matchingNames = from name in resourceNames
                                                where regex.IsMatch(name)
                                                select name;

            // When no name matches, the loop body never runs and the caller gets an empty sequence
            // rather than an error.
            foreach (string resourceName in matchingNames)
            {
                // These using blocks close the resource and gzip streams when enumeration moves
                // past the yield or the enumerator is disposed. They do not close the MemoryStream
                // that was handed out.
                using (Stream stream = executingAssembly.GetManifestResourceStream(resourceName))
                using (GZipStream unzip = new GZipStream(stream, CompressionMode.Decompress))
                {
                    var memStream = new MemoryStream();
                    unzip.CopyTo(memStream);
                    // Each yielded stream is a fresh, independent buffer positioned at zero;
                    // disposing it is the caller's job.
                    yield return new MemoryStream(memStream.ToArray());
                }
            }

            // The sequence ends after the matched parts. With no matching resources, the sequence
            // is empty.
            yield break;

        }

        /// <summary>
        /// Return a lambda that gets a streams from gzipped resources
        /// </summary>
        /// <param name="path">
        /// The path within the current assembly to the resource.
        /// </param>
        public static Func<Stream> GetLazyResourceStream(string path)
        {
            // The decompression below runs when this method is called, not when the returned
            // delegate is invoked. A missing or corrupt resource therefore fails here, at once.
            bool isPotRuntime = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("potruntime") > -1;
            bool isPdfNet = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("pdfnet") > -1;
            bool isPdf = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("pdf") > -1;
            bool isXpress = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("xpress") > -1;
            bool isWalkinPdf = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("walkinpdf") > -1;
            bool isDocx = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("docx") > -1;
            bool isXls = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("xls") > -1;
            bool isRtf = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("rtf") > -1;

            // This chain has no svg branch and maps "rtf" to Xpress.Res, unlike the two
            // enumerating methods.
            string targetPath = "";
            if (isPotRuntime)
                targetPath = "PrivovanSoft.PdfNetSDK.Resources.Bundle_Res.res." + path;
            else if (isPdfNet)
                targetPath = "PrivovanSoft.PdfForWindowsFormsNetSDK.Resources.Bundle_Res.res." + path;
            else if (isWalkinPdf)
                targetPath = "PrivovanSoft.Xpress.Res." + path;
            else if (isPdf)
                targetPath = "PrivovanSoft.PdfNetSDK.Resources.Bundle_Res.res." + path;
            else if (isXpress)
                targetPath = "PrivovanSoft.Xpress.Res." + path;
            else if (isDocx)
                targetPath = "PrivovanSoft.Document.Res." + path;
            else if (isXls)
                targetPath = "PrivovanSoft.Document.Res." + path;
            else if (isRtf)
                targetPath = "PrivovanSoft.Xpress.Res." + path;
            else
                targetPath = resourcePrefix + ".Resources.Bundle_Res.res." + path;

            // Resources are read from the defining assembly here, while the enumerating methods
            // read from the executing assembly.
            Assembly executingAssembly = GetOwnAssembly();

            // memStream is disposed on exit, but the array from ToArray is a separate copy, so the
            // closure below stays valid afterwards.
            using (Stream stream = executingAssembly.GetManifestResourceStream(targetPath))
            using (GZipStream unzip = new GZipStream(stream, CompressionMode.Decompress))
            using (var memStream = new MemoryStream())
            {
                unzip.CopyTo(memStream);
                byte[] data = memStream.ToArray();
                // Every call to the delegate wraps the same captured array in a new MemoryStream.
                // Each stream has its own position but shares the one byte buffer, and the
                // resource is never reopened.
                return () => new MemoryStream(data);
            }
        }

        /// <summary>
        /// Get a named streams collection for embedding into PDF
        /// </summary>
        /// <param name="path">
        /// The path within the current assembly to the resource.
        /// </param>
        /// <param name="srcUri">Base source URI</param>
        /// <param name="destDir">Destination file name</param>
        public static IEnumerable<(Func<Stream>, Uri)> EnumerateResourceEntries(string path, string srcUri, string destDir)
        {
            // Like EnumerateResourceStreams, this is an iterator; the name checks, regex building
            // and name listing happen only once enumeration starts.
            bool isPotRuntime = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("potruntime") > -1;
            bool isPdfNet = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("pdfnet") > -1;
            bool isPdf = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("pdf") > -1;
            bool isXpress = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("xpress") > -1;
            bool isWalkinPdf = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("walkinpdf") > -1;
            bool isDocx = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("docx") > -1;
            bool isXls = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("xls") > -1;
            bool isRtf = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("rtf") > -1;
            bool isSvg = Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("svg") > -1;

            string targetPath = "";
            // Same prefix chain as EnumerateResourceStreams, including the svg branch and the
            // rtf-to-Document mapping.
            if (isPotRuntime)
                targetPath = "PrivovanSoft.PdfNetSDK.Resources.Bundle_Res.res." + path;
            else if (isPdfNet)
                targetPath = "PrivovanSoft.PdfForWindowsFormsNetSDK.Resources.Bundle_Res.res." + path;
            else if (isWalkinPdf)
                targetPath = "PrivovanSoft.Xpress.Res." + path;
            else if (isPdf)
                targetPath = "PrivovanSoft.PdfNetSDK.Resources.Bundle_Res.res." + path;
            else if (isXpress)
                targetPath = "PrivovanSoft.Xpress.Res." + path;
            else if (isDocx)
                targetPath = "PrivovanSoft.Document.Res." + path;
            else if (isXls)
                targetPath = "PrivovanSoft.Document.Res." + path;
            else if (isRtf)
                targetPath = "PrivovanSoft.Document.Res." + path;
            else if (isSvg)
                targetPath = "PrivovanSoft.SvgPlayer.Resources." + path;
            else
                targetPath = resourcePrefix + ".Resources.Bundle_Res.res." + path;

            Assembly executingAssembly = Assembly.GetExecutingAssembly();

            // Same digit-suffix pattern as EnumerateResourceStreams, so both methods select the
            // same set of parts for a given path.
            Regex regex = new Regex(targetPath + @"\d+$", RegexOptions.IgnoreCase);

            string[] resourceNames = executingAssembly.GetManifestResourceNames();

            IEnumerable<string> matchingNames = from name in resourceNames
                                                where regex.IsMatch(name)
                                                select name;

            // Unlike EnumerateResourceStreams, nothing is opened or decompressed here; each entry
            // only records how to open one part later.
            foreach (string resourceName in matchingNames)
            {
                // A foreach loop variable is scoped to each iteration, so each delegate keeps its
                // own resource name. Each call opens the raw, still gzip-compressed resource
                // stream, and the caller owns that stream.
                Func<Stream> streamFunc = () => executingAssembly.GetManifestResourceStream(resourceName);
                // The URI is built as srcUri, destDir and the full manifest name joined with
                // slashes. srcUri must make the result an absolute URI, or the Uri constructor
                // throws UriFormatException.
                yield return (streamFunc, new Uri($"{srcUri}/{destDir}/{resourceName}"));
            }

            // As in EnumerateResourceStreams, the sequence ends after the matched entries.
            yield break;

        }
    }
}

/*
 * Opens a resource embedded in the executing assembly, choosing the resource-name prefix from
 * substrings of the assembly's lowercased name. The checks run in order and later matches override
 * earlier ones, so a name containing both "meta" and "focus" uses the "focus" prefix. An exception
 * gives null, and GetManifestResourceStream also returns null when no resource has the name.
 */
using System;
using System.IO;
using System.Reflection;

namespace PrivovanSoft.Document
{
    internal static class Resources
    {
        public static Stream GetStream(string name)
        {
            String path = "PrivovanSoft.Document.Resources.";

            if (System.Reflection.Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("excel") > -1)
            {
                path = "PrivovanSoft.Sources.Resources.";
            }

            if (System.Reflection.Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("meta") > -1)
            {
                path = "PrivovanSoft.PdfMetamorphosis.Resources.";
            }

            if (System.Reflection.Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("focus") > -1)
            {
                path = "PrivovanSoft.Resources.";
            }

            if (System.Reflection.Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("first") > -1)
            {
                path = "FirstPDF.Resources.";
            }



            try
            {

                // The name is appended as given, so it must match the embedded resource's casing
                // and extension.
                return Assembly.GetExecutingAssembly().GetManifestResourceStream(path + name);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

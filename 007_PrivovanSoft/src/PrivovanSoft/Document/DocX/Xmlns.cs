using System.Collections.Generic;
using System.Xml.Linq;

namespace PrivovanSoft.Document.DocX
{
    /// <summary>
    /// Operations to get relevant xml namespaces, and to create xml elements and attributes under certain namespaces.
    /// </summary>
    internal static class xmlns
    {
        /// <summary>
        /// Every namespace here is resolved once, when the class is first used, and is shared by
        /// all callers.
        /// </summary>
        public static XNamespace w = t.ani(-1437787597);

        public static XNamespace rel = t.ani(-1437787404);

        public static XNamespace r = t.ani(-1438017554);

        public static XNamespace m = t.ani(-1437787479);

        public static XNamespace customPropertiesSchema = t.ani(-1437943482);

        public static XNamespace customVTypesSchema = t.ani(-1437943768);

        #region Drawings

        public static XNamespace wp = t.ani(-1437787288);

        public static XNamespace wpg = t.ani(-1437787353);

        public static XNamespace wps = t.ani(-1437787233);

        public static XNamespace pic = t.ani(-1437788073);
        
        public static XNamespace a = t.ani(-1438036767);

        public static XNamespace c = t.ani(-1438031991);

        public static XNamespace o = t.ani(-1437930393);

        public static XNamespace v = t.ani(-1437930429);

        public static XNamespace w10 = t.ani(-1437788140);

        public static XNamespace w14 = t.ani(-1437788128);

        public static XNamespace w15 = t.ani(-1437787923);

        public static XNamespace w16cid = t.ani(-1437787978);

        #endregion

        public static XNamespace mc = t.ani(-1438010600);

        public static XNamespace n = t.ani(-1437746835);

        public static XNamespace xml = t.ani(-1437787785);

        public static XNamespace cp = t.ani(-1437943505);

        public static XNamespace dc = t.ani(-1437943404);

        public static XNamespace dcterms = t.ani(-1437942181);

        public static XNamespace xsi = t.ani(-1437942265);

        /// <summary>
        /// Passes the same key as customVTypesSchema, so both fields are built from one lookup and
        /// are meant to name the same namespace.
        /// </summary>
        public static XNamespace vt = t.ani(-1437943768); 

        public static XNamespace ds = t.ani(-1437787904);

        /// <summary>
        /// Elements created in this namespace have no namespace at all, the same result as the
        /// one-argument xe.
        /// </summary>
        public static XNamespace empty = string.Empty; 

        /// <summary>
        /// The supported namespaces, keyed by their prefix.
        /// </summary>
        public static Dictionary<string, XNamespace> SupportedNamespaces = new Dictionary<string, XNamespace>()
        {
            { t.ani(-1438012311), w},
            { t.ani(-1437787706), wp},
            { t.ani(-1437777838), wpg},
            { t.ani(-1437777844), wps},
            { t.ani(-1438046316), a}
        };

        /// <summary>
        /// Create an XElement named 'w:{0}'. Replaces XName.Get({0}, xmlns.w.NamespaceName).
        /// </summary>
        public static XElement xe_w(string name)
        {
            // Only the namespace URI is stored in the name; the prefix written to output comes
            // from whatever xmlns declarations are in scope when the document is saved.
            return new XElement(XName.Get(name, w.NamespaceName));
        }

        /// <summary>
        /// Create an XElement named 'w14:{0}'.
        /// </summary>
        public static XElement xe_w14(string name)
        {
            return new XElement(XName.Get(name, w14.NamespaceName));
        }

        /// <summary>
        /// Create an XElement named 'w15:{0}'.
        /// </summary>
        public static XElement xe_w15(string name)
        {
            return new XElement(XName.Get(name, w15.NamespaceName));
        }

        /// <summary>
        /// Same pattern as xe_w14 and xe_w15, for the w16cid namespace.
        /// </summary>
        public static XElement xe_w16cid(string name)
        {
            return new XElement(XName.Get(name, w16cid.NamespaceName));
        }

        /// <summary>
        /// Create an XElement named '{xmlns:{0}}{1}' based on the given alias.
        /// </summary>
        public static XElement xe(string name, XNamespace xmlns)
        {
            // The xmlns parameter shadows the class name inside this method, so only the
            // argument's namespace is used here.
            return new XElement(XName.Get(name, xmlns.NamespaceName));
        }

        /// <summary>
        /// Create an XElement based on the given name.
        /// </summary>
        public static XElement xe(string name)
        {
            // Produces an element with no namespace. Once it is placed under a parent that
            // declares a default namespace, it is serialized with xmlns="" to keep it outside that
            // namespace.
            return new XElement(XName.Get(name));
        }
    }
}

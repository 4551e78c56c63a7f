/*
 * Keeps the XML namespaces used to read and write WordprocessingML, DrawingML, VML and
 * document-property parts, plus short helpers that build XElements in them. The static constructor
 * fills every namespace field and the prefix map once, before any static member is first used. The
 * helpers turn a local name and a namespace URI into an XName, so xe_w("p") yields a "p" element
 * in the main namespace.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace PrivovanSoft.Document.DocX
{
    internal static class xmlns
    {
        #region Namespaces

        /// <summary>
        /// w is the main WordprocessingML namespace that xe_w uses.
        /// </summary>
        public static XNamespace w;
        /// <summary>
        /// rel is used inside package relationship parts, while r holds the officeDocument
        /// relationship namespace used for attributes such as r:id.
        /// </summary>
        public static XNamespace rel;
        public static XNamespace r;
        public static XNamespace m;
        public static XNamespace customPropertiesSchema;
        public static XNamespace customVTypesSchema;
        public static XNamespace wp;
        public static XNamespace wpg;
        public static XNamespace wps;
        public static XNamespace pic;
        public static XNamespace a;
        public static XNamespace c;
        /// <summary>
        /// o, v and w10 are the legacy VML namespaces.
        /// </summary>
        public static XNamespace o;
        public static XNamespace v;
        public static XNamespace w10;
        public static XNamespace w14;
        public static XNamespace w15;
        public static XNamespace w16cid;
        public static XNamespace mc;
        public static XNamespace n;
        /// <summary>
        /// xml is the reserved XML namespace, used for attributes such as xml:space.
        /// </summary>
        public static XNamespace xml;

        /// <summary>
        /// cp, dc, dcterms and xsi are the namespaces of the core document properties.
        /// </summary>
        public static XNamespace cp;
        public static XNamespace dc;
        public static XNamespace dcterms;
        public static XNamespace xsi;
        /// <summary>
        /// vt holds the same URI as customVTypesSchema; XNamespace instances are atomized, so names
        /// built from either are equal.
        /// </summary>
        public static XNamespace vt;
        public static XNamespace ds;

        public static XNamespace empty;

        /// <summary>
        /// Maps a prefix to its namespace, but only five prefixes are registered.
        /// </summary>
        public static Dictionary<string, XNamespace> SupportedNamespaces;
        #endregion

        static xmlns()
        {
            // Each string becomes an XNamespace through the implicit conversion, and the URIs must
            // match the ones in the file exactly, because XML names are compared by their
            // namespace URI.
            w = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
            rel = "http://schemas.openxmlformats.org/package/2006/relationships";
            r = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            m = "http://schemas.openxmlformats.org/officeDocument/2006/math";
            customPropertiesSchema = "http://schemas.openxmlformats.org/officeDocument/2006/custom-properties";
            customVTypesSchema = "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes";
            wp = "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing";
            wpg = "http://schemas.microsoft.com/office/word/2010/wordprocessingGroup";
            wps = "http://schemas.microsoft.com/office/word/2010/wordprocessingShape";
            pic = "http://schemas.openxmlformats.org/drawingml/2006/picture";
            a = "http://schemas.openxmlformats.org/drawingml/2006/main";
            c = "http://schemas.openxmlformats.org/drawingml/2006/chart";
            o = "urn:schemas-microsoft-com:office:office";
            v = "urn:schemas-microsoft-com:vml";
            w10 = "urn:schemas-microsoft-com:office:word";
            w14 = "http://schemas.microsoft.com/office/word/2010/wordml";
            w15 = "http://schemas.microsoft.com/office/word/2012/wordml";
            w16cid = "http://schemas.microsoft.com/office/word/2016/wordml/cid";
            mc = "http://schemas.openxmlformats.org/markup-compatibility/2006";
            n = "http://schemas.openxmlformats.org/drawingml/2006/numbering";
            xml = "http://www.w3.org/XML/1998/namespace";

            cp = "http://schemas.openxmlformats.org/package/2006/metadata/core-properties";
            dc = "http://purl.org/dc/elements/1.1/";
            dcterms = "http://purl.org/dc/terms/";
            xsi = "http://www.w3.org/2001/XMLSchema-instance";
            vt = "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes";
            ds = "http://schemas.openxmlformats.org/officeDocument/2006/customXml";

            empty = string.Empty;

            // Dictionary.Add throws if the same prefix is added twice.
            SupportedNamespaces = new Dictionary<string, XNamespace>();
            SupportedNamespaces.Add("w", w);
            SupportedNamespaces.Add("wp", wp);
            SupportedNamespaces.Add("wpg", wpg);
            SupportedNamespaces.Add("wps", wps);
            SupportedNamespaces.Add("a", a);

        }

        #region Shortened element name query

        /// <summary>
        /// Constructs an XElement in the main WordprocessingML namespace.
        /// </summary>
        /// <param name="name">Element name</param>
        public static XElement xe_w(string name)
        {
            // The prefix written on output comes from the namespace declarations in scope when the
            // element is saved, not from this call.
            return new XElement(XName.Get(name, w.NamespaceName));
        }

        /// <summary>
        /// Uses the same pattern as xe_w, applied to the Word 2010 extension namespace, and the
        /// next two helpers do this for the 2012 and 2016 ones.
        /// </summary>
        public static XElement xe_w14(string name)
        {
            return new XElement(XName.Get(name, w14.NamespaceName));
        }

        public static XElement xe_w15(string name)
        {
            return new XElement(XName.Get(name, w15.NamespaceName));
        }

        public static XElement xe_w16cid(string name)
        {
            return new XElement(XName.Get(name, w16cid.NamespaceName));
        }

        /// <summary>
        /// Constructs an XElement in the given namespace.
        /// </summary>
        /// <param name="name">Element name</param>
        public static XElement xe(string name, XNamespace ns)
        {
            // ns.NamespaceName is read directly, so a null ns throws NullReferenceException.
            return new XElement(XName.Get(name, ns.NamespaceName));
        }

        /// <summary>
        /// Constructs an XElement without a namespace.
        /// </summary>
        /// <param name="name">Element name</param>
        public static XElement xe(string name)
        {
            // XName.Get also accepts the expanded form, so "{uri}local" still yields a namespaced
            // element, while a plain "local" yields one with no namespace.
            return new XElement(XName.Get(name));
        }
        #endregion
    }
}

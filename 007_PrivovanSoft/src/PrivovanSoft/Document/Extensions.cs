using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PrivovanSoft.Document
{
    static class Extensions
    {
        /// <summary>Get XElements but not consider namspace.</summary>
        internal static IEnumerable<XElement> Elements_withoutNS(this XContainer container, XName name)
        {

            // search the elements with full tag name
            // if not found, search element independing of namespace
            IEnumerable<XElement> x = container.Elements(name);

            // Elements() is lazy, so Any() and the returned sequence each re-enumerate the
            // children.
            if (!x.Any())
                x = container.Elements().Where(l => l.Name.ToString().Contains(name.ToString()));

            return x;

        } //Elements_withoutNS()

        /// <summary>Get XElement but not consider namspace.</summary>
        internal static XElement Element_withoutNS(this XContainer container, XName name)
        {

            // search the elements with full tag name
            // if not found, search element independing of namespace
            XElement x = null;

            x = container.Elements(name).FirstOrDefault();
            // Returns the first exact match; otherwise the first substring match, or null if
            // neither exists.
            if (x == null)
                x = container.Elements().FirstOrDefault(l => l.Name.ToString().Contains(name.ToString()));

            return x;

        } //Element_withoutNS()

    } //class Extensions
} //namespace

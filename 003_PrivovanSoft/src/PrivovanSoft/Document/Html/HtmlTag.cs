/*
 * Represents one parsed HTML tag: its name as raw bytes and as an enum, its id, its attribute and
 * style lists, its type, its visibility and a link to its parent tag. Lookups by CssHtmlAttName
 * search those lists. Clear empties the tag for reuse but leaves Parent unchanged.
 */
using System;
using System.Collections.Generic;

namespace PrivovanSoft.Document.Html
{
    class HtmlTag
    {
        #region Public fields

        internal ByteClass NameBC;
        // tag id (for span and div)
        internal ByteClass id;
        // tag attributes
        internal List<HtmlAtt> Atts;
        // list of styles
        internal List<HtmlAtt> Styles;
        // type of tag
        internal eTagType type;
        // name of tag
        internal eTagName Name;
        //Parent tag.
        internal HtmlTag Parent;
        internal eVisibility Visibility;
        #endregion

        #region Public methods

        internal HtmlTag()
        {
            NameBC = new ByteClass();
            id = new ByteClass(30);
            Atts = new List<HtmlAtt>();
            Styles = new List<HtmlAtt>();
            type = eTagType.Undefined;
            Name = eTagName.undefined;
            Visibility = eVisibility.Undefined;
            Parent = null;
        }

        internal void Clear()
        {
            NameBC.Clear();
            id.Clear();
            Atts.Clear();
            Styles.Clear();
            type = eTagType.Undefined;
            Name = eTagName.undefined;
            Visibility = eVisibility.Undefined;
        }
        /// <summary>
        /// Returns HtmlAtt of Style if exist.
        /// </summary>
        public HtmlAtt Style(HtmlAtt.CssHtmlAttName name)
        {
            // FindLast makes the last matching style win when a name repeats; the method returns
            // null when no style matches.
            return this.Styles.FindLast(s => s.name == name);
        }

        /// <summary>
        /// Returns HtmlAtt of the specified attribute.
        /// </summary>     
        public HtmlAtt Attribute(HtmlAtt.CssHtmlAttName name)
        {
            return this.Atts.FindLast(a => a.name == name);
        }

        /// <summary>
        /// Unlike Attribute, this method takes the first matching attribute rather than the last,
        /// truncates its value to int, and returns -1 when no attribute matches.
        /// </summary>
        internal int GetAttributeValueInt(HtmlAtt.CssHtmlAttName name)
        {
            foreach (HtmlAtt at in Atts)
            {
                if (at.name == name)
                    return (int)at.valueFloat;
            }
            return -1;
        }
        #endregion
    }
}

/*
 * Holds one parsed HTML tag: its name as bytes and string, attribute and style lists, type and
 * name enums, child tags, a parent link and visibility.
 */
using System.Collections;

namespace cyvera.HtmlToRtf
{
    public class Tag
    {
        public ByteClass Name;
        public string NameS;
        public ArrayList Atts;
        public ArrayList Styles;
        public eTagType tagType;
        public eTagName tagName;
        public ArrayList ArTags;
        public Tag Parent;
        public eVisibility tagVisibility;

        public Tag()
        {
            Name = new ByteClass();
            NameS = ""; ;
            Atts = new ArrayList();
            Styles = new ArrayList();
            ArTags = new ArrayList();
            tagType = eTagType.Undefined;
            tagName = eTagName.undefined;
            tagVisibility = eVisibility.Undefined;
            Parent = null;
        }

        /// <summary>
        /// Resets the tag for reuse but keeps Parent, and empties the existing lists in place, so
        /// any other holder of those lists sees them empty.
        /// </summary>
        public void Clear()
        {
            Name.Clear();
            NameS = ""; ;
            Atts.Clear();
            Styles.Clear();
            ArTags.Clear();
            tagType = eTagType.Undefined;
            tagName = eTagName.undefined;
            tagVisibility = eVisibility.Undefined;
        }
    }
    // end of Tag
}

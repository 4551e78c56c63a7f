/*
 * Holds list state: an item counter from 0, the list tag kind (undefined until set) and a style
 * subtype, standard by default.
 */
namespace cyvera.HtmlToRtf
{
    public class Bullets
    {
        public int liNum;
        public eTagName bulletType;
        public eListStyleSubType bulletSubType;

        public Bullets() { liNum = 0; bulletType = eTagName.undefined; bulletSubType = eListStyleSubType.LIST_STANDARD; }


    }
    // end of Bullets
}

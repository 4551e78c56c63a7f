/*
 * Keeps one value per shape property, keyed by a template property that carries the name, type and
 * default value. The indexer creates a value object the first time a template is looked up and
 * returns that same object on later lookups, so callers read and set values through it. Render
 * then writes a property group for each entry whose value is not simply the default.
 */
using System.Collections;
using System.Text;

namespace PrivovanSoft.Document.Html
{
    internal class RtfProperties
    {
        private Hashtable properties;
        public int Count
        {
            get
            {
                return this.properties.Count;
            }
        }
        public RtfProperty this[RtfProperty sp]
        {
            get
            {
                if (sp == null)
                {
                    return null;
                }
                RtfProperty rtfProperty = null;
                if (!this.ContainsProperty(sp))
                {
                    // The new property copies the template's value for Bool, Int, Fixed and Color,
                    // takes the item size for Array, and starts empty for Points, String and
                    // Picture. Any other type leaves null, which is still stored, so later lookups
                    // return null too.
                    switch (sp.Type)
                    {
                        case RtfPropertyType.Bool:
                            rtfProperty = new RtfBoolProperty(sp.Name, sp.AsBool);
                            break;
                        case RtfPropertyType.Int:
                            rtfProperty = new RtfIntProperty(sp.Name, sp.AsInt);
                            break;
                        case RtfPropertyType.Fixed:
                            rtfProperty = new RtfFixedProperty(sp.Name, sp.AsInt);
                            break;
                        case RtfPropertyType.Color:
                            rtfProperty = new RtfColorProperty(sp.Name, sp.AsColor);
                            break;
                        case RtfPropertyType.Array:
                            rtfProperty = new RtfArrayProperty(sp.Name, ((RtfArrayProperty)sp).ItemSize);
                            break;
                        case RtfPropertyType.Points:
                            rtfProperty = new RtfPointsProperty(sp.Name);
                            break;
                        case RtfPropertyType.String:
                            rtfProperty = new RtfStringProperty(sp.Name);
                            break;
                        case RtfPropertyType.Picture:
                            rtfProperty = new RtfPictureProperty(sp.Name);
                            break;
                    }
                    this.properties[sp] = rtfProperty;
                }
                else
                {
                    rtfProperty = (RtfProperty)this.properties[sp];
                }
                return rtfProperty;
            }
        }
        public bool ContainsProperty(RtfProperty sp)
        {
            return this.properties.ContainsKey(sp);
        }
        public RtfProperties()
        {
            this.properties = new Hashtable();
        }
        public void Render(StringBuilder sb)
        {
            // Hashtable enumeration order is unspecified, so properties are written in no fixed
            // order.
            foreach (RtfProperty rtfProperty in this.properties.Keys)
            {
                RtfProperty obj = (RtfProperty)this.properties[rtfProperty];
                // An entry is skipped only when its template uses its default and the stored value
                // equals that template.
                if (!rtfProperty.useDefault || !rtfProperty.Equals(obj))
                {
                    // Each entry becomes an sp group that holds an sn group with the name and an
                    // sv group with the value.
                    sb.Append('\n');
                    RtfKeyword.kw_groupbegin.Render(sb);
                    RtfKeyword.kw_sp.Render(sb);
                    RtfKeyword.kw_groupbegin.Render(sb);
                    RtfKeyword.kw_sn.Render(sb);
                    sb.Append(' ');
                    sb.Append(rtfProperty.Name);
                    RtfKeyword.kw_groupend.Render(sb);
                    RtfKeyword.kw_groupbegin.Render(sb);
                    RtfKeyword.kw_sv.Render(sb);
                    sb.Append(' ');
                    obj.RenderValue(sb);
                    RtfKeyword.kw_groupend.Render(sb);
                    RtfKeyword.kw_groupend.Render(sb);
                }
            }
        }
    }
}

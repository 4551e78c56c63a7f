/*
 * Holds one parsed style or attribute pair: the name as an enum, bytes and string, and the value
 * as bytes, string, number with unit, value type and an untyped object, which the constructor
 * leaves null.
 */
namespace cyvera.HtmlToRtf
{
    public class Att
    {
        public eCssStyleName name;
        public ByteClass nameBC;
        public string nameS;

        public ByteClass valueBC;
        public string valueS;
        public float valueFloat;
        public eMeasurement valueMeasure;
        public eValueType valueType;
        public object value;

        public Att()
        {
            name = eCssStyleName.Undefined;
            nameBC = new ByteClass();
            nameS = "";
            valueBC = new ByteClass();
            valueS = "";
            valueFloat = 0;
            valueMeasure = eMeasurement.Undefined;
            valueType = eValueType.Undefined;
        }
        /// <summary>
        /// Refills this object's own name and value buffers from the source, so the two objects
        /// never share a ByteClass; value is copied as a reference.
        /// </summary>
        public void Copy(Att a)
        {
            name = a.name;
            nameBC.Clear();
            nameBC.Add(a.nameBC);
            nameS = a.nameS;
            valueBC.Clear();
            valueBC.Add(a.valueBC);
            valueS = a.valueS;
            valueFloat = a.valueFloat;
            valueMeasure = a.valueMeasure;
            valueType = a.valueType;
            value = a.value;
        }

    }
    // end of Att
}

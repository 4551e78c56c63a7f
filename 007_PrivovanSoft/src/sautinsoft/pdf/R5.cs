/*
 * Reads and writes the language entry, stored under the Zf.eT key of the dictionary this object
 * wraps. GetLanguage accepts that entry as a string or a dictionary, while SetLanguage always
 * stores it in the dictionary form.
 */
using System;

namespace sautinsoft.pdf
{
    internal sealed class R5 : vX
    {
        public override cX type
        {
            get
            {
                return cX.i1;
            }
        }

        /// <summary>
        /// Gets language.
        /// </summary>
        public string GetLanguage()
        {
            jI obj = SI.C(Cf.Z((EX)this), Zf.eT, true, new wI[] { wI.String, wI.Dictionary });
            Mf text = obj as Mf;
            if (text == null)
            {
                // Any value that is not an Mf is cast to fI, so a dictionary entry is read through
                // Xf.Z and its kpw result.
                return Xf.Z((fI)obj).kpw();
            }
            return text.ToString();
        }

        /// <summary>
        /// Sets language.
        /// </summary>
        public void SetLanguage(string value)
        {
            // An empty string is rejected as well as null, and both raise ArgumentNullException.
            if (string.IsNullOrEmpty(value))
            {
                throw new System.ArgumentNullException(nameof(value));
            }
            Xf sT = Xf.kps();
            sT.u(value);
            // This replaces any earlier entry under Zf.eT, whether it was a string or a
            // dictionary.
            Cf.Z((EX)this)[Zf.eT] = Cf.Z((EX)sT).iIFgZ(true);
        }

        internal static R5 Create(fI dict)
        {
            return Cf.Z<R5>((WI)dict, () => new R5(dict));
        }

        internal static R5 CreateDefault()
        {
            fI dict = fI.lft();
            dict[Zf.GS] = Zf.qx;
            // A default object starts with the Mf.ctg string, so GetLanguage takes the string
            // path.
            dict[Zf.eT] = Mf.ctg;
            return Create(dict);
        }

        private R5(fI dict)
            : base(dict)
        { }
    }
}

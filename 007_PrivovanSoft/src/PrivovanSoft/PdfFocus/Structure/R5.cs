using System;

    /// <summary>
    /// Represents a PDF String object.
    /// </summary>
    /// <remarks>
    /// When saving a R5, the contents of the Value property are assumed to be encoded sing the text encoding associated with the document,
    /// defaulting to PDFDocEncoding (if there is no such association). Any direct modification of the Value in an unsupported encoding
    /// will cause producing of corrupt PDF documents!
    /// </remarks>
    internal sealed class R5 : vX // Ref. Page 62 (3.2.3 String Object)
    {
        private R5(fI dictionary) : base(dictionary)
        {
        }

        public override cX vXFgZ()
        {
            return cX.R5;
        }

        public string Z()
        {
            // The entry may hold either a string or a dictionary; any other type is not accepted
            // here.
            var b = SI.C(Cf.Z(this), Zf.eT, true, new wI[] { wI.String, wI.Dictionary });
            var s = b as Mf;
            if (s == null)
            {
                // When the entry is not a plain string, it is read as a dictionary and its text is
                // extracted.
                return Xf.Z((fI)b).kpw();
            }

            return s.ToString();
        }

        /// <summary>
        /// Sets the underlying string using any encoding.
        /// </summary>
        public void Z(string value)
        {
            // Empty text is rejected too, with the same exception as null.
            if (string.IsNullOrEmpty(value)) throw new ArgumentNullException(pH.Z(666000381));
            var b = Xf.kps();
            b.u(value);
            Cf.Z(this)[Zf.eT] = Cf.Z(b).iIFgZ(true);
        }

        internal static R5 Z(fI dictionary)
        {
            return Cf.Z<R5>(dictionary, () => new R5(dictionary));
        }

        internal static R5 jvp()
        {
            // The new dictionary gets its type entry and a default string before being wrapped.
            var b = fI.lft();
            b[Zf.GS] = Zf.qx;
            b[Zf.eT] = Mf.ctg;
            return Z(b);
        }
    }

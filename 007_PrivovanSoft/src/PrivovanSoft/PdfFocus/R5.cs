/*
 * Reads and replaces the value under key Zf.eT of a wrapped dictionary, which may hold a string or
 * a nested dictionary; instances come from the Z(fI) factory or from jvp.
 */
using System;


// Widget annotation.
internal sealed class R5 : vX {
    private R5(fI dictionary) : base(dictionary) {
    }

    public override cX vXFgZ() => cX.Widget;

    public string Z() {
        jI dictionaryObject = SI.C(Cf.Z(this), Zf.eT, true, new wI[] { wI.String, wI.Dictionary });
        Mf text = dictionaryObject as Mf;
        if (text == null) {
            // Any entry that is not Mf is cast to fI and read as text through Xf.
            return Xf.Z((fI)dictionaryObject).kpw();
        }

        return text.ToString();
    }

    public void Z(string value) {
        if (string.IsNullOrEmpty(value)) {
            // Null or empty input throws before the stored entry changes.
            throw new ArgumentNullException(pH.Z(-1024004438));
        }

        Xf appearance = Xf.kps();
        appearance.u(value);
        Cf.Z(this)[Zf.eT] = Cf.Z(appearance).iIFgZ(true);
    }

    internal static R5 Z(fI dictionary) {
        return Cf.Z<R5>(dictionary, () => new R5(dictionary));
    }

    // Creates a new widget annotation dictionary with the shared keys set.
    internal static R5 jvp() {
        fI dictionary = fI.lft();
        dictionary[Zf.GS] = Zf.qx;
        // A fresh dictionary starts with Mf.ctg here, so Z() reads a string.
        dictionary[Zf.eT] = Mf.ctg;
        return Z(dictionary);
    }
}

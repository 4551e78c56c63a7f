/*
 * Wraps a dictionary whose Zf.eT entry holds either a string or a dictionary; Z() reads it back as
 * text and Z(string) replaces it.
 */
using System;

namespace PrivovanSoft.Document
{
	internal sealed class R5 : vX
	{
		private R5(fI dictionary) : base(dictionary) { }

		public override cX vXFgZ()
		{
			return cX.UjF;
		}

		public string Z()
		{
			// Only String and Dictionary values are accepted for the Zf.eT entry.
			jI item=SI.C(Cf.Z(this), Zf.eT, true, new wI[] { wI.String, wI.Dictionary });

			Mf text = item as Mf;
			if (text != null)
			{
				return text.ToString();
			}
			else
			{
				return Xf.Z((fI)item).kpw();
			}
		}
		public void Z(string value)
		{
			// Empty strings are rejected too, with the same ArgumentNullException as null.
			if (string.IsNullOrEmpty(value))
			{
				throw new ArgumentNullException(pH.Z(-897863118));
			}

			Xf xr = Xf.kps();
			xr.u(value);
			Cf.Z(this)[Zf.eT] = Cf.Z(xr).iIFgZ(true);
		}

		internal static R5 Z(fI dictionary)
		{
			return Cf.Z<R5>(dictionary, () => new R5(dictionary));
		}

		internal static R5 jvp()
		{
			fI dictionary = fI.lft();

			dictionary[Zf.GS] = Zf.qx;
			dictionary[Zf.eT] = Mf.ctg;
			return Z(dictionary);
		}

	}
}

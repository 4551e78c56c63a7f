/*
 * Wraps a dictionary whose iew entry holds text, either as a plain string or as a dictionary read
 * through PropertyDictionaryReader. The setter always writes the dictionary form.
 */
using System;

namespace PrivovanSoft.Document
{
	internal sealed partial class TextContent : ContentBase
	{
		private TextContent(ChainedHashMap A_0)
			: base(A_0)
		{
		}

		public override ElementKind2 ContentKind() { return ElementKind2.Content; }

		public string Content()
		{
			var N = PropertyLookup.acds(PropertyAccess.mfh((ChartNode)this), PropertyKey.iew, true, new ValueKind[] { ValueKind.String, ValueKind.Dictionary });
			if (!(N is StringValue M))
			{
				return PropertyDictionaryReader.afti((ChainedHashMap)N).amqy();
			}

			return M.ToString();
		}

		public void Content(string A_0)
		{
			// Both null and empty strings are rejected with ArgumentNullException.
			if (string.IsNullOrEmpty(A_0))
			{
				throw new ArgumentNullException(Messages.qrh(-835462918));
			}

			var N = PropertyDictionaryReader.amqu();
			N.aftj(A_0);
			PropertyAccess.mfh((ChartNode)this)[PropertyKey.iew] = PropertyAccess.mfh((ChartNode)N).GetContainerOrWrap(true);
		}

		internal static TextContent CreateEmpty()
		{
			var N = ChainedHashMap.CreateEmpty();
			// An empty content node is only tagged with iur set to ikm before being wrapped by
			// myd.
			N[PropertyKey.iur] = PropertyKey.ikm;
			return myd(N);
		}
	}
}

/*
 * Wraps a raster image as a content layer that can be linked or embedded, placed by its own
 * matrix, rendered through a visitor and exported as image data. The image lives in myq and the
 * linked flag in myr. When a layer is linked and holds an image, that image's node is marked with
 * pqd(true). The Target and IsLinked setters first pass the node to Validate, which throws on bad
 * content. SaveByExtension picks a format and calls SaveAs. SaveAs opens the file and calls
 * ExportTo, which flattens the layer to bitmaps and writes them in the chosen format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using SkiaSharp;

namespace PrivovanSoft.Document
{
	#region XObjectImage

	/// <summary> class represents a <see href="https://opensource.adobe.com/dc-acrobat-sdk-docs/pdfstandards/PDF32000_2008.pdf#page=258">external image XObject</see></summary>
	internal sealed partial class BitmapLayer : ContentCollection
	{
		internal BitmapLayer(ChartContext A_0, bool A_1, RasterImage A_2 = null)
			: base(A_0, null)
		{
			this.myr = A_1;
			this.myq = A_2;
			if (this.myq != null & A_1)
			{
				((ChartNode)this.myq).__n1758cd16148759d64e129660().pqd(true);
			}
		}

		public override bfz LayerKind() { return bfz.Image; }

		public override ObjectItem ComputeBounds()
		{
			// The unit square from (0,0) to (1,1) is combined with the layer's matrix amaf through
			// adhe, so the layer's extent comes from that matrix alone.
			return this.amaf().adhe(ObjectItem.trf(0d, 0d, 1d, 1d));
		}

		public RasterImage Target()
		{
			return this.myq;
		}

		public void Target(RasterImage A_0)
		{
			if (A_0 == null)
			{
				throw new ArgumentNullException(Messages.qrh(-835469255));
			}

			// The image's node is mapped into this layer's context (agei) through ValueMapper.mdb
			// before anything is validated or stored.
			ConfigSource M = (ConfigSource)ValueMapper.mdb((PdfNode)((ChainedHashMap)((ChartNode)A_0).__n1758cd16148759d64e129660()).ToKindObject(), agei());
			if (this.IsLinked())
			{
				// Validation runs before the change hook and the assignment, so an
				// ArgumentException here leaves both the image and the layer unchanged.
				Validate(M.ampd());
				M.pqd().pqd(true);
			}
			// The change hook runs before myq is replaced, the same order IsLinked's setter uses.
			this.__n76b06284d991c2904db0bdd6();
			this.myq = RasterImage.adgb(M);
		}

		public bool IsLinked() => this.myr;

		public void IsLinked(bool A_0)
		{
			// Switching to linked revalidates the current image and marks its node. Switching to
			// unlinked only records the flag and leaves any earlier mark in place.
			if (this.myq != null & A_0)
			{
				Validate(PropertyAccess.mfh((ChartNode)this.myq));
				((ChartNode)this.myq).__n1758cd16148759d64e129660().pqd(true);
			}
			this.__n76b06284d991c2904db0bdd6();
			this.myr = A_0;
		}

		private static void Validate(ChainedHashMap A_0)
		{
			// There are two rejection rules, checked in order: any reference matching the shared
			// predicate ValidatorCache.myw.myy, then any leaf content. Each throws
			// ArgumentException with its own message.
			if (((IEnumerable<Reference>)A_0.ToKindObject().ampe()).Any(ValidatorCache.myw.myy))
			{
				throw new ArgumentException(Messages.qrh(-835469278));
			}
			if (A_0.ContainsLeaf())
			{
				throw new ArgumentException(Messages.qrh(-835469161));
			}
		}

		///<summary>saves current image to specified stream with specified parameters</summary>
		public void ExportTo(System.IO.Stream A_0, bca A_1)
		{
			// The layer is prepared once, and each branch flattens it to an SKBitmap through
			// PathFlattener.rhx.
			var N = eim.agjs(this);
			switch (A_1.ppr())
			{
				case aod.Jpeg:
					// JPEG and PNG use SkiaSharp's encoder at quality 100. The bitmap is disposed
					// once the encoded data is saved to the stream.
					using (SKBitmap M = PathFlattener.rhx(N))
					{
						M.Encode(SKEncodedImageFormat.Jpeg, 100).SaveTo(A_0);
					}
					return;
				case aod.Png:
					using (SKBitmap M = PathFlattener.rhx(N))
					{
						M.Encode(SKEncodedImageFormat.Png, 100).SaveTo(A_0);
					}
					return;
				case aod.Bmp:
					using (SKBitmap M = PathFlattener.rhx(N))
					{
						// BMP output is written by wt.kdm directly from the flattened bitmap.
						wt.kdm(M, A_0);
					}
					return;
				case aod.Tiff:
					// TIFF and GIF pass a factory instead of a bitmap, so wt.kdm decides when the
					// bitmap is created. TIFF also passes the settings' akrn value, while GIF
					// passes 33 and true.
					wt.kdm(new Func<SKBitmap>[] { () => PathFlattener.rhx(N) }, A_0, A_1.akrn());
					return;
				case aod.Gif:
					wt.kdm(new Func<SKBitmap>[] { () => PathFlattener.rhx(N) }, A_0, 33, true);
					return;
				default:
					// Any other format value throws NotSupportedException, with the format in the
					// message.
					throw new NotSupportedException(string.Format(Messages.qrh(-835469098), A_1.ppr()));
			}
		}

		///<summary>saves current image to file with specified path</summary>
		public void SaveAs(string A_0, bca A_1)
		{
			// FileMode.Create truncates an existing file, and the using declaration disposes the
			// stream even when ExportTo throws.
			using var N = new FileStream(A_0, FileMode.Create, FileAccess.ReadWrite);
			this.ExportTo(N, A_1);
		}

		///<summary>saves current image to specified file, decides image format by extension name</summary>
		public void SaveByExtension(string A_0)
		{
			aod N;
			// The extension is lowercased, so case does not matter. Five extension keys select
			// JPEG and one selects GIF. Every other extension saves as PNG, so this method never
			// chooses BMP or TIFF.
			string M = System.IO.Path.GetExtension(A_0).ToLower();
			if (M == Messages.qrh(-835648179) || M == Messages.qrh(-835648191))
			{
				N = aod.Jpeg;
			}
			else if (M == Messages.qrh(-835642641))
			{
				N = aod.Jpeg;
			}
			else if (M == Messages.qrh(-835633630) || M == Messages.qrh(-835633658))
			{
				N = aod.Jpeg;
			}
			else if (M == Messages.qrh(-835648970))
			{
				N = aod.Gif;
			}
			else
			{
				N = aod.Png;
			}
			var L = new bca();
			L.ppr(N);
			this.SaveAs(A_0, L);
		}

		internal override void Accept(fm A_0, MatrixTransform A_1)
		{
			// The layer's matrix is combined with the incoming transform before the visitor sees
			// it, so nested layers accumulate their transforms.
			A_1 = MatrixTransform.adhe(this.amaf(), A_1);
			A_0.__nab3e3bb72d58f0c08b33eca9(this, A_1);
		}

		internal override Node2 CloneFor(ChartContext A_0)
		{
			// The clone starts unlinked with no image, so the Target setter copies the image
			// without validating it. IsLinked is set last, and if the source was linked it then
			// validates and marks the copied image.
			BitmapLayer N = new BitmapLayer(A_0, false, null);
			N.yls(this.amae());
			N.yls(this.amaf());
			if (this.Target() != null)
			{
				N.Target(this.Target());
			}
			N.IsLinked(this.IsLinked());
			return N;
		}

		[Serializable]
		private sealed partial class ValidatorCache
		{
			/// <summary>
			/// Creates the single shared instance whose myy predicate Validate checks references
			/// against.
			/// </summary>
			static ValidatorCache()
			{
				myw = new ValidatorCache();
			}
		}
	}
	#endregion
}

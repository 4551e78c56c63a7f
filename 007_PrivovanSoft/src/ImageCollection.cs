/*
 * Keeps a worksheet's images in an ArrayList and adds each added picture to the owning worksheet's
 * row store, so list positions and row-store positions move together. The owner comes from the
 * constructor, or, when none was given, from parent's container. Removing an item shifts the
 * stored index of every later item down by one and removes the picture at the same index from the
 * row store.
 */
using System.Collections;
using System.IO;
using SkiaSharp;

internal sealed class ImageCollection : IEnumerable
{
	private Worksheet owner;

	internal ArrayList items;

	internal ChildNode parent;

	internal ImageCollection()
	{
		this.items = new ArrayList();
	}

	internal ImageCollection(Worksheet owner)
	{
		this.owner = owner;
		this.items = new ArrayList();
	}

	internal ImageCollection(Worksheet owner, ImageCollection source)
		: this(owner)
	{
		// The list is shared with source, not copied, so changes made through either collection
		// show in both.
		this.items = source.items;
		this.owner = owner;
	}

	public int Count()
	{
		return this.items.Count;
	}

	public SegmentLayout this[int i]
	{
		get { return this.items[i] as SegmentLayout; }
	}

	internal Worksheet GetOwner()
	{
		if (owner != null)
		{
			return owner;
		}
		// With no owner, parent must be set, or this line throws NullReferenceException.
		return this.parent.GetContainer().GetOwner();
	}

	public void AddImage(string fileName, DoubleRect bounds)
	{
		this.AddStreamImage(DataConvert.OpenFileToMemory(fileName), bounds, EncodedImage.FormatFromPath(fileName));
	}

	public void AddItem(SegmentLayout item)
	{
		item.SetOwner(this);
		this.items.Add(item);
	}

	public void AddStreamImage(MemoryStream imageBuffer, DoubleRect bounds, ImageFormat3 imageFormat)
	{
		// The image's index is the list count before it is added, which is its position once
		// added.
		EncodedImage image = new EncodedImage(this, this.items.Count, imageBuffer, bounds, imageFormat);
		this.items.Add(image);
		GetOwner().GetRowStore().AddPicture(imageBuffer, bounds);
		image.RecalculateAnchors();
	}

	public void AddImageWithBounds(string fileName, Compression2 compression, CacheKey minAnchor, CacheKey maxAnchor)
	{
		this.AddStreamImageWithBounds(DataConvert.OpenFileToMemory(fileName), compression, minAnchor, maxAnchor, EncodedImage.FormatFromPath(fileName));
	}

	public void AddStreamImageWithBounds(MemoryStream imageBuffer, Compression2 compression, CacheKey minAnchor, CacheKey maxAnchor, ImageFormat3 imageFormat)
	{
		// The buffer is copied first. EMF and WMF images then return without adding anything.
		imageBuffer = new MemoryStream(imageBuffer.ToArray());
		if (imageFormat == ImageFormat3.Emf || imageFormat == ImageFormat3.Wmf)
		{
			return;
		}
		EncodedImage image = new EncodedImage(this, this.items.Count, imageBuffer, imageFormat);
		this.items.Add(image);
		GetOwner().GetRowStore().AddPicture(new MemoryStream(image.GetImageData()));
		// Missing anchors are worked out from the decoded pixel size: a 200 × 100 image gets
		// bounds 0, 0, 200, 100, and the anchors computed from those bounds are then used.
		if (minAnchor == null || maxAnchor == null)
		{
			SKBitmap bitmap = SKBitmap.Decode(imageBuffer);
			image.SetCachedBounds(new DoubleRect(0.0, 0.0, bitmap.Width, bitmap.Height));
			image.RecalculateAnchors();
			minAnchor = image.GetMinAnchor();
			maxAnchor = image.GetMaxAnchor();
		}
		image.Initialize(compression, minAnchor, maxAnchor);
	}

	/// <summary>
	/// Only the list is emptied; the row store is not touched here.
	/// </summary>
	public void Clear()
	{
		this.items.Clear();
	}

	/// <summary>
	/// Removing index 1 of four items renumbers the old items 2 and 3 to 1 and 2.
	/// </summary>
	internal void RemoveItem(int index)
	{
		this.items.RemoveAt(index);
		this.ShiftIndices(index, -1);
		GetOwner().GetRowStore().RemovePicture(index);
	}

	private void ShiftIndices(int startIndex, int delta)
	{
		for (int i = startIndex; i < this.items.Count; i++)
		{
			SegmentLayout item = (SegmentLayout)this.items[i];
			item.SetIndex(item.GetIndex() + delta);
		}
	}

	public IEnumerator GetEnumerator()
	{
		return this.items.GetEnumerator();
	}
}

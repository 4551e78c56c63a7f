/*
 * Holds one page's title, numbering, key, thumbnail, caption and status, starting from empty
 * strings, zeros, no image and PageState.None.
 */
namespace Imaging
{
	using System;
	using System.Drawing;

	internal class PageSlot
	{
		internal PageSlot()
		{
			this.Title = "";
			this.Index = 0;
			this.Revision = 0;
			this.Key = "";
			this.Thumbnail = null;
			this.Caption = "";
			this.Status = PageState.None;
		}

		internal void CopyThumbnailTo(PageSlot n)
		{
			// Only the reference is assigned, so both slots then share one Image object.
			n.Thumbnail = this.Thumbnail;
		}

		internal string Title;

		internal int Index;

		internal int Revision;

		internal string Key;

		internal Image Thumbnail;

		internal string Caption;

		internal PageState Status;
	}
}

using System.IO;
using SkiaSharp;

namespace PrivovanSoft.Excel.Drawing;

/// <summary>
/// Specifies the properties which determine how a shape is filled in the user interface.
/// </summary>
public class Brush
{
	/// <summary>
	/// May be null. Then the Set methods only build and return a brush, and nothing is applied.
	/// </summary>
	private IBrushTarget target;

	internal Brush(IBrushTarget target)
	{
		this.target = target;
	}

	internal Brush()
		: this((IBrushTarget)null)
	{
	}

	/// <summary>
	/// Gets a value indicating whether this instance is empty (i.e. not set).
	/// </summary>
	/// <value>
	/// <c>true</c> if this instance is empty; otherwise, <c>false</c>.
	/// </value>
	public virtual bool IsEmpty => true;

	/// <summary>
	/// Sets the shape without a fill.
	/// </summary>
	public Brush SetEmpty()
	{
		// Leaves this instance unchanged. Like every Set method, it builds a new brush with the
		// same target and passes it to target.Apply.
		Brush brush = new Brush(target);
		if (target != null)
		{
			target.Apply(brush);
		}
		return brush;
	}

	/// <summary>
	/// Sets the specified shape to have a solid color fill which is specified by the color.
	/// </summary>
	/// <param name="color">The RGB color value to use for the filling property.
	/// </param>
	public SolidColorBrush SetSolid(SKColor color)
	{
		SolidColorBrush solidColorBrush = new SolidColorBrush(target);
		solidColorBrush.Color = color;
		if (target != null)
		{
			target.Apply(solidColorBrush);
		}
		return solidColorBrush;
	}

	/// <summary>
	/// Sets the specified shape to have a picture fill, where the picture fill defined as a picture that fills the shape's enclosing area.
	/// </summary>
	/// <param name="imageData">The data for the inserted image.</param>
	internal PictureFillBrush CreatePictureBrush(ImageData imageData)
	{
		PictureFillBrush pictureFillBrush = new PictureFillBrush(target, imageData);
		if (target != null)
		{
			target.Apply(pictureFillBrush);
		}
		return pictureFillBrush;
	}

	/// <summary>
	/// Sets the shape's picture fill, where the picture fill defined as a picture that fills the shape's enclosing area.
	/// </summary>
	/// <param name="pictureStream">Stream with the picture data.</param>
	/// <param name="format">Format of the image.</param>
	public PictureFillBrush SetPicture(Stream pictureStream, ExcelPictureFormat format)
	{
		ImageData pictureData = ImageData.FromStream(pictureStream);
		PictureFillBrush pictureFillBrush = new PictureFillBrush(target, pictureData);
		if (target != null)
		{
			target.Apply(pictureFillBrush);
		}
		return pictureFillBrush;
	}

	/// <summary>
	/// Sets the shape's picture fill, where the picture fill defined as a picture that fills the shape's enclosing area.
	/// </summary>
	/// <param name="picturePath">The path to the image to set the shape's picture fill.</param>
	public PictureFillBrush SetPicture(string picturePath)
	{
		ImageData pictureData = ImageData.FromFile(picturePath, false);
		PictureFillBrush pictureFillBrush = new PictureFillBrush(target, pictureData);
		if (target != null)
		{
			target.Apply(pictureFillBrush);
		}
		return pictureFillBrush;
	}

	/// <summary>
	/// The base version returns a blank brush for the new owner and carries none of this brush's
	/// settings over.
	/// </summary>
	internal virtual Brush CreateForOwner(IBrushTarget owner)
	{
		return new Brush(owner);
	}
}

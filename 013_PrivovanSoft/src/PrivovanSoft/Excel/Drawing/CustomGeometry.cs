using System.Collections;
using System.Collections.Generic;

namespace PrivovanSoft.Excel.Drawing;

/// <summary>
/// This element specifies the existence of a custom geometric shape. This shape consists of a series of connected lines and curves describing the outline of the shape and any interior regions.
/// </summary>
public sealed class CustomGeometry : Geometry, IEnumerable<CustomPath>, IEnumerable
{
	/// <summary>
	/// Paths are kept in the order added, and both AddPath and AttachPath append.
	/// </summary>
	private List<CustomPath> paths;

	/// <summary>
	/// Null means no text rectangle is set.
	/// </summary>
	private Rectangle? textBoundingBox;

	/// <summary>
	/// The text rectangle is used along with the textboxes inside a shape to position the text in the shape.
	/// </summary>
	public Rectangle? TextBoundingBox
	{
		get
		{
			return textBoundingBox;
		}
		set
		{
			textBoundingBox = value;
		}
	}

	/// <summary>
	/// Gets the count.
	/// </summary>
	/// <value>
	/// The count.
	/// </value>
	public int Count => paths.Count;

	/// <summary>
	/// Gets the CustomPath object at the specified index.
	/// </summary>
	public CustomPath this[int index] => paths[index];

	internal CustomGeometry(ShapeProperty owner)
		: base(owner)
	{
		paths = new List<CustomPath>();
	}

	/// <summary>
	/// The guide values go to the base Geometry. The path list always starts empty.
	/// </summary>
	internal CustomGeometry(ShapeProperty owner, Dictionary<string, double> guideValues)
		: base(owner, guideValues)
	{
		paths = new List<CustomPath>();
	}

	/// <summary>
	/// Appends an existing path as it is. There is no duplicate check, so one path can be listed
	/// twice.
	/// </summary>
	internal void AttachPath(CustomPath path)
	{
		paths.Add(path);
	}

	/// <summary>
	/// Adds the path.
	/// </summary>
	/// <param name="size">The size.</param>
	/// <returns></returns>
	public CustomPath AddPath(Size size)
	{
		CustomPath customPath = new CustomPath(size);
		paths.Add(customPath);
		return customPath;
	}

	/// <summary>
	/// Adds the path.
	/// </summary>
	/// <param name="size">The size.</param>
	/// <param name="points">The points.</param>
	/// <returns></returns>
	public CustomPath AddPath(Size size, Point[] points)
	{
		// This overload always leaves the path open, as if close were false.
		CustomPath customPath = new CustomPath(size, points, false);
		paths.Add(customPath);
		return customPath;
	}

	/// <summary>
	/// Adds the path.
	/// </summary>
	/// <param name="size">The size.</param>
	/// <param name="points">The points.</param>
	/// <param name="close">if set to <c>true</c> [close].</param>
	/// <returns></returns>
	public CustomPath AddPath(Size size, Point[] points, bool close)
	{
		CustomPath customPath = new CustomPath(size, points, close);
		paths.Add(customPath);
		return customPath;
	}

	/// <summary>
	/// Returns an enumerator that iterates through the collection.
	/// </summary>
	/// <returns>
	/// A <see cref="T:System.Collections.Generic.IEnumerator`1" /> that can be used to iterate through the collection.
	/// </returns>
	public IEnumerator<CustomPath> GetEnumerator()
	{
		// Iterates the live list, so adding a path during enumeration makes List<T> throw
		// InvalidOperationException.
		return paths.GetEnumerator();
	}

	/// <summary>
	/// Returns an enumerator that iterates through a collection.
	/// </summary>
	/// <returns>
	/// An <see cref="T:System.Collections.IEnumerator" /> object that can be used to iterate through the collection.
	/// </returns>
	IEnumerator IEnumerable.GetEnumerator()
	{
		return paths.GetEnumerator();
	}
}

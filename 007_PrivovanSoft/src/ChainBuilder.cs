/*
 * Creates objects that share this builder's IShapeContext: a forked ChainBuilder, a
 * NestedStyleState set up with a color, or an ImageFill over an image that is given, read from a
 * stream or read from a file. Each created object is passed to context.XkFgZ when a context
 * exists. With a null context, as from the parameterless constructor, the objects are only
 * returned.
 */
using System.IO;

internal class ChainBuilder
{
	private IShapeContext context;

	internal ChainBuilder(IShapeContext context)
	{
		this.context = context;
	}

	internal ChainBuilder() : this(null)
	{
	}

	public virtual bool Accepts()
	{
		return true;
	}

	public ChainBuilder Fork()
	{
		ChainBuilder fork = new ChainBuilder(context);
		if (context != null)
		{
			context.XkFgZ(fork);
		}
		return fork;
	}

	public NestedStyleState ForkWith(Color color)
	{
		NestedStyleState state = new NestedStyleState(context);
		state.ForkWith(color);
		if (context != null)
		{
			context.XkFgZ(state);
		}
		return state;
	}

	internal ImageFill Attach(Image image)
	{
		ImageFill fill = new ImageFill(context, image);
		if (context != null)
		{
			context.XkFgZ(fill);
		}
		return fill;
	}

	public ImageFill OpenStream(Stream stream, ImageFormat format)
	{
		Image image = Image.Z(stream);
		ImageFill fill = new ImageFill(context, image);
		if (context != null)
		{
			context.XkFgZ(fill);
		}
		return fill;
	}

	public ImageFill OpenFile(string path)
	{
		Image image = Image.Z(path, false);
		ImageFill fill = new ImageFill(context, image);
		if (context != null)
		{
			context.XkFgZ(fill);
		}
		return fill;
	}

	/// <summary>
	/// Subclasses may override this to build another type; the base version returns a plain
	/// ChainBuilder bound to childContext.
	/// </summary>
	internal virtual ChainBuilder CreateChild(IShapeContext childContext)
	{
		return new ChainBuilder(childContext);
	}
}

/*
 * Builds a DocumentModel from a stream in one of two ways, chosen by the ReadContext that the
 * provider is cast to. When ode() is nonzero and Z() supplies a converter, the whole stream is
 * buffered, converted, and loaded with grid display enabled. When ode() is zero, a new document
 * with a root group wraps the stream in a container that is scaled down and centered on the last
 * page. Any other case returns null.
 */
using System;
using System.IO;

internal sealed class DocumentReader : ParserBase
{
	public DocumentReader()
	{
	}

	public DocumentModel ReadDocument(Stream stream, CodecProviderBase provider)
	{
		// Throws InvalidCastException when the provider is not a ReadContext.
		ReadContext readContext = (ReadContext)(object)provider;
		DocumentModel document = null;
		if (readContext.Z().ode() != 0 && readContext.Z().Z() != null)
		{
			byte[] contents = null;
			if (stream is MemoryStream)
			{
				// ToArray returns the whole buffer regardless of Position, while the copy below
				// starts at the stream's current position.
				contents = ((MemoryStream)stream).ToArray();
			}
			else
			{
				MemoryStream memoryStream = new MemoryStream();
				try
				{
					stream.CopyTo(memoryStream);
					contents = memoryStream.ToArray();
				}
				finally
				{
					if (memoryStream != null)
					{
						((IDisposable)memoryStream).Dispose();
					}
				}
			}
			MemoryStream convertedStream = new MemoryStream(readContext.Z().Z().Invoke(contents));
			try
			{
				GridSettings settings = new GridSettings();
				settings.ShowGrid(true);
				document = DocumentModel.LoadFromStream(convertedStream, settings);
			}
			finally
			{
				((IDisposable)convertedStream).Dispose();
			}
		}
		else if (readContext.Z().ode() == 0)
		{
			document = new DocumentModel();
			document.Context2().Add(new RootGroup(document));
			ContainerElement4 container = new ContainerElement4(document, stream);
			SizeD pageSize = container.Context2().kwg();
			// The content never grows: the scale is at least 1. For example, with u() 1200, Z()
			// 800, C() 600 and jnr() 800, the scale is max(1,2)=2, then max(2,1)=2, which gives a
			// 600 by 400 size.
			double scale = Math.Max(1.0, pageSize.u() / document.Context2()[document.Context2().Count - 1].FillStyleValue().C());
			scale = Math.Max(scale, pageSize.Z() / document.Context2()[document.Context2().Count - 1].FillStyleValue().jnr());
			double scaleWidth = pageSize.u() / scale;
			double scaleHeight = pageSize.Z() / scale;
			// Offsets center the fitted size; in the example above they are (600-600)/2=0 and
			// (800-400)/2=200.
			double offsetX = (document.Context2()[document.Context2().Count - 1].FillStyleValue().C() - scaleWidth) / 2.0;
			double offsetY = (document.Context2()[document.Context2().Count - 1].FillStyleValue().jnr() - scaleHeight) / 2.0;
			container.Content(ElementFactory3.CreateCell(new Matrix(offsetX, default(UnitKind), AlignmentKind.Page), new AxisSpec(offsetY, default(UnitKind), Fill.Page), new SizeD(scaleWidth, scaleHeight)));
			container.Context2().Z(ImageState.Hidden);
			((TreeNode2)document).Range().u().Z(((TreeNode2)container).Range());
		}
		// Null when ode() is nonzero but no converter is available.
		return document;
	}
}

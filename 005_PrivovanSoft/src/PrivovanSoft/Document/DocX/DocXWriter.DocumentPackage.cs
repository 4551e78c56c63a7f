/*
 * Writes a document model into the main document part of an Open XML package, either into a
 * package the caller supplies or as a whole new package on a stream. Both entry points reset the
 * writer's shared collections and counters, find or create the /word/document.xml part, pass a new
 * w:body element to a helper, save the XML back into the part, and end with a pass that takes a
 * boolean flag. SaveDocument starts from preserved package bytes when the document has them and
 * builds a fresh package otherwise.
 */
using PrivovanSoft.Document.CustomMarkups;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;
using System;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;

namespace PrivovanSoft.Document.DocX
{
	internal partial class DocXWriter : IDocumentWriter
	{
		#region Write methods

		private void WriteDocumentPackage(DocumentCore document, Package package, PackagePart part, SaveOptions options)
		{
			this.ngn = document;
			// The options must be DocxSaveOptions; any other SaveOptions type makes this cast
			// throw InvalidCastException.
			this.ngo = (DocxSaveOptions)options;

			// These collections and counters belong to the writer instance, so they are reset to
			// keep data from an earlier write out of this one.
			this.ngs.Clear();
			this.ngt.Clear();

			this.ngu.Clear();
			this.ngv.Clear();

			this.ngw.Clear();
			this.ngx.Clear();
			this.ngy.Clear();
			this.nhg.Clear();

			this.ngz = 1;
			this.nha = 1;

			this.ngk = package;
			// Matching is by URI suffix, so the part is found whatever path precedes it; the first
			// match wins, and null means the part must be created.
			this.ngl = package.GetParts().Where(p => p.Uri.OriginalString.EndsWith("/word/document.xml")).FirstOrDefault();

			// Update DOCUMENT
			if (this.ngl != null)
			{
				using (Stream stream = this.ngl.GetStream(FileMode.Open, FileAccess.ReadWrite))
				{
					XDocument doc = XDocument.Load(stream);

					// Add new root node and start converting DOM
					XElement root = new XElement(xmlns.w + "body");
					doc.Root.Add(root);

					this.nhj(root);

					// Truncating first matters because the rewritten XML may be shorter than the
					// old content, and leftover bytes would corrupt the part.
					stream.SetLength(0);
					doc.Save(stream);
					stream.Flush();
				}
			}
			else
			{
				// Create document part
				this.ngl = this.ngk.CreatePart(new Uri("/word/document.xml", UriKind.Relative), "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml"
					, CompressionOption.Normal);

				// The relationship hangs off the part passed in by the caller, not off the
				// package, so the main document becomes that part's officeDocument target.
				part.CreateRelationship(new Uri("word/document.xml", UriKind.Relative), TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument");

				// Create an XML tree for a main document
				XDocument doc = new XDocument(new XElement(xmlns.w + "document", new XElement(xmlns.w + "body")));
				// The tree's root is the document element, so FirstNode is its empty body.
				this.nhj(doc.Root.FirstNode as XElement);

				using (Stream stream = this.ngl.GetStream(FileMode.Create, FileAccess.ReadWrite))
				{
					doc.Save(stream);
					stream.Flush();
				}
			}

			this.nhh(true);
		}

		/// <summary>
		/// Save fixed package
		/// </summary>
		/// <param name="document">Document to save</param>
		/// <param name="stream">Stream to save the document into</param>
		/// <param name="options">Save options</param>
		public void SaveDocument(DocumentCore document, Stream stream, SaveOptions options)
		{
			this.ngn = document;
			this.ngo = (DocxSaveOptions)options;

			this.ngs.Clear();
			this.ngt.Clear();

			this.ngu.Clear();
			this.ngv.Clear();
			this.ngw.Clear();
			this.ngx.Clear();
			this.ngy.Clear();

			this.ngz = 1;
			this.nha = 1;
			nhg.Clear();

			// When preserved DOCX bytes exist they become the starting package, so every part
			// other than the main document carries over unchanged into the output.
			if (document.Preservation.DocxData != null)
				using (MemoryStream ms = new MemoryStream())
				{
					ms.Write(document.Preservation.DocxData, 0, document.Preservation.DocxData.Length);

					using (this.ngk = Package.Open(ms, FileMode.Open, FileAccess.ReadWrite))
					{
						this.ngl = this.ngk.GetParts().Where(p => p.Uri.OriginalString.EndsWith("/word/document.xml")).FirstOrDefault();

						// A preserved package without a main document part cannot be updated, so
						// the save fails here instead of writing on.
						if (this.ngl == null)
							throw new IOException();

						using (Stream pst = this.ngl.GetStream(FileMode.Open, FileAccess.ReadWrite))
						{
							XDocument doc = XDocument.Load(pst);
							// xml:space is inherited by descendant elements, so setting it on the
							// root asks readers to keep whitespace throughout the written text.
							DocXProperty.SetAttr(doc.Root, xmlns.xml, "space", "preserve");

							// Add new root node and start converting DOM
							XElement root = new XElement(xmlns.w + "body");
							doc.Root.Add(root);

							this.nhh(root);

							pst.SetLength(0);
							doc.Save(pst);
							pst.Flush();
						}

						this.nhh(false);
					}

					// This runs after the package is disposed, which flushes all part changes into
					// ms; copying earlier would emit stale bytes.
					ms.WriteTo(stream);
				}
			else
				using (this.ngk = Package.Open(stream, FileMode.Create, FileAccess.ReadWrite))
				{
					Uri uri = new Uri("/[Content_Types].xml", UriKind.Relative);
					this.ngk.CreatePart(uri, "application/vnd.openxmlformats-package.content-types+xml", CompressionOption.Normal);

					// Create document part
					this.ngl = this.ngk.CreatePart(new Uri("/word/document.xml", UriKind.Relative),
						"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml", CompressionOption.Normal);

					this.ngk.CreateRelationship(this.ngl.Uri, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument");

					// Create an XML tree for a main document
					XDocument doc = new XDocument(new XElement(xmlns.w + "document", new XElement(xmlns.w + "body")));

					var docNode = doc.FirstNode as XElement;
					DocXProperty.SetAttr(docNode, xmlns.xml, "space", "preserve");
					var bodyNode = docNode.FirstNode as XElement;

					this.nhh(bodyNode);

					using (Stream pst = this.ngl.GetStream(FileMode.Create, FileAccess.ReadWrite))
					{
						doc.Save(pst);
						pst.Flush();
					}

					this.nhh(false);

					// Delete empty content types part
					this.ngk.DeletePart(uri);
				}
		}
		#endregion
	}
}

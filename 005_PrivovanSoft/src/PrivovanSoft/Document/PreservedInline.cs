/*
 * An inline placeholder for preserved content that is not rendered, carrying that content through
 * cloning and through export into another document.
 */
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document
{
	/// <summary>
	/// Represents a preserved inline elements.
	/// </summary>
	internal sealed class PreservedInline : Inline
	{
		private PreservedData _PreservedData;

		internal PreservedInline(DocumentCore document, PreservedData preservedData)
			: base(document)
		{
			_PreservedData = preservedData;
		}

		internal PreservedData PreservedData
		{
			get { return _PreservedData; }
		}

		#region implemented abstract members of Element

		public override ElementType ElementType
		{
			get { return ElementType.PreservedInline; }
		}

		#endregion

		protected override Element CloneElement(bool deep)
		{
			// The clone shares the same PreservedData instance and ignores deep; only the revision
			// is copied.
			return new PreservedInline(this.Document, this.PreservedData) { Revision = (this.Revision == null) ? null : (Revision)this.Revision.Clone() };
		}

		public new PreservedInline Clone(bool deep)
		{
			return (PreservedInline)this.CloneElement(deep);
		}

		internal override bool IsRenderable
		{
			get { return false; }
		}

		internal override Element Export(ImportSession session, bool saveOrigin)
		{
			// Unlike cloning, export asks the data to copy itself for the destination document.
			return new PreservedInline(session.DestinationDocument, this.PreservedData.Export(session));
		}
	}
}

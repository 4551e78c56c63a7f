/*
 * Holds the switches for one pagination run: field and content-control updating, hidden-text and
 * revision display, and creation of form fields and content controls. The constructor sets the
 * defaults, and Clone copies every switch into a new instance.
 */
using PrivovanSoft.Document.Pagination;

namespace PrivovanSoft.Document
{
	internal sealed class PaginatorOptions
	{
		private bool updateFields;
		private bool updateContentControls;
		private bool showHiddenText;
		private bool showRevision;
		private bool showListRevisionDifferences;
		private bool showRevisionLines;
		private bool createFormFields;
		private bool createContentControls;
		public PaginatorOptions()
        {
			// updateFields, updateContentControls and the three revision switches start as true;
			// hidden text and both Create switches start as false.
			this.updateFields = true;
            this.UpdateContentControls = true;
			this.showHiddenText = false;
			this.ShowRevision = true;
			this.ShowListRevisionDifferences = true;
			this.ShowRevisionLines = true;
			this.CreateFormFields = false;
			this.CreateContentControls = false;
		}

		public bool UpdateFields
		{
			get
			{
				return updateFields;
			}
			set
			{
				updateFields = value;
			}
		}

		public bool UpdateContentControls
		{
			get
			{
				return updateContentControls;
			}
			set
			{
				updateContentControls = value;
			}
		}

		public bool ShowHiddenText
		{
			get
			{
				return showHiddenText;
			}
			set
			{
				showHiddenText = value;
			}
		}

		public bool ShowRevision
		{
			get
			{
				return showRevision;
			}
			set
			{
				showRevision = value;
			}
		}

		public bool ShowListRevisionDifferences
		{
			get
			{
				return showListRevisionDifferences;
			}
			set
			{
				showListRevisionDifferences = value;
			}
		}

		public bool ShowRevisionLines
		{
			get
			{
				return showRevisionLines;
			}
			set
			{
				showRevisionLines = value;
			}
		}

		/// <summary>
		/// This and CreateContentControls are internal, so only code in this assembly can change
		/// them; they start as false.
		/// </summary>
		internal bool CreateFormFields
		{
			get
			{
				return createFormFields;
			}
			set
			{
				createFormFields = value;
			}
		}

		internal bool CreateContentControls
		{
			get
			{
				return createContentControls;
			}
			set
			{
				createContentControls = value;
			}
		}

		/// <summary>
		/// All eight switches are bool values, so changing the copy never changes this instance.
		/// </summary>
		internal PaginatorOptions Clone()
		{
			return new PaginatorOptions
			{
				UpdateFields = UpdateFields,
				UpdateContentControls = UpdateContentControls,
				ShowHiddenText = ShowHiddenText,
				ShowRevision = ShowRevision,
				ShowListRevisionDifferences = ShowListRevisionDifferences,
				ShowRevisionLines = ShowRevisionLines,
				CreateFormFields = CreateFormFields,
				CreateContentControls = CreateContentControls
			};
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace PrivovanSoft.Document
{
	/// <summary>
	/// Represent the paragraph formatting in the document.
	/// </summary>
	/// <remarks>
	/// To change paragraph properties like alignment, you should change property values of the ParagraphFormat.
	/// </remarks>
	internal sealed class ParagraphFormat : Format, IMultipleBordersResolving
    {
		#region Variables

		private ParagraphFormatData directData;
		private MultipleBorders borders;
		private TabStopCollection tabs;

		private ThreadLocal<ParagraphFormatData> inheritedData = new ThreadLocal<ParagraphFormatData>();
		private ThreadLocal<SingleBorder[]> inheritedBorders = new ThreadLocal<SingleBorder[]>();
		private ThreadLocal<TabStop[]> inheritedTabStops = new ThreadLocal<TabStop[]>();
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the ParagraphFormat class.
		/// </summary>
		public ParagraphFormat()
			: base()
        {
			// All six sides, the inside lines included, are supported for paragraphs.
			Borders = new MultipleBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical);
			Tabs = new TabStopCollection();
			directData = new ParagraphFormatData();
		}
		#endregion

		#region Private methods

		internal ParagraphFormatData GetDirectData()
        {
			return directData;
        }

		/// <summary>
		/// The new data is then interned into the document cache, or detached from it, by
		/// EnforceCache.
		/// </summary>
		internal void SetDirectData(ParagraphFormatData data)
        {
			directData = data;
			EnforceCache();
		}

		/// <summary>
		/// Snapshot of the values resolved through the style chain. When cached, the first snapshot
		/// on each thread is kept and returned on later calls, so changes made afterwards are not
		/// seen on that thread; pass false for a fresh read.
		/// </summary>
		internal ParagraphFormatData GetInheritedData(bool cached = true)
		{
			ParagraphFormatData data;
			if (cached)
			{
				// ThreadLocal gives each thread its own snapshot, so concurrent readers never
				// share or overwrite one another's data.
				if (inheritedData.IsValueCreated)
				{
					return inheritedData.Value;
				}
				data = new ParagraphFormatData();
				inheritedData.Value = data;
			}
			else
			{
				data = new ParagraphFormatData();
			}

			data.Alignment = Alignment;
			data.BackgroundColor = BackgroundColor;
			data.KeepLinesTogether = KeepLinesTogether;
			data.KeepWithNext = KeepWithNext;
			data.LeftIndentation = LeftIndentation;
			data.LineSpacing = LineSpacing;
			data.LineSpacingRule = LineSpacingRule;
			data.MirrorIndents = MirrorIndents;
			data.NoSpaceBetweenParagraphsOfSameStyle = NoSpaceBetweenParagraphsOfSameStyle;
			data.OutlineLevel = OutlineLevel;
			data.PageBreakBefore = PageBreakBefore;
			data.RightIndentation = RightIndentation;
			data.RightToLeft = RightToLeft;
			data.AfterAutospacing = AfterAutospacing;
			data.SpaceAfter = SpaceAfter;
			data.BeforeAutospacing = BeforeAutospacing;
			data.SpaceBefore = SpaceBefore;
			data.SpecialIndentation = SpecialIndentation;
			data.WidowControl = WidowControl;
			return data;
		}

		/// <summary>
		/// Same per-thread caching rule as GetInheritedData; the cached array is returned as is,
		/// not copied.
		/// </summary>
		internal SingleBorder[] GetInheritedBorders(bool cached)
		{
			SingleBorder[] result;
			if (cached)
			{
				if (inheritedBorders.IsValueCreated)
				{
					return inheritedBorders.Value;
				}
				result = Borders.GetInheritedBorders();
				inheritedBorders.Value = result;
			}
			else
			{
				result = Borders.GetInheritedBorders();
			}
			return result;
		}

		/// <summary>
		/// Same per-thread caching rule; the array holds every tab stop that ToArray returns.
		/// </summary>
		internal TabStop[] GetInheritedTabStops(bool cached)
		{
			TabStop[] result;
			if (cached)
			{
				if (inheritedTabStops.IsValueCreated)
				{
					return inheritedTabStops.Value;
				}
				result = Tabs.ToArray();
				inheritedTabStops.Value = result;
			}
			else
			{
				result = Tabs.ToArray();
			}
			return result;
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Gets or sets a <see cref="ParagraphStyle"/> applied to the paragraph.
		/// </summary>
		public ParagraphStyle Style
        {
			get
            {
				return _style as ParagraphStyle;
            }
			set
            {
				SetStyle(value);
            }
        }

		/// <summary>
		/// Gets the boundary borders formatting settings for the paragraph.
		/// </summary>
		public MultipleBorders Borders
        {
			get
            {
				return borders;
            }
			internal set
            {
				borders = value;
				// The borders resolve inherited sides back through this format, so the link has to
				// be set again every time Borders is replaced.
				borders._borderResolving = this;
            }
        }

		/// <summary>
		/// Gets or sets a paragraph tabulation settings.
		/// </summary>
		public TabStopCollection Tabs
        {
			get
            {
				return tabs;
            }
			internal set
            {
				tabs = value;
				// The tab collection refers back to this format; the link is set each time the
				// collection is replaced.
				tabs._format = this;
            }
        }

		/// <summary>
		/// Gets or sets an <see cref="PrivovanSoft.Document.HorizontalAlignment"/> value indicating the horizontal alignment of the paragraph.
		/// </summary>
		public HorizontalAlignment Alignment
		{
			get
			{
				return GetProperty(
							delegate (Format f, out HorizontalAlignment? v, object[] args)
							{
								v = ((ParagraphFormat)f).directData.Alignment;
								return v.HasValue;
							},
							new object[] { }).GetValueOrDefault(HorizontalAlignment.Left);
			}
			set
			{
				// Data with no owner belongs to this format alone and can be changed directly.
				if (directData.Owner == null)
				{
					directData.Alignment = value;
				}
				else
				{
					// Copy-on-write: cached data may be shared by many formats, so it is cloned,
					// changed, interned again through the same owner, and only then is the old
					// reference released. Changing the shared instance in place would change every
					// paragraph that uses it.
					FormatData formatDatum = directData;
					directData = directData.Clone();
					directData.Alignment = value;
					// GetOrAdd may return an existing equal instance rather than the clone, so the
					// field must be reassigned to its result before AddRef.
					directData = (ParagraphFormatData)formatDatum.Owner.GetOrAdd(directData);
					directData.AddRef();
					formatDatum.DeleteRef();
				}
			}
		}
            
		/// <summary>
		/// Gets or sets a <see cref="Color" /> used for filling in the paragraph area.
		/// </summary>
		public Color BackgroundColor
		{
			get
			{
				return GetProperty(
							delegate (Format f, out Color? v, object[] args)
							{
								v = ((ParagraphFormat)f).directData.BackgroundColor;
								return v.HasValue;
							},
							new object[] { }).GetValueOrDefault(Color.Empty);
			}
			set
			{
				if (directData.Owner == null)
				{
					directData.BackgroundColor = value;
				}
				else
				{
					FormatData formatDatum = directData;
					directData = directData.Clone();
					directData.BackgroundColor = value;
					directData = (ParagraphFormatData)formatDatum.Owner.GetOrAdd(directData);
					directData.AddRef();
					formatDatum.DeleteRef();
				}
			}
		}
		/// <summary>
		/// Gets or sets a flag indicating whether the entire paragraph must be kept on one page.
		/// </summary>
		public bool KeepLinesTogether
		{
			get
			{
				return GetToggleProperty(
							delegate (Format f, out bool? v, object[] args)
							{
								v = ((ParagraphFormat)f).directData.KeepLinesTogether;
								return v.HasValue;
							},
							new object[] { }).GetValueOrDefault(false);
			}
			set
			{
				if (directData.Owner == null)
				{
					directData.KeepLinesTogether = value;
				}
				else
				{
					FormatData formatDatum = directData;
					directData = directData.Clone();
					directData.KeepLinesTogether = value;
					directData = (ParagraphFormatData)formatDatum.Owner.GetOrAdd(directData);
					directData.AddRef();
					formatDatum.DeleteRef();
				}
			}
		}
		/// <summary>
		/// Gets or sets a flag indicating whether the paragraph must be kept on the same page as the next paragraph.
		/// </summary>
		public bool KeepWithNext
		{
			get
			{
				return GetToggleProperty(
							delegate (Format f, out bool? v, object[] args)
							{
								v = ((ParagraphFormat)f).directData.KeepWithNext;
								return v.HasValue;
							},
							new object[] { }).GetValueOrDefault(false);
			}
			set
			{
				if (directData.Owner == null)
				{
					directData.KeepWithNext = value;
				}
				else
				{
					FormatData formatDatum = directData;
					directData = directData.Clone();
					directData.KeepWithNext = value;
					directData = (ParagraphFormatData)formatDatum.Owner.GetOrAdd(directData);
					directData.AddRef();
					formatDatum.DeleteRef();
				}
			}
		}
		/// <summary>
		/// Gets or sets a value indicating the left indentation in points.
		/// </summary>
		public double LeftIndentation
		{
			get
			{
				return GetProperty(
							delegate (Format f, out double? v, object[] args)
							{
								v = ((ParagraphFormat)f).directData.LeftIndentation;
								return v.HasValue;
							},
							new object[] { }).GetValueOrDefault(0);
			}
			set
			{
				if (directData.Owner == null)
				{
					directData.LeftIndentation = value;
				}
				else
				{
					FormatData formatDatum = directData;
					directData = directData.Clone();
					directData.LeftIndentation = value;
					directData = (ParagraphFormatData)formatDatum.Owner.GetOrAdd(directData);
					directData.AddRef();
					formatDatum.DeleteRef();
				}
			}
		}

        /// <summary>
        /// Gets or sets the spacing between the lines of this paragraph.
        /// </summary>
        /// <remarks>
        /// If <see cref="LineSpacingRule"/> property equals <see cref="PrivovanSoft.Document.LineSpacingRule.Exactly"/> or <see cref="PrivovanSoft.Document.LineSpacingRule.AtLeast"/>, 
        /// this property is specified in points; otherwise the value is the multiple of single spacing in lines.
        /// </remarks>
        public double LineSpacing
        {
			get
			{
				double? lineSpacing = GetProperty(
							delegate (Format f, out double? v, object[] args)
							{
								v = ((ParagraphFormat)f).directData.LineSpacing;
								return v.HasValue;
							},
							new object[] { });
                // With no spacing anywhere in the chain, Multiple yields 1 (single spacing) and
                // Exactly or AtLeast yield 0 points.
                return lineSpacing.GetValueOrDefault(this.LineSpacingRule == LineSpacingRule.Multiple ? 1 : 0);
			}
			set
			{
				if (directData.Owner == null)
				{
					// The sign is dropped, so setting -1.5 stores 1.5.
					directData.LineSpacing = Math.Abs(value);
					// Setting a spacing with no rule of its own makes the rule Multiple, so the
					// number is read as lines unless a rule was set before.
					if (!directData.LineSpacingRule.HasValue)
					{
						directData.LineSpacingRule = LineSpacingRule.Multiple;
					}
				}
				else
				{
					FormatData formatDatum = directData;
					directData = directData.Clone();
					directData.LineSpacing = Math.Abs(value);
					if (!directData.LineSpacingRule.HasValue)
					{
						directData.LineSpacingRule = LineSpacingRule.Multiple;
					}
					directData = (ParagraphFormatData)formatDatum.Owner.GetOrAdd(directData);
					directData.AddRef();
					formatDatum.DeleteRef();
				}
			}
		}

        /// <summary>
        /// Gets or sets a <see cref="PrivovanSoft.Document.LineSpacingRule"/> value indicating how to calculate the spacing betwen lines.
        /// </summary>
        public LineSpacingRule LineSpacingRule
        {
			get
            {
					return GetProperty(
								delegate (Format f, out LineSpacingRule? v, object[] args)
								{
									v = ((ParagraphFormat)f).directData.LineSpacingRule;
									return v.HasValue;
								},
								new object[]
								{  }).GetValueOrDefault(LineSpacingRule.Multiple);
				}
			set
            {
				if (directData.Owner == null)
				{
					directData.LineSpacingRule = value;
				}
				else
				{
					FormatData formatDatum = directData;
					directData = directData.Clone();
					directData.LineSpacingRule = value;
					directData = (ParagraphFormatData)formatDatum.Owner.GetOrAdd(directData);
					directData.AddRef();
					formatDatum.DeleteRef();
				}
			}
		}
		/// <summary>
		/// Gets or sets a flag indicating whether inner and outer (for right-to-left mode – right and inner) paragraph indents must be equal if the document displayed
		/// using facing pages (the <see cref="SectionPageSetup.MultiplePagesType"/> property of the section has <see cref="MultiplePagesType.FacingPages"/> value).
		/// </summary>
		public bool MirrorIndents
		{
			get
			{
				return GetToggleProperty(
							delegate (Format f, out bool? v, object[] args)
							{
								v = ((ParagraphFormat)f).directData.MirrorIndents;
								return v.HasValue;
							},
							new object[] { }).GetValueOrDefault(false);
			}
			set
			{
				if (directData.Owner == null)
				{
					directData.MirrorIndents = value;
				}
				else
				{
					FormatData formatDatum = directData;
					directData = directData.Clone();
					directData.MirrorIndents = value;
					directData = (ParagraphFormatData)formatDatum.Owner.GetOrAdd(directData);
					directData.AddRef();
					formatDatum.DeleteRef();
				}
			}
		}

		/// <summary>
		/// Gets or sets a flag indicating whether no spaces must be applied between paragraphs of the same <see cref="ParagraphStyle"/>.
		/// </summary>
		public bool NoSpaceBetweenParagraphsOfSameStyle
		{
			get
			{
				return GetToggleProperty(
							delegate (Format f, out bool? v, object[] args)
							{
								v = ((ParagraphFormat)f).directData.NoSpaceBetweenParagraphsOfSameStyle;
								return v.HasValue;
							},
							new object[] { }).GetValueOrDefault(false);
			}
			set
			{
				if (directData.Owner == null)
				{
					directData.NoSpaceBetweenParagraphsOfSameStyle = value;
				}
				else
				{
					FormatData formatDatum = directData;
					directData = directData.Clone();
					directData.NoSpaceBetweenParagraphsOfSameStyle = value;
					directData = (ParagraphFormatData)formatDatum.Owner.GetOrAdd(directData);
					directData.AddRef();
					formatDatum.DeleteRef();
				}
			}
		}

		/// <summary>
		/// Gets or sets an <see cref="PrivovanSoft.Document.OutlineLevel"/> value indicating paragraph outline level.
		/// </summary>
		public OutlineLevel OutlineLevel
		{
			get
			{
				return GetProperty(
							delegate (Format f, out OutlineLevel? v, object[] args)
							{
								v = ((ParagraphFormat)f).directData.OutlineLevel;
								return v.HasValue;
							},
							new object[] { }).GetValueOrDefault(OutlineLevel.BodyText);
			}
			set
			{
				if (directData.Owner == null)
				{
					directData.OutlineLevel = value;
				}
				else
				{
					FormatData formatDatum = directData;
					directData = directData.Clone();
					directData.OutlineLevel = value;
					directData = (ParagraphFormatData)formatDatum.Owner.GetOrAdd(directData);
					directData.AddRef();
					formatDatum.DeleteRef();
				}
			}
		}

		/// <summary>
		/// Gets or sets a flag indicating whether the paragraph must be located at the top of a page.
		/// </summary>
		public bool PageBreakBefore
		{
			get
			{
				return GetToggleProperty(
							delegate (Format f, out bool? v, object[] args)
							{
								v = ((ParagraphFormat)f).directData.PageBreakBefore;
								return v.HasValue;
							},
							new object[] { }).GetValueOrDefault(false);
			}
			set
			{
				if (directData.Owner == null)
				{
					directData.PageBreakBefore = value;
				}
				else
				{
					FormatData formatDatum = directData;
					directData = directData.Clone();
					directData.PageBreakBefore = value;
					directData = (ParagraphFormatData)formatDatum.Owner.GetOrAdd(directData);
					directData.AddRef();
					formatDatum.DeleteRef();
				}
			}
		}
		/// <summary>
		/// Gets or sets a value indicating the right indentation in points.
		/// </summary>
		public double RightIndentation
		{
			get
			{
				return GetProperty(
							delegate (Format f, out double? v, object[] args)
							{
								v = ((ParagraphFormat)f).directData.RightIndentation;
								return v.HasValue;
							},
							new object[] { }).GetValueOrDefault(0);
			}
			set
			{
				if (directData.Owner == null)
				{
					directData.RightIndentation = value;
				}
				else
				{
					FormatData formatDatum = directData;
					directData = directData.Clone();
					directData.RightIndentation = value;
					directData = (ParagraphFormatData)formatDatum.Owner.GetOrAdd(directData);
					directData.AddRef();
					formatDatum.DeleteRef();
				}
			}
		}

		/// <summary>
		/// Gets or sets a flag indicating whether the paragraph has right-to-left layout.
		/// </summary>
		public bool RightToLeft
		{
			get
			{
				bool? b = GetProperty(
							delegate (Format f, out bool? v, object[] args)
							{
								v = ((ParagraphFormat)f).directData.RightToLeft;
								return v.HasValue;
							},
							new object[] { });
				// With no value anywhere in the chain, the result is false.
				return (b.HasValue && b.Value) ? true : false;
			}
			set
			{
				if (directData.Owner == null)
				{
					directData.RightToLeft = value;
				}
				else
				{
					FormatData formatDatum = directData;
					directData = directData.Clone();
					directData.RightToLeft = value;
					directData = (ParagraphFormatData)formatDatum.Owner.GetOrAdd(directData);
					directData.AddRef();
					formatDatum.DeleteRef();
				}
			}
		}
		/// <summary>
		/// Gets or sets the spacing after this paragraph if the <see cref="AfterAutospacing"/> property value is <see langword="false"/>.
		/// The default value is 0.
		/// </summary>
		public double SpaceAfter
		{
			get
			{
				// Autospacing takes precedence over any stored value: the getter then returns a
				// fixed 14 without reading SpaceAfter from the chain.
				if (AfterAutospacing)
				{
					return 14;
				}
				return GetProperty(
							delegate (Format f, out double? v, object[] args)
							{
								v = ((ParagraphFormat)f).directData.SpaceAfter;
								return v.HasValue;
							},
							new object[] { }).GetValueOrDefault(0);
			}
			set
			{
				if (directData.Owner == null)
				{
					directData.SpaceAfter = value;
					// An explicit space turns autospacing off, but only when this format has its
					// own autospacing value; an inherited true still wins in the getter.
					if (directData.AfterAutospacing.HasValue)
					{
						directData.AfterAutospacing = false;
					}
				}
				else
				{
					FormatData formatDatum = directData;
					directData = directData.Clone();
					directData.SpaceAfter = value;
					if (directData.AfterAutospacing.HasValue)
					{
						directData.AfterAutospacing = false;
					}
					directData = (ParagraphFormatData)formatDatum.Owner.GetOrAdd(directData);
					directData.AddRef();
					formatDatum.DeleteRef();
				}
			}
		}

		/// <summary>
		/// Gets or sets a flag indicating whether the use of automatic spacing after the paragraph is enabled.
		/// </summary>
		public bool AfterAutospacing
		{
			get
			{
				return GetProperty(
							delegate (Format f, out bool? v, object[] args)
							{
								v = ((ParagraphFormat)f).directData.AfterAutospacing;
								return v.HasValue;
							},
							new object[] { }).GetValueOrDefault(false);
			}
			set
			{
				if (directData.Owner == null)
				{
					directData.AfterAutospacing = value;
				}
				else
				{
					FormatData formatDatum = directData;
					directData = directData.Clone();
					directData.AfterAutospacing = value;
					directData = (ParagraphFormatData)formatDatum.Owner.GetOrAdd(directData);
					directData.AddRef();
					formatDatum.DeleteRef();
				}
			}
		}
		/// <summary>
		/// Gets or sets the spacing before this paragraph if the <see cref="BeforeAutospacing"/> property value is <see langword="false"/>.
		/// The default value is 0.
		/// </summary>
		public double SpaceBefore
		{
			get
			{
				// Autospacing takes precedence over any stored value: the getter then returns a
				// fixed 14 without reading SpaceBefore from the chain.
				if (BeforeAutospacing)
				{
					return 14;
				}
				return GetProperty(
							delegate (Format f, out double? v, object[] args)
							{
								v = ((ParagraphFormat)f).directData.SpaceBefore;
								return v.HasValue;
							},
							new object[] { }).GetValueOrDefault(0);
			}
			set
			{
				if (directData.Owner == null)
				{
					directData.SpaceBefore = value;
					// An explicit space turns autospacing off, but only when this format has its
					// own autospacing value; an inherited true still wins in the getter.
					if (directData.BeforeAutospacing.HasValue)
					{
						directData.BeforeAutospacing = false;
					}
				}
				else
				{
					FormatData formatDatum = directData;
					directData = directData.Clone();
					directData.SpaceBefore = value;
					if (directData.BeforeAutospacing.HasValue)
					{
						directData.BeforeAutospacing = false;
					}
					directData = (ParagraphFormatData)formatDatum.Owner.GetOrAdd(directData);
					directData.AddRef();
					formatDatum.DeleteRef();
				}
			}
		}

		/// <summary>
		/// Gets or sets a flag indicating whether the use of automatic spacing before the paragraph is enabled.
		/// </summary>
		public bool BeforeAutospacing
		{
			get
			{
				return GetProperty(
							delegate (Format f, out bool? v, object[] args)
							{
								v = ((ParagraphFormat)f).directData.BeforeAutospacing;
								return v.HasValue;
							},
							new object[] { }).GetValueOrDefault(false);
			}
			set
			{
				if (directData.Owner == null)
				{
					directData.BeforeAutospacing = value;
				}
				else
				{
					FormatData formatDatum = directData;
					directData = directData.Clone();
					directData.BeforeAutospacing = value;
					directData = (ParagraphFormatData)formatDatum.Owner.GetOrAdd(directData);
					directData.AddRef();
					formatDatum.DeleteRef();
				}
			}
		}
		/// <summary>
		/// Gets or sets a value indicating the indentation of the first paragraph's line. Not used if equals 0.
		/// </summary>
		/// <remarks>
		/// A positive value corresponds to the First Line indentation, and a negative one – to Hanging.
		/// </remarks>
		public double SpecialIndentation
		{
			get
			{
				return GetProperty(
							delegate (Format f, out double? v, object[] args)
							{
								v = ((ParagraphFormat)f).directData.SpecialIndentation;
								return v.HasValue;
							},
							new object[] { }).GetValueOrDefault(0);
			}
			set
			{
				if (directData.Owner == null)
				{
					directData.SpecialIndentation = value;
				}
				else
				{
					FormatData formatDatum = directData;
					directData = directData.Clone();
					directData.SpecialIndentation = value;
					directData = (ParagraphFormatData)formatDatum.Owner.GetOrAdd(directData);
					directData.AddRef();
					formatDatum.DeleteRef();
				}
			}
		}
            
		/// <summary>
		/// Gets or sets a flag indicating whether the first and the last line must be in one page when text is divided between pages.
		/// </summary>
		public bool WidowControl
		{
			get
			{
				return GetProperty(
							delegate (Format f, out bool? v, object[] args)
							{
								v = ((ParagraphFormat)f).directData.WidowControl;
								return v.HasValue;
							},
							new object[] { }).GetValueOrDefault(true);
			}
			set
			{
				if (directData.Owner == null)
				{
					directData.WidowControl = value;
				}
				else
				{
					FormatData formatDatum = directData;
					directData = directData.Clone();
					directData.WidowControl = value;
					directData = (ParagraphFormatData)formatDatum.Owner.GetOrAdd(directData);
					directData.AddRef();
					formatDatum.DeleteRef();
				}
			}
		}

        /// <summary>
        /// Copyies current formatting object.
        /// </summary>
        /// <returns>Formatting copy.</returns>
        public ParagraphFormat Clone()
        {
            // The copy gets a clone of the data that is not owned by any cache; it joins a cache
            // only after EnforceCache runs.
            return new ParagraphFormat() { Style = Style, directData = directData.Clone(), Borders = Borders.Clone(), Tabs = Tabs.Clone() };            
        }

        internal override Format Export(ImportSession session)
        {
            ParagraphFormat copy = new ParagraphFormat();
            // A format with no style on a paragraph takes the source default style, but only when
            // that default differs from the destination default, so the paragraph keeps its look
            // after the copy.
            if (Style != null)
            {
                copy.Style = (ParagraphStyle)session.GetOrAddStyle(Style);
            }
            else if (Resolving is Paragraph)
            {
                ParagraphStyle defaultStyle = session.SourceDocument.GetDefaultStyle<ParagraphStyle>(StyleType.Paragraph);
                if (defaultStyle != null && !defaultStyle.Equals(session.DestinationDocument.GetDefaultStyle<ParagraphStyle>(StyleType.Paragraph)))
                {
                    copy.Style = (ParagraphStyle)session.GetOrAddStyle(defaultStyle);
                }
            }
            copy.directData = directData.Clone();
            copy.Borders = Borders.Clone();
            // Only custom tabs are copied, each as a new TabStop, so the copy does not share tab
            // instances with the source.
            foreach (TabStop tab in Tabs.GetCustomTabs())
            {
                copy.Tabs.Add(new TabStop(tab.Position, tab.Alignment, tab.Leader));
            }
            return copy;
        }

        /// <summary>
        /// Resets all formatting properties of paragraph formatting.
        /// </summary>
        public override void ClearFormatting()
        {
            // Borders and tabs are cleared in place so the objects that link to this format stay
            // the same; the data reference is released before fresh data replaces it, and the
            // fresh data then goes through EnforceCache.
            base.ClearFormatting();
            this.borders.ClearBorders();
            this.tabs.Clear();
            directData.DeleteRef();
            directData = new ParagraphFormatData();
            EnforceCache();
        }
        #endregion        

        /// <summary>
        /// Determines whether the specified object is identical to the current ParagraphFormat object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>true if the specified object is the ParagraphFormat object and its value is equal to the value of the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
		{
			if (!(obj is ParagraphFormat))
			{
				return false;
			}
			if (this == obj)
			{
				return true;
			}
			ParagraphFormat paragraphFormat = (ParagraphFormat)obj;
			// Compares only direct data, custom borders and custom tabs, plus the style; inherited
			// values are not part of equality.
			if (!paragraphFormat.directData.Equals(directData))
			{
				return false;
			}
			foreach (SingleBorderType supportedBorderType in borders.SupportedBorderTypes)
            {
                SingleBorder? singleBorder = borders.GetCustomBorder(supportedBorderType);
                // A missing border counts as SingleBorder.None, so an unset side and an explicit
                // None compare equal.
                if (!singleBorder.GetValueOrDefault(SingleBorder.None).Equals(paragraphFormat.borders.GetCustomBorder(supportedBorderType).GetValueOrDefault(SingleBorder.None)))
                {
                    return false;
                }
            }
            TabStop[] customTabs = tabs.GetCustomTabs().ToArray();
			TabStop[] otherCustomTabs = paragraphFormat.tabs.GetCustomTabs().ToArray();
			// Tabs must match in count and in order, position by position.
			if (customTabs.Length == otherCustomTabs.Length)
			{
				for (int i = 0; i < customTabs.Length; i++)
				{
					if (!customTabs[i].Equals(otherCustomTabs[i]))
					{
						return false;
					}
				}
				// Same style reference, including both null, is equal; a null style here with a
				// non-null style on the other side is not.
				if (Style == paragraphFormat.Style)
				{
					return true;
				}
				if (Style != null)
				{
					return Style.Equals(paragraphFormat.Style);
				}
				return false;
			}
			return false;
		}
		internal override void EnforceCache()
		{
			if (Document != null)
			{
				// Data not yet owned by any cache is interned into the document's paragraph cache
				// and given one reference for this format.
				if (directData.Owner == null)
				{
					directData = (ParagraphFormatData)Document.FormatCache.Paragraph.GetOrAdd(directData);
					directData.AddRef();
				}
				else
				{
					// Already pooled: re-intern through the same owner and move the reference
					// count from the old data to the pooled one, incrementing the new count before
					// decrementing the old, so a shared instance is never released while it is
					// still in use.
					FormatData formatDatum = directData;
					directData = (ParagraphFormatData)formatDatum.Owner.GetOrAdd(directData);
					directData.AddRef();
					formatDatum.DeleteRef();
				}
			}
			else
			{
				// Without a document there is no cache to share from, so the reference is released
				// and the format keeps a private, unowned clone that setters can change in place.
				directData.DeleteRef();
				directData = directData.Clone();
			}
		}
		SingleBorder? IMultipleBordersResolving.GetSingleBorder(SingleBorderType borderType)
		{
            return GetProperty(
                delegate (Format f, out SingleBorder? v, object[] args)
                {
                    ParagraphFormat paragraphFormat = f as ParagraphFormat;
                    // args[0] holds the border type, passed so that one delegate can serve every
                    // format in the chain.
                    SingleBorderType borderType_paragraphFormat = (SingleBorderType)args[0];
                    SingleBorder? singleBorder;
                    // A link in the chain that is not a ParagraphFormat supplies no border, so
                    // resolution goes on to the next one.
                    if (paragraphFormat == null)
                    {
                        singleBorder = default(SingleBorder?);
                        v = null;
                    }
                    else
                    {
                        singleBorder = (v = paragraphFormat.Borders.GetCustomBorder(borderType_paragraphFormat));
                    }
                    v = singleBorder;
                    return v.HasValue;
                },
                new object[]
                {
                    borderType
                });
        }

        #region Fix Memory Leak
        ~ParagraphFormat()
        {
            // Releases this format's reference to the shared data when the object is finalized, so
            // a cache entry is not kept alive by formats that no longer exist.
            if(directData != null)
            {
                directData.DeleteRef();
                directData = null;
            }
        }
        #endregion
    }
}

/*
 * A named paragraph style owning a character format, a paragraph format and a list format, each
 * pointed back at the style through its Resolving property. InvokeMethod answers property lookups
 * for those formats: it tries the style's own format, may consult the list format for paragraph
 * lookups, then climbs the BaseStyle chain. Export rebuilds the style in another document through
 * an ImportSession, base style first, and records the pairing in the session's Mapping.
 */
using System;

namespace PrivovanSoft.Document
{
	internal sealed class ParagraphStyle : Style
	{
		private CharacterFormat _characterFormat;
		private ParagraphFormat _paragraphFormat;
		private ListFormat _listFormat;

		/// <summary>
		/// Fresh formats keep the three fields non-null from the start, and the setters attach each
		/// one to this style.
		/// </summary>
		public ParagraphStyle( string a )
		{
			this.Name = a;
			this.CharacterFormat = new CharacterFormat();
			this.ParagraphFormat = new ParagraphFormat();
			this.ListFormat = new ListFormat();
		}

		public ParagraphStyle BaseStyle
		{
			get
			{
				return base.BaseStyle as ParagraphStyle;
			}
			set
			{
				base.BaseStyle = value;
			}
		}

		public CharacterFormat CharacterFormat
		{
			get
			{
				return this._characterFormat;
			}
			// Null throws and assigning the same instance does nothing; otherwise the old format's
			// Resolving is cleared and the new one's is set to this style, so its lookups fall
			// back here. ParagraphFormat and ListFormat follow the same steps.
			set
			{
				if ( value == null )
					throw new ArgumentNullException( );
				if ( value == this._characterFormat )
					return;
				if ( this._characterFormat != null )
					this._characterFormat.Resolving = ( IFormatResolving ) null;
				value.Resolving = this;
				this._characterFormat = value;
			}
		}

		public ParagraphFormat ParagraphFormat
		{
			get
			{
				return this._paragraphFormat;
			}
			set
			{
				if ( value == null )
					throw new ArgumentNullException( );
				if ( value == this._paragraphFormat )
					return;
				if ( this._paragraphFormat != null )
					this._paragraphFormat.Resolving = ( IFormatResolving ) null;
				value.Resolving = this;
				this._paragraphFormat = value;
			}
		}

		public ListFormat ListFormat
		{
			get
			{
				return this._listFormat;
			}
			set
			{
				if ( value == null )
					throw new ArgumentNullException( );
				if ( value == this._listFormat )
					return;
				if ( this._listFormat != null )
					this._listFormat.Resolving = ( IFormatResolving ) null;
				value.Resolving = this;
				this._listFormat = value;
			}
		}

		public override StyleType StyleType
		{
			get
			{
				return StyleType.Paragraph;
			}
		}

		/// <summary>
		/// Name is not compared. Base styles match when they are the same reference, including both
		/// null, or when they compare equal recursively.
		/// </summary>
		public override bool Equals( object a )
		{
			if ( !( a is ParagraphStyle ) )
				return false;
			if ( this == a )
				return true;
			ParagraphStyle style = ( ParagraphStyle ) a;
			if ( !this._characterFormat.Equals( ( object ) style._characterFormat ) || !this._paragraphFormat.Equals( ( object )style._paragraphFormat ) || !this._listFormat.Equals( ( object ) style._listFormat ) )
				return false;
			if ( this.BaseStyle == style.BaseStyle )
				return true;
			return this.BaseStyle != null && this.BaseStyle.Equals( ( object ) style.BaseStyle );
		}

		/// <summary>
		/// Returns n only when Name is exactly "heading n" and the outline level is Level n;
		/// "heading 2" with Level3, or "Heading 2", gives 0.
		/// </summary>
		internal int GetHeadingLevel( )
		{
			if ( this.Name == "heading 1" && this.ParagraphFormat.OutlineLevel == OutlineLevel.Level1 )
				return 1;
			if ( this.Name == "heading 2" && this.ParagraphFormat.OutlineLevel == OutlineLevel.Level2 )
				return 2;
			if ( this.Name == "heading 3" && this.ParagraphFormat.OutlineLevel == OutlineLevel.Level3 )
				return 3;
			if ( this.Name == "heading 4" && this.ParagraphFormat.OutlineLevel == OutlineLevel.Level4 )
				return 4;
			if ( this.Name == "heading 5" && this.ParagraphFormat.OutlineLevel == OutlineLevel.Level5 )
				return 5;
			if ( this.Name == "heading 6" && this.ParagraphFormat.OutlineLevel == OutlineLevel.Level6 )
				return 6;
			if ( this.Name == "heading 7" && this.ParagraphFormat.OutlineLevel == OutlineLevel.Level7 )
				return 7;
			if ( this.Name == "heading 8" && this.ParagraphFormat.OutlineLevel == OutlineLevel.Level8 )
				return 8;
			return this.Name == "heading 9" && this.ParagraphFormat.OutlineLevel == OutlineLevel.Level9 ? 9 : 0;
		}

		internal override Style Clone( )
		{
			return ( Style ) new ParagraphStyle( this.Name )
			{
				CharacterFormat = this.CharacterFormat.Clone( ),
				ParagraphFormat = this.ParagraphFormat.Clone( )
			};
		}

		/// <summary>
		/// The base style is fetched or added in the destination first, and the new style joins the
		/// destination's styles before its formats are exported; Mapping then links the source
		/// style to its copy.
		/// </summary>
		internal override Style Export( ImportSession a )
		{
			Style style1 = ( Style ) null;
			if ( this.BaseStyle != null )
				style1 = a.GetOrAddStyle( ( Style ) this.BaseStyle );
			ParagraphStyle style2 = new ParagraphStyle( this.Name );
			a.DestinationDocument.Styles.AddInternal( ( Style ) style2, true );
			style2.CharacterFormat = ( CharacterFormat ) this.CharacterFormat.Export( a ) ;
			style2.ParagraphFormat = ( ParagraphFormat ) this.ParagraphFormat.Export( a ) ;
			style2.ListFormat = ( ListFormat ) this.ListFormat.Export( a ) ;
			style2.BaseStyle = style1 as ParagraphStyle;
			a.Mapping[ ( Style ) this] = ( Style ) style2;
			return style2;
		}

		internal override void EnforceCache( )
		{
			base.EnforceCache( );
			this._characterFormat.EnforceCache( );
			this._paragraphFormat.EnforceCache( );
			this._listFormat.EnforceCache( );
		}

		/// <summary>
		/// Paragraph lookups start on this style's paragraph format, and all other format kinds on
		/// its character format; a true result from b ends the search.
		/// </summary>
		internal override bool InvokeMethod<T1>( Format a, ResolveMethod<T1> b, out T1 c, params object[ ] g )
		{
			c = default( T1 );
			Format format;
			if ( a is ParagraphFormat )
				format = ( Format ) this.ParagraphFormat;
			else
				format = ( Format ) this.CharacterFormat;
			if ( b( format, out c, g ) )
				return true;
			if ( a is ParagraphFormat && !this.ListFormat.IsInherited )
			{
				if ( !this.ListFormat.IsList )
				{
					// There is no list here, so the base chain is asked with this style's
					// paragraph format, and deeper list checks read this style as the resolver.
					a = format;
				}
				else
				{
					IFormatResolving resolving = a.Resolving;
					// The list format is asked only when the resolver is a Paragraph or
					// ParagraphStyle whose own list format is not disabled.
					if ( ( resolving is Paragraph && !( resolving as Paragraph ).ListFormat.IsDisabled || resolving is ParagraphStyle && !( resolving as ParagraphStyle ).ListFormat.IsDisabled ) && this.ListFormat.InvokeMethod<T1>( a, b, out c, g ) )
						return true;
				}
			}
			return this.BaseStyle != null && this.BaseStyle.InvokeMethod<T1>( a, b, out c, g );
		}
	}
}

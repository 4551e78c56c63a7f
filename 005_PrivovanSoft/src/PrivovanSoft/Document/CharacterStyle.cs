/*
 * A character style that owns its CharacterFormat through a Resolving back-link and walks its
 * base-style chain to resolve values. Export copies it into another document after copying its
 * base style.
 */
using System;

namespace PrivovanSoft.Document
{
    internal sealed class CharacterStyle : Style
	{
		private CharacterFormat characterFormat;

		/// <summary>
		/// Returns null when the base style is not a CharacterStyle.
		/// </summary>
		public new CharacterStyle BaseStyle
		{
			get
			{
				return base.BaseStyle as CharacterStyle;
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
				return characterFormat;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				if (value == characterFormat)
				{
					return;
				}
				// Clears the old format's Resolving link before linking the new one, so a format
				// set here points back only to this style.
				if (characterFormat != null)
				{
					characterFormat.Resolving = null;
				}
				value.Resolving = this;
				characterFormat = value;
			}
		}

		public override StyleType StyleType => PrivovanSoft.Document.StyleType.Character;

		public CharacterStyle(string name)
		{
			Name = name;
			CharacterFormat = new CharacterFormat();
		}

		public override bool Equals(object obj)
		{
			if (!(obj is CharacterStyle))
			{
				return false;
			}
			if (this == obj)
			{
				return true;
			}
			CharacterStyle characterStyle = (CharacterStyle)obj;
			if (!characterFormat.Equals(characterStyle.characterFormat))
			{
				return false;
			}
			// The same reference, including both null, counts as equal. Name is never compared.
			if (BaseStyle == characterStyle.BaseStyle)
			{
				return true;
			}
			if (BaseStyle != null)
			{
				return BaseStyle.Equals(characterStyle.BaseStyle);
			}
			return false;
		}

		internal override void EnforceCache()
		{
			base.EnforceCache();
			characterFormat.EnforceCache();
		}

		/// <summary>
		/// Copies Name and a cloned format but not BaseStyle, which Export sets afterwards.
		/// </summary>
		internal override Style Clone()
		{
			return new CharacterStyle(base.Name)
			{
				CharacterFormat = this.CharacterFormat.Clone()
			};
		}

		internal override Style Export(ImportSession session)
		{
			Style baseStyle = null;
			if (BaseStyle != null)
			{
				// Maps the base style into the destination first so the copy can point at it.
				baseStyle = session.GetOrAddStyle(BaseStyle);
			}
			Style style = Clone();
			session.DestinationDocument.Styles.AddInternal(style, true);
			style.BaseStyle = baseStyle;
			session.Mapping[this] = style;
			return style;
		}

		/// <summary>
		/// Tries this style's format, then recurses up the base chain; returns false if no level
		/// resolves the value.
		/// </summary>
		internal override bool InvokeMethod<T1>(Format format, ResolveMethod<T1> method, out T1 resultValue, params object[] parameters)
		{
			if (method(CharacterFormat, out resultValue, parameters))
			{
				return true;
			}
			if (BaseStyle != null)
			{
				return BaseStyle.InvokeMethod(format, method, out resultValue, parameters);
			}
			return false;
		}
	}
}

using System.Collections.Generic;
using System.Text;
using System.Drawing;

namespace cyvera.rtf
{
	public class RtfFontCollection : RtfRenderable
	{
		#region Fields

		private List <RtfFont> items;

		#endregion
		
		#region Internal constructors

		internal RtfFontCollection ()
		{
			items = new List <RtfFont> ();
		}
		#endregion

		#region Public properties
		
		/// <summary>
		/// Gets the number of the fonts.
		/// </summary>
		public int Count
		{
			get { return items.Count; }
		}

		/// <summary>
		/// Gets the font at the given index or null.
		/// </summary>
		public RtfFont this [int index]
		{
			get 
			{
				if (index > -1 && index < Count)
					return items [index]; 
				return null;
			}
		}
		#endregion

		#region Protected methods

		/// <summary>
		/// Returns -1 for an empty table, so the first new font gets number 0.
		/// </summary>
		private int GetMaxNumber ()
		{
			int result = -1;
			
			for (int i = 0; i < Count; i++)
				if (result < this[i].Number)
					result = this[i].Number;

			return result;
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Gets the specified font instance by its number.
		/// </summary>
		public RtfFont GetFont (int number)
		{
			for (int i = 0; i < Count; i++) 
				if (this[i].Number == number)
					return this[i];
	
			return null;
		}

		/// <summary>
		/// Gets the specified font instance by reference.
		/// </summary>
		public RtfFont GetFont (Font font)
		{
			// Matches by family object or by name, so two Font instances of the same family share
			// one entry.
			for (int i = 0; i < Count; i++)
				if (this[i].fontFamily == font.FontFamily || 
					this[i].Name == font.FontFamily.Name)
					return this[i];

			return null;
		}		

		/// <summary>
		/// Adds new font and assign it number (if it does not exist)
		/// </summary>
		public RtfFont AddFont (Font font)
		{
			RtfFont result = GetFont (font);
			if (result != null)
				return result;

			// The new number is max+1, which stays unique even when the existing numbers have
			// gaps.
			result = new RtfFont (GetMaxNumber () + 1, font);
			items.Add (result);

			return result;
		}

		/// <summary>
		/// Reset table
		/// </summary>
		public void Clear ()
		{
			items.Clear ();
		}
		#endregion

		#region Internal methods
		
		/// <summary>
		/// Used while parsing; the real number is expected to be set later through the f keyword.
		/// </summary>
		internal RtfFont new_font_internal ()
		{
			RtfFont result = new RtfFont (GetMaxNumber () + 1);
			items.Add (result);

			return result;
		}
		#endregion
		
		#region RtfRenderable Members

		internal override void Render (RtfState state, StringBuilder sb)
		{
			// An empty table writes nothing at all, not even an empty group.
			if (Count == 0)
				return;
			
			RtfKeyword.kw_groupbegin.Render (sb);
			RtfKeyword.kw_fonttbl.Render (sb);

			for (int i = 0; i < Count; i++)
				this [i].Render (state, sb);
			
			RtfKeyword.kw_groupend.Render (sb);
			sb.Append ('\n');
		}
		#endregion
	}
}

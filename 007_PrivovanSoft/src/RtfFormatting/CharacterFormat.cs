/*
 * Holds one character format for RTF-style text: a number, four on/off styles, a payload from the
 * document's value table, a color mode, a style mode and six child nodes. ApplyTag updates this
 * state one keyword at a time, and six selector keywords choose which child receives later
 * child-category keywords. WriteTo emits the state back as keywords, with each child after its
 * selector and the number last. CopyFrom takes another format's values and shares its child node
 * objects.
 */
using System.Text;


namespace RtfFormatting
{
	internal class CharacterFormat
	{
		internal int Number;
		internal ContentValue Payload;
		internal bool Bold;
		internal bool Italic;
		internal bool Underlined;
		internal bool Strikethrough;
		private ColorMode colorMode;
		private StyleModeKind styleMode;
		/// <summary>
		/// The child that receives child-category keywords in ApplyTag; it is null at the start and
		/// after a NumberTag, and those keywords are then dropped.
		/// </summary>
		private ChildNode currentChild;
		private ChildNode hoverChild;
		private ChildNode clickChild;
		private ChildNode insertionChild;
		private ChildNode translateChild;
		private ChildNode scoreChild;
		private ChildNode extraChild;


		/// <summary>
		/// Each child starts as its own new ChildNode, so the child getters never return null and
		/// WriteTo can call GetKind on them directly.
		/// </summary>
		internal CharacterFormat()
		{
			Number = 0;
			Bold = false;
			Italic = false;
			Underlined = false;
			Strikethrough = false;
			colorMode = ColorMode.None;
			styleMode = StyleModeKind.None;
			hoverChild = new ChildNode();
			clickChild = new ChildNode();
			insertionChild = new ChildNode();
			translateChild = new ChildNode();
			scoreChild = new ChildNode();
			extraChild = new ChildNode();
			SetPayload(null);
			currentChild = null;
		}


		public ContentValue GetPayload()
		{
			return Payload;
		}


		public void SetPayload(ContentValue a)
		{
			Payload = a;
		}


		public ColorMode GetColorMode()
		{
			return colorMode;
		}


		public void SetColorMode(ColorMode a)
		{
			colorMode = a;
		}


		public StyleModeKind GetStyleMode()
		{
			return styleMode;
		}


		public void SetStyleMode(StyleModeKind a)
		{
			styleMode = a;
		}


		public ChildNode GetHoverChild()
		{
			return hoverChild;
		}


		/// <summary>
		/// A null argument is ignored, which keeps the child non-null for WriteTo; the other child
		/// setters follow the same rule.
		/// </summary>
		public void SetHoverChild(ChildNode a)
		{
			if (a != null)
				hoverChild = a;
		}


		public ChildNode GetClickChild()
		{
			return clickChild;
		}


		public void SetClickChild(ChildNode a)
		{
			if (a != null)
				clickChild = a;
		}


		public ChildNode GetInsertionChild()
		{
			return insertionChild;
		}


		public void SetInsertionChild(ChildNode a)
		{
			if (a != null)
				insertionChild = a;
		}


		public ChildNode GetScoreChild()
		{
			return scoreChild;
		}


		public void SetScoreChild(ChildNode a)
		{
			if (a != null)
				scoreChild = a;
		}


		public ChildNode GetTranslateChild()
		{
			return translateChild;
		}


		public void SetTranslateChild(ChildNode a)
		{
			if (a != null)
				translateChild = a;
		}


		public ChildNode GetExtraChild()
		{
			return extraChild;
		}


		public void SetExtraChild(ChildNode a)
		{
			if (a != null)
				extraChild = a;
		}


		/// <summary>
		/// Child fields are copied as references, so afterwards both formats share and mutate the
		/// same ChildNode objects; a must not be null.
		/// </summary>
		public void CopyFrom(CharacterFormat a)
		{
			Number = a.Number;
			SetPayload(a.GetPayload());
			Bold = a.Bold;
			Italic = a.Italic;
			Underlined = a.Underlined;
			Strikethrough = a.Strikethrough;
			colorMode = a.colorMode;
			hoverChild = a.hoverChild;
			clickChild = a.clickChild;
			insertionChild = a.insertionChild;
			translateChild = a.translateChild;
			scoreChild = a.scoreChild;
			extraChild = a.extraChild;
		}


		/// <summary>
		/// Here a reaches the document's value table, b is the keyword and c is its numeric
		/// argument; for example, PayloadTag with c = 3 sets Payload to the table's Find(3) result.
		/// Mode keywords are cast from their GetValue. The Child-category test runs before the
		/// selector tests, so a selector keyword only takes effect if its category is not Child.
		/// </summary>
		internal void ApplyTag(RtfWriter a, RtfKeyword b, int c)
		{
			if (b == RtfKeyword.NumberTag)
			{
				Number = c;
				currentChild = null;
			}
			else if (b == RtfKeyword.PayloadTag)
				SetPayload(a.GetDocument().GetValueTable().Find(c));
			else if (b == RtfKeyword.BoldTag)
				Bold = true;
			else if (b == RtfKeyword.ItalicTag)
				Italic = true;
			else if (b == RtfKeyword.UnderlineTag)
				Underlined = true;
			else if (b == RtfKeyword.StrikeTag)
				Strikethrough = true;
			else if (b == RtfKeyword.ColorModeResetTag
					 || b == RtfKeyword.ColorModeFirstTag
					 || b == RtfKeyword.ColorModeSecondTag)
				colorMode = (ColorMode) b.GetValue();
			else if (b == RtfKeyword.StyleModeResetTag
					 || b == RtfKeyword.StyleModeFirstTag
					 || b == RtfKeyword.StyleModeSecondTag
					 || b == RtfKeyword.StyleModeThirdTag
					 || b == RtfKeyword.StyleModeFourthTag)
				styleMode = (StyleModeKind) b.GetValue();
			else if (b.GetCategory() == NodeCategory.Child)
			{
				// Without a selected child, child-category keywords have no effect.
				if (currentChild != null)
					currentChild.ApplyTag(a, b, c);
			}
			else if (b == RtfKeyword.HoverTag)
				currentChild = hoverChild;
			else if (b == RtfKeyword.ClickTag)
				currentChild = clickChild;
			else if (b == RtfKeyword.InsertionTag)
				currentChild = insertionChild;
			else if (b == RtfKeyword.TranslateTag)
				currentChild = translateChild;
			else if (b == RtfKeyword.ScoreTag)
				currentChild = scoreChild;
			else if (b == RtfKeyword.ExtraTag)
				currentChild = extraChild;
		}


		/// <summary>
		/// Boolean styles are written through WriteFlag; mode values not matched by a case, such as
		/// None, emit nothing.
		/// </summary>
		internal void WriteTo(RtfWriter a, StringBuilder b)
		{
			RtfKeyword.BoldTag.WriteFlag(b, Bold);
			RtfKeyword.ItalicTag.WriteFlag(b, Italic);
			RtfKeyword.UnderlineTag.WriteFlag(b, Underlined);
			RtfKeyword.StrikeTag.WriteFlag(b, Strikethrough);
			switch (colorMode)
			{
				case ColorMode.First:
					RtfKeyword.ColorModeFirstTag.Write(b);
					break;
				case ColorMode.Second:
					RtfKeyword.ColorModeSecondTag.Write(b);
					break;
			}
			switch (styleMode)
			{
				case StyleModeKind.First:
					RtfKeyword.StyleModeFirstTag.Write(b);
					break;
				case StyleModeKind.Second:
					RtfKeyword.StyleModeSecondTag.Write(b);
					break;
				case StyleModeKind.Third:
					RtfKeyword.StyleModeThirdTag.Write(b);
					break;
				case StyleModeKind.Fourth:
					RtfKeyword.StyleModeFourthTag.Write(b);
					break;
			}
			// The payload is written as its index, which ApplyTag turns back into a value through
			// the table's Find.
			if (GetPayload() != null)
				RtfKeyword.PayloadTag.WriteValue(b, GetPayload().GetIndex(), true);
			// Children whose kind is zero are skipped; otherwise the selector keyword goes first,
			// so reading it back routes the child's keywords to the same child.
			if (GetHoverChild().GetKind() != 0)
			{
				RtfKeyword.HoverTag.Write(b);
				GetHoverChild().WriteTo(a, b);
			}
			if (GetClickChild().GetKind() != 0)
			{
				RtfKeyword.ClickTag.Write(b);
				GetClickChild().WriteTo(a, b);
			}
			if (GetInsertionChild().GetKind() != 0)
			{
				RtfKeyword.InsertionTag.Write(b);
				GetInsertionChild().WriteTo(a, b);
			}
			if (GetScoreChild().GetKind() != 0)
			{
				RtfKeyword.ScoreTag.Write(b);
				GetScoreChild().WriteTo(a, b);
			}
			if (GetTranslateChild().GetKind() != 0)
			{
				RtfKeyword.TranslateTag.Write(b);
				GetTranslateChild().WriteTo(a, b);
			}
			if (GetExtraChild().GetKind() != 0)
			{
				RtfKeyword.ExtraTag.Write(b);
				GetExtraChild().WriteTo(a, b);
			}
			// The number is written last because reading NumberTag back clears currentChild, which
			// ends routing to the last written child.
			RtfKeyword.NumberTag.WriteValue(b, Number, true);
		}
	}
}

namespace PrivovanSoft
{
	/// <summary>
	/// Represents the HTML text node.
	/// </summary>
	internal class HtmlTextNode: HtmlNode
	{
		/// <summary>
		/// Null means no text was set, so the getters fall back to the base node's OuterHtml.
		/// </summary>
		private string _text;

		internal HtmlTextNode(HtmlDocument doc, int index)
			:base(HtmlNodeType.Text, doc, index)
		{
		}

		/// <summary>
		/// Gets/Sets inner Html of the node.
		/// </summary>
		public override string InnerHtml
		{
			get
			{
				// For a text node, inner and outer HTML are the same. Setting InnerHtml replaces
				// the text.
				return OuterHtml;
			}
			set
			{
				_text = value;
			}
		}

		/// <summary>
		/// Gets outer Html of the node.
		/// </summary>
		public override string OuterHtml
		{
			get
			{
				if (_text == null)
					return base.OuterHtml;
				else
					return _text;
			}
		}

		/// <summary>
		/// Gets or sets the text of the node.
		/// </summary>
		public string Text
		{
			get
			{
				if (_text == null)
					return base.OuterHtml;
				else
					return _text;
			}
			set
			{
				_text = value;
			}
		}
	}
}

/// <summary>
/// Places an added element. Once the list already holds something, the base class decides. A
/// PageElement is detached and added directly. P8, g8 or Gj elements are wrapped in a new
/// PageElement first. Anything else is passed to X8Fgu on this.Z().
/// </summary>
internal sealed class ElementList : Q8<PageElement>
{
	internal ElementList(X8 owner)
		: base(owner, new NW[1] { (NW)7 })
	{
	}

	internal override tY n8FgZ(X8 element, bY context)
	{
		if (base.Count > 0)
		{
			return base.n8FgZ(element, context);
		}
		if (element is PageElement)
		{
			element.Z(null);
			Add((PageElement)element);
			return element.u();
		}
		if (element is P8 || element is g8 || element is Gj)
		{
			PageElement pageElement = new PageElement(element.Z());
			Add(pageElement);
			return pageElement.X8Fgu(element, ((X8)pageElement).u().Z());
		}
		return this.Z().X8Fgu(element, context);
	}
}

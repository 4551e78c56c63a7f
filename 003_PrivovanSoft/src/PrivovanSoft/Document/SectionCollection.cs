/*
 * Holds the sections of an owner element and, while none exist yet, gives incoming content a
 * section to go into.
 */
namespace PrivovanSoft.Document
{
	/// <summary>
	/// Represents a collection of sections in the document, based on the Section elements.
	/// </summary>
	internal sealed class SectionCollection : ElementCollection<Section>
	{
		internal SectionCollection(Element owner) : base(owner, new ElementType[]
		{
			ElementType.Section
		})
		{
		}

		/// <summary>
		/// When the collection is empty, a Section is added as it is, and inline, block, cell or
		/// row content goes into a new section at its start. Anything else goes to the parent.
		/// location is used only by the base and parent paths.
		/// </summary>
		internal override ContentRange InsertElement(Element element, ContentPosition location)
		{
			if (this.Count > 0)
			{
				return base.InsertElement(element, location);
			}
			Section item;
			if ((item = (element as Section)) != null)
			{
				base.Add(item);
				return element.Content;
			}
			if (element is Inline || element is Block || element is PrivovanSoft.Document.Tables.TableCell || element is PrivovanSoft.Document.Tables.TableRow)
			{
				Section section = new Section(element.Document);
				base.Add(section);
				return section.InsertElement(element, section.Content.Start);
			}
			return this.Parent.InsertElement(element, location);
		}
	}
}

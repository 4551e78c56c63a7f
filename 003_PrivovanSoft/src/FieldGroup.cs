/*
 * Holds a caption and a collection of Qn children found by name. ReadFrom copies the caption and
 * another value from an hn source. WriteTo renders the children through the output context and
 * writes them together with the caption using CssNames.D.
 */
using System;
using System.IO;
using System.Linq;

internal sealed class FieldGroup : Hn, hn, On, YT
{
	private string caption;

	internal FieldGroup(ElementContext context)
		: base(context, ElementKind4.FieldUnknown)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Caption()
	{
		return this.caption;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Caption(string value)
	{
		this.caption = value;
	}

	public void AddChild(string name)
	{
		Qn child = this.Z().z2FgZ(this.OnFgZ(), name);
		this.Z(child);
	}

	public void RemoveChild(string name)
	{
		// If no child matches, FindChild returns null and that null is passed on to u.
		Qn child = this.FindChild(name);
		this.u(child);
	}

	public Qn FindChild(string name)
	{
        return this.NnFgZ().OfType<Qn>().FirstOrDefault(new Func<Qn, bool>(delegate(Qn candidate)
        {
            return Convert2.u(name, candidate.Z);
        }));
	}

	protected override void ReadFrom(On source)
	{
		hn group = (hn)source;
		this.caption = group.Z;
        this.Z(group.u);
	}

	public override void WriteTo(TextWriter writer, TextOutputContext context)
	{
		string text = context.RAFgC(this.NnFgZ());
		writer.Write(context.RAFgZ(CssNames.D, this.caption, text));
	}
}

/*
 * A mutable set of rendering options with getter and setter method pairs. The constructor sets the
 * defaults: the first style value, visible, antialiased, black, zero effects and brush, and a
 * small padding. Border and background keep their type defaults.
 */
using System;
using System.Collections.Generic;
using SkiaSharp;

internal sealed class RenderOptions2
{
	private Choice style;
	private Thickness padding;
	private Flag border;
	private TriState background;
	private bool visible;
	private Ni effects;
	private Ii brush;
	private bool antialias;
	private List<Configuration> elements;
	private SKColor color;

	internal RenderOptions2(RenderState state)
	{
		elements = new List<Configuration>();
		Style((Choice)0);
		Visible(true);
		// This goes through the Padding setter, so the default is clamped like any other value.
		Padding(new Thickness(0.1, 0.05, 0.1, 0.05, (PointUnit)2));
		Effects((Ni)0);
		Brush((Ii)0);
		Antialias(true);
		Color(SKColors.Black);
	}

	public Choice Style()
	{
		return style;
	}

	public void Style(Choice value)
	{
		style = value;
	}

	public Thickness Padding()
	{
		return padding;
	}

	public void Padding(Thickness value)
	{
		// Each side is clamped to zero or more, so a left of -2 is stored as 0. A new Thickness is
		// then built from the four clamped values.
		padding = new Thickness(
			(double?)Math.Max(0d, value.Left()),
			(double?)Math.Max(0d, value.Right()),
			(double?)Math.Max(0d, value.Top()),
			(double?)Math.Max(0d, value.Bottom()));
	}

	public Flag Border()
	{
		return border;
	}

	public void Border(Flag value)
	{
		border = value;
	}

	public TriState Background()
	{
		return background;
	}

	public void Background(TriState value)
	{
		background = value;
	}

	public bool Visible()
	{
		return visible;
	}

	public void Visible(bool value)
	{
		visible = value;
	}

	public Ni Effects()
	{
		return effects;
	}

	public void Effects(Ni value)
	{
		effects = value;
	}

	public Ii Brush()
	{
		return brush;
	}

	public void Brush(Ii value)
	{
		brush = value;
	}

	public bool Antialias()
	{
		return antialias;
	}

	public void Antialias(bool value)
	{
		antialias = value;
	}

	public List<Configuration> Elements()
	{
		// Returns the live list created in the constructor, so callers add or remove elements
		// directly on it.
		return elements;
	}

	public SKColor Color()
	{
		return color;
	}

	public void Color(SKColor value)
	{
		color = value;
	}
}

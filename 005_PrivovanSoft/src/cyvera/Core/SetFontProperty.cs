/*
 * Callback that applies an untyped value to a font and returns an int.
 */
using System;
namespace cyvera.Core {
	public delegate int SetFontProperty(int fontindex, System.Object value);
}

/*
 * Computes a layout for a worksheet as lists of scene nodes keyed by an integer.
 */
using System.Collections.Generic;

internal interface ILayoutProvider
{
	Dictionary<int, List<SceneNode2>> ComputeLayout(Worksheet sheet, Options options, double scale, PageSetup2 setup);
}

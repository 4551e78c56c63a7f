/*
 * Builds XML element trees for a package part from scene nodes, content-control options and change
 * records, using XElement and System.IO.Packaging. WriteShapeProperties builds the outer wrapper
 * for one node and calls WriteBlock to fill its graphic data. WriteBlock recurses through groups
 * and writes images and drawable shapes. The wrapper is attached to the caller's parent only if
 * WriteBlock produced elements. Object ids come from the shared NextIndex counter, change ids from
 * NextOrdinal, and hyperlink relationships are read from or added to currentPart. WriteDataRecord
 * separately turns FormatOptions into a properties element chosen by ContainerKind2.
 */
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;

internal sealed partial class PackageWriter : IStreamSerializer {
	/// <summary>
	/// Writes one scene node under parent and recurses into group children. The type tests run in a
	/// fixed order: ShapeGroup first, then ContainerElement4, then DrawableShape, so an object
	/// matching an earlier test never reaches a later branch. A node matching none of the three
	/// adds nothing to parent. WriteShapeProperties relies on this, since an empty parent makes it
	/// drop the whole wrapper. The counter is advanced only by nested groups, by each image, and by
	/// nested drawable shapes.
	/// </summary>
	private void WriteBlock(XElement parent, SceneNode2 node)
	{
		if (node is ShapeGroup)
		{
			XElement group;
			// A group with no parent group is the top of the tree: it only marks parent with the
			// namespace attribute and takes no id, because WriteShapeProperties has already used
			// an id for the whole node. A nested group gets its own properties element with the
			// next id.
			if (node.GetParentGroup() == null)
			{
				group = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351918301), XmlNamespaces.TextNamespace);
				XmlAttributeConverter.WriteAttributeNoNs<string>(parent, EmbeddedStrings.GetString(-1351928524), XmlNamespaces.TextNamespace.NamespaceName);
			}
			else
			{
				group = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351918247), XmlNamespaces.TextNamespace);
				XElement groupProperties = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921142), XmlNamespaces.TextNamespace);
				group.Add(groupProperties);
				XmlAttributeConverter.WriteAttributeNoNs<int>(groupProperties, EmbeddedStrings.GetString(-1352025579), this.NextIndex);
				// The name is an embedded prefix plus the id, so NextIndex 6 yields the prefix
				// followed by "6". The counter is then advanced so the next nested object gets 7.
				XmlAttributeConverter.WriteAttributeNoNs<string>(groupProperties, EmbeddedStrings.GetString(-1352025810), EmbeddedStrings.GetString(-1351925900) + this.NextIndex.ToString());
				this.NextIndex++;
			}
			parent.Add(group);
			// Child order inside the group is fixed: the properties element (nested groups only),
			// an empty element, groupShape with the schedule and rule data, then the children in
			// the order Children() returns them.
			group.Add(XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351918286), XmlNamespaces.TextNamespace));
			XElement groupShape = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351918336), XmlNamespaces.TextNamespace);
			group.Add(groupShape);
			this.WriteScheduleEntry(groupShape, node);
			this.WriteRuleCondition(groupShape, node);
			// Each child is written into the same group element through a recursive call, so
			// nesting depth in the XML follows the depth of the ShapeGroup tree.
			foreach (SceneNode2 child in ((ShapeGroup)node).Children())
			{
				this.WriteBlock(group, child);
			}
			return;
		}
		// The `as` cast leaves Target null for any node that is not a ContainerElement4, which
		// sends such nodes on to the DrawableShape test.
		ImageReference imageReference = new ImageReference();
		imageReference.Target = (node as ContainerElement4);
		if (imageReference.Target != null)
		{
			// An image with an unknown format returns before anything is added, so parent can stay
			// empty and the caller then discards its wrapper.
			if (imageReference.Target.Context2().Format() == ImageFormat.Unknown)
			{
				return;
			}
			// An SVG source is converted with BitmapConverter.ConvertFormat to PNG, with 100 as
			// the third argument, and the result is handed to Target.Content before any XML is
			// written. The later call to WriteEmbeddedPart reads Context2() again.
			if (imageReference.Target.Context2().Format() == ImageFormat.Svg)
			{
				imageReference.Target.Content(BitmapConverter.ConvertFormat(imageReference.Target.Context2(), ImageFormat.Png, 100));
			}
			XElement run = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351918216), XmlNamespaces.LinkNamespace);
			// As with groups, only a top-level image marks parent with a namespace attribute, here
			// the link namespace.
			if (node.GetParentGroup() == null)
			{
				XmlAttributeConverter.WriteAttributeNoNs<string>(parent, EmbeddedStrings.GetString(-1351928524), XmlNamespaces.LinkNamespace.NamespaceName);
			}
			parent.Add(run);
			XElement drawing = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921128), XmlNamespaces.LinkNamespace);
			run.Add(drawing);
			XElement drawingProperties = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921142), XmlNamespaces.LinkNamespace);
			drawing.Add(drawingProperties);
			XmlAttributeConverter.WriteAttributeNoNs<int>(drawingProperties, EmbeddedStrings.GetString(-1352025579), this.NextIndex);
			// The id and the name share one NextIndex value. For a node of type ContainerElement4
			// and index 7, the name is "ContainerElement4", then an embedded separator, then "7".
			XmlAttributeConverter.WriteAttributeNoNs<string>(drawingProperties, EmbeddedStrings.GetString(-1352025810), node.GetType().Name + EmbeddedStrings.GetString(-1352011435) + this.NextIndex.ToString());
			// This branch only reuses a relationship that already exists on currentPart. Unlike
			// WriteShapeProperties, it never creates one.
			if (imageReference.Target.GetUri() != null)
			{
				// Looks up the existing relationship that matches the image target. When nothing
				// matches the lookup gives null, and the hyperlink element is left out.
				PackageRelationship relationship = this.currentPart.GetRelationships().FirstOrDefault(new Func<PackageRelationship, bool>(imageReference.MatchesTarget));
				if (relationship != null)
				{
					XElement hyperlink = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921090), XmlNamespaces.DrawNamespace);
					drawingProperties.Add(hyperlink);
					XmlAttributeConverter.WriteAttribute<string>(hyperlink, XmlNamespaces.StyleNamespace, EmbeddedStrings.GetString(-1352025579), relationship.Id);
				}
			}
			// The counter is advanced once per image, after the optional hyperlink, whether or not
			// a relationship was found.
			this.NextIndex++;
			drawing.Add(XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351925911), XmlNamespaces.LinkNamespace));
			XElement graphic = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921441), XmlNamespaces.LinkNamespace);
			run.Add(graphic);
			// The embedded content is written under graphic from Context2(), which for an SVG
			// source is read after the PNG conversion above.
			this.WriteEmbeddedPart(graphic, imageReference.Target.Context2());
			XElement extent = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351920643), XmlNamespaces.LinkNamespace);
			run.Add(extent);
			this.WriteScheduleEntry(extent, node);
			this.WriteRuleCondition(extent, node);
			return;
		}
		// A drawable shape writes its run directly into parent. Schedule and rule data go into the
		// extent element, not into the run itself.
		if (node is DrawableShape)
		{
			DrawableShape shape = node as DrawableShape;
			XElement shapeRun = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351918259), XmlNamespaces.MarkupNamespace);
			parent.Add(shapeRun);
			// For a top-level shape the id was already used by WriteShapeProperties, so only the
			// namespace attribute on parent is written. A nested shape gets its own properties
			// element and advances the counter.
			if (node.GetParentGroup() == null)
			{
				XmlAttributeConverter.WriteAttributeNoNs<string>(parent, EmbeddedStrings.GetString(-1351928524), XmlNamespaces.MarkupNamespace.NamespaceName);
			}
			else
			{
				XElement shapeProperties = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921142), XmlNamespaces.MarkupNamespace);
				shapeRun.Add(shapeProperties);
				XmlAttributeConverter.WriteAttributeNoNs<int>(shapeProperties, EmbeddedStrings.GetString(-1352025579), this.NextIndex);
				XmlAttributeConverter.WriteAttributeNoNs<string>(shapeProperties, EmbeddedStrings.GetString(-1352025810), EmbeddedStrings.GetString(-1351925864) + this.NextIndex.ToString());
				this.NextIndex++;
			}
			XElement picture = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351925875), XmlNamespaces.MarkupNamespace);
			shapeRun.Add(picture);
			XElement shapeExtent = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351920643), XmlNamespaces.MarkupNamespace);
			shapeRun.Add(shapeExtent);
			this.WriteScheduleEntry(shapeExtent, shape);
			this.WriteRuleCondition(shapeExtent, shape);
			// The bool attribute on picture and the fill element are written only when the effects
			// list has at least one item. With an empty list neither appears.
			if (shape.Effects().Items().Count > 0)
			{
				XmlAttributeConverter.WriteAttributeNoNs<bool>(picture, EmbeddedStrings.GetString(-1351925825), true);
				XElement fill = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351920667), XmlNamespaces.MarkupNamespace);
				shapeRun.Add(fill);
				this.WriteContentList(fill, shape.Effects().Items());
			}
			// The imageData element is written for every drawable shape, whether or not it has
			// effects.
			XElement imageData = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351920656), XmlNamespaces.MarkupNamespace);
			this.WriteEmbeddedPart(imageData, shape.Effects());
			shapeRun.Add(imageData);
		}
	}

	/// <summary>
	/// Returns a formula element with a fixed closed path of five points in the same element layout
	/// CreatePointsElement uses: (0,0), then (0,21600), (21600,21600), (21600,0) and back to (0,0).
	/// The first point uses the start element name and the other four share one element name. The
	/// bool attribute is always false.
	/// </summary>
	private XElement CreateBoundsElement()
	{
		XElement formulas = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351913968), XmlNamespaces.DocumentNamespace);
		XmlAttributeConverter.WriteAttributeNoNs<bool?>(formulas, EmbeddedStrings.GetString(-1351925837), new bool?(false));
		XElement start = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1352012633), XmlNamespaces.DocumentNamespace);
		formulas.Add(start);
		XmlAttributeConverter.WriteAttributeNoNs<int?>(start, EmbeddedStrings.GetString(-1352088955), new int?(0));
		XmlAttributeConverter.WriteAttributeNoNs<int?>(start, EmbeddedStrings.GetString(-1351912703), new int?(0));
		XElement second = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921544), XmlNamespaces.DocumentNamespace);
		formulas.Add(second);
		XmlAttributeConverter.WriteAttributeNoNs<int?>(second, EmbeddedStrings.GetString(-1352088955), new int?(0));
		XmlAttributeConverter.WriteAttributeNoNs<int?>(second, EmbeddedStrings.GetString(-1351912703), new int?(21600));
		XElement third = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921544), XmlNamespaces.DocumentNamespace);
		formulas.Add(third);
		XmlAttributeConverter.WriteAttributeNoNs<int?>(third, EmbeddedStrings.GetString(-1352088955), new int?(21600));
		XmlAttributeConverter.WriteAttributeNoNs<int?>(third, EmbeddedStrings.GetString(-1351912703), new int?(21600));
		XElement fourth = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921544), XmlNamespaces.DocumentNamespace);
		formulas.Add(fourth);
		XmlAttributeConverter.WriteAttributeNoNs<int?>(fourth, EmbeddedStrings.GetString(-1352088955), new int?(21600));
		XmlAttributeConverter.WriteAttributeNoNs<int?>(fourth, EmbeddedStrings.GetString(-1351912703), new int?(0));
		XElement last = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921544), XmlNamespaces.DocumentNamespace);
		formulas.Add(last);
		XmlAttributeConverter.WriteAttributeNoNs<int?>(last, EmbeddedStrings.GetString(-1352088955), new int?(0));
		XmlAttributeConverter.WriteAttributeNoNs<int?>(last, EmbeddedStrings.GetString(-1351912703), new int?(0));
		return formulas;
	}

	/// <summary>
	/// Writes the given points as one start element followed by one element per remaining point,
	/// each scaled by 2268.0 and truncated to int. The path is not closed automatically. points
	/// must hold at least one element, or the points[0] access throws IndexOutOfRangeException; the
	/// only caller passes arrays longer than two.
	/// </summary>
	private XElement CreatePointsElement(Point2D[] points)
	{
		XElement formulas = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351913968), XmlNamespaces.DocumentNamespace);
		XmlAttributeConverter.WriteAttributeNoNs<bool?>(formulas, EmbeddedStrings.GetString(-1351925837), new bool?(false));
		XElement start = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1352012633), XmlNamespaces.DocumentNamespace);
		formulas.Add(start);
		// Example: a point at X 1.5, Y 0.25 becomes (int)3402.0 = 3402 and (int)567.0 = 567. The
		// cast truncates toward zero, so 0.9999 gives 2267 rather than 2268.
		XmlAttributeConverter.WriteAttributeNoNs<int?>(start, EmbeddedStrings.GetString(-1352088955), new int?((int)(points[0].X() * 2268.0)));
		XmlAttributeConverter.WriteAttributeNoNs<int?>(start, EmbeddedStrings.GetString(-1351912703), new int?((int)(points[0].Y() * 2268.0)));
		for (int index = 1; index < points.Length; index++)
		{
			XElement line = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921544), XmlNamespaces.DocumentNamespace);
			formulas.Add(line);
			XmlAttributeConverter.WriteAttributeNoNs<int?>(line, EmbeddedStrings.GetString(-1352088955), new int?((int)(points[index].X() * 2268.0)));
			XmlAttributeConverter.WriteAttributeNoNs<int?>(line, EmbeddedStrings.GetString(-1351912703), new int?((int)(points[index].Y() * 2268.0)));
		}
		return formulas;
	}

	/// <summary>
	/// Writes the full wrapper for one node: a layout element chosen by owner type, size, wrap
	/// settings, document properties with an optional hyperlink, lock flags, then graphic data
	/// filled by WriteBlock. Everything is assembled in detached elements and attached to parent
	/// only at the end, and only if WriteBlock produced content. Increments of NextIndex and any
	/// relationship created on currentPart along the way stay in place even when nothing is
	/// attached.
	/// </summary>
	private void WriteShapeProperties(XElement parent, SceneNode2 node)
	{
		XElement textbox = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351919885), XmlNamespaces.HeaderNamespace);
		XElement textboxContent = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921382), XmlNamespaces.HeaderNamespace);
		textbox.Add(textboxContent);
		// Groups and other nodes get different values for the same attribute. Only the non-group
		// value is also declared as an xmlns prefix bound to MarkupNamespace.
		if (node is ShapeGroup)
		{
			XmlAttributeConverter.WriteAttributeNoNs<string>(textboxContent, EmbeddedStrings.GetString(-1351921393), EmbeddedStrings.GetString(-1351925852));
		}
		else
		{
			XmlAttributeConverter.WriteAttributeNoNs<string>(textboxContent, EmbeddedStrings.GetString(-1351921393), EmbeddedStrings.GetString(-1351925798));
			// The attributes are copied into a list, the namespace declaration is appended, and
			// the whole set is put back, so the declaration follows the existing attribute.
			List<XAttribute> attributes = textboxContent.Attributes().ToList<XAttribute>();
			attributes.Add(new XAttribute(XNamespace.Xmlns + EmbeddedStrings.GetString(-1351925798), XmlNamespaces.MarkupNamespace));
			textboxContent.ReplaceAttributes(attributes);
		}
		XElement textboxProperties = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921346), XmlNamespaces.HeaderNamespace);
		textbox.Add(textboxProperties);
		XElement anchor = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351924770), XmlNamespaces.DefaultNamespace);
		textboxContent.Add(anchor);
		XElement properties;
		// When the owner is a RenderSettings, the layout element carries flags, distances and
		// horizontal and vertical positioning. Any other owner gets a different element with none
		// of these attributes.
		if (node.GetOwner() is RenderSettings)
		{
			properties = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921105), XmlNamespaces.DocumentNamespace);
			anchor.Add(properties);
			RenderSettings settings = (RenderSettings)node.GetOwner();
			XmlAttributeConverter.WriteAttributeNoNs<bool>(properties, EmbeddedStrings.GetString(-1351918226), settings.IsEnabled());
			XmlAttributeConverter.WriteAttributeNoNs<bool>(properties, EmbeddedStrings.GetString(-1351918195), settings.IsDirty());
			// The written value is two more than settings.Count(), so a count of 3 is written as
			// 5.
			XmlAttributeConverter.WriteAttributeNoNs<int>(properties, EmbeddedStrings.GetString(-1351918152), settings.Count() + 2);
			XmlAttributeConverter.WriteAttributeNoNs<bool>(properties, EmbeddedStrings.GetString(-1351925808), false);
			XmlAttributeConverter.WriteAttributeNoNs<bool>(properties, EmbeddedStrings.GetString(-1351918171), false);
			// Each of the four Maximum() edges is converted from points to EMU by UnitConverter2,
			// cast to uint, and written as a long.
			XmlAttributeConverter.WriteAttributeNoNs<long>(properties, EmbeddedStrings.GetString(-1351918135), (uint)UnitConverter2.ConvertUnits(settings.Maximum().Left(), UnitKind.Point, UnitKind.Emu));
			XmlAttributeConverter.WriteAttributeNoNs<long>(properties, EmbeddedStrings.GetString(-1351918095), (uint)UnitConverter2.ConvertUnits(settings.Maximum().Right(), UnitKind.Point, UnitKind.Emu));
			XmlAttributeConverter.WriteAttributeNoNs<long>(properties, EmbeddedStrings.GetString(-1351918083), (uint)UnitConverter2.ConvertUnits(settings.Maximum().Top(), UnitKind.Point, UnitKind.Emu));
			XmlAttributeConverter.WriteAttributeNoNs<long>(properties, EmbeddedStrings.GetString(-1351918123), (uint)UnitConverter2.ConvertUnits(settings.Maximum().Bottom(), UnitKind.Point, UnitKind.Emu));
			XElement origin = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351918171), XmlNamespaces.DocumentNamespace);
			XmlAttributeConverter.WriteAttributeNoNs<int>(origin, EmbeddedStrings.GetString(-1352088955), 0);
			XmlAttributeConverter.WriteAttributeNoNs<int>(origin, EmbeddedStrings.GetString(-1351912703), 0);
			properties.Add(origin);
			XElement horizontal = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351918107), XmlNamespaces.DocumentNamespace);
			properties.Add(horizontal);
			XmlAttributeConverter.WriteAttributeNoNs<AlignmentKind?>(horizontal, EmbeddedStrings.GetString(-1351918409), new AlignmentKind?(settings.Host().RelativeFrom()));
			// Horizontal placement is either a numeric offset or an alignment, never both. With
			// AlignKind.None the offset is written as the int EMU value in text; otherwise the
			// alignment enum is formatted as text.
			if (settings.Host().Align() == AlignKind.None)
			{
				XElement horizontalOffset = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351918430), XmlNamespaces.DocumentNamespace);
				horizontal.Add(horizontalOffset);
				horizontalOffset.Value = ((int)UnitConverter2.ConvertUnits(settings.Host().Offset(), UnitKind.Point, UnitKind.Emu)).ToString();
			}
			else
			{
				XElement horizontalAlign = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1352025228), XmlNamespaces.DocumentNamespace);
				horizontal.Add(horizontalAlign);
				horizontalAlign.Value = XmlAttributeConverter.FormatValue<AlignKind?>(new AlignKind?(settings.Host().Align()));
			}
			XElement vertical = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351918571), XmlNamespaces.DocumentNamespace);
			properties.Add(vertical);
			XmlAttributeConverter.WriteAttributeNoNs<Fill?>(vertical, EmbeddedStrings.GetString(-1351918409), new Fill?(settings.Source3().RelativeFrom()));
			// Vertical placement follows the same rule as horizontal, using Source3(): with
			// AxisAlign.None an int EMU offset is written, otherwise the formatted alignment.
			if (settings.Source3().Align() == AxisAlign.None)
			{
				XElement verticalOffset = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351918430), XmlNamespaces.DocumentNamespace);
				vertical.Add(verticalOffset);
				verticalOffset.Value = ((int)UnitConverter2.ConvertUnits(settings.Source3().Offset(), UnitKind.Point, UnitKind.Emu)).ToString();
			}
			else
			{
				XElement verticalAlign = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1352025228), XmlNamespaces.DocumentNamespace);
				vertical.Add(verticalAlign);
				verticalAlign.Value = XmlAttributeConverter.FormatValue<AxisAlign?>(new AxisAlign?(settings.Source3().Align()));
			}
		}
		else
		{
			properties = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1352009123), XmlNamespaces.DocumentNamespace);
			anchor.Add(properties);
		}
		XElement size = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351918539), XmlNamespaces.DocumentNamespace);
		properties.Add(size);
		// Size is taken from the owner's Source() for every owner type. Height goes to the first
		// attribute and Width to the second, both as int EMU.
		XmlAttributeConverter.WriteAttributeNoNs<int>(size, EmbeddedStrings.GetString(-1351920753), (int)UnitConverter2.ConvertUnits(node.GetOwner().Source().Height(), UnitKind.Point, UnitKind.Emu));
		XmlAttributeConverter.WriteAttributeNoNs<int>(size, EmbeddedStrings.GetString(-1352010289), (int)UnitConverter2.ConvertUnits(node.GetOwner().Source().Width(), UnitKind.Point, UnitKind.Emu));
		// Wrap data exists only for RenderSettings owners. The effect extent uses the Cache()
		// edges, and the wrap element that follows is chosen by Handler().
		if (node.GetOwner() is RenderSettings)
		{
			RenderSettings wrapSettings = (RenderSettings)node.GetOwner();
			XElement effectExtent = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351918554), XmlNamespaces.DocumentNamespace);
			properties.Add(effectExtent);
			XmlAttributeConverter.WriteAttributeNoNs<int>(effectExtent, EmbeddedStrings.GetString(-1351910491), (int)UnitConverter2.ConvertUnits(wrapSettings.Cache().Left(), UnitKind.Point, UnitKind.Emu));
			XmlAttributeConverter.WriteAttributeNoNs<int>(effectExtent, EmbeddedStrings.GetString(-1352133684), (int)UnitConverter2.ConvertUnits(wrapSettings.Cache().Right(), UnitKind.Point, UnitKind.Emu));
			XmlAttributeConverter.WriteAttributeNoNs<int>(effectExtent, EmbeddedStrings.GetString(-1351896803), (int)UnitConverter2.ConvertUnits(wrapSettings.Cache().Top(), UnitKind.Point, UnitKind.Emu));
			XmlAttributeConverter.WriteAttributeNoNs<int>(effectExtent, EmbeddedStrings.GetString(-1352034401), (int)UnitConverter2.ConvertUnits(wrapSettings.Cache().Bottom(), UnitKind.Point, UnitKind.Emu));
			// The bool attribute is true only for ClipMode.BehindText. That mode has no case in
			// the switch, so it falls to the default and gets the plain element.
			bool behindText = wrapSettings.Handler() == ClipMode.BehindText;
			XmlAttributeConverter.WriteAttributeNoNs<bool>(properties, EmbeddedStrings.GetString(-1351918179), behindText);
			switch (wrapSettings.Handler())
			{
			case ClipMode.Square:
			{
				XElement square = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351918519), XmlNamespaces.DocumentNamespace);
				XmlAttributeConverter.WriteAttributeNoNs<Alignment5?>(square, EmbeddedStrings.GetString(-1351918394), new Alignment5?(wrapSettings.Kind()));
				properties.Add(square);
				break;
			}
			case ClipMode.Tight:
			{
				XElement tight = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351918474), XmlNamespaces.DocumentNamespace);
				XmlAttributeConverter.WriteAttributeNoNs<Alignment5?>(tight, EmbeddedStrings.GetString(-1351918394), new Alignment5?(wrapSettings.Kind()));
				tight.Add(this.CreateBoundsElement());
				properties.Add(tight);
				break;
			}
			case ClipMode.Through:
			{
				XElement through = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351918587), XmlNamespaces.DocumentNamespace);
				XmlAttributeConverter.WriteAttributeNoNs<Alignment5?>(through, EmbeddedStrings.GetString(-1351918394), new Alignment5?(wrapSettings.Kind()));
				// A Through wrap with three or more points writes them through
				// CreatePointsElement. With two or fewer it uses the fixed five-point path from
				// CreateBoundsElement, the same one Tight always uses.
				if (wrapSettings.Items().Length > 2)
				{
					through.Add(this.CreatePointsElement(wrapSettings.Items()));
				}
				else
				{
					through.Add(this.CreateBoundsElement());
				}
				properties.Add(through);
				break;
			}
			case ClipMode.TopAndBottom:
			{
				XElement topAndBottom = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351918492), XmlNamespaces.DocumentNamespace);
				XmlAttributeConverter.WriteAttributeNoNs<Alignment5?>(topAndBottom, EmbeddedStrings.GetString(-1351918394), new Alignment5?(wrapSettings.Kind()));
				properties.Add(topAndBottom);
				break;
			}
			// Any mode without its own case, including BehindText, gets a bare element with no
			// wrap-side attribute.
			default:
				properties.Add(XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351925819), XmlNamespaces.DocumentNamespace));
				break;
			}
		}
		XElement documentProperties = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351918507), XmlNamespaces.DocumentNamespace);
		properties.Add(documentProperties);
		// The id here is the current NextIndex. For a node that is neither a ShapeGroup nor a
		// DrawableShape, the counter is not advanced below, so an image handled by WriteBlock
		// reuses this value for its own properties before advancing.
		XmlAttributeConverter.WriteAttributeNoNs<int>(documentProperties, EmbeddedStrings.GetString(-1352025579), this.NextIndex);
		XmlAttributeConverter.WriteAttributeNoNs<string>(documentProperties, EmbeddedStrings.GetString(-1352025810), node.GetType().Name + EmbeddedStrings.GetString(-1352011435) + this.NextIndex.ToString());
		if (node.GetName() != null)
		{
			XmlAttributeConverter.WriteAttributeNoNs<string>(documentProperties, EmbeddedStrings.GetString(-1351918382), node.GetName());
		}
		// Every call with a non-null URI adds a new external relationship to currentPart. Its
		// generated Id is written into the hyperlink, along with an xmlns declaration for
		// DrawNamespace.
		if (node.GetUri() != null)
		{
			PackageRelationship relationship = this.currentPart.CreateRelationship(node.GetUri(), TargetMode.External, EmbeddedStrings.GetString(-1351925772));
			XElement hyperlink = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921090), XmlNamespaces.DrawNamespace);
			documentProperties.Add(hyperlink);
			XmlAttributeConverter.WriteAttribute<string>(hyperlink, XmlNamespaces.StyleNamespace, EmbeddedStrings.GetString(-1352025579), relationship.Id);
			List<XAttribute> hyperlinkAttributes = hyperlink.Attributes().ToList<XAttribute>();
			hyperlinkAttributes.Add(new XAttribute(XNamespace.Xmlns + EmbeddedStrings.GetString(-1352034654), XmlNamespaces.DrawNamespace));
			hyperlink.ReplaceAttributes(hyperlinkAttributes);
		}
		// For groups and drawable shapes the id is consumed here, before WriteBlock runs. Example:
		// with NextIndex 5 the properties take id 5, the counter becomes 6, and the first nested
		// object written by WriteBlock gets 6.
		if (node is ShapeGroup || node is DrawableShape)
		{
			this.NextIndex++;
		}
		XElement frameProperties = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351918449), XmlNamespaces.DocumentNamespace);
		properties.Add(frameProperties);
		// The lock element is added only for a RenderSettings owner whose IsLocked() is true.
		// Otherwise frameProperties stays empty but is still present.
		if (node.GetOwner() is RenderSettings && (node.GetOwner() as RenderSettings).IsLocked())
		{
			XElement locks = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351918343), XmlNamespaces.DrawNamespace);
			frameProperties.Add(locks);
			XmlAttributeConverter.WriteAttributeNoNs<bool>(locks, EmbeddedStrings.GetString(-1351918367), true);
		}
		XElement graphic = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351926240), XmlNamespaces.DrawNamespace);
		properties.Add(graphic);
		XElement graphicData = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351917814), XmlNamespaces.DrawNamespace);
		graphic.Add(graphicData);
		this.WriteBlock(graphicData, node);
		// An empty graphicData means WriteBlock wrote nothing, for example an image of unknown
		// format or an unhandled node type. The method then returns with parent untouched, and the
		// textbox tree built above is dropped.
		if (!graphicData.HasElements)
		{
			return;
		}
		XElement container = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351896803));
		parent.Add(container);
		// The style element is built from node.Context2() and added only if it has child elements.
		// In every case it goes before textbox.
		XElement style = this.BuildStyleElement(node.Context2(), null);
		if (style.HasElements)
		{
			container.Add(style);
		}
		container.Add(textbox);
	}

	/// <summary>
	/// Adds one properties element to parent and fills it from options. Common settings come first
	/// in a fixed order, then a type-specific child chosen by kind. The properties element is added
	/// even if nothing else is written into it. Values that are null, empty, false or default are
	/// mostly skipped rather than written as empty values.
	/// </summary>
	private void WriteDataRecord(XElement parent, ContainerKind2 kind, FormatOptions options)
	{
		XElement properties = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351921288));
		parent.Add(properties);
		XElement style = this.BuildStyleElement(options.Fill(), null);
		if (style.HasElements)
		{
			properties.Add(style);
		}
		// The font element is built only when a Validator exists, and added only if at least one
		// of family, size or color value produced an attribute.
		if (options.Validator() != null)
		{
			XElement font = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351925453));
			if (options.Validator().Family() != null)
			{
				XmlAttributeConverter.WriteAttribute<string>(font, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925669), options.Validator().Family());
			}
			if (options.Validator().Size() != null)
			{
				XmlAttributeConverter.WriteAttribute<string>(font, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925692), options.Validator().Size());
			}
			if (options.Validator().Color() != null && options.Validator().Color().Value() != null)
			{
				XmlAttributeConverter.WriteAttribute<string>(font, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925640), options.Validator().Color().Value());
			}
			if (font.HasAttributes)
			{
				properties.Add(font);
			}
		}
		if (options.Hint() != null)
		{
			XmlAttributeConverter.AppendChildValue<string>(properties, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352015376), options.Hint());
		}
		// Orientation.Default and an empty Alignment() color are left out. Non-default values go
		// into TertiaryNamespace elements.
		if (options.Rule() != Orientation.Default)
		{
			XmlAttributeConverter.AppendChildValueInNamespace<Orientation?>(properties, XmlNamespaces.TertiaryNamespace, EmbeddedStrings.GetString(-1351925425), XmlNamespaces.TertiaryNamespace, new Orientation?(options.Rule()));
		}
		if (!options.Alignment().IsEmpty())
		{
			XmlAttributeConverter.AppendChildValueInNamespace<Color?>(properties, XmlNamespaces.TertiaryNamespace, EmbeddedStrings.GetString(-1352011963), XmlNamespaces.DefaultNamespace, new Color?(options.Alignment()));
		}
		if (options.Enabled())
		{
			properties.Add(XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351925697)));
		}
		if (options.Tooltip() != null)
		{
			XmlAttributeConverter.AppendChildValue<string>(properties, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925443), options.Tooltip());
		}
		if (options.Multiline())
		{
			properties.Add(XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351925717)));
		}
		// A limit of zero is still written, because only null is skipped.
		int? limit = options.Limit();
		if (limit != null)
		{
			XmlAttributeConverter.AppendChildValue<int>(properties, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579), options.Limit().Value);
		}
		// Required and Readonly map to one child element with one of three values: one for both,
		// one for Required only, one for Readonly only. With neither flag the element is left out.
		if (options.Required() && options.Readonly())
		{
			XmlAttributeConverter.AppendChildValue<string>(properties, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925369), EmbeddedStrings.GetString(-1351924853));
		}
		else if (options.Required())
		{
			XmlAttributeConverter.AppendChildValue<string>(properties, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925369), EmbeddedStrings.GetString(-1351924837));
		}
		else if (options.Readonly())
		{
			XmlAttributeConverter.AppendChildValue<string>(properties, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925369), EmbeddedStrings.GetString(-1351924814));
		}
		if (!string.IsNullOrEmpty(options.Placeholder()))
		{
			XElement placeholder = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352031133));
			properties.Add(placeholder);
			// A parent document is created on first use and stays attached to DocumentModel, so
			// writing can change the model and later calls reuse the same instance.
			if (this.DocumentModel.GetParentDocument() == null)
			{
				this.DocumentModel.SetParentDocument(new DocumentModel());
			}
			// The placeholder name is looked up in the parent document's header/footer collection,
			// and the Id of the result is written as the placeholder value.
			XmlAttributeConverter.AppendChildValue<string>(placeholder, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924946), this.DocumentModel.GetParentDocument().GetHeaderFooter().Find(options.Placeholder()).Id());
		}
		// Kinds with no settings of their own write only a marker element. Kinds not listed add
		// nothing beyond the common settings above.
		switch (kind)
		{
		case ContainerKind2.RichText:
			properties.Add(XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351925395)));
			break;
		case ContainerKind2.Date:
		{
			XElement date = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352067996));
			properties.Add(date);
			if (!string.IsNullOrEmpty(options.Label()))
			{
				XmlAttributeConverter.AppendChildValue<string>(date, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925658), options.Label());
			}
			if (options.Culture() != null)
			{
				XmlAttributeConverter.AppendChildValue<string>(date, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925609), options.Culture().Name);
			}
			XmlAttributeConverter.AppendChildValue<EyKind?>(date, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925619), new EyKind?(options.Mode()));
			XmlAttributeConverter.AppendChildValue<KyKind?>(date, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925579), new KyKind?(options.Status()));
			// The due date is converted to UTC before formatting with the embedded format string,
			// unlike the date in WriteNodeElement, which is formatted as is.
			if (options.DueDate().HasValue)
			{
				XmlAttributeConverter.WriteAttribute<string>(date, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925596), options.DueDate().Value.ToUniversalTime().ToString(EmbeddedStrings.GetString(-1351926190)));
			}
			break;
		}
		case ContainerKind2.Citation:
			properties.Add(XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351925318)));
			break;
		case ContainerKind2.ComboBox:
		{
			XElement comboBox = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351925331));
			properties.Add(comboBox);
			// The selected value is written only when Selected is non-null, is contained in
			// Children(), and has a non-empty second value. A selection that is not in the list is
			// left out.
			if (options.Selected() != null && options.Children().Contains(options.Selected()) && !string.IsNullOrEmpty(options.Selected().GetSecond()))
			{
				XmlAttributeConverter.WriteAttribute<string>(comboBox, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925473), options.Selected().GetSecond());
			}
			// Combo box items are filtered with ItemFilters.HasContent, while the drop-down list
			// below uses HasName. The two kinds can therefore keep different items from the same
			// Children() list.
			foreach (NamePair item in options.Children().Where(new Func<NamePair, bool>(ItemFilters.Instance.HasContent)))
			{
				XElement listItem = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351913922));
				XmlAttributeConverter.WriteAttribute<string>(listItem, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925489), item.GetFirst());
				XmlAttributeConverter.WriteAttribute<string>(listItem, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025634), item.GetSecond());
				comboBox.Add(listItem);
			}
			break;
		}
		case ContainerKind2.DropDownList:
		{
			XElement dropDownList = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351925352));
			properties.Add(dropDownList);
			if (options.Selected() != null && options.Children().Contains(options.Selected()) && !string.IsNullOrEmpty(options.Selected().GetSecond()))
			{
				XmlAttributeConverter.WriteAttribute<string>(dropDownList, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925473), options.Selected().GetSecond());
			}
			foreach (NamePair item in options.Children().Where(new Func<NamePair, bool>(ItemFilters.Instance.HasName)))
			{
				XElement listItem = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351913922));
				XmlAttributeConverter.WriteAttribute<string>(listItem, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925489), item.GetFirst());
				XmlAttributeConverter.WriteAttribute<string>(listItem, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025634), item.GetSecond());
				dropDownList.Add(listItem);
			}
			break;
		}
		case ContainerKind2.CheckBox:
		{
			XElement checkBox = XmlNamespaces.ElementInSecondary(EmbeddedStrings.GetString(-1352067925));
			properties.Add(checkBox);
			// The locked flag is always written for a check box, even when false. The two state
			// elements below are optional.
			XmlAttributeConverter.AppendChildValue<bool>(checkBox, XmlNamespaces.SecondaryNamespace, EmbeddedStrings.GetString(-1352020064), options.IsLocked());
			// A state element is written when its code is nonzero or its font is non-empty. The
			// code is formatted with an embedded format string as the default attribute, and the
			// font is written even when empty.
			if (options.Outline().Code() != 0 || !string.IsNullOrEmpty(options.Outline().Font()))
			{
				XElement checkedState = XmlNamespaces.ElementInSecondary(EmbeddedStrings.GetString(-1351925545));
				checkBox.Add(checkedState);
				XmlAttributeConverter.WriteDefaultAttribute<string>(checkedState, XmlNamespaces.SecondaryNamespace, options.Outline().Code().ToString(EmbeddedStrings.GetString(-1351926151)));
				XmlAttributeConverter.WriteAttribute<string>(checkedState, XmlNamespaces.SecondaryNamespace, EmbeddedStrings.GetString(-1352019285), options.Outline().Font());
			}
			if (options.Border().Code() != 0 || !string.IsNullOrEmpty(options.Border().Font()))
			{
				XElement uncheckedState = XmlNamespaces.ElementInSecondary(EmbeddedStrings.GetString(-1351925566));
				checkBox.Add(uncheckedState);
				XmlAttributeConverter.WriteDefaultAttribute<string>(uncheckedState, XmlNamespaces.SecondaryNamespace, options.Border().Code().ToString(EmbeddedStrings.GetString(-1351926151)));
				XmlAttributeConverter.WriteAttribute<string>(uncheckedState, XmlNamespaces.SecondaryNamespace, EmbeddedStrings.GetString(-1352019285), options.Border().Font());
			}
			break;
		}
		case ContainerKind2.DocumentPartGallery:
		{
			XElement gallery = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351925471));
			properties.Add(gallery);
			if (!string.IsNullOrEmpty(options.Format()))
			{
				XmlAttributeConverter.AppendChildValue<string>(gallery, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925521), options.Format());
			}
			if (!string.IsNullOrEmpty(options.Title()))
			{
				XmlAttributeConverter.AppendChildValue<string>(gallery, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924968), options.Title());
			}
			// Visible is written only when true, so the written value is always true. The gallery
			// and part-object kinds share this same format, title and visible layout.
			if (options.Visible())
			{
				XmlAttributeConverter.AppendChildValue<bool>(gallery, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924990), options.Visible());
			}
			break;
		}
		case ContainerKind2.DocumentPartObject:
		{
			XElement documentPart = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351925380));
			properties.Add(documentPart);
			if (!string.IsNullOrEmpty(options.Format()))
			{
				XmlAttributeConverter.AppendChildValue<string>(documentPart, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925521), options.Format());
			}
			if (!string.IsNullOrEmpty(options.Title()))
			{
				XmlAttributeConverter.AppendChildValue<string>(documentPart, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924968), options.Title());
			}
			if (options.Visible())
			{
				XmlAttributeConverter.AppendChildValue<bool>(documentPart, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924990), options.Visible());
			}
			break;
		}
		case ContainerKind2.Equation:
			properties.Add(XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351925284)));
			break;
		case ContainerKind2.Group:
			properties.Add(XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351919949)));
			break;
		case ContainerKind2.Bibliography:
			properties.Add(XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351925297)));
			break;
		case ContainerKind2.RepeatingSection:
		{
			XElement section = XmlNamespaces.ElementInTertiary(EmbeddedStrings.GetString(-1351925263));
			properties.Add(section);
			if (options.Editable())
			{
				// Like Visible above, Editable is written only when true. The suffix needs a
				// non-empty string.
				XmlAttributeConverter.AppendChildValueInNamespace<bool>(section, XmlNamespaces.TertiaryNamespace, EmbeddedStrings.GetString(-1351924960), XmlNamespaces.DefaultNamespace, options.Editable());
			}
			if (!string.IsNullOrEmpty(options.Suffix()))
			{
				XmlAttributeConverter.AppendChildValueInNamespace<string>(section, XmlNamespaces.TertiaryNamespace, EmbeddedStrings.GetString(-1351924868), XmlNamespaces.DefaultNamespace, options.Suffix());
			}
			break;
		}
		case ContainerKind2.RepeatingSectionItem:
			properties.Add(XmlNamespaces.ElementInTertiary(EmbeddedStrings.GetString(-1351925736)));
			break;
		case ContainerKind2.PlainText:
		{
			XElement text = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352015407));
			properties.Add(text);
			// The hidden attribute is added only when Hidden() is true, and its value is then
			// always true.
			if (options.Hidden())
			{
				XmlAttributeConverter.WriteAttribute<bool>(text, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924885), true);
			}
			break;
		}
		case ContainerKind2.Picture:
			properties.Add(XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352035887)));
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Creates an element chosen by info.Kind() (Inserted, Deleted, MovedFrom, or a fallback for
	/// any other kind) and adds it to parent. It gets an id, author and formatted date, and is
	/// returned for the caller to fill.
	/// </summary>
	private XElement WriteNodeElement(XElement parent, BookmarkInfo info)
	{
		XElement result;
		switch (info.Kind())
		{
		case ListKind.Inserted:
			result = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352035212));
			break;
		case ListKind.Deleted:
			result = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352035222));
			break;
		case ListKind.MovedFrom:
			result = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351924479));
			break;
		default:
			result = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351910566));
			break;
		}
		parent.Add(result);
		// The post-increment writes the current NextOrdinal and then advances it. With NextOrdinal
		// 7, the element gets id 7 and the field becomes 8.
		XmlAttributeConverter.WriteAttribute<int>(result, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579), this.NextOrdinal++);
		XmlAttributeConverter.WriteAttribute<string>(result, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067468), info.Author());
		XmlAttributeConverter.WriteAttribute<string>(result, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067996), info.Date().ToString(EmbeddedStrings.GetString(-1352021230)));
		return result;
	}

	/// <summary>
	/// Chooses one element name for ListKind.MovedTo and another for every other kind, then writes
	/// the caller's id, the run's author and the given name. The id comes from the caller, so
	/// neither NextOrdinal nor NextIndex changes here.
	/// </summary>
	private XElement WriteRelationItem(XElement parent, CharacterRun run, int id, string name)
	{
		XElement element = (run.Kind() == ListKind.MovedTo) ? XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351922570)) : XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351922650));
		parent.Add(element);
		XmlAttributeConverter.WriteAttribute<int>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579), id);
		XmlAttributeConverter.WriteAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067468), run.Author());
		XmlAttributeConverter.WriteAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025810), name);
		return element;
	}

	/// <summary>
	/// Uses the same MovedTo-or-other choice as WriteRelationItem with a different pair of element
	/// names, and writes only the caller's id. Setting the attribute before adding to parent gives
	/// the same result as the reverse order.
	/// </summary>
	private XElement WriteItemElement(XElement parent, CharacterRun run, int id)
	{
		XElement element = (run.Kind() == ListKind.MovedTo) ? XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351922591)) : XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351922609));
		XmlAttributeConverter.WriteAttribute<int>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579), id);
		parent.Add(element);
		return element;
	}
}

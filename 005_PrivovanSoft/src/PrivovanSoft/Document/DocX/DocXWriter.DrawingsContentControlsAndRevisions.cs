/*
 * Builds the DOCX XML for drawings, content controls, revision marks and legacy form fields as
 * LINQ to XML elements within the DocXWriter class. Each method creates its element and fills it
 * through the DocXProperty helpers. Element and attribute names come from ngq constants, and
 * namespaces come from xmlns. Three pieces of writer state are shared with the rest of the class:
 * the ngz counter numbers drawings, the nha counter numbers revisions, and ngn.Glossary receives
 * content control placeholder text. Each counter advances on every write that uses it.
 * WriteShapeDrawing relies on nhj to fill the graphic content, and it attaches its output only
 * when nhj produced something; the other methods attach their element to the parent straight away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Xml.Linq;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document.CustomMarkups;

namespace PrivovanSoft.Document.DocX
{
    internal partial class DocXWriter : IDocumentWriter
    {
        #region Screen shapes and other groups

        #region Shapes

        /// <summary>
        /// Builds the whole drawing tree in memory and attaches it to parent only at the very end,
        /// inside a new pict element. It attaches it only when nhj produced graphic content. If nhj
        /// adds nothing, the method returns with parent unchanged, although the ngz drawing counter
        /// has already advanced by then.
        /// </summary>
        private void WriteShapeDrawing(XElement parent, ShapeBase shape)
        {
            // We do not have groups, use only shapes.
            XElement graphic = xmlns.xe(ngq.nhs, xmlns.mc);

            // The ngq.nhu attribute of graphicData takes one value for a ShapeGroup and a
            // different value for every other shape.
            XElement graphicData = xmlns.xe(ngq.nht, xmlns.mc);
            graphic.Add(graphicData);
            if (shape is ShapeGroup)
            {
                DocXProperty.SetAttr(graphicData, ngq.nhu, ngq.nhm);
            }
            else
            {
                DocXProperty.SetAttr(graphicData, ngq.nhu, ngq.nho);
                // For non-group shapes the current attributes are copied into a list and a
                // namespace declaration binding the prefix ngq.nho to xmlns.wps is appended.
                // ReplaceAttributes then rewrites the element's attributes from that list, so the
                // declaration follows the attribute set just above.
                List<XAttribute> atList = graphicData.Attributes().ToList();
                atList.Add(
                    new XAttribute(XNamespace.Xmlns + ngq.nho, xmlns.wps)
                );

                graphicData.ReplaceAttributes(atList);
            }

            // alternateContent is a sibling of graphicData under graphic, whereas choice is placed
            // inside graphicData.
            XElement alternateContent = xmlns.xe(ngq.nhv, xmlns.mc);
            graphic.Add(alternateContent);

            XElement choice = xmlns.xe(ngq.nhw, xmlns.w);
            graphicData.Add(choice);

            // inline ends up as either the floating element (ngq.nib) or the inline element
            // (ngq.niu). The extent, wrap, docPr and graphic children added later all go into
            // whichever was chosen.
            XElement inline;

            if (shape.Layout is FloatingLayout)
            {
                inline = xmlns.xe(ngq.nib, xmlns.wp);
                choice.Add(inline);

                // The type test just above guarantees this cast succeeds.
                FloatingLayout style = (FloatingLayout)shape.Layout;
                DocXProperty.SetAttr(inline, ngq.nic, style.AllowOverlap);
                DocXProperty.SetAttr(inline, ngq.nid, style.LayoutInCell);
                // ZOrder is written with an offset of 2, so a shape with ZOrder 0 is written as 2
                // and ZOrder 5 as 7.
                DocXProperty.SetAttr(inline, ngq.nie, style.ZOrder + 2);

                // These two flags are written as false regardless of the layout's settings.
                DocXProperty.SetAttr(inline, ngq.nif, false);
                DocXProperty.SetAttr(inline, ngq.nig, false);
                // Each distance from text is converted from points to EMU and cast to uint, which
                // drops any fraction; for example, a converted 6350.7 is written as 6350.
                DocXProperty.SetAttr(inline, ngq.nih, 
                    (uint)LengthUnitConverter.Convert(style.DistanceFromText.Left, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(inline, ngq.nii, 
                    (uint)LengthUnitConverter.Convert(style.DistanceFromText.Top, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(inline, ngq.nij, 
                    (uint)LengthUnitConverter.Convert(style.DistanceFromText.Right, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(inline, ngq.nik, 
                    (uint)LengthUnitConverter.Convert(style.DistanceFromText.Bottom, LengthUnit.Point, LengthUnit.Emu));

                // This child carries two attributes that are always zero.
                XElement effectExtent = xmlns.xe(ngq.nig, xmlns.wp);
                DocXProperty.SetAttr(effectExtent, ngq.nim, 0);
                DocXProperty.SetAttr(effectExtent, ngq.nin, 0);
                inline.Add(effectExtent);

                // The horizontal position always gets a relativeTo attribute plus exactly one
                // child: an exact offset when the type is Exact, otherwise an alignment.
                XElement positionH = xmlns.xe(ngq.nio, xmlns.wp);
                inline.Add(positionH);
                DocXProperty.SetAttr(positionH, ngq.nip, style.HorizontalPosition.RelativeTo);
                // Is exact position defined
                if (style.HorizontalPosition.PositionType == HorizontalPositionType.Exact)
                {
                    XElement posOffset = xmlns.xe(ngq.nir, xmlns.wp);
                    positionH.Add(posOffset);
                    // The exact offset is converted from points to EMU, truncated to int and
                    // stored as the element's text rather than as an attribute.
                    posOffset.Value = ((int)LengthUnitConverter.Convert(style.HorizontalPosition.Value, LengthUnit.Point, LengthUnit.Emu)).ToString();
                }
                else
                {
                    XElement align = xmlns.xe(ngq.nis, xmlns.wp);
                    positionH.Add(align);
                    // Non-exact position types are written as text through DocXProperty.TAsString.
                    align.Value = DocXProperty.TAsString(style.HorizontalPosition.PositionType);
                }

                // The vertical position follows the same rules as the horizontal one, using
                // VerticalPositionType.
                XElement positionV = xmlns.xe(ngq.nit, xmlns.wp);
                inline.Add(positionV);
                DocXProperty.SetAttr(positionV, ngq.nip, style.VerticalPosition.RelativeTo);
                // Is exact position defined
                if (style.VerticalPosition.PositionType == VerticalPositionType.Exact)
                {
                    XElement posOffset = xmlns.xe(ngq.nir, xmlns.wp);
                    positionV.Add(posOffset);
                    posOffset.Value = ((int)LengthUnitConverter.Convert(style.VerticalPosition.Value, LengthUnit.Point, LengthUnit.Emu)).ToString();
                }
                else
                {
                    XElement align = xmlns.xe(ngq.nis, xmlns.wp);
                    positionV.Add(align);
                    align.Value = DocXProperty.TAsString(style.VerticalPosition.PositionType);
                }
            }
            else
            {
                // Non-floating layouts get only this element, with none of the anchor attributes,
                // position children or wrap element.
                inline = xmlns.xe(ngq.niu, xmlns.wp);
                choice.Add(inline);
            }

            // The extent is written for both layout kinds, with width and height converted from
            // points to EMU and truncated to int.
            XElement extent = xmlns.xe(ngq.niv, xmlns.wp);
            inline.Add(extent);
            DocXProperty.SetAttr(extent, ngq.niw, (int) LengthUnitConverter.Convert(shape.Layout.Size.Width, LengthUnit.Point, LengthUnit.Emu));
            DocXProperty.SetAttr(extent, ngq.nix, (int) LengthUnitConverter.Convert(shape.Layout.Size.Height, LengthUnit.Point, LengthUnit.Emu));

            // This second floating-only block runs after the extent, so the effect extent and the
            // wrap element come after it inside the anchor.
            if (shape.Layout is FloatingLayout)
            {
                FloatingLayout floating = (FloatingLayout) shape.Layout;

                XElement wpEffectExtent = xmlns.xe(ngq.nil, xmlns.wp);
                inline.Add(wpEffectExtent);
                DocXProperty.SetAttr(wpEffectExtent, ngq.nii, (int)LengthUnitConverter.Convert(floating.Effects.Left, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(wpEffectExtent, ngq.nik, (int)LengthUnitConverter.Convert(floating.Effects.Top, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(wpEffectExtent, ngq.nju, (int)LengthUnitConverter.Convert(floating.Effects.Right, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(wpEffectExtent, ngq.nih, (int)LengthUnitConverter.Convert(floating.Effects.Bottom, LengthUnit.Point, LengthUnit.Emu));

                // Only BehindText sets this flag to true; every other wrapping style writes false.
                bool behindDoc = floating.WrappingStyle == WrappingStyle.BehindText;
                DocXProperty.SetAttr(inline, ngq.niy, behindDoc);

                // A floating shape always receives exactly one wrap element. Any style other than
                // the four listed falls to the default, which adds an attribute-less ngq.nhz
                // element.
                switch (floating.WrappingStyle)
                {
                    case WrappingStyle.Square: // Specifies that text shall wrap around the extents of this object in a square manner.
                        {
                            XElement wrapSquare = xmlns.xe(ngq.nja, xmlns.wp);
                            DocXProperty.SetAttr(wrapSquare, ngq.njb, floating.WrapSide);
                            inline.Add(wrapSquare);
                            break;
                        }
                    case WrappingStyle.Through: // Specifies that text shall wrap around the extents of this object much closer than a square wrapping style. 
                        {
                            XElement wrapThrough = xmlns.xe(ngq.nje, xmlns.wp);
                            DocXProperty.SetAttr(wrapThrough, ngq.njb, floating.WrapSide);
                            // Through always uses the polygon from nhi() and never consults
                            // WrapPolygon.
                            wrapThrough.Add(nhi());
                            inline.Add(wrapThrough);
                            break;
                        }
                    case WrappingStyle.Tight: // Specifies that text shall wrap tightly around the extents of this object much closer than a Square or Though wrapping style.          
                        {
                            XElement wrapTight = xmlns.xe(ngq.njc, xmlns.wp);
                            DocXProperty.SetAttr(wrapTight, ngq.njb, floating.WrapSide);
                            // Tight uses the shape's own WrapPolygon only when it has at least
                            // three points (Length > 2). A polygon with 0, 1 or 2 points falls
                            // back to nhi(), the same polygon Through uses.
                            if (floating.WrapPolygon.Length > 2)
                            {
                                wrapTight.Add(nhh(floating.WrapPolygon));
                            }
                            else
                            {
                                wrapTight.Add(nhi());
                            }

                            inline.Add(wrapTight);
                            break;
                        }
                    case WrappingStyle.TopAndBottom: // Specifies that text shall not be wrapped around this object, 
                        // but that the paragraph shall be broken above and below the object
                        {
                            XElement wrapTopAndBottom = xmlns.xe(ngq.njd, xmlns.wp);
                            DocXProperty.SetAttr(wrapTopAndBottom, ngq.njb, floating.WrapSide);
                            inline.Add(wrapTopAndBottom);
                            break;
                        }
                    default:
                        inline.Add(xmlns.xe(ngq.nhz, xmlns.wp));
                        break;
                }
            }

            // docPr takes the current ngz as its id and a name made by appending that id to
            // ngq.njj. For example, when ngz is 4 the name is ngq.njj followed by "4", and ngz
            // then moves to 5 for the next drawing.
            XElement docPr = xmlns.xe(ngq.njf, xmlns.wp);
            inline.Add(docPr);
            DocXProperty.SetAttr(docPr, ngq.nlv, ngz);
            DocXProperty.SetAttr(docPr, ngq.oa, ngq.njj + ngz.ToString());
            // The description attribute is skipped only when Description is null; an empty string
            // is still written.
            if (shape.Description != null)
                DocXProperty.SetAttr(docPr, ngq.njk, shape.Description);
            ngz++;

            XElement cNvGraphicFramePr = xmlns.xe(ngq.njl, xmlns.wp);
            inline.Add(cNvGraphicFramePr);

            // The aspect-ratio lock is checked only for floating layouts, so inline shapes never
            // get the lock element.
            if (shape.Layout is FloatingLayout && ((FloatingLayout)shape.Layout).AspectRatioLocked == true)
            {
                XElement grpSpLocks = xmlns.xe(ngq.njm, xmlns.a);
                cNvGraphicFramePr.Add(grpSpLocks);
                DocXProperty.SetAttr(grpSpLocks, ngq.njn, true);
            }

            XElement graphicOfInline = xmlns.xe(ngq.njs, xmlns.a);
            inline.Add(graphicOfInline);

            XElement graphicFormat = xmlns.xe(ngq.njt, xmlns.a);
            graphicOfInline.Add(graphicFormat);

            // nhj fills graphicFormat from the shape. Whether it added any child decides if
            // anything is written at all.
            nhj(graphicFormat, shape);
            if (!graphicFormat.HasElements)
                return;

            // pict is attached to parent before its children are added; LINQ to XML trees are
            // live, so children added afterwards still appear under parent.
            XElement pict = xmlns.xe_w(ngq.nju);
            parent.Add(pict);

            // The element nhh builds from the shape's character format is added only if it has
            // children. When it is added, it precedes graphic inside pict.
            XElement vml = nhh(shape.CharacterFormat, null);
            if (vml.HasElements)
            {
                pict.Add(vml);
            }

            pict.Add(graphic);
        }

        #endregion 

        #endregion
        
        #region ContentControl

        /// <summary>
        /// Writes the properties of a content control.
        /// </summary>
        /// <param name="parent"></param> <param name="type"></param>
        private void WriteContentControlProperties(XElement parent, ContentControlType type, ContentControlProperties properties)
        {
            // sdt is attached to parent immediately. Each property below is appended in the order
            // written, so moving these blocks changes the element order in the output.
            XElement sdt = xmlns.xe_w(ngq.njv);
            parent.Add(sdt);

            // These locals only hold the type-specific element created inside the matching switch
            // case.
            XElement dropDownList, textContent, checkBox, repeatingSection;
            // +<w:rPr> :RunProperties
            XElement propertiesData = nhh(properties.CharacterFormat, null);
            // The run properties element is added only when nhh returned something with children.
            if (propertiesData.HasElements) { sdt.Add(propertiesData); }

            #region Attributes

            // Each data binding attribute is set only when its source is non-null, and the custom
            // part id needs both CustomXmlPart and its Id. The element is added only if at least
            // one attribute was set, so an XmlMapping whose values are all null writes nothing.
            if (properties.XmlMapping != null)
            {
                XElement dataBinding = xmlns.xe_w(ngq.njw);
                if (properties.XmlMapping.PrefixMappings != null)
                    DocXProperty.SetAttr(dataBinding, xmlns.w, ngq.njx, properties.XmlMapping.PrefixMappings);
                if (properties.XmlMapping.XPath != null)
                    DocXProperty.SetAttr(dataBinding, xmlns.w, ngq.njy, properties.XmlMapping.XPath);
                if (properties.XmlMapping.CustomXmlPart != null && properties.XmlMapping.CustomXmlPart.Id != null) //This string must be the ID(GUID) of a custom XML part in the current document package.
                DocXProperty.SetAttr(dataBinding, xmlns.w, ngq.nka, properties.XmlMapping.CustomXmlPart.Id);
                if (dataBinding.HasAttributes)
                {
                    sdt.Add(dataBinding);
                }
            }

            if (properties.Title != null)
                DocXProperty.AddValProperty(sdt, xmlns.w, ngq.nke, properties.Title);

            // BoundingBox is never written; any other display mode is written in the w15
            // namespace.
            if (properties.DisplayMode != ContentControlDisplayMode.BoundingBox)
                DocXProperty.AddValProperty(sdt, xmlns.w15, ngq.njo, xmlns.w15, properties.DisplayMode);

            // The colour is skipped when Color.IsEmpty is true, as it is for a default Color
            // value.
            if (!properties.Color.IsEmpty)
                DocXProperty.AddValProperty(sdt, xmlns.w15, ngq.njp, xmlns.w, properties.Color);

            // The value-less flag elements here and below are added only when their property is
            // true.
            if (properties.IsShowingPlaceholderText)
                sdt.Add(xmlns.xe_w(ngq.njq));

            if (properties.Tag != null)
                DocXProperty.AddValProperty(sdt, xmlns.w, ngq.njd, properties.Tag);

            if (properties.RemoveWhenEdited)
                sdt.Add(xmlns.xe_w(ngq.njr));

            // Id is nullable; its Value is written only when an id is present.
            if (properties.Id != null)
                DocXProperty.AddValProperty(sdt, xmlns.w, ngq.nlv, 
                    properties.Id.Value);

            // The two lock flags collapse into one lock element with three possible values: both
            // set gives ngq.nkg, deleting only gives ngq.nkh, editing only gives ngq.nki. With
            // neither flag set, no lock element is written.
            if (properties.LockDeleting && properties.LockEditing)
                DocXProperty.AddValProperty(sdt, xmlns.w, ngq.nkf, ngq.nkg);
            else if (properties.LockDeleting)
                DocXProperty.AddValProperty(sdt, xmlns.w, ngq.nkf, ngq.nkh);
            else if (properties.LockEditing)
                DocXProperty.AddValProperty(sdt, xmlns.w, ngq.nkf, ngq.nki);

            // Null or empty placeholder text writes nothing. Otherwise the glossary document is
            // created on first use, and the Name of the entry GetOrAddPlaceholder returns for this
            // text is written as the reference.
            if (!string.IsNullOrEmpty(properties.PlaceholderText))
            {
                XElement placeholder = xmlns.xe_w(ngq.nkb);
                sdt.Add(placeholder);

                if (ngn.Glossary == null)
                    ngn.Glossary = new DocumentCore();

                DocXProperty.AddValProperty(placeholder, xmlns.w, ngq.nkc, ngn.Glossary.GlossaryParts.GetOrAddPlaceholder(properties.PlaceholderText).Name);
            }

            #endregion

            // After the common properties, each listed type adds at most one type-specific
            // element, and any unlisted type adds none.
            switch (type)
            {
                case ContentControlType.Bibliography:
                    {
                        sdt.Add(xmlns.xe_w(ngq.nkj));
                        break;
                    }
                case ContentControlType.Date:
                    {
                        // The display format and locale are optional here, while the storage
                        // format and calendar type are always written.
                        XElement date = xmlns.xe_w(ngq.nkk);
                        sdt.Add(date);

                        if (!string.IsNullOrEmpty(properties.DateDisplayFormat))
                            DocXProperty.AddValProperty(date, xmlns.w, ngq.nkl, properties.DateDisplayFormat);

                        if (properties.DateLocale != null)
                            DocXProperty.AddValProperty(date, xmlns.w, ngq.nkm, properties.DateLocale.Name);

                        DocXProperty.AddValProperty(date, xmlns.w, ngq.nkn, properties.DateStorageFormat);
                        DocXProperty.AddValProperty(date, xmlns.w, ngq.nko, properties.DateCalendarType);

                        // Date is converted with ToUniversalTime before formatting with ngq.nkq,
                        // so a local or unspecified-kind value is shifted by the machine's offset,
                        // while a Utc value is left as is.
                        DocXProperty.SetAttr(date, xmlns.w, ngq.nkp,
                            properties.Date.ToUniversalTime().ToString(ngq.nkq));
                        break;
                    }
                case ContentControlType.Citation:
                    {
                        sdt.Add(xmlns.xe_w(ngq.nkr));
                        break;
                    }
                case ContentControlType.ComboBox: // ContentControlListItem item in properties.ListItems
                    {
                        XElement comboBox = xmlns.xe_w(ngq.nks);
                        sdt.Add(comboBox);

                        // The selected value is written only when the selected item is non-null,
                        // is found in ListItems by Contains, and has a non-empty Value.
                        if (properties.SelectedListItem != null && properties.ListItems.Contains(properties.SelectedListItem) && !string.IsNullOrEmpty(properties.SelectedListItem.Value))
                            DocXProperty.SetAttr(comboBox, xmlns.w, ngq.nkt, properties.SelectedListItem.Value);

                        // Items whose Value is null or empty are skipped entirely; for example,
                        // three items with one empty Value produce two list item elements.
                        foreach (ContentControlListItem item in properties.ListItems.Where(p => !string.IsNullOrEmpty(p.Value)))
                        {
                            XElement listItem = xmlns.xe_w(ngq.nku);
                            DocXProperty.SetAttr(listItem, xmlns.w, ngq.nkv, item.DisplayName);
                            DocXProperty.SetAttr(listItem, xmlns.w, ngq.nkw, item.Value);
                            comboBox.Add(listItem);
                        }

                        break;
                    }
                case ContentControlType.DropDownList: // ContentControlListItem item in properties.ListItems
                    {
                        // Drop-down lists follow exactly the same selection and item rules as
                        // combo boxes and differ only in the element name.
                        dropDownList = xmlns.xe_w(ngq.nkx);
                        sdt.Add(dropDownList);

                        if (properties.SelectedListItem != null && properties.ListItems.Contains(properties.SelectedListItem) && !string.IsNullOrEmpty(properties.SelectedListItem.Value))
                            DocXProperty.SetAttr(dropDownList, xmlns.w, ngq.nkt, properties.SelectedListItem.Value);

                        foreach (ContentControlListItem item in properties.ListItems.Where(p => !string.IsNullOrEmpty(p.Value)))
                        {
                            XElement listItem = xmlns.xe_w(ngq.nku);
                            DocXProperty.SetAttr(listItem, xmlns.w, ngq.nkv, item.DisplayName);
                            DocXProperty.SetAttr(listItem, xmlns.w, ngq.nkw, item.Value);
                            dropDownList.Add(listItem);
                        }

                        break;
                    }
                case ContentControlType.CheckBox:
                    {
                        // Check boxes live in the w14 namespace, and the checked state is always
                        // written, including when it is false.
                        checkBox = xmlns.xe_w14(ngq.nmu);
                        sdt.Add(checkBox);

                        DocXProperty.AddValProperty(checkBox, xmlns.w14, ngq.nky, properties.Checked);

                        // A checked-state symbol element is written when either the character is
                        // non-zero or a font name is given. The character is formatted as a number
                        // using the ngq.nla format string.
                        if (properties.CheckedSymbol.Character != 0 || !string.IsNullOrEmpty(properties.CheckedSymbol.FontName))
                        {
                            XElement checkedState = xmlns.xe_w14(ngq.nkz);
                            checkBox.Add(checkedState);
                            DocXProperty.SetValAttr(checkedState, xmlns.w14, properties.CheckedSymbol.Character.ToString(ngq.nla));
                            DocXProperty.SetAttr(checkedState, xmlns.w14, ngq.nlb, properties.CheckedSymbol.FontName);
                        }

                        // The unchecked symbol follows the same rule as the checked one.
                        if (properties.UncheckedSymbol.Character != 0 || !string.IsNullOrEmpty(properties.UncheckedSymbol.FontName))
                        {
                            XElement uncheckedState = xmlns.xe_w14(ngq.nlc);
                            checkBox.Add(uncheckedState);
                            DocXProperty.SetValAttr(uncheckedState, xmlns.w14, properties.UncheckedSymbol.Character.ToString(ngq.nla));
                            DocXProperty.SetAttr(uncheckedState, xmlns.w14, ngq.nlb, properties.UncheckedSymbol.FontName);
                        }

                        break;
                    }
                case ContentControlType.BuildingBlockGallery:
                    {
                        // Building block galleries and DocPartObj write identical children and
                        // differ only in the element name. Gallery and Category are skipped when
                        // empty, and Unique is written only when true.
                        XElement docPartObj = xmlns.xe_w(ngq.nld);
                        sdt.Add(docPartObj);

                        if (!string.IsNullOrEmpty(properties.Gallery))
                            DocXProperty.AddValProperty(docPartObj, xmlns.w, ngq.nle, properties.Gallery);

                        if (!string.IsNullOrEmpty(properties.Category))
                            DocXProperty.AddValProperty(docPartObj, xmlns.w, ngq.nlf, properties.Category);

                        if (properties.Unique)
                            DocXProperty.AddValProperty(docPartObj, xmlns.w, ngq.nlg, properties.Unique);
                        break;
                    }
                case ContentControlType.DocPartObj:
                    {
                        XElement docPartObj = xmlns.xe_w(ngq.nlh);
                        sdt.Add(docPartObj);

                        if (!string.IsNullOrEmpty(properties.Gallery))
                            DocXProperty.AddValProperty(docPartObj, xmlns.w, ngq.nle, properties.Gallery);

                        if (!string.IsNullOrEmpty(properties.Category))
                            DocXProperty.AddValProperty(docPartObj, xmlns.w, ngq.nlf, properties.Category);

                        if (properties.Unique)
                            DocXProperty.AddValProperty(docPartObj, xmlns.w, ngq.nlg, properties.Unique);
                        break;
                    }
                case ContentControlType.Equation:
                    {
                        sdt.Add(xmlns.xe_w(ngq.nli));
                        break;
                    }
                case ContentControlType.Group:
                    {
                        sdt.Add(xmlns.xe_w(ngq.oo));
                        break;
                    }
                case ContentControlType.RichText:
                    {
                        sdt.Add(xmlns.xe_w(ngq.nlj));
                        break;
                    }
                case ContentControlType.RepeatingSection:
                    {
                        // Repeating sections use the w15 namespace; the lock and the section title
                        // are each written only when set.
                        repeatingSection = xmlns.xe_w15(ngq.nlk);
                        sdt.Add(repeatingSection);

                        if (properties.LockAddDeleteSection)
                            DocXProperty.AddValProperty(repeatingSection, xmlns.w15, ngq.nll, xmlns.w, properties.LockAddDeleteSection);
                        if (!string.IsNullOrEmpty(properties.SectionTitle))
                            DocXProperty.AddValProperty(repeatingSection, xmlns.w15, ngq.nlm, xmlns.w, properties.SectionTitle);
                        break;
                    }
                case ContentControlType.RepeatingSectionItem:
                    {
                        sdt.Add(xmlns.xe_w15(ngq.nln));
                        break;
                    }
                case ContentControlType.PlainText:
                    {
                        textContent = xmlns.xe_w(ngq.nlo);
                        sdt.Add(textContent);

                        // The multiline attribute is written only when Multiline is true, so false
                        // is expressed by its absence.
                        if (properties.Multiline)
                            DocXProperty.SetAttr(textContent, xmlns.w, ngq.nlp, true);
                        break;
                    }
                case ContentControlType.Picture:
                    {
                        sdt.Add(xmlns.xe_w(ngq.nlq));
                        break;
                    }
                default: break;
            }
        }

        #endregion
        
        #region Revision marker elements

        /// <summary>
        /// Generates the revision mark element for the revision.
        /// </summary>
        /// <param name="parent"></param> <param name="revision"></param>
        /// <returns></returns>
        private XElement WriteRevision(XElement parent, Revision revision)
        {
            XElement xEdit;

            // Insertion, Deletion and MovedFrom each get their own element name; any other type,
            // MovedTo included, takes the default element.
            switch (revision.RevisionType)
            {
                case RevisionType.Insertion:
                    xEdit = xmlns.xe_w(ngq.nlr);
                    break;
                case RevisionType.Deletion:
                    xEdit = xmlns.xe_w(ngq.nls);
                    break;
                case RevisionType.MovedFrom:
                    xEdit = xmlns.xe_w(ngq.nlt);
                    break;
                default:
                    xEdit = xmlns.xe_w(ngq.nlu);
                    break;
            }

            parent.Add(xEdit);

            // nha is post-incremented, so the current value is written and then advanced; for
            // example, a counter at 0 gives this revision id 0 and the next one id 1.
            DocXProperty.SetAttr(xEdit, xmlns.w, ngq.nlv, nha++);
            DocXProperty.SetAttr(xEdit, xmlns.w, ngq.nlw, revision.Author);
            // The revision time is formatted with ngq.nly as is, without the UTC conversion the
            // content control date receives.
            DocXProperty.SetAttr(xEdit, xmlns.w, ngq.nkk, revision.DateTime.ToString(ngq.nly));
            return xEdit;
        }


        /// <summary>
        /// Generates the move element for 'RevisionGroup' class.
        /// </summary>
        /// <param name="parent">Parent Element</param>
        /// <param name="group">Revision group</param>
        /// <returns>The created XElement</returns>
        private XElement WriteRevisionGroup(XElement parent, RevisionGroup group, int id, string name)
        {
            // Only MovedTo selects ngq.nlz; every other revision type gets ngq.nma. The id and
            // name come from the caller rather than from the nha counter, so a group element and
            // its range start can share an id.
            XElement xEdit = group.RevisionType == RevisionType.MovedTo
                ? xmlns.xe_w(ngq.nlz)
                : xmlns.xe_w(ngq.nma);

            parent.Add(xEdit);

            DocXProperty.SetAttr(xEdit, xmlns.w, ngq.nlv, id);
            DocXProperty.SetAttr(xEdit, xmlns.w, ngq.nlw,
                group.Author);
            DocXProperty.SetAttr(xEdit, xmlns.w, ngq.oa, name);

            return xEdit;
        }

        /// <summary>
        /// Generates the move range start element for 'RevisionGroup' class.
        /// </summary>
        /// <param name="parent">Parent Element</param>
        /// <param name="group">Revision group</param>
        /// <returns>The created range start XElement</returns>
        private XElement WriteRevisionGroupRangeStart(XElement parent, RevisionGroup group, int id)
        {
            // The range start uses the same MovedTo test as WriteRevisionGroup and carries only
            // the id attribute.
            XElement xEditRangeMark = group.RevisionType == RevisionType.MovedTo
                ? xmlns.xe_w(ngq.nmb)
                : xmlns.xe_w(ngq.nmc);

            DocXProperty.SetAttr(xEditRangeMark, xmlns.w, ngq.nlv, id);
            parent.Add(xEditRangeMark);

            return xEditRangeMark;
        }

        #endregion

        #region Form fields

        /// <summary>
        /// Gets attribute value for name, enabled, calcOnExit, entryMacro, exitMacro elements.
        /// Generates FFCheckbox element, FFDDList element or FFTextInput element.
        /// </summary>
        /// <param name="parent">Parent Element</param>
        /// <param name="data"></param>
        private void WriteFormFieldData(XElement parent, FormFieldData data)
        {
            // The form field element is attached to parent first. Name, enabled and
            // calculate-on-exit are always written, even when false or empty.
            XElement xFormFieldDoc = xmlns.xe_w(ngq.nmd);
            parent.Add(xFormFieldDoc);

            DocXProperty.AddValProperty(xFormFieldDoc, xmlns.w, ngq.oa, data.Name);
            DocXProperty.AddValProperty(xFormFieldDoc, xmlns.w, ngq.nme, data.Enabled);
            DocXProperty.AddValProperty(xFormFieldDoc, xmlns.w, ngq.nmf, data.CalculateOnExit);

            // Macros are written only when they are non-empty strings.
            if (!string.IsNullOrEmpty(data.EntryMacro))
            {
                DocXProperty.AddValProperty(xFormFieldDoc, xmlns.w, ngq.nmg, data.EntryMacro);
            }
            if (!string.IsNullOrEmpty(data.ExitMacro))
            {
                DocXProperty.AddValProperty(xFormFieldDoc, xmlns.w, ngq.nmh, data.ExitMacro);
            }

            // Help text is written only when it is non-empty. Its ngq.nmj type attribute is
            // ngq.nmk for auto entry and ngq.nlo otherwise.
            if (!string.IsNullOrEmpty(data.HelpText))
            {
                XElement xHelpText = DocXProperty.AddValProperty(xFormFieldDoc, xmlns.w, ngq.nmi, data.HelpText);
                if (data.IsHelpTextAutoEntry)
                {
                    DocXProperty.SetAttr(xHelpText, xmlns.w, ngq.nmj, ngq.nmk);
                }
                else
                {
                    DocXProperty.SetAttr(xHelpText, xmlns.w, ngq.nmj, ngq.nlo);
                }
            }

            // Status text follows the same rules as help text.
            if (!string.IsNullOrEmpty(data.StatusText))
            {
                XElement xStatusText = DocXProperty.AddValProperty(xFormFieldDoc, xmlns.w, ngq.nml, data.StatusText);
                if (data.IsStatusTextAutoEntry)
                {
                    DocXProperty.SetAttr(xStatusText, xmlns.w, ngq.nmj, ngq.nmk);
                }
                else
                {
                    DocXProperty.SetAttr(xStatusText, xmlns.w, ngq.nmj, ngq.nlo);
                }
            }

            // At most one of the three subclass blocks runs. A FormFieldData of any other type
            // gets only the common children above.
            if (data is FormCheckBoxData)
            {
                FormCheckBoxData checkBox = (FormCheckBoxData) data;

                XElement ffCheckboxData = xmlns.xe_w(ngq.nmm);
                xFormFieldDoc.Add(ffCheckboxData);

                // A positive Size in points is doubled and truncated to int, so 10 gives 20 and
                // 10.25 gives 20 (from 20.5). A null, zero or negative size writes the ngq.nmq
                // element instead.
                if (checkBox.Size.HasValue && checkBox.Size.Value > 0)
                    DocXProperty.AddValProperty(ffCheckboxData, xmlns.w, ngq.nmn, (int)(checkBox.Size.Value*2));
                else
                    ffCheckboxData.Add(xmlns.xe_w(ngq.nmq));


                // DefaultValue is written only when true. Value is nullable and is written
                // whenever it is set, including when it is false.
                if (checkBox.DefaultValue)
                    DocXProperty.AddValProperty(ffCheckboxData, xmlns.w, ngq.noq, checkBox.DefaultValue);
                if (checkBox.Value.HasValue)
                    DocXProperty.AddValProperty(ffCheckboxData, xmlns.w, ngq.nky, checkBox.Value.Value);
            }


            else if (data is FormDropDownData)
            {
                FormDropDownData dropDown = (FormDropDownData) data;

                XElement ffDDListData = xmlns.xe_w(ngq.nmo);
                xFormFieldDoc.Add(ffDDListData);

                // The selected index is written only when it lies in the range from 0 to
                // Items.Count - 1; with three items, 0 to 2 are written, while -1 or 3 are
                // omitted.
                if (dropDown.SelectedItemIndex != null && (dropDown.SelectedItemIndex.Value >= 0 && dropDown.SelectedItemIndex.Value < dropDown.Items.Count))
                    DocXProperty.AddValProperty(ffDDListData, xmlns.w, ngq.nnb, (dropDown.SelectedItemIndex.Value));
                // A default index of 0 is omitted, and any other value is written without a range
                // check.
                if (dropDown.DefaultItemIndex != 0)
                    DocXProperty.AddValProperty(ffDDListData, xmlns.w, ngq.noq, (dropDown.DefaultItemIndex));

                // Null or empty entries are not written, so the written list is shorter than Items
                // whenever any entry is empty.
                foreach (string item in dropDown.Items)
                {
                    if (!string.IsNullOrEmpty(item))
                        DocXProperty.AddValProperty(ffDDListData, xmlns.w, ngq.nnc, item);
                }
            }


            else if (data is FormTextData)
            {
                FormTextData textData = (FormTextData) data;

                XElement ffTextInput = xmlns.xe_w(ngq.nmp);
                xFormFieldDoc.Add(ffTextInput);

                // RegularText is omitted because it is the assumed type. The default value and
                // format are skipped when empty, and int.MaxValue for MaximumLength is treated as
                // no limit and left out.
                if (textData.TextType != FormTextType.RegularText)
                    DocXProperty.AddValProperty(ffTextInput, xmlns.w, ngq.nmj, textData.TextType);
                if (!string.IsNullOrEmpty(textData.DefaultValue))
                    DocXProperty.AddValProperty(ffTextInput, xmlns.w, ngq.noq, textData.DefaultValue);
                if (textData.MaximumLength != int.MaxValue)
                    DocXProperty.AddValProperty(ffTextInput, xmlns.w, ngq.nmz, textData.MaximumLength);
                if (!string.IsNullOrEmpty(textData.ValueFormat))
                    DocXProperty.AddValProperty(ffTextInput, xmlns.w, ngq.nna, textData.ValueFormat);
            }
        }
        #endregion 
    }
}

/*
 * Holds helpers and data classes for the partial Converter class, which builds RTF output from
 * HTML input. Small routines rewrite ByteClass buffers in place: they encode spaces, cut text at a
 * comma, insert one buffer into another and append an alignment code. HtmlFormatter keeps flags
 * such as paragraphIsReady and newParagraph, which InsertOpenParagraph, InsertOpenParagraphBR and
 * InsertCloseParagraph read and set, so their calls must follow the order of the tags being
 * converted. PutPicture takes a Tag's attributes and tries a web request, a network-share stream
 * or a local file in turn, then fills an HtmlBeautifierImage with the loaded image and a width and
 * height derived from the attributes.
 */
using System;
using System.Text;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Net;
using System.Drawing.Imaging;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security;
using System.Net.Configuration;
using System.Runtime.Versioning;

namespace cyvera
{
    public partial class Converter
    {

        #region "***** Some significant functions. Putting and getting pictures. *****"

        //Encode spaces in a url.
        //" " -> "%20"
        private void cs_deobfusc(ByteClass t)
        {
            // Builds the result in a separate buffer, tt, so the scan over t is not disturbed
            // while each space byte (32) is replaced by the bytes returned by o.an and every other
            // byte is copied unchanged.
            ByteClass tt = new ByteClass();
            int i = 0;
            tt.Clear();
            for (i = 0; i < t.len; i++)
            {
                if (t.b[i] == 32) { tt.Add(o.an("JQAyADAA")); continue; } //"%20"
                tt.Add(t.b[i]);
            }
            // t is rewritten only when the lengths differ, so a buffer without spaces keeps its
            // contents; an empty t gives an empty tt and is also left alone.
            if ((tt.len > 0) && (tt.len != t.len))
            {
                t.Clear();
                for (i = 0; i < tt.len; i++)
                {
                    t.Add((byte)tt.b[i]);
                }
            }
        }

        //Get a number before ','
        private void TruncateAtComma(ByteClass t)
        {
            ByteClass tt = new ByteClass();

            // Copies bytes up to the first comma (44) and stops there. For "12,5" t ends as "12";
            // with no comma the whole content is kept; an empty t stays empty.
            for (int i = 0; i < t.len; i++)
            {
                if (t.b[i] == 44) break;
                tt.Add(t.b[i]);
            }

            // t is cleared and refilled from tt, so callers keep the same ByteClass instance with
            // shorter content.
            t.Clear();
            t.Add(tt);
            return;
        }


        //Insert one array into other at position w.
        private void InsertBytes(ByteClass a, ByteClass b, int w)
        {
            // Delegates to ByteClass.Insert on a, so a is changed in place and b is passed
            // unchanged to that call.
            a.Insert(b, w);
        }

        //
        //Add the RTF code of the alignment.
        //
        private void AppendAlignment(ByteClass t, eAlign _align)
        {
            // Each eAlign value tested here appends its own code to t; a value not matched by any
            // branch appends nothing.
            if (_align == eAlign.Left)
            {
                t.Add(o.an(""));
            }
            else if (_align == eAlign.Right)
            {
                t.Add(o.an("XABxAHIA")); //"\\qr"
            }
            else if (_align == eAlign.Center)
            {
                t.Add(o.an("XABxAGMA")); //"\\qc"
            }
            else if (_align == eAlign.Justify)
            {
                t.Add(o.an("XABxAGoA")); //"\\qj"
            }
        }

        #endregion

        #region "Common Structures"

        /// <summary>
        /// Holds the layout values of a table cell; CTable inherits them for a whole table.
        /// </summary>
        public class Cell
        {
            /// <summary>
            /// Each border array has four entries, one per side, and the constructor and CopyCell
            /// handle the four indexes one by one.
            /// </summary>
            public int[] borderColor = new int[4];
            public eBorderType[] borderType = new eBorderType[4];
            public double[] borderWidth = new double[4];
            public int cellpadding, cellspacing;
            public int widthBySymbMin, widthBySymbMax;
            public int width;
            public eMeasurement widthMeasure;
            public int bgColor;
            public int commonBorderColor;
            public double commonBorderWidth;
            public int ColumnsNumber;
            public int colspan, rowspan;
            public Cell()
            {
                // Padding, spacing, colspan and rowspan start at 1; both symbol widths, width,
                // bgColor and the border colors start at -1; border widths start at 0.0;
                // widthMeasure starts as Pixel.
                this.cellpadding = 1;
                this.cellspacing = 1;
                this.widthBySymbMin = -1;
                this.widthBySymbMax = -1;
                this.width = -1;
                this.widthMeasure = eMeasurement.Pixel;
                this.bgColor = -1;
                this.borderType[0] = eBorderType.Solid;
                this.borderType[1] = eBorderType.Solid;
                this.borderType[2] = eBorderType.Solid;
                this.borderType[3] = eBorderType.Solid;
                this.borderColor[0] = -1;
                this.borderColor[1] = -1;
                this.borderColor[2] = -1;
                this.borderColor[3] = -1;
                this.commonBorderColor = -1;
                this.borderWidth[0] = 0.0;
                this.borderWidth[1] = 0.0;
                this.borderWidth[2] = 0.0;
                this.borderWidth[3] = 0.0;
                this.commonBorderWidth = 0.0;
                this.ColumnsNumber = 0;
                this.colspan = 1;
                this.rowspan = 1;
            }
            /// <summary>
            /// Copies every field of c into this cell, array elements one by one, so the two cells
            /// do not share their border arrays afterwards. c is only read, even though it is
            /// passed by ref.
            /// </summary>
            public void CopyCell(ref Cell c)
            {
                this.widthBySymbMin = c.widthBySymbMin;
                this.widthBySymbMax = c.widthBySymbMax;
                this.width = c.width;
                this.widthMeasure = c.widthMeasure;
                this.bgColor = c.bgColor;
                this.borderType[0] = c.borderType[0];
                this.borderType[1] = c.borderType[1];
                this.borderType[2] = c.borderType[2];
                this.borderType[3] = c.borderType[3];
                this.borderColor[0] = c.borderColor[0];
                this.borderColor[1] = c.borderColor[1];
                this.borderColor[2] = c.borderColor[2];
                this.borderColor[3] = c.borderColor[3];
                this.commonBorderColor = c.commonBorderColor;
                this.borderWidth[0] = c.borderWidth[0];
                this.borderWidth[1] = c.borderWidth[1];
                this.borderWidth[2] = c.borderWidth[2];
                this.borderWidth[3] = c.borderWidth[3];
                this.commonBorderWidth = c.commonBorderWidth;
                this.ColumnsNumber = c.ColumnsNumber;
                this.colspan = c.colspan;
                this.rowspan = c.rowspan;
                this.cellpadding = c.cellpadding;
                this.cellspacing = c.cellspacing;
            }
        };
        /// <summary>
        /// A table is treated as a cell with the same border, width and color fields, plus a grid
        /// of cells and a nesting depth.
        /// </summary>
        public class CTable : Cell
        {
            /// <summary>
            /// The constructor does not allocate this grid, so it stays null until code assigns it.
            /// </summary>
            public Cell[,] cells;
            public int nestLevel;
            public CTable()
            {
                this.nestLevel = 0;
            }
        };

        /// <summary>
        /// Carries the state of one HTML-to-RTF pass: the stacks of text formats, the current and
        /// default format, and the flags that decide whether paragraph codes still have to be
        /// written.
        /// </summary>
        public class HtmlFormatter
        {
            /// <summary>
            /// Both lists start as null, so they must be assigned before CopyParagraph runs,
            /// because it reads textFormats.Count.
            /// </summary>
            public System.Collections.ArrayList textFormats;
            public System.Collections.ArrayList textFormatsPure;
            public TextFormat curTf;
            public TextFormatDefault defTf;
            /// <summary>
            /// curTfchanged starts as true, so the first use of the current format is treated as a
            /// change.
            /// </summary>
            public bool curTfchanged;
            public bool newParagraph;
            /// <summary>
            /// paragraphIsReady is the main guard against writing a paragraph code twice;
            /// parIsReady is set to true each time one of the paragraph methods writes that code,
            /// and nothing in these methods sets it back.
            /// </summary>
            public bool paragraphIsReady;
            public bool parIsReady;
            public bool bulletsOn;
            public string postBuffer;
            public eCondition hyperlink;

            public Boolean li;
            public Boolean putSpace;
            public System.Collections.ArrayList bullets;

            public Boolean insertImage;          
            public Boolean removeFirstSpace;

            public System.Collections.ArrayList css;

            /// <summary>
            /// Only the font size and alignment given here reach the default format; every other
            /// field starts with the fixed values below, and css is the one list created empty
            /// rather than left null.
            /// </summary>
            public HtmlFormatter(int _fontSize, eAlign _align)
            {
                textFormats = null;
                textFormatsPure = null;
                curTf = new TextFormat();
                defTf = new TextFormatDefault(_fontSize, _align);
                curTfchanged = true;
                newParagraph = false;
                paragraphIsReady = false;
                parIsReady = false;
                bulletsOn = false;
                this.hyperlink = eCondition.Undefined;
                this.postBuffer = "";

                this.li = false;
                this.putSpace = false;
                this.bullets = null;

                this.insertImage = false;          
                this.removeFirstSpace = false;

                this.css = new System.Collections.ArrayList();
            }

            /// <summary>
            /// Add '\par' or '\par ' at the end of a row buffer.
            /// </summary>
            /// <param name="buf"> Buffer with RTF-codes.</param>
            public void InsertOpenParagraph(ByteClass buf, int nest, nest_tables[] nested_table)
            {
                // Add '\par' or '\par ' at the end of a row buffer.

                if (this.paragraphIsReady || this.newParagraph)
                {
                    // When a paragraph is pending, trailing spaces are removed by shrinking
                    // buf.len. At the first byte that is not a space, the o.an value is appended
                    // and the loop stops. A buffer made only of spaces is emptied and gets nothing
                    // appended.
                    while (buf.len > 0)
                    {
                        if (buf.b[buf.len - 1] == 32)
                        {
                            buf.len--;
                        }
                        else
                        {
                            buf.Add(o.an("IAA="));
                            break;
                        }
                    }
                }
                // The paragraph code is written only once: both flags are set here, so a second
                // call before paragraphIsReady is reset skips this block.
                if (!this.paragraphIsReady)
                {
                    this.paragraphIsReady = true;
                    this.parIsReady = true;

                    // nested_table[nest] must exist. Inside a table a different sequence is
                    // written, and for nesting deeper than level 0 that sequence is followed by
                    // one built from table_level.
                    if (nested_table[nest].table)
                    {
                        buf.Add(o.an("XABwAGEAcgA="));
                        buf.Add(o.an(""));
                        if (nest > 0)
                        {
                            // The number comes from nested_table[nest].table_level and is joined
                            // between two o.an strings, so the emitted code changes with the
                            // nesting depth.
                            buf.Add(o.an("XABpAHQAYQBwAA==") + nested_table[nest].table_level + o.an("IAA="));
                        }
                    }
                    else
                    {
                        buf.Add(o.an("XABwAGEAcgA="));
                        buf.Add(o.an("IAA="));
                    }
                }
            }

            /// <summary>
            /// Add '\par' or '\par ' at the end of a row buffer for BR tag.
            /// </summary>
            /// <param name="ht"> Pointer to class HtmlFormatter.</param>
            /// <param name="buf"> Buffer with RTF-codes.</param>
            public void InsertOpenParagraphBR(HtmlFormatter ht, ByteClass buf, int nest, nest_tables[] nested_table)
            {
                // Setting paragraphIsReady makes a later InsertOpenParagraph skip its paragraph
                // code, and a later InsertCloseParagraph skip the part that depends on that flag.
                this.paragraphIsReady = true;
                buf.Add(o.an(""));
            }

            /// <summary>
            /// Add '\par' or '\par ' at the end of a row buffer.
            /// </summary>
            /// <param name="buf"> Buffer with RTF-codes.</param>
            public void InsertCloseParagraph(ByteClass buf, int nest, nest_tables[] nested_table)
            {
                // When newParagraph is set, no code is written and only paragraphIsReady is set at
                // the end. Otherwise the table branch always writes its trailing codes but writes
                // the paragraph code only when none is pending.
                if (!this.newParagraph)
                {
                    if (nested_table[nest].table)
                    {
                        if (!this.paragraphIsReady)
                        {
                            buf.Add(o.an("XABwAGEAcgA="));
                            this.parIsReady = true;
                        }
                        buf.Add(o.an(""));
                        if (nest > 0)
                        {
                            buf.Add(o.an("XABpAHQAYQBwAA==") + nested_table[nest].table_level + o.an("IAA="));
                        }
                    }
                    else if (!this.paragraphIsReady)
                    {
                        // Outside a table, a single string is appended instead of the two separate
                        // appends used by InsertOpenParagraph.
                        buf.Add(o.an("XABwAGEAcgAgAA=="));
                        this.parIsReady = true;
                    }
                }
                // Set in every case, so after this call any of the paragraph methods treats the
                // paragraph as already closed.
                this.paragraphIsReady = true;
            }

            /// <summary>
            ///  Copy alignment and some fullWordToggle attributes(like bold, italic, underline). 
            ///  Common function for \par and \pard 
            /// </summary>
            /// <param name="tf">TextFormat </param>
            public void CopyParagraph(TextFormat tf)
            {
                // Paragraph attributes come from the newest format on the stack. The font family,
                // size and color come from the nearest enclosing font, td, body or span entry.
                if (this.textFormats.Count > 0)
                {
                    tf.CopyParagraph((TextFormat)(this.textFormats[this.textFormats.Count - 1]));
                    // The walk runs from the newest entry down to index 1 and stops at the first
                    // font-like tag; each li entry met before it overwrites tf.li. Example: for
                    // [x, font, li 360, li 720], tf.li becomes 720 and then 360, and the font
                    // values are taken from index 1.
                    for (int i = this.textFormats.Count - 1; i > 0; i--)
                    {
                        if ((((TextFormat)(this.textFormats[i])).tagName == eTagName.font) ||
                            (((TextFormat)(this.textFormats[i])).tagName == eTagName.td) ||
                            (((TextFormat)(this.textFormats[i])).tagName == eTagName.body) ||
                            (((TextFormat)(this.textFormats[i])).tagName == eTagName.span))
                        {
                            tf.fontFamily = ((TextFormat)(this.textFormats[i])).fontFamily;
                            tf.fontSize = ((TextFormat)(this.textFormats[i])).fontSize;
                            tf.fontColor = ((TextFormat)(this.textFormats[i])).fontColor;
                            break;
                        }
                        if (((TextFormat)(this.textFormats[i])).tagName == eTagName.li)
                            tf.li = ((TextFormat)(this.textFormats[i])).li;
                    }
                }
            }

        };

        /// <summary>
        /// Describes the formatting of one run of text or one tag. tagName and tagCondition link
        /// the entry to the tag that opened it in HtmlFormatter.textFormats.
        /// </summary>
        public class TextFormat
        {
            public int fontColor;
            public int bgColor;
            public int fontSize;
            public int fontFamily;
            public eAlign align;
            public int sb;
            public int sa;
            public int li;
            public int fi;
            public int ri;
            public bool bold;
            public bool italic;
            public bool underline;
            public bool strike;
            public bool super;
            public bool sub;
            public eTagName tagName;
            public eCondition tagCondition;
            public bool pageBreakAfter;
            public TextFormat()
            {
                this.fontColor = 0;
                this.bgColor = 0;
                // New formats start with font size 12 and left alignment, and all numeric values
                // other than the size start at 0.
                this.fontSize = 12;
                this.fontFamily = 0;
                this.align = eAlign.Left;
                this.sb = 0;
                this.sa = 0;
                this.li = 0;
                this.fi = 0;
                this.ri = 0;
                this.bold = false;
                this.italic = false;
                this.underline = false;
                this.strike = false;
                this.super = false;
                this.sub = false;
                this.tagName = eTagName.undefined;
                this.tagCondition = eCondition.Undefined;
                this.pageBreakAfter = false;
            }
            /// <summary>
            /// Copies all formatting values but leaves tagName, tagCondition and pageBreakAfter
            /// unchanged, so an entry keeps its own tag identity.
            /// </summary>
            public void Copy(TextFormat old)
            {
                this.fontColor = old.fontColor;
                this.bgColor = old.bgColor;
                this.fontSize = old.fontSize;
                this.fontFamily = old.fontFamily;
                this.align = old.align;
                this.sb = old.sb;
                this.sa = old.sa;
                this.li = old.li;
                this.fi = old.fi;
                this.ri = old.ri;
                this.bold = old.bold;
                this.italic = old.italic;
                this.underline = old.underline;
                this.strike = old.strike;
                this.super = old.super;
                this.sub = old.sub;
            }

            /// <summary>
            ///  Copy alignment and some fullWordToggle attributes(like bold, italic, underline). 
            /// </summary>
            /// <param name="old">Source TextFormat </param>
            public void CopyParagraph(TextFormat old)
            {
                // Only alignment and the on/off styles are copied. Colors, fonts, sizes and
                // indents stay as they were, and HtmlFormatter.CopyParagraph fills some of them
                // separately.
                this.align = old.align;
                this.bold = old.bold;
                this.italic = old.italic;
                this.underline = old.underline;
                this.strike = old.strike;
                this.super = old.super;
                this.sub = old.sub;
            }

            /// <summary>
            /// Resets the formatting values to the defaults of the pass, the same set of fields
            /// that Copy handles; tag fields and pageBreakAfter are left unchanged.
            /// </summary>
            public void FillDefault(TextFormatDefault def)
            {
                this.fontColor = def.fontColor;
                this.bgColor = def.bgColor;
                this.fontSize = def.fontSize;
                this.fontFamily = def.fontFamily;
                this.align = def.align;
                this.sb = def.sb;
                this.sa = def.sa;
                this.li = def.li;
                this.fi = def.fi;
                this.ri = def.ri;
                this.bold = def.bold;
                this.italic = def.italic;
                this.underline = def.underline;
                this.strike = def.strike;
                this.super = def.super;
                this.sub = def.sub;
            }
        };

        public partial class TextFormatDefault
        {
            /// <summary>
            /// These fields mirror the formatting fields of TextFormat one for one, which is what
            /// lets FillDefault copy them field by field.
            /// </summary>
            public int fontColor;
            public int bgColor;
            public int fontSize;
            public int fontFamily;
            public eAlign align;
            public int sb;
            public int sa;
            public int li;
            public int fi;
            public int ri;
            public bool bold;
            public bool italic;
            public bool underline;
            public bool strike;
            public bool super;
            public bool sub;
        };

        /// <summary>
        /// Tracks one list level: a running item number starting at 0, the list tag, and a list
        /// style subtype starting at LIST_STANDARD.
        /// </summary>
        public class Bullets
        {
            public int liNum;
            public eTagName bulletType;
            public eListStyleSubType bulletSubType;
            public Bullets()
            {
                this.liNum = 0;
                this.bulletType = eTagName.undefined;
                this.bulletSubType = eListStyleSubType.LIST_STANDARD;
            }
        }
        #endregion


        #region "DataStructures"

        /// <summary>
        /// Holds what PutPicture learns about one image: its source text, alt text, final size, the
        /// loaded Image and, for web sources, the address that was fetched.
        /// </summary>
        public class HtmlBeautifierImage
        {
            public String src;
            public int w, h;
            public String alt;
            public System.Drawing.Image img;
            public String path;
            public HtmlBeautifierImage()
            {
                this.src = "";
                this.w = 0;
                this.h = 0;
                this.alt = "";
                this.img = null;
                this.path = "";
            }

            /// <summary>
            /// Only the Image reference is taken over; src, alt, size and path keep their own
            /// values.
            /// </summary>
            public void Copy(HtmlBeautifierImage image)
            {
                this.img = image.img;
            }
        };

        /// <summary>
        /// One parsed HTML tag with its attributes, style entries and child tags; Parent links it
        /// back into the tree.
        /// </summary>
        public class Tag
        {
            public ByteClass Name;
            public String NameS;
            public System.Collections.ArrayList Atts;
            public System.Collections.ArrayList Styles;
            public eTagType TagType;
            public eTagName tagName;
            public eVisibility tagVisibility;
            public System.Collections.ArrayList ArTags;
            public Tag Parent;
            public Tag()
            {
                this.Name = new ByteClass();
                this.NameS = "";
                this.Atts = new System.Collections.ArrayList();
                this.Styles = new System.Collections.ArrayList();
                this.ArTags = new System.Collections.ArrayList();
                this.TagType = eTagType.Undefined;
                this.tagName = eTagName.undefined;
                this.tagVisibility = eVisibility.Undefined;
                this.Parent = null;
            }

            /// <summary>
            /// Clear data in Tag
            /// </summary>
            public void Clear()
            {
                // Empties the existing collections and the Name buffer instead of replacing them.
                // Parent is not reset, so a cleared tag keeps its place in the tree.
                this.Name.Clear();
                this.NameS = "";
                this.Atts.Clear();
                this.Styles.Clear();
                this.ArTags.Clear();
                this.TagType = eTagType.Undefined;
                this.tagName = eTagName.undefined;
                this.tagVisibility = eVisibility.Undefined;
            }
        };

        /// <summary>
        /// One attribute with its name, the delimiter around its value, the raw value, and a
        /// numeric reading of it with its unit (Undefined until set).
        /// </summary>
        public class Att
        {
            public ByteClass Name;
            public String NameS;
            public ByteClass Delimiter;
            public ByteClass Value;
            public String ValueS;
            public float valueNum;
            public eMeasurement valueNumType;
            public Att()
            {
                this.Name = new ByteClass();
                this.NameS = "";
                this.Delimiter = new ByteClass();
                this.Value = new ByteClass();
                this.ValueS = "";
                this.valueNum = 0;
                this.valueNumType = eMeasurement.Undefined;
            }

            /// <summary>
            /// Copy all data from other ATT structure.
            /// </summary>
            /// <param name="a"></param>
            public void Copy(Att a)
            {
                // Each ByteClass of this Att is cleared and refilled from a, so the objects it
                // owns are kept and filled with a's bytes.
                this.Name.Clear();
                this.Name.Add(a.Name);
                this.NameS = a.NameS;
                this.Delimiter.Clear();
                this.Delimiter.Add(a.Delimiter);
                this.Value.Clear();
                this.Value.Add(a.Value);
                this.ValueS = a.ValueS;
                this.valueNum = a.valueNum;
                this.valueNumType = a.valueNumType;
            }
        };

        //This structure is a direct class for parsing CSS.
        public class CSS_params
        {
            /// <summary>
            /// The working state of the CSS parser: parsed styles, the table of property names, and
            /// stacks of open styles and tags with counters beside them.
            /// </summary>
            public System.Collections.ArrayList CSS_style;
            public System.Collections.ArrayList names;
            public System.Collections.ArrayList stack;
            public System.Collections.ArrayList stack_tag;
            public System.Collections.ArrayList CSS_style_str_stack;
            public int styles;
            public int font_list_num;
            public int color_list_num;
            public ByteClass buf, tmp;
            public int buf_size;
            public int buf_pos;
            public ByteClass file_name;
            public bool use;
            public int span;
            public int div;
            public ByteClass style_name;
            public bool found;
            public ByteClass ablaze;
            public int bold, italic, underline, vertical_align;
            public int stack_num;
            public CSSstyles CSS_style_default;
            public int stack_tag_num;
            public position pos;
            public int style_str_stack_num;

            public CSS_params()
            {
                this.file_name = new ByteClass();
                this.buf = new ByteClass();
                this.tmp = new ByteClass();
                this.CSS_style = new System.Collections.ArrayList();
                this.names = new System.Collections.ArrayList();
                this.stack = new System.Collections.ArrayList();
                this.CSS_style_default = new CSSstyles();
                this.stack_tag = new System.Collections.ArrayList();
                this.pos = new position();
                this.CSS_style_str_stack = new System.Collections.ArrayList();

                // style_name and ablaze are built with explicit size arguments, unlike buf, tmp
                // and file_name.
                this.style_name = new ByteClass(64);
                this.ablaze = new ByteClass(50);
            }

            //The default values for names of attributes and tags.
            public void CSS_reset(CSS_params CSS_param)
            {
                // Writes to the names list of the argument, not of this object. It appends 22
                // entries in a fixed order, so a property is found by its position; a second call
                // appends another 22 entries after the first set.
                CSS_param.names.Add(o.an(""));
                CSS_param.names.Add(o.an(""));
                CSS_param.names.Add(o.an(""));
                CSS_param.names.Add(o.an("ZgBvAG4AdAAtAHMAaQB6AGUA")); //CSS_FONT_SIZE
                CSS_param.names.Add(o.an(""));
                CSS_param.names.Add(o.an("ZgBvAG4AdAAtAHMAdAB5AGwAZQA=")); //CSS_FONT_STYLE
                CSS_param.names.Add(o.an("bQBhAHIAZwBpAG4ALQB0AG8AcAA=")); //CSS_MARGIN_TOP
                CSS_param.names.Add(o.an("YgBhAGMAawBnAHIAbwB1AG4AZAAtAGMAbwBsAG8AcgA=")); //CSS_BACKGROUND_COLOR
                CSS_param.names.Add(o.an("ZgBvAG4AdAA=")); //CSS_FONT
                CSS_param.names.Add(o.an("dABvAHAA")); //CSS_TOP
                CSS_param.names.Add(o.an("bABlAGYAdAA=")); //CSS_LEFT
                CSS_param.names.Add(o.an(""));
                CSS_param.names.Add(o.an(""));
                CSS_param.names.Add(o.an(""));
                CSS_param.names.Add(o.an("cABhAGcAZQAtAGIAcgBlAGEAawAtAGIAZQBmAG8AcgBlAA==")); //CSS_PAGE_BREAK_BEFORE
                CSS_param.names.Add(o.an(""));
                CSS_param.names.Add(o.an("bABpAHMAdAAtAHMAdAB5AGwAZQAtAHQAeQBwAGUA")); //CSS_LIST_STYLE_TYPE
                CSS_param.names.Add(o.an("bQBhAHIAZwBpAG4ALQBiAG8AdAB0AG8AbQA=")); //CSS_MARGIN_BOTTOM
                CSS_param.names.Add(o.an("YgBvAHIAZABlAHIA")); //CSS_BORDER
                CSS_param.names.Add(o.an(""));
                CSS_param.names.Add(o.an(""));
                CSS_param.names.Add(o.an(""));
            }
        };

        /// <summary>
        /// One parsed CSS rule. Most properties are small codes or integers that start at 0;
        /// list_style_type starts at LIST_STANDARD, and tag holds an empty Tag.
        /// </summary>
        public class CSSstyles
        {
            public ByteClass name;
            public ByteClass ablaze;
            public eTagName cssTagName;
            public byte font_family, color, font_weight, font_size, text_align, font_style, background_color, font;
            public int margin_top;
            public int top, left;
            public int width;
            public int text_decoration;
            public int vertical_align;
            public int page_break_before;
            public int page_break_after;
            public eListStyleSubType list_style_type;
            public int margin_bottom, border;
            public int margin_left, margin_right;
            public int text_indent;
            public bool width_in_percent;
            public Tag tag;

            public CSSstyles()
            {
                this.name = new ByteClass();
                this.ablaze = new ByteClass(22);
                this.cssTagName = eTagName.undefined;
                this.font_family = 0;
                this.color = 0;
                this.font_weight = 0;
                this.font_size = 0;
                this.text_align = 0;
                this.font_style = 0;
                this.margin_top = 0;
                this.background_color = 0;
                this.font = 0;
                this.top = 0;
                this.left = 0;
                this.width = 0;
                this.text_decoration = 0;
                this.vertical_align = 0;
                this.page_break_before = 0;
                this.page_break_after = 0;
                this.list_style_type = eListStyleSubType.LIST_STANDARD;
                this.margin_bottom = 0;
                this.text_indent = 0;
                this.width_in_percent = false;
                this.tag = new Tag();
            }

            //Copy CSSstyles.
            public void CopyCSS_styles(CSSstyles dest)
            {
                int i;
                dest.name.Clear();

                // Reads exactly 22 bytes of this style's ablaze and appends them to dest.ablaze
                // without clearing it first; dest.name is cleared but not refilled.
                for (i = 0; i < 22; i++)
                    dest.ablaze.Add(ablaze.b[i]);

                // cssTagName is reset rather than copied, so the copy carries the property values
                // without the tag the rule was bound to.
                dest.cssTagName = eTagName.undefined;
                dest.font_family = font_family;
                dest.color = color;
                dest.font_weight = font_weight;
                dest.font_size = font_size;
                dest.text_align = text_align;
                dest.font_style = font_style;
                dest.margin_top = margin_top;
                dest.background_color = background_color;
                dest.font = font;
                dest.top = top;
                dest.left = left;
                dest.width = width;
                dest.text_decoration = text_decoration;
                dest.vertical_align = vertical_align;
                dest.page_break_before = page_break_before;
                dest.page_break_after = page_break_after;
                dest.list_style_type = list_style_type;
                dest.margin_bottom = margin_bottom;
                dest.border = border;
                dest.margin_left = margin_left;
                dest.margin_right = margin_right;
                dest.text_indent = text_indent;
                dest.width_in_percent = width_in_percent;
            }
        };

        /// <summary>
        /// Holds the open state, rectangle and opening and closing strings of a positioned block.
        /// With no constructor, the strings are null and the numbers are 0 until set.
        /// </summary>
        public class position
        {
            public bool open;
            public int x, y, w, h;
            public String pos_open_str;
            public String pos_close_str;
        };

        /// <summary>
        /// Holds the RTF text of a header or footer. Every way of filling it replaces the stored
        /// text, and each conversion uses a new Converter, so no state is carried between calls.
        /// </summary>
        public class CHeaderFooter
        {
            private String _codeRtf;
            public CHeaderFooter()
            {
                this._codeRtf = "";
            }

            /// <summary>
            /// Get RTF code.
            /// </summary>
            /// <returns> return RTF code. </returns>
            public String Get()
            {
                // Returns the text stored by the last call, or an empty string if nothing was set.
                return this._codeRtf;
            }

            /// <summary>
            /// Convert HTML (from the link) to Header or Footer.
            /// </summary>
            /// <param name="url"> URL.</param>
            public void FromHtmlURL(String url)
            {
                // A URL is passed to the same file conversion, so ConvertFileToString receives the
                // address as its path.
                this.FromHtmlFile(url);
            }

            /// <summary>
            /// Convert from Html file to Header or Footer.
            /// </summary>
            /// <param name="path"> path to HTML file.</param>
            public void FromHtmlFile(String path)
            {
                // LfLvNCmxgr is set to true on each new converter before converting.
                Converter conv = new Converter();
                conv.LfLvNCmxgr = true;
                this._codeRtf = conv.ConvertFileToString(path);
            }
            /// <summary>
            /// Convert record with HTML code to Header or Footer.
            /// </summary>
            /// <param name="html"> HTML code.</param>
            public void Html(String html)
            {
                Converter conv = new Converter();
                conv.LfLvNCmxgr = true;
                this._codeRtf = conv.ConvertString(html);
            }

            /// <summary>
            /// Convert record into plain text to Header or Footer.
            /// </summary>
            /// <param name="text"> Plain text.</param>
            public void Text(String text)
            {
                // Plain text goes through ConvertString just as HTML does in Html, so markup
                // characters in it are handled as HTML.
                Converter conv = new Converter();
                conv.LfLvNCmxgr = true;
                this._codeRtf = conv.ConvertString(text);
            }

            /// <summary>
            /// Convert from RTF to HEADER/FOOTER
            /// </summary>
            /// <param name="rtf"> RTF code.</param>
            public void Rtf(String rtf)
            { 
                // The RTF is stored as given, without conversion or checks.
                this._codeRtf = rtf;
            }
        };

        /// <summary>
        /// A paragraph's alignment and tag, with a list of nested entries that starts empty.
        /// </summary>
        public class Paragraph
        {
            public eAlign align;
            public eTagName tagName;
            public System.Collections.ArrayList paragraphs;
            public Paragraph()
            {
                this.align = eAlign.Left;
                this.tagName = eTagName.undefined;
                this.paragraphs = new System.Collections.ArrayList();
            }
        };

        #endregion

        //The function for putting an image.
        private bool PutPicture(ref Tag a, ref HtmlBeautifierImage b)
        {
            // Returns false when no source attribute is found, when a web source is blocked by
            // PievoT05KY or its request throws, or when the local file does not exist. It returns
            // true after b.w, b.h and b.img are filled.
            int i = 0;
            ByteClass t = new ByteClass();
            ByteClass tt = new ByteClass();
            ByteClass fileName = new ByteClass();
            ByteClass t2 = new ByteClass();
            int _width = -1;
            int _height = -1;
            string picPath = "";
            // The base address starts as Gbsv5nArJ6; if that is empty, the working directory taken
            // from QgZvfGdi6S is used instead.
            string fromHtmlFileStr = Gbsv5nArJ6;

            fileName.Clear();
            fileName.Add(this.QgZvfGdi6S);

            string d = this.QgZvfGdi6S;

            // Only leading spaces and line breaks are removed; trailing characters are kept.
            String currentWorkingDir = d.TrimStart(new char[] { ' ', '\n', '\r' });

            //Current directory
            if (fromHtmlFileStr == "")
            {
                fromHtmlFileStr = currentWorkingDir;
            }

            t.Clear();
            //Search picture in source:
            for (i = 0; i < a.Atts.Count; i++)
            {
                // Attribute names are compared with eJUvUTnJ3. If the source attribute occurs more
                // than once, its values are appended one after another in t while b.src keeps the
                // last one.
                if (eJUvUTnJ3(((Att)a.Atts[i]).Name, o.an("cwByAGMA")))
                {
                    t.Add(((Att)a.Atts[i]).Value);
                    b.src = ((Att)a.Atts[i]).Value.ByteToString();
                }
                if (eJUvUTnJ3(((Att)a.Atts[i]).Name, o.an("YQBsAHQA")))
                {
                    b.alt = ((Att)a.Atts[i]).Value.ByteToString();
                }

                if (eJUvUTnJ3(((Att)a.Atts[i]).Name, o.an("")))
                {
                    // The third and fourth name checks supply the requested width and height
                    // through kBDrUcUQR, cast to int; -1 remains when an attribute is absent.
                    _width = (int)kBDrUcUQR(((Att)a.Atts[i]).Value);
                }
                if (eJUvUTnJ3(((Att)a.Atts[i]).Name, o.an("")))
                {
                    _height = (int)kBDrUcUQR(((Att)a.Atts[i]).Value);
                }
            }

            // With no source bytes there is nothing to load.
            if (t.len == 0)
            {
                return false;
            }

            System.Drawing.Image img = null;

            // For a source with leading spaces, the spaces are skipped and one decoding pass turns
            // %20 into a space and &amp; into &; the pass after this block then runs a second time
            // on the result.
            if (t.b[0] == (byte)' ')
            {
                i = 0;
                while (t.b[i] == (byte)' ')
                    ++i;

                for (; i < t.len; i++)
                {
                    tt.Add(t.b[i]);
                }
                t.Clear();
                for (i = 0; i < tt.len; i++)
                {
                    if (((tt.b[i]) == (byte)'%') && ((tt.b[i + 1]) == (byte)'2') && ((tt.b[i + 2]) == (byte)'0'))
                    {
                        t.Add((byte)' ');
                        i += 2;
                        continue;
                    }
                    if (((tt.b[i]) == (byte)'&') && ((tt.b[i + 1]) == (byte)'a') && ((tt.b[i + 2]) == (byte)'m') && ((tt.b[i + 3]) == (byte)'p') && ((tt.b[i + 4]) == (byte)';'))
                    {
                        t.Add((byte)'&');
                        i += 4;
                        continue;
                    }
                    t.Add(tt.b[i]);
                }
            }

            // An additional step for handling `%20` and `&amp`
            t2.Clear();
            // This pass runs for every source. Example: "a&amp;amp;b" with no leading space
            // becomes "a&amp;b", but with a leading space it is decoded twice and becomes "a&b".
            for (i = 0; i < t.len; i++)
            {
                if (((t.b[i]) == (byte)'%') && ((t.b[i + 1]) == (byte)'2') && ((t.b[i + 2]) == (byte)'0'))
                {
                    t2.Add((byte)' ');
                    i += 2;
                    continue;
                }

                if (((t.b[i]) == (byte)'&') && ((t.b[i + 1]) == (byte)'a') && ((t.b[i + 2]) == (byte)'m') && ((t.b[i + 3]) == (byte)'p') && ((t.b[i + 4]) == (byte)';'))
                {
                    t2.Add((byte)'&');
                    i += 4;
                    continue;
                }

                t2.Add(t.b[i]);
            }

            t.Clear();
            t.Add(t2);

            String path = System.Text.Encoding.UTF8.GetString(t.b, 0, t.len);
            Stream stream = null;
            bool ind = false;
            bool rootIsUrl = false;
            WebResponse response = null;
            HttpWebRequest req = null;

            //Need to know the final slash in the root url:
            if (fromHtmlFileStr.Length > 6)
            {
                if ((((fromHtmlFileStr[0] == 'h' || fromHtmlFileStr[0] == 'H')) && ((fromHtmlFileStr[1] == 't') || (fromHtmlFileStr[1] == 'T')) && ((fromHtmlFileStr[2] == 't' || fromHtmlFileStr[2] == 'T') && (fromHtmlFileStr[3] == 'p' || fromHtmlFileStr[3] == 'P')) &&
                     ((fromHtmlFileStr[4] == ':') && (fromHtmlFileStr[5] == '/') && (fromHtmlFileStr[6] == '/') || (fromHtmlFileStr[4] == 's' || fromHtmlFileStr[4] == 'S') && (fromHtmlFileStr[5] == ':') && (fromHtmlFileStr[6] == '/'))))
                {
                    i = fromHtmlFileStr.Length - 1;
                    while (i > 0)
                    {
                        if (fromHtmlFileStr[i] == '/') break;
                        fromHtmlFileStr = fromHtmlFileStr.Remove(i, 1);
                        i--;
                    }
                    rootIsUrl = true;
                }
            }

            //Add the scheme to an address starting with 'www.'
            if ((t.b[0] == 'w' || t.b[0] == 'W') && (t.b[1] == 'w' || t.b[1] == 'W') && (t.b[2] == 'w' || t.b[2] == 'W') && (t.b[3] == '.'))
            {
                t2.Clear();
                t2.Add(o.an("aAB0AHQAcAA6AC8ALwA=")); //"http://"
                t2.Add(t);
                t.Clear();
                t.Add(t2);

                path = System.Text.Encoding.UTF8.GetString(t.b, 0, t.len);
            }


            // Can we work with 'path' as a url?
            if ((t.b[0] == 'h' || t.b[0] == 'H') && (t.b[1] == 't' || t.b[1] == 'T') && (t.b[2] == 't' || t.b[2] == 'T') && (t.b[3] == 'p' || t.b[3] == 'P') &&
                ((t.b[4] == ':') || ((t.b[4] == 'S') || (t.b[4] == 's')) && (t.b[5] == ':')))
            {
                // PievoT05KY must be true for any web fetch; when it is false the image is skipped
                // with false rather than looked for on disk.
                if (!PievoT05KY)
                {
                    return false;
                }

                // Spaces left by the decoding above are encoded again before the request is built,
                // and path is rebuilt from the changed bytes.
                cs_deobfusc(t);
                path = System.Text.Encoding.UTF8.GetString(t.b, 0, t.len);

                req = null;
                try
                {
                    if (CCmvEn7IhM)
                    {
                        u5L3WYDuM(o.an("VAByAHkAaQBuAGcAIAB0AG8AIABkAG8AdwBuAGwAbwBhAGQAIABpAG0AYQBnAGUAIABmAHIAbwBtADoAIAA="), y8bvMO1jKa); //"Trying to download image from: "
                        u5L3WYDuM(path + sXvZ8pweii, y8bvMO1jKa);
                    }

                    // The request is created and sent inside the try, so a bad address or a failed
                    // response ends in the catch; when CCmvEn7IhM is set, progress is written
                    // through u5L3WYDuM.
                    req = (HttpWebRequest)HttpWebRequest.Create(path);

                    response = req.GetResponse();
                    stream = response.GetResponseStream();

                    if (stream.CanRead)
                    {
                        ind = true;
                        b.path = path;

                        if (CCmvEn7IhM)
                        {
                            u5L3WYDuM(o.an("TwBLACEA") + sXvZ8pweii, y8bvMO1jKa); //"OK!"
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On failure any response is closed and false is returned, so a failed URL
                    // never falls back to a local file.
                    if (CCmvEn7IhM)
                    {
                        u5L3WYDuM(o.an("RQByAHIAbwByACEA") + sXvZ8pweii, y8bvMO1jKa); //"Error!"
                        u5L3WYDuM(ex.Message + sXvZ8pweii, y8bvMO1jKa);
                    }
                    ind = false;
                    if (response != null)
                        response.Close();
                    return false;
                }
            }
            //Can we work with 'path' as a url relative to the root?
            else if (rootIsUrl)
            {
                // A relative source under a web base needs the same PievoT05KY permission;
                // smBZpETO8B builds the full address from the base and the source.
                if (!PievoT05KY)
                {
                    return false;
                }
                path = smBZpETO8B(fromHtmlFileStr, path);

                HttpWebRequest req2 = (HttpWebRequest)HttpWebRequest.Create(path);
                try
                {
                    response = req2.GetResponse();
                    stream = response.GetResponseStream();

                    if (stream.CanRead)
                    {
                        ind = true;
                        b.path = path;
                    }
                }
                catch
                {
                    ind = false;
                    if (response != null)
                        response.Close();
                    return false;
                }
            }
            else if ((t.b[0] == '\\') && (t.b[1] == '\\'))  //it's file on a network share.
            {
                // The stream is opened from b.src, the last raw attribute value, not from the
                // decoded t. If opening fails, ind stays false and the source is tried as a local
                // path below.
                try
                {
                    stream = new FileStream(b.src, FileMode.Open);
                    ind = true;
                }
                catch
                {
                    ind = false;
                }
            }

            // Reached when no stream was opened: forward slashes become backslashes before the
            // local path is built.
            if (!ind)
            {
                for (i = 0; i < t.len; i++)
                {
                    if (t.b[i] == (byte)'/') t.b[i] = (byte)'\\';
                }

                //"file:"
                if ((t.b[0] == 'f' || t.b[0] == 'F') && (t.b[1] == 'i' || t.b[1] == 'I') && (t.b[2] == 'l' || t.b[2] == 'L') && (t.b[3] == 'e' || t.b[3] == 'E') && (t.b[4] == ':'))
                {
                    i = 5;
                    while ((t.b[i] == (byte)'\\') && (i < t.len))
                        ++i;

                    while (i < t.len)
                    {
                        tt.Add(t.b[i]);
                        ++i;
                    }

                    t.Clear();
                    for (i = 0; i < tt.len; i++)
                        t.Add(tt.b[i]);
                }

                tt.Clear();

                // tt is filled with the unchanged QgZvfGdi6S text and ends with one backslash when
                // it is not empty.
                for (i = 0; i < fileName.len; i++)
                {
                    tt.Add(fileName.b[i]);
                }
                if ((tt.len > 0) && (tt.b[tt.len - 1] != '\\')) tt.Add((byte)'\\');

                // The o.an value is appended only when the directory does not already end in a
                // backslash.
                if (currentWorkingDir.Length > 0 && currentWorkingDir[currentWorkingDir.Length - 1] != '\\') currentWorkingDir += o.an("XAA=");

                //Relative path or an absolute path like `c:\Images\`
                if ((t.b[1] != ':') && (t.b[2] != '\\') && (t.b[0] != '.') && (t.b[1] != '.'))
                {
                    // A source with no drive colon, no backslash as its third byte and no leading
                    // dot is appended to the working directory, so "img\a.png" becomes
                    // currentWorkingDir + "img\a.png".
                    picPath = currentWorkingDir + t.ByteToString();

                    for (i = 0; i < t.len; i++)
                    {
                        tt.Add(t.b[i]);
                    }
                }
                else
                {
                    // Drive-rooted and dot-relative sources go through Path.Combine, which returns
                    // a rooted second argument unchanged, so "c:\x.png" stays as it is and
                    // "..\x.png" is placed under the working directory.
                    picPath = System.IO.Path.Combine(currentWorkingDir, t.ByteToString());
                    u9jZ7hAdd9(tt, t);
                }

                // Only a file that exists is loaded; otherwise the image is skipped with false.
                if (!System.IO.File.Exists(picPath))
                {
                    return false;
                }

                img = System.Drawing.Image.FromFile(picPath);
            }
            else
            {
                // The image is read from the open stream, and only after that is the web response
                // closed.
                img = System.Drawing.Image.FromStream(stream);
                if (response != null)
                    response.Close();
            }

            if (img != null)
            {
                // Sizing rules: with no size given the natural size is used; with one side given
                // the other keeps the image's aspect ratio; a zero on either side makes both zero;
                // two positive values are kept; any other mix falls back to the natural size.
                Single per = new Single();
                per = 0.0F;
                if ((_width == -1) && (_height == -1))
                {
                    _width = img.Width;
                    _height = img.Height;
                }
                else if ((_width == -1) && (_height > 0))
                {
                    // Example: a 400x200 image with height 100 gives per 0.5 and width 200. per is
                    // 0 only for an image of height 0, and the guard then uses 1.
                    per = (Single)img.Height / (Single)img.Width;
                    if (per == 0.0F)
                    {
                        per = 1.0F;
                    }
                    _width = (int)(_height / per);
                }
                else if ((_height == -1) && (_width > 0))
                {
                    // Example: a 400x200 image with width 100 gives per 2.0 and height 50. The
                    // result is cut toward zero by the int cast.
                    per = (Single)img.Width / (Single)img.Height;
                    if (per == 0.0F)
                    {
                        per = 1.0F;
                    }
                    _height = (int)(_width / per);
                }
                else if ((_width == 0) || (_height == 0))
                {
                    // This branch is also reached when one side is -1 and the other is 0, so that
                    // case gives a zero size too.
                    _width = _height = 0;
                }
                else if ((_width > 0) && (_height > 0))
                {
                }
                else
                {
                    _width = img.Width;
                    _height = img.Height;
                }
                // The size stored in b is the one derived above, not always the image's own pixel
                // size.
                b.w = _width;
                b.h = _height;
                b.img = img;
            }
            else
            {
                return false;
            }
            return true;
        }

    }

}

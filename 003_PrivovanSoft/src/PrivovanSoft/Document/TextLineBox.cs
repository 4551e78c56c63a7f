/*
 * A line of word boxes during layout. Recalculate derives the line's vertical metrics, a chosen
 * BreakWord and a count of non-empty items from the items it holds. The measurement helpers use
 * the items' horizontal Start and End positions to size leading and trailing whitespace. CanAccept
 * decides whether a new element may join the line, based on how much it overlaps the items already
 * there. Several methods cast every item to TableCellFormat2, so they expect the list to hold only
 * that type. IsSimple and Height read values that Recalculate stores, so Recalculate must run
 * after the items change.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace PrivovanSoft.Document;

internal sealed class TextLineBox : ElementList
{
    private double left;

    private double right;

    private double top;

    private double bottom;

    private int lineIndex;

    private TableCellFormat2 breakWord;

    public TextLineBox(ElementList parent)
        : base(parent, GroupKind.Line)
    {
        this.LineIndex(0);
        this.Bottom(0.0);
        this.Right(0.0);
        this.Top(0.0);
        this.BreakWord(null);
    }

    public double Left()
    {
        return this.left;
    }

    public void Left(double value)
    {
        this.left = value;
    }

    public double Right()
    {
        return this.right;
    }

    public void Right(double value)
    {
        this.right = value;
    }

    public double Top()
    {
        return this.top;
    }

    public void Top(double value)
    {
        this.top = value;
    }

    public double Bottom()
    {
        return this.bottom;
    }

    public void Bottom(double value)
    {
        this.bottom = value;
    }

    /// <summary>
    /// True when every word is ignorable: not a TableCellFormat2, empty, with a set background, or
    /// made only of spaces and punctuation. Otherwise it is true only when Recalculate counted
    /// exactly one non-empty item.
    /// </summary>
    public bool IsSimple()
    {
        if (!this.GetItems().All((Element2 element) => !(element is TableCellFormat2 word) || word.IsContentEmpty() || (word.GetBackground() != null && word.GetBackground().IsSet()) || word.GetParent().GetChars().All((char c) => CharClass.IsSpace(c) || char.IsPunctuation(c))))
        {
            return this.LineIndex() == 1;
        }

        return true;
    }

    /// <summary>
    /// True when the first item is missing or not a TableCellFormat2. Otherwise the result depends
    /// on whether the first character of that word is a letter or a digit.
    /// </summary>
    public bool StartsWithAlphaNumeric()
    {
        TableCellFormat2 obj = this.GetItems().FirstOrDefault() as TableCellFormat2;
        if (obj == null)
        {
            return true;
        }

        // -1 stands for "no character" when the first word's text is empty, and it is passed to
        // the character tests as is.
        int num = -1;
        if (obj.GetParent().GetChars().Length != 0)
        {
            num = obj.GetParent().GetChars()[0];
        }

        if (!CharClass.IsLetter(num))
        {
            return CharClass.IsDigit(num);
        }

        return true;
    }

    public int LineIndex()
    {
        return this.lineIndex;
    }

    public void LineIndex(int value)
    {
        this.lineIndex = value;
    }

    public TableCellFormat2 BreakWord()
    {
        return this.breakWord;
    }

    public void BreakWord(TableCellFormat2 value)
    {
        this.breakWord = value;
    }

    public TableCellFormat2 ContainerWord()
    {
        return this.GetOwner() as TableCellFormat2;
    }

    public TableCellFormat2 FirstWord()
    {
        return this.GetFirstItem() as TableCellFormat2;
    }

    /// <summary>
    /// Returns the value Recalculate stored through Right, which is the smallest GetMarginBottom
    /// among the measured words.
    /// </summary>
    public override double Height()
    {
        return this.Right();
    }

    /// <summary>
    /// Measures from the first word's Start to the Start of the next later word that holds a letter
    /// or digit. If no such word exists, it measures to the End of the last item. A first word made
    /// only of spaces gives 0.
    /// </summary>
    public double MeasureLeadingSpace()
    {
        if (this.FirstWord().HasOnlySpaces())
        {
            return 0.0;
        }

        // Example: the first word spans 0–10, punctuation spans 12–14, and "ab" spans 15–20. num
        // moves 10→12→14→15 and stops at "ab", so the result is 15. A single-word line gives that
        // word's width.
        double num = this.FirstWord().End();
        for (int num2 = 1; num2 < this.GetItems().Count; num2++)
        {
            TableCellFormat2 obj = (TableCellFormat2)this.GetItems()[num2];
            num = obj.Start();
            if (obj.GetParent().GetChars().Any((char c) => CharClass.IsAlphabetic(c) || CharClass.IsDigit(c)))
            {
                break;
            }

            num = obj.End();
        }

        return num - this.FirstWord().Start();
    }

    /// <summary>
    /// Walks back from the last item over words made only of spaces, keeping the Start of the
    /// earliest one. If the line ends at 100 and the trailing space words start at 95 and 90, the
    /// result is 10. If the last word is not spaces, the result is 0.
    /// </summary>
    public double MeasureTrailingSpace()
    {
        double num = this.End();
        for (int num2 = this.GetItems().Count - 1; num2 >= 0; num2--)
        {
            TableCellFormat2 obj = (TableCellFormat2)this.GetItems()[num2];
            if (!obj.HasOnlySpaces())
            {
                break;
            }

            num = obj.Start();
        }

        return this.End() - num;
    }

    /// <summary>
    /// The line width with trailing whitespace left out.
    /// </summary>
    public double MeasureGap()
    {
        return this.Width() - this.MeasureTrailingSpace();
    }

    /// <summary>
    /// Returns the Width (not the end position) of the leftmost word in the run of trailing
    /// space-only words. It returns 0 when the last item is not space-only.
    /// </summary>
    public double GetTrailingWordEnd()
    {
        TableCellFormat2 word = null;
        for (int num = this.GetItems().Count - 1; num >= 0; num--)
        {
            TableCellFormat2 candidate = (TableCellFormat2)this.GetItems()[num];
            if (!candidate.HasOnlySpaces())
            {
                break;
            }

            word = candidate;
        }

        return word?.Width() ?? 0.0;
    }

    /// <summary>
    /// Clears the break word and count, then folds each item's metrics into running maxima and
    /// minima, starting from double.MinValue and MaxValue.
    /// </summary>
    public override void Recalculate()
    {
        base.Recalculate();
        this.BreakWord(null);
        this.LineIndex(0);
        // The flag records that a word with real text has been seen. Space-only words count only
        // until then, so their metrics apply only on a line made entirely of spaces.
        bool flag = false;
        double num = double.MinValue;
        this.Left(double.MinValue);
        this.Right(double.MaxValue);
        double num2 = double.MaxValue;
        TableCellFormat2 tallest = null;
        foreach (TableCellFormat2 item in base.GetItems())
        {
            bool num3 = item.HasOnlySpaces();
            if (!num3 || !flag)
            {
                // The first real word throws away whatever the leading space words contributed, so
                // the metrics restart from that word.
                if (!num3 && !flag)
                {
                    this.BreakWord(null);
                    this.Left(num = double.MinValue);
                    this.Right(num2 = double.MaxValue);
                    tallest = null;
                    flag = true;
                }

                num = Math.Max(num, item.Ascent());
                this.Left(Math.Max(this.Left(), item.GetHeight()));
                this.Right(Math.Min(this.Right(), item.GetMarginBottom()));
                num2 = Math.Min(num2, item.Descent());
                // The word with the largest FontSize wins; on a tie the earlier word is kept. Its
                // GetMarginBottom later becomes the line's Start.
                if (tallest == null || item.FontSize() > tallest.FontSize())
                {
                    tallest = item;
                }

                // An item replaces the current BreakWord when either its GetTopPadding or its
                // GetMarginRight is larger, so the choice can change more than once.
                if (this.BreakWord() == null || item.GetTopPadding() > this.BreakWord().GetTopPadding() || item.GetMarginRight() > this.BreakWord().GetMarginRight())
                {
                    this.BreakWord(item);
                }
            }

            // LineIndex ends up as the number of non-empty items, counting space-only items as
            // well. IsSimple compares it with 1.
            if (!item.IsContentEmpty())
            {
                int num4 = this.LineIndex();
                this.LineIndex(num4 + 1);
            }
        }

        this.Ascent(num);
        this.Descent(num2);
        if (tallest != null)
        {
            base.Start(tallest.GetMarginBottom());
        }
    }

    /// <summary>
    /// Rejects ea when, for any item it strictly overlaps, either element contains the other, or
    /// the overlap is more than 20% of either element's width. Items that only touch at an edge are
    /// skipped.
    /// </summary>
    public bool CanAccept(Element2 ea)
    {
        foreach (Element2 item in base.GetItems())
        {
            if (!(ea.Start() < item.End()) || !(ea.End() > item.Start()))
            {
                continue;
            }

            if (ea.Start() <= item.Start() && ea.End() >= item.End() || ea.Start() > item.Start() && ea.End() < item.End())
            {
                return false;
            }

            // The overlap length depends on which element starts first. Example: ea spans 0–10 and
            // the item spans 8–30, giving an overlap of 2 and a ratio of 0.2, so ea is allowed. If
            // ea spans 0–11 instead, the overlap is 3 and 3/11 is about 0.27, so ea is rejected.
            double num = ((!(ea.Start() < item.Start())) ? (item.End() - ea.Start()) : (ea.End() - item.Start()));
            if (num / ea.Width() > 0.2 || num / item.Width() > 0.2)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Joins the characters of every TableCellFormat2 item with no separator between the words.
    /// </summary>
    public override string ToString()
    {
        return new string(base.GetItems().OfType<TableCellFormat2>().SelectMany((TableCellFormat2 word) => word.GetParent().GetChars()).ToArray());
    }
}

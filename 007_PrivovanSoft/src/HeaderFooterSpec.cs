/*
 * Holds four display toggles (title, legend, grid, border), six descriptive strings and a list of
 * page field entries, and gives the type value equality. Equals and GetHashCode use every bool and
 * string field but not the pages list, so two specs that differ only in pages are equal and hash
 * alike. Strings are compared with ==, which is ordinal, and null equals only null.
 */
using System.Collections.Generic;

sealed class HeaderFooterSpec
{
    /// <summary>
    /// Created empty by the constructor and exposed directly inside the assembly. It has no
    /// property and is left out of equality and hashing.
    /// </summary>
    internal List<FieldEntry> pages;

    bool _showTitle, _showLegend, _showGrid, _showBorder;

    string _title, _subject, _keywords, _creator, _producer, _comment;

    public HeaderFooterSpec()
    {
        pages = new List<FieldEntry>();
    }

    public bool ShowTitle
    {
        get { return this._showTitle; }
        set { this._showTitle = value; }
    }

    public bool ShowLegend
    {
        get { return this._showLegend; }
        set { this._showLegend = value; }
    }

    public bool ShowGrid
    {
        get { return this._showGrid; }
        set { this._showGrid = value; }
    }

    public bool ShowBorder
    {
        get { return this._showBorder; }
        set { this._showBorder = value; }
    }

    public string Title
    {
        get
        {
            return this._title;
        }
        set
        {
            this._title = value;
        }
    }

    public string Subject
    {
        get
        {
            return this._subject;
        }
        set
        {
            this._subject = value;
        }
    }

    public string Keywords
    {
        get
        {
            return this._keywords;
        }
        set
        {
            this._keywords = value;
        }
    }

    public string Creator
    {
        get
        {
            return this._creator;
        }
        set
        {
            this._creator = value;
        }
    }

    public string Producer
    {
        get
        {
            return this._producer;
        }
        set
        {
            this._producer = value;
        }
    }

    public string Comment
    {
        get
        {
            return this._comment;
        }
        set
        {
            this._comment = value;
        }
    }

    /// <summary>
    /// Overriding Equals method
    /// </summary>
    /// <param name="obj">object to compare with</param>
    /// <returns>returns true if object equals, otherwise false</returns>
    public override bool Equals(object obj)
    {
        // Any object that is not a HeaderFooterSpec, including null, makes the result false.
        HeaderFooterSpec other = obj as HeaderFooterSpec;
        if (other == null)
            return false;
        return this._showTitle == other._showTitle
            && this._showLegend == other._showLegend
            && this._showGrid == other._showGrid
            && this._title == other._title
            && this._subject == other._subject
            && this._keywords == other._keywords
            && this._creator == other._creator
            && this._producer == other._producer
            && this._comment == other._comment
            && this._showBorder == other._showBorder
            ;
    }

    /// <summary>
    /// Overriding GetHashCode method
    /// </summary>
    /// <returns>Returns HashCode</returns>
    public override int GetHashCode()
    {
        // Field hashes are XORed, with null strings adding 0. XOR ignores order, so swapping the
        // values of Title and Subject gives the same hash, and Equals still tells the two apart.
        // Equal bool hashes cancel: true hashes to 1, so ShowTitle and ShowLegend both true XOR to
        // 0, the same as both false.
        return this._showTitle.GetHashCode()
            ^ this._showLegend.GetHashCode()
            ^ this._showGrid.GetHashCode()
            ^ (this._title == null ? 0 : this._title.GetHashCode())
            ^ (this._subject == null ? 0 : this._subject.GetHashCode())
            ^ (this._keywords == null ? 0 : this._keywords.GetHashCode())
            ^ (this._creator == null ? 0 : this._creator.GetHashCode())
            ^ (this._producer == null ? 0 : this._producer.GetHashCode())
            ^ (this._comment == null ? 0 : this._comment.GetHashCode())
            ^ this._showBorder.GetHashCode()
            ;
    }
}

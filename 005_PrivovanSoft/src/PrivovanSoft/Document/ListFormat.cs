/*
 * Holds the numbering settings of a paragraph or paragraph style: an optional list style kept in
 * the base format's style slot, a per-level format collection made when a style is assigned, and a
 * nullable level. A null level means the numbering is inherited, so Style and ListLevelFormat look
 * through the owning paragraph's style or the owning style's base style. As a resolver it tries
 * the list style first, then document defaults for character and paragraph formats. InvokeMethod
 * lets other resolvers try the current level's formats.
 */
using System;
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    internal sealed class ListFormat : Format, IFormatResolving
    {
        // Члены
        #region Fields

        private const Int32 MaxListLevelNumber = 8;

        /// <summary>
        /// Null whenever this format has no style of its own; created by the Style setter and
        /// dropped when the style is removed or formatting is cleared.
        /// </summary>
        private ListLevelFormatCollection list_level_formats;

        /// <summary>
        /// Null means inherited numbering; a value together with a null style means numbering is
        /// switched off and inheritance is blocked.
        /// </summary>
        private Int32? list_level;

        #endregion
        // Конструкторы
        #region Constructors

        public ListFormat()
        {
            _style = null;
            this.list_level_formats = null;
            this.list_level = null;
        }

        #endregion
        // Свойства
        #region Properties

        internal ListLevelFormatCollection ListLevelFormats
        {
            get
            {
                return this.list_level_formats;
            }
        }

        /// <summary>
        /// Абзац наследует свои свойства нумерации.
        /// </summary>
        internal Boolean IsInherited
        {
            get
            {
                return !this.list_level.HasValue;
            }
        }
        /// <summary>
        /// Нумерация этого абзаца выключена.
        /// </summary>
        internal Boolean IsDisabled
        {
            get
            {
                // Because the level is set, Style does not look at the owner's styles, so an
                // inherited list is hidden.
                return this.list_level.HasValue && this._style == null;
            }
        }
        /// <summary>
        /// Является ли абзац частью списка.
        /// </summary>
        public Boolean IsList
        {
            get
            {
                // Goes through the Style getter, so a list inherited from a paragraph style or
                // base style also counts.
                return this.Style != null;
            }
        }
        /// <summary>
        /// Gets or sets a zero-based index of the ListLevel within the list.
        /// </summary>
        public Int32 ListLevelNumber
        {
            get
            {
                // Если наследует свойства нумерации.
                ListLevelFormat format = this.ListLevelFormat;
                if (format != null)
                    return format.Level;

                return this.list_level.GetValueOrDefault(0);
            }

            set
            {
                // Allows nine levels, 0 through 8. On a format with no style of its own, setting a
                // level makes IsDisabled true.
                if (value < 0 || value > MaxListLevelNumber)
                    throw new IndexOutOfRangeException("The value be in range from 0 to " + MaxListLevelNumber + ".");

                // Если указанный уровень не существует в текущем стиле нумерации, то
                // при появлении списка уровень будет создан.
                this.list_level = value;
            }
        }
        /// <summary>
        /// Нумерация абзаца.
        /// </summary>
        public ListLevelFormat ListLevelFormat
        {
            get
            {
                // Если наследует свои свойства нумерации.
                if (!this.list_level.HasValue)
                {
                    // Если это абзац, то смотрим его стиль.
                    #region Paragraph.

                    if (this.Resolving is Paragraph)
                    {
                        Paragraph par = (Paragraph)this.Resolving;
                        // The style's own ListFormat getter may inherit in turn from its base
                        // style, so the lookup walks up the style chain until a list is found.
                        if (par.ParagraphFormat.Style != null && par.ParagraphFormat.Style.ListFormat.IsList)
                            return par.ParagraphFormat.Style.ListFormat.ListLevelFormat;
                    }

                    #endregion

                    // Если это стиль, то смотрим его наследуемый стиль.
                    #region ParagraphStyle.

                    if (this.Resolving is ParagraphStyle)
                    {
                        ParagraphStyle style = (ParagraphStyle)this.Resolving;
                        if (style.BaseStyle != null && style.BaseStyle.ListFormat.IsList)
                            return style.BaseStyle.ListFormat.ListLevelFormat;
                    }

                    #endregion

                    // The owner is neither kind, or no style up the chain carries a list.
                    return null;
                }

                if (this._style == null)
                    return null;

                // A non-null style means the collection was created by the Style setter, Export or
                // Clone, and it is indexed by the explicit level.
                return this.list_level_formats[this.list_level.GetValueOrDefault(0)];
            }
        }
        /// <summary>
        /// Множественный стиль, определяющий
        /// формат нумерующего символа и форматирование отдельных абзацев.
        /// </summary>
        public ListStyle Style
        {
            get
            {
                // Если наследует свои свойства нумерации.
                if (!this.list_level.HasValue)
                {
                    // Если это абзац, то смотрим его стиль.
                    #region Paragraph.

                    if (this.Resolving is Paragraph)
                    {
                        Paragraph par = (Paragraph)this.Resolving;
                        if (par.ParagraphFormat.Style != null && par.ParagraphFormat.Style.ListFormat.IsList)
                            return par.ParagraphFormat.Style.ListFormat.Style;
                    }

                    #endregion

                    // Если это стиль, то смотрим его наследуемый стиль.
                    #region ParagraphStyle.

                    if (this.Resolving is ParagraphStyle)
                    {
                        ParagraphStyle style = (ParagraphStyle)this.Resolving;
                        if (style.BaseStyle != null && style.BaseStyle.ListFormat.IsList)
                            return style.BaseStyle.ListFormat.Style;
                    }

                    #endregion

                    return null;
                }

                // Returns null if the stored style is not a ListStyle.
                return this._style as ListStyle;
            }

            set
            {
                // Reference comparison: assigning the same style keeps the existing level formats
                // and level.
                if (this._style == value)
                    return;

                this.SetStyle(value);

                if (value == null)
                {
                    // Old level formats are detached from this format so they no longer resolve
                    // through it.
                    if (this.list_level_formats != null)
                    {
                        // Очищаем ссылку на нумерацию.
                        foreach (ListLevelFormat f in this.list_level_formats)
                            f.Resolving = null;

                        this.list_level_formats = null;
                    }
                }
                else
                {
                    // Создаём функциональный досту.
                    this.list_level_formats = new ListLevelFormatCollection(this);
                }

                // Для наследуемой нумерации устанавливаем параметр:
                // на этот же уровень нумерации.
                this.list_level = this.list_level.GetValueOrDefault(0);
            }
        }

        #endregion

        /// <summary>
        /// Returns to the inherited state by clearing the level and the level collection.
        /// </summary>
        public override void ClearFormatting()
        {
            base.ClearFormatting();

            this.list_level_formats = null;
            this.list_level = null;
        }

        /// <summary>
        /// Compares resolved values (level number, level format, style), so an inherited format and
        /// an explicit one with the same result compare equal. Level formats and styles are matched
        /// by reference first, then by Equals.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            if (!(obj is ListFormat))
                return false;

            if (this == obj)
                return true;

            ListFormat lf = (ListFormat)obj;

            if (this.ListLevelNumber != lf.ListLevelNumber)
                return false;

            if (this.ListLevelFormat != lf.ListLevelFormat)
                if (this.ListLevelFormat == null || !this.ListLevelFormat.Equals(lf.ListLevelFormat))
                    return false;

            if (this.Style == lf.Style)
                return true;

            return this.Style != null && this.Style.Equals(lf.Style);
        }
        /// <summary>
        /// The style is mapped through the session into the target document, and the level formats
        /// are copied for the new owner. The level is copied last because the Style setter forces a
        /// level, and this restores a null, inherited level.
        /// </summary>
        internal override Format Export(ImportSession session)
        {
            ListFormat lf = new ListFormat();

            if (this._style != null)
            {
                lf.Style = (ListStyle)session.GetOrAddStyle(this._style);
                lf.list_level_formats = new ListLevelFormatCollection(this.list_level_formats, lf);
            }

            lf.list_level = this.list_level;

            return lf;
        }
        /// <summary>
        /// Unlike Export, the clone shares the same style object; only the level formats are
        /// copied. The final level assignment undoes the level forced by the Style setter.
        /// </summary>
        internal ListFormat Clone()
        {
            ListFormat clone = new ListFormat();

            if (this._style != null)
            {
                clone.Style = this.Style;
                clone.list_level_formats = new ListLevelFormatCollection(this.list_level_formats, clone);
            }

            clone.list_level = this.list_level;

            return clone;
        }

        /// <summary>
        /// Does nothing without an own style, because inherited level formats belong to another
        /// format.
        /// </summary>
        internal override void EnforceCache()
        {
            if (this.list_level_formats != null)
                foreach (ListLevelFormat f in this.list_level_formats)
                    f.EnforceCache();
        }


        // IFormatResolving members -----------------------------------------------------

        DocumentCore IFormatResolving.GetDocument()
        {
            return this.Document;
        }
        /// <summary>
        /// Tries the resolved list style first. Character and paragraph formats then fall back to
        /// document defaults; any other format gets default(T1).
        /// </summary>
        T1 IFormatResolving.TryResolve<T1>(Format format, ResolveMethod<T1> caller, Object[] p)
        {
            T1 value;

            if (this.Style != null)
                if (this.Style.InvokeMethod(format, caller, out value, p))
                    return value;

            if (format is CharacterFormat || format is ParagraphFormat)
                return this.Document.DefaultTryResolve<T1>(format, caller, p);

            return default(T1);
        }
        /// <summary>
        /// Toggle properties get no special handling and resolve like any other value.
        /// </summary>
        Boolean? IFormatResolving.ToggleTryResolve(Format format, ResolveMethod<Boolean?> caller, Object[] p)
        {
            return ((IFormatResolving)this).TryResolve<Boolean?>(format, caller, p);
        }

        /// <summary>
        /// Picks the level's paragraph format or character format to match the kind of format
        /// requested, or the level format itself for other kinds. It tries the caller on that
        /// format, then asks the list style. It returns false with o left at default when the
        /// format is not a list.
        /// </summary>
        internal Boolean InvokeMethod<T1>(Format format, ResolveMethod<T1> caller, out T1 o, params Object[] p)
        {
            o = default(T1);

            if (this.IsList)
            {
                Format helperFormat;

                if (format is ParagraphFormat)
                    helperFormat = this.ListLevelFormat.ParagraphFormat;
                else if (format is CharacterFormat)
                    helperFormat = this.ListLevelFormat.CharacterFormat;
                else
                    helperFormat = this.ListLevelFormat;

                if (caller(helperFormat, out o, p))
                    return true;

                if (this.Style.InvokeMethod(helperFormat, caller, out o, p))
                    return true;
            }

            return false;
        }
    }
}

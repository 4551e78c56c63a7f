/*
 * A field-type control whose display name and display text are kept in the shared PropertyStore
 * under FieldKey entries instead of in fields of its own. The constructor passes the label key and
 * the Field flag to the base.
 */
using System.Text;

namespace PrivovanSoft.Document
{
    internal sealed class LabeledElement : ControlBase, ILabeledElement, IElementContainer, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder, IDocumentNode
    {
        /// <summary>
        /// The optional name defaults to null and is handed to the base unchanged.
        /// </summary>
        public LabeledElement(ContainerContext context, string name = null) : base(context, CurveDefaults.LabelKey, name, ElementFlags.Field)
        {
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string GetDisplayName()
        {
            // Each call reads the value back from PropertyStore, so there is no local copy to keep
            // in sync.
            return PropertyStore.GetString(this, FieldKey.DisplayName);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetDisplayName(string value)
        {
            PropertyStore.SetString(this, FieldKey.DisplayName, value, false);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string GetDisplayText()
        {
            return PropertyStore.GetString(this, FieldKey.DisplayText);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetDisplayText(string value)
        {
            PropertyStore.SetString(this, FieldKey.DisplayText, value, false);
        }
    }
}

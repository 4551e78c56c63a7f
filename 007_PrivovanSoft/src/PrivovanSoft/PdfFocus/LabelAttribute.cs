/*
 * Attaches a string label to types and members. AllowMultiple lets one target carry several
 * labels, and Inherited false keeps them off derived types. The label is set in the constructor
 * and only read afterwards.
 */
using System;

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = true, Inherited = false)]
    internal sealed class LabelAttribute : Attribute
    {
        private string _derivedClassName;

        public LabelAttribute(string derivedClassName)
        {
            this.SetLabel(derivedClassName);
        }

        public string GetLabel()
        {
            return _derivedClassName;
        }

        private void SetLabel(string value)
        {
            _derivedClassName = value;
        }
    }

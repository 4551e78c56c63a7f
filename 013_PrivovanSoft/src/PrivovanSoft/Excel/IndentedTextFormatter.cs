/*
 * Extends w3's formatting hooks by putting an indent in front: linePrefix followed by indentUnit
 * repeated depth times. Element starts raise depth and element ends lower it, so children print
 * one level deeper than their parent, and start and end calls have to be balanced. Text, wrapped
 * and element nodes get the indent only when a related node is present or CharClassifier.p holds
 * for a neighbouring character.
 */
using System.Linq;

namespace PrivovanSoft.Excel
{
    internal sealed class IndentedTextFormatter : w3
    {
        private string indentUnit;
        private string linePrefix;
        private int depth;
        public IndentedTextFormatter()
        {
            depth = 0;
            indentUnit = StringTable.Z(401683393);
            linePrefix = StringTable.Z(401683401);
        }
        public string GetIndentUnit()
        {
            return indentUnit;
        }
        public void SetIndentUnit(string value)
        {
            indentUnit = value;
        }
        public string GetLinePrefix()
        {
            return linePrefix;
        }
        public void SetLinePrefix(string value)
        {
            linePrefix = value;
        }
        public override string FormatLeaf(SR node)
        {
            return GetIndent() + base.FormatLeaf(node);
        }
        public override string FormatWrapped(OS node)
        {
            string prefix = string.Empty;
            if (node.U != null)
            {
                prefix = GetIndent();
            }
            // The line prefix is appended after the wrapped output whether or not an indent was
            // put in front.
            return prefix + base.FormatWrapped(node) + GetLinePrefix();
        }
        public override string FormatGroup(DC node)
        {
            return GetIndent() + base.FormatGroup(node);
        }
        public override string FormatText(VR node)
        {
            string source = node.Z;
            string prefix = string.Empty;
            // Newlines become spaces. The end is trimmed unless node.M is a VR. The start is
            // trimmed and indented only when node.e is not a VR and the first character satisfies
            // CharClassifier.p.
            string text = source.Replace('\n', ' ');
            if (!(node.M is VR))
            {
                text = text.TrimEnd();
            }
            if (text.Length > 0 && !(node.e is VR) && CharClassifier.p(text[0]))
            {
                text = text.TrimStart();
                prefix = GetIndent();
            }
            return prefix + w3.Z(text);
        }
        public override string FormatElementStart(IChildNode node, bool isEmpty)
        {
            string prefix = string.Empty;
            dC previous = node.e as dC;
            if (node.U != null)
            {
                if (previous == null || EndsWithBreakChar(previous))
                {
                    prefix = GetIndent();
                }
            }
            // The prefix is computed before the increment, so a start tag sits at its parent's
            // depth and its content one level deeper.
            depth++;
            return prefix + base.FormatElementStart(node, isEmpty);
        }
        public override string FormatElementEnd(IChildNode node, bool isEmpty)
        {
            // Decrementing first puts the end tag at the same depth as its start tag. An extra end
            // call makes depth negative, and Enumerable.Repeat then throws.
            depth--;
            string prefix = string.Empty;
            dC last = node.t as dC;
            if (node.O)
            {
                if (last == null || EndsWithBreakChar(last))
                {
                    prefix = GetIndent();
                }
            }
            return prefix + base.FormatElementEnd(node, isEmpty);
        }
        private static bool EndsWithBreakChar(VR node)
        {
            string text = node.Z;
            return text.Length > 0 && CharClassifier.p(text[text.Length - 1]);
        }
        private string GetIndent()
        {
            // For example, if a caller sets linePrefix to "\n" and indentUnit to "\t", depth 2
            // gives "\n\t\t" and depth 0 gives linePrefix alone.
            return linePrefix + string.Join(string.Empty, Enumerable.Repeat(indentUnit, depth));
        }
    }
}

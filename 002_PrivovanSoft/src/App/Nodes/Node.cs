/*
 * Holds a node's index, level and list of items. Every constructor sets Level to zero and creates
 * a new NodeList, so no two nodes built here share a list.
 */
namespace App.Nodes {
    using System;
    using j;

    internal class Node
    {
        internal int Index;
        internal int Level;
        internal NodeList Items;
        internal Node()
        {
            this.Index = 0;
            this.Level = 0;
            this.Items = new NodeList();
        }

        /// <summary>
        /// The list is created first, and fElement is then passed to it through ar.
        /// </summary>
        internal Node(int n, NodeList fElement)
        {
            this.Index = n;
            this.Level = 0;
            this.Items = new NodeList();
            this.Items.ar(fElement);
        }

        internal Node(int n)
        {
            this.Index = n;
            this.Level = 0;
            this.Items = new NodeList();
        }
    }
}

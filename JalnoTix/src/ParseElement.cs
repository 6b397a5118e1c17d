/*
 * Holds one node of a parsed tree: a text value plus optional child nodes. With no children it is
 * an atom; otherwise it is a parenthesised list, and it renders itself back to text recursively.
 */
using System.Collections.Generic;

namespace JalnoTix
{
    internal class ParseElement
    {
        internal string value;
        internal List<ParseElement> subElements;

        public ParseElement()
        {
            value = "";
        }

        public ParseElement(string aValue)
        {
            value = aValue;
        }

        /// <summary>
        /// Is this a scalar sort of atom (like a number), 
        /// or is it something with subelements?
        /// </summary>
        public bool IsAtom()
        {
            if (subElements == null || subElements.Count == 0)
                return true;
            return false;
        }

        public override string ToString()
        {
            string ret = "";
            // An empty but non-null child list still prints as "(value)", even though IsAtom
            // reports that node as an atom.
            if (subElements != null)
            {
                ret += "(" + value;
                for (int i = 0; i < subElements.Count; i++)
                {
                    ret += subElements[i];
                }
                ret += ")";
            }
            else
                ret += " " + value;
            return ret;
        }
    }
}

/*
 * A parse-tree node: value holds a token, or a list's head token, and subElements the rest of that
 * list. subElements is null for plain tokens. ToString rebuilds an s-expression-like text from the
 * tree.
 */
using System.Collections.Generic;

namespace DorviRa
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
        /// A list with only a head also counts as an atom: for "(x)" the parser moves x into value
        /// and leaves subElements empty.
        /// </summary>
        public bool IsAtom()
        {
            if (subElements == null || subElements.Count == 0)
                return true;

            return false;
        }

        public override string ToString()
        {
            string message = "";

            if (subElements == null)
                message += " " + value;
            else
            {
                message += "(" + value;
                for (int i = 0; i < subElements.Count; i++)
                    message += subElements[i];
                message += ")";
            }

            return message;
        }
    }
}

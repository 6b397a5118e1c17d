/*
 * Turns script text into a ParseElement tree, one character at a time. ParseScript wraps the text
 * in an implicit body list, resets the shared static counters and hands the reader to ReadElement.
 * ReadElement recurses on each "(" and returns at the matching ")" or at the end of input.
 * Whitespace separates tokens, ";" starts a line comment and single quotes delimit strings. Paren
 * balance and any leftover text are checked afterwards; any error makes ParseScript return null,
 * with messages in parseErrors.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DorviRa
{
    internal class Parser
    {
        /// <summary>
        /// Shared by ParseScript and every recursive ReadElement call: one is added for each "("
        /// and one removed for each ")" read.
        /// </summary>
        static int parenCount = 0;
        static int lineCount = 0;
        internal static List<string> parseErrors = new List<string>();

        internal static ParseElement ParseScript(string aScript)
        {
            // State is static, so concurrent parses would interfere.
            // The implicit outer body element counts as one open paren.
            parenCount = 1;
            lineCount = 0;
            parseErrors.Clear();
            // The prefix makes the script the children of a body element closed by the appended
            // paren. An extra ")" in the script ends that element early and leaves text for the
            // trailing check.
            aScript = "body \n\r" + aScript + "\n\r)";

            StringReader reader = new StringReader(aScript);

            ParseElement head = new ParseElement();
            ReadElement(head, reader);

            if (parenCount > 0)
                parseErrors.Add("Not enough close parentheses! Missing " + parenCount);

            string trail = reader.ReadToEnd();
            trail.Trim();

            // lineCount counts each \n and \r separately, so the halving treats a two-character
            // line break as one line.
            if (trail != "")
                parseErrors.Add("Too many close parentheses! Code is ignored after line " + (lineCount / 2 + 1) + "!");

            // Compile copies these messages into its own Errors when null comes back.
            if (parseErrors.Count > 0)
                return null;
            else
                return head;
        }

        /// <summary>
        /// Reads tokens into aCurrentElement until its close paren or the end of input. For
        /// example, after a "(" the text "+ 1 2)" gives value "+" and subElements 1 and 2.
        /// </summary>
        private static void ReadElement(ParseElement aCurrentElement, StringReader aReader)
        {
            int readChar = aReader.Read();

            List<ParseElement> subElements = new List<ParseElement>();
            string currentElement = "";

            while (true)
            {
                if (readChar == '(')
                {
                    parenCount++;
                    subElements.Add(new ParseElement());
                    ReadElement(subElements[subElements.Count - 1], aReader);
                }
                else if (readChar == ')' || readChar == 0 || readChar == -1)
                {
                    // A token running straight into the close paren, as x in "(f x)", is flushed
                    // before the element is finished.
                    if (currentElement != "")
                    {
                        subElements.Add(new ParseElement(currentElement));
                        currentElement = "";
                    }

                    // The first token becomes the element's head; "()" has none and is reported.
                    // Only a real close paren counts; the end of the input closes without one.
                    if (readChar == ')')
                        parenCount--;
                    if (subElements.Count > 0)
                    {
                        aCurrentElement.value = subElements[0].value;
                        subElements.RemoveAt(0);
                        aCurrentElement.subElements = subElements;
                    }
                    else
                        parseErrors.Add("Empty parentheses are not allowed!");

                    return;
                }
                else if (readChar == ';')
                {
                    // Skips to the end of the line; the break that stops this loop is counted here
                    // and never reaches the whitespace branch.
                    while (readChar != '\n' && readChar != '\r')
                        readChar = aReader.Read();

                    lineCount++;
                }
                else if (readChar == ' ' || readChar == '\t' || readChar == '\n' || readChar == '\r')
                {
                    if (currentElement != "")
                    {
                        subElements.Add(new ParseElement(currentElement));
                        currentElement = "";
                    }

                    if (readChar == '\n' || readChar == '\r')
                    {
                        lineCount++;
                    }
                }
                else if (readChar == '\'')
                {
                    // Text up to the next single quote is taken verbatim, spaces and parens
                    // included, so a string cannot contain a single quote. An unclosed quote runs
                    // to the end of input.
                    readChar = aReader.Read();

                    while (readChar != '\'' && readChar != 0 && readChar != -1)
                    {
                        currentElement += (char)readChar;
                        readChar = aReader.Read();
                    }

                    // The quotes are put back so GetScriptValue recognises the token as a string.
                    currentElement = "'" + currentElement + "'";
                }
                else
                    currentElement += (char)readChar;

                readChar = aReader.Read();
            }
        }
    }
}

/*
 * Turns script text into a tree of ParseElements, where each parenthesised group becomes an
 * element whose first word is its value and whose other words and groups are its children.
 * ParseScript resets the static counters and error list, wraps the text in an outer body group and
 * reads it recursively. Any error makes it return null, with the messages left in parseErrors
 * until the next parse.
 */
using System;
using System.Collections.Generic;

namespace JalnoTix
{
	class Parser
	{
		private static int parenCount = 0;
        private static int lineCount = 0;
		internal static List<String> parseErrors = new List<String>();

        internal static ParseElement ParseScript(String aScript)
		{
			// The implicit outer body element counts as one open paren.
			parenCount = 1;
            lineCount = 0;
            parseErrors.Clear();
			// No '(' precedes body because ReadElement starts already inside the outer group; the
			// appended ')' closes it.
			aScript = "body \n\r" + aScript + "\n\r)";
			System.IO.StringReader reader = new System.IO.StringReader(aScript);
			ParseElement el = new ParseElement();
			ReadElement(el, reader);
			if (parenCount > 0)
				parseErrors.Add("Not enough close parentheses! Missing " + parenCount);
			String remainder = reader.ReadToEnd();
			remainder.Trim();
			// Leftover text means an extra ')' closed the outer group early; lineCount grows once
			// per '\n' or '\r', so halving it turns two-character line breaks into a line number.
			if (remainder != "")
				parseErrors.Add("Too many close parentheses! Code is ignored after line " + (lineCount / 2 + 1) + "!");
			if (parseErrors.Count > 0)
				return null;
			return el;
		}

		private static void ReadElement(ParseElement aCurrentElement, System.IO.StringReader aReader)
		{
			int readCurrent = aReader.Read();
			List<ParseElement> recurseElements = new List<ParseElement>();
			String currentWord = "";
			while (true)
			{
				if (readCurrent == '(')
				{
					parenCount++;
					recurseElements.Add(new ParseElement());
					ReadElement(recurseElements[recurseElements.Count - 1], aReader);
				}
				else if (readCurrent == ')' || readCurrent == 0 || readCurrent == -1)
				{
					if (currentWord != "")
					{
						recurseElements.Add(new ParseElement(currentWord));
						currentWord = "";
					}
					// Only a real close paren counts; the end of the input closes without one.
					if (readCurrent == ')')
						parenCount--;
					// The first word of an element is its head, the operator or name, and the rest
					// become its children. An empty () has no head and is reported.
					if (recurseElements.Count == 0)
					{
						parseErrors.Add("Empty parentheses are not allowed!");
						return;
					}
					aCurrentElement.value = recurseElements[0].value;
					recurseElements.RemoveAt(0);
					aCurrentElement.subElements = recurseElements;
					return;
				}
				else if (readCurrent == ';')
				{
					// A ';' starts a comment that runs to the end of the line.
					readCurrent = aReader.Read();
					while (readCurrent != '\n' && readCurrent != '\r')
					{
						readCurrent = aReader.Read();
					}
					lineCount++;
				}
				else if (readCurrent == ' ' || readCurrent == '\t' || readCurrent == '\n' || readCurrent == '\r')
				{
					if (currentWord != "")
					{
						recurseElements.Add(new ParseElement(currentWord));
						currentWord = "";
					}
					if (readCurrent == '\n' || readCurrent == '\r')
					{
						lineCount++;
					}
				}
				else if (readCurrent == '\'')
				{
					// Quoted text is kept whole, spaces and parentheses included, and stored with
					// its quotes; an unclosed quote runs to the end of the input.
					readCurrent = aReader.Read();
					while (readCurrent != '\'' && readCurrent != 0 && readCurrent != -1)
					{
						currentWord += (char)readCurrent;
						readCurrent = aReader.Read();
					}
					currentWord = "'" + currentWord + "'";
				}
				else
				{
					currentWord += (char)readCurrent;
				}
				readCurrent = aReader.Read();
			}
		}
	}
}

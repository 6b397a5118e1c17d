/*
 * Turns a list of builder blocks into script text, one block per line, using the paren depth to
 * indent nested blocks and to close Open blocks that have no matching Close. BuildFunction writes
 * a defun header with its arguments, fills the body through the shared private BuildScript and
 * adds the defun's closing paren. The public BuildScript returns the bare body. A single lazily
 * created instance is reached through Instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DorviRa.Builder.BlockTypes;

namespace DorviRa.Builder
{
    public class ScriptBuilder
    {
        private static ScriptBuilder instance = null;

        public static ScriptBuilder Instance
        {
            get
            {
                if (instance == null)
                    instance = new ScriptBuilder();

                return instance;
            }
        }

        public string BuildFunction(string aName, List<BuilderBlock> aBlocks, List<string> aArguments)
        {
            // The capacity is only a starting size; the builder grows as text is appended.
            StringBuilder builder = new StringBuilder(aBlocks.Count * 5);

            // A null argument list and an empty one both give a header with no parameters.
            if (aArguments != null)
            {
                builder.Append("(defun " + aName);

                for (int i = 0; i < aArguments.Count; i++)
                    builder.Append(" " + aArguments[i]);

                builder.AppendLine();
            }
            else
                builder.AppendLine("(defun " + aName);


            BuildScript(aBlocks, builder);

            builder.Append(")");
            return builder.ToString();
        }

        public string BuildScript(List<BuilderBlock> aBlocks)
        {
            StringBuilder builder = new StringBuilder(aBlocks.Count * 5);

            BuildScript(aBlocks, builder);

            return builder.ToString();
        }

        /// <summary>
        /// Indents each block by the current open depth; a Close block dedents before it is
        /// written. An Open block followed by a self-contained one is closed after it only when the
        /// Close blocks still to come cannot close every open level.
        /// </summary>
        private void BuildScript(List<BuilderBlock> aBlocks, StringBuilder aBuilder)
        {
            int indentCount = 0;
            string indent = "";

            for (int i = 0; i < aBlocks.Count; i++)
            {
                if (aBlocks[i].ParenType == ParenType.Close)
                {
                    indentCount--;
                    // Each Close needs an earlier open level, because Remove(0, 1) on an empty
                    // indent throws ArgumentOutOfRangeException.
                    indent = indent.Remove(0, 1);
                }

                aBuilder.AppendLine(indent + aBlocks[i].ToString());

                if (aBlocks[i].ParenType == ParenType.Open)
                {
                    indentCount++;
                    indent += "\t";
                }
                else if (aBlocks[i].ParenType == ParenType.SelfContained && i >= 1 && aBlocks[i - 1].ParenType == ParenType.Open
                    && aBlocks.Skip(i + 1).Count(b => b.ParenType == ParenType.Close) < indentCount)
                {
                    // Reached only for a self-contained block that directly follows an Open, and
                    // only when fewer Close blocks remain than there are open levels. For example,
                    // Open, Set, Set writes "(body", a tab-indented set, ")" and then an
                    // unindented set.
                    indentCount--;
                    indent = indent.Remove(0, 1);

                    aBuilder.AppendLine(indent + ")");
                }
            }
        }
    }
}

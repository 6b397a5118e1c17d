/*
 * Wraps free-form script text in a body form bracketed by ";script" and ";end script" markers,
 * each on its own line around the inserted text. Since it emits both parentheses itself, it is
 * tagged SelfContained and needs no closing block.
 */
namespace DorviRa.Builder.BlockTypes
{
    public class ScriptBlock : BuilderBlock
    {
        private string scriptText;
        public string ScriptText { get { return scriptText; } set { scriptText = value; } }

        public ScriptBlock() : this("") { }

        public ScriptBlock(string aScriptText)
        {
            scriptText = aScriptText;
        }

        public override string ToString()
        {
            return "(body ;script\n" + scriptText + "\n);end script";
        }

        public override string BlockName { get { return "Script"; } }
        public override ParenType ParenType { get { return ParenType.SelfContained; } }
        public override BlockType BlockType { get { return BlockType.Misc; } }
        public override string Description { get { return "Script"; } }
        public override string IconName { get { return "Command.png"; } }
    }
}

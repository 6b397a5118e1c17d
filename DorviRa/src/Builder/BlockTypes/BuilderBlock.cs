/*
 * Defines the shared contract for builder blocks and a block for a user-written condition. Each
 * block reports a name, a parenthesis role, a category, a description and an icon file, while
 * ToString yields the script text it contributes.
 */
namespace DorviRa.Builder.BlockTypes
{
    public abstract class BuilderBlock
    {
        public abstract string BlockName { get; }
        public abstract ParenType ParenType { get; }
        public abstract BlockType BlockType { get; }
        public abstract string Description { get; }
        public abstract string IconName { get; }
    }
    public class ConditionBlock : BuilderBlock
    {
        private string condition;
        public string Condition { get { return condition; } set { condition = value; } }

        public ConditionBlock() : this("") { }

        public ConditionBlock(string aCondition)
        {
            condition = aCondition;
        }

        public override string ToString()
        {
            // The form stays open: condition "(> x 1)" gives "(if (> x 1) ", which a CloseBlock's
            // ")" later completes.
            return "(if " + condition + " ";
        }

        public override string BlockName { get { return "Cond"; } }
        public override ParenType ParenType { get { return ParenType.Open; } }
        public override BlockType BlockType { get { return BlockType.Condition; } }
        public override string Description { get { return "If " + condition; } }
        public override string IconName { get { return "If.png"; } }
    }
}

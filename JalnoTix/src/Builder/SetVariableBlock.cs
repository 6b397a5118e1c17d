using System.Linq;

namespace JalnoTix.Builder
{
    /// <summary>
    /// Used for setting a variable to a value.
    /// </summary>
    public class SetVariableBlock : BuilderBlock
    {
        private string varName;
        private string initialValue;

        /// <summary>
        /// The name of the variable that will be set.
        /// </summary>
        public string VarName
        {
          get { return varName; }
          set { varName = value; }
        }
        /// <summary>
        /// The value that will be set.
        /// </summary>
        public string Value
        {
          get { return initialValue; }
          set { initialValue = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetVariableBlock"/> class.
        /// </summary>
        public SetVariableBlock() : this("", "") { /*Empty*/ }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetVariableBlock"/> class with the assigned variable name and initial value.
        /// </summary>
        /// <param name="aVarName">The name for the new variable.</param>
        /// <param name="aInitialValue">The value for the new variable.</param>
        public SetVariableBlock(string aVarName, string aInitialValue)
        {
          varName = aVarName;
          initialValue = aInitialValue;
        }

        /// <summary>
        /// Returns the string that will be compiled for this block.
        /// </summary>
        public override string ToString()
        {
          // The variable name and the value go into the script text as they are, so the value must
          // already be valid script syntax.
          return "(set " + varName + " " + initialValue + ")";
        }

        /// <summary>
        /// The name used for the block. This name will be used when the block is listed in the browser, and when noting the block in-game.
        /// </summary>
        public override string BlockName
        {
          get { return "Set Var"; }
        }

        /// <value>
        /// How the block must be handled when being added to a script. This is generally handled by BuilderAction.
        /// </value>
        /// <seealso cref="JalnoTix.Builder.ParenType"/>
        /// <seealso cref="JalnoTix.BuilderAction"/>
        public override ParenType ParenType
        {
          get { return ParenType.SelfContained; }
        }

        /// <value>
        /// More descriptive name of the block, used as a form of organization for the blocks listed in a browser.
        /// </value>
        /// <seealso cref="JalnoTix.Builder.BlockType"/>
        public override BlockType BlockType
        {
          get { return BlockType.Variable; }
        }

        /// <summary>
        /// Description of the block. Present in both code and listed in a browser.
        /// </summary>
        public override string Description
        {
          // Shows the assignment in readable form, for example "hp = 10".
          get { return varName + " = " + initialValue; }
        }

        /// <value>
        /// The image (from the Resources folder in the C# project) used to show up next to the block when listed in a browser.
        /// </value>
        public override string IconName
        {
          get { return "Command.png"; }
        }
    }
}

/*
 * A builder block that writes a single set form assigning a value to a named variable, with the
 * name and value kept as raw text.
 */
namespace DorviRa.Builder.BlockTypes
{
    public class SetVariableBlock : BuilderBlock
    {
        private string varName;
        private string initialValue;

        #region Properties

        public string VarName
        {
            get { return varName; }
            set { varName = value; }
        }

        public string Value
        {
            get { return initialValue; }
            set { initialValue = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// With these empty defaults ToString yields "(set  )", a set form with nothing in it.
        /// </summary>
        public SetVariableBlock()
            : this("", "")
        {

        }

        public SetVariableBlock(string aVarName, string aInitialValue)
        {
            varName = aVarName;
            initialValue = aInitialValue;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Both parts are inserted verbatim, so a string value must already carry its own single
        /// quotes, e.g. 'hi', to compile as a string rather than as a variable name.
        /// </summary>
        public override string ToString()
        {
            return "(set " + varName + " " + initialValue + ")";
        }

        #endregion

        #region Properties

        public override string BlockName
        {
            get { return "Set Var"; }
        }

        public override ParenType ParenType
        {
            // Self-contained, so ScriptBuilder writes it on one line, and it can trigger the
            // automatic close of an Open block that comes directly before it.
            get { return BlockTypes.ParenType.SelfContained; }
        }

        public override BlockType BlockType
        {
            get { return BlockTypes.BlockType.Variable; }
        }

        public override string Description
        {
            get { return varName + " = " + initialValue; }
        }

        public override string IconName
        {
            get { return "Command.png"; }
        }

        #endregion
    }
}

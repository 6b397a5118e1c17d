namespace DorviRa.Builder.BlockTypes
{
    public class OpenBlock : BuilderBlock
    {
        #region Constructors

        public OpenBlock()
        {

        }

        #endregion

        #region Methods

        public override string ToString()
        {
            // Emitted without a closing paren; ScriptBuilder indents the following blocks one tab
            // until a Close block, or closes it itself after one self-contained block when no
            // Close block is left for it.
            return "(body";
        }

        #endregion

        #region Properties

        public override string BlockName
        {
            get { return "Open"; }
        }

        public override ParenType ParenType
        {
            get { return BlockTypes.ParenType.Open; }
        }

        public override BlockType BlockType
        {
            get { return BlockTypes.BlockType.Misc; }
        }

        public override string Description
        {
            get { return "Open code body"; }
        }

        public override string IconName
        {
            get { return "Open.png"; }
        }

        #endregion
    }
}

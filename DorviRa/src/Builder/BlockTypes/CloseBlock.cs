/*
 * Provides the block whose script text is a single ")", tagged ParenType.Close, that ends the form
 * left open by a block such as ConditionBlock or RandomCondBlock; it carries no state.
 */
namespace DorviRa.Builder.BlockTypes
{
    public class CloseBlock : BuilderBlock
    {

        #region implementation
        override public string ToString()
        {
            return ")";
        }
        #endregion


        #region abstractimplementation
        public override string BlockName { get { return "Close"; } }
        public override ParenType ParenType { get { return ParenType.Close; } }
        public override BlockType BlockType { get { return BlockType.Misc; } }
        public override string Description { get { return "Close code body"; } }
        public override string IconName { get { return "Close.png"; } }
        #endregion
    }

}

/*
 * Describes the builder block that opens a code body. It is a miscellaneous block of paren type
 * Open, with a fixed name, description and icon file.
 */
namespace JalnoTix.Builder
{
    public class OpenBlock : BuilderBlock
    {

        public OpenBlock() : base()
        {
        }

        public override string ToString()
        {
            // Renders as an opening paren followed by "body", matching the Open paren type rather
            // than the block name.
            return "(body";
        }

        #region members

        public override string BlockName
        {
            get { return "Open"; }
        }

        public override ParenType ParenType
        {
            get { return JalnoTix.Builder.ParenType.Open; }
        }

        public override BlockType BlockType
        {
            get { return Builder.BlockType.Misc; }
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

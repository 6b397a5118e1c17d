using System.Linq;

namespace JalnoTix.Builder
{
  /// <summary>
  /// Used for closing open script sections, like If statements. Must come at the end of the section to be closed.
  /// </summary>
  public class CloseBlock : BuilderBlock
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="CloseBlock"/> class.
    /// </summary>
    public CloseBlock() { /*Empty*/ }

    /// <summary>
    /// Returns the string that will be compiled for this block.
    /// </summary>
    public override string ToString()
    {
      // Ends whatever open section comes before it, such as an if from ConditionBlock or
      // RandomCondBlock.
      return ")";
    }

    /// <summary>
    /// The name used for the block. This name will be used when the block is listed in the browser.
    /// </summary>
    public override string BlockName
    {
      get { return "Close"; }
    }

    /// <value>
    /// How the block must be handled when being added to a script. This is generally handled by BuilderAction.
    /// </value>
    /// <seealso cref="JalnoTix.Builder.ParenType"/>
    /// <seealso cref="JalnoTix.BuilderAction"/>
    public override ParenType ParenType
    {
      // Close pairs with the most recent Open block in the tool.
      get { return ParenType.Close; }
    }

    /// <value>
    /// More descriptive name of the block, used as a form of organization for the blocks listed in a browser.
    /// </value>
    /// <seealso cref="JalnoTix.Builder.BlockType"/>
    public override BlockType BlockType
    {
      get { return BlockType.Misc; }
    }

    /// <summary>
    /// Description of the block. Present in both code and listed in a browser.
    /// </summary>
    public override string Description
    {
      get { return "Close code body"; }
    }

    /// <value>
    /// The image (from the Resources folder in the C# project) used to show up next to the block when listed in a browser.
    /// </value>
    public override string IconName
    {
      get { return "Close.png"; }
    }
  }
}

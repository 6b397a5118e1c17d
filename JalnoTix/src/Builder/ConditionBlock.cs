using System;
using System.Linq;

namespace JalnoTix.Builder
{
  /// <summary>
  /// Used for running code at an if statement.
  /// </summary>
  public class ConditionBlock : BuilderBlock
  {
    private String condition;

    /// <summary>
    /// The condition that the block will test for.
    /// </summary>
    public String Condition
    {
      get { return condition; }
      set { condition = value; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ConditionBlock"/> class.
    /// </summary>
    public ConditionBlock() : this("") { /*Empty*/ }

    /// <summary>
    /// Initializes a new instance of the <see cref="ConditionBlock"/> class with the specified condition.
    /// </summary>
    /// <param name="aCondition">The condition to place in the block.</param>
    public ConditionBlock(String aCondition)
    {
      condition = aCondition;
    }

    /// <summary>
    /// Returns the string that will be compiled for this block.
    /// </summary>
    public override string ToString()
    {
      // The if is left open and the condition text goes in as it is. A CloseBlock must follow
      // later to end the section.
      return "(if " + condition + " ";
    }

    /// <summary>
    /// The name used for the block. This name will be used when the block is listed in the browser, and when noting the block in-game.
    /// </summary>
    public override string BlockName
    {
      get { return "Cond"; }
    }

    /// <value>
    /// How the block must be handled when being added to a script. This is generally handled by BuilderAction.
    /// </value>
    /// <seealso cref="JalnoTix.Builder.ParenType"/>
    /// <seealso cref="JalnoTix.BuilderAction"/>
    public override ParenType ParenType
    {
      // Open marks a block that leaves a section unclosed until a Close block is added.
      get { return ParenType.Open; }
    }

    /// <value>
    /// More descriptive name of the block, used as a form of organization for the blocks listed in a browser.
    /// </value>
    /// <seealso cref="JalnoTix.Builder.BlockType"/>
    public override BlockType BlockType
    {
      get { return BlockType.Condition; }
    }

    /// <summary>
    /// Description of the block. This will be name listed in a browser.
    /// </summary>
    public override string Description
    {
      get { return "If " + condition; }
    }

    /// <value>
    /// The image (from the Resources folder in the C# project) used to show up next to the block when listed in a browser.
    /// </value>
    public override string IconName
    {
      get { return "If.png"; }
    }
  }
}

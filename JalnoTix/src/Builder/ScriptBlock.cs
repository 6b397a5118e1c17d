using System;
using System.Linq;

namespace JalnoTix.Builder
{
  /// <summary>
  /// Allows for saving of code from the Script Builder tool.
  /// </summary>
  public class ScriptBlock : BuilderBlock
  {
    private String scriptText;

    /// <summary>
    /// The text that the block will print as code.
    /// </summary>
    public String ScriptText
    {
      get { return scriptText; }
      set { scriptText = value; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ScriptBlock"/> class.
    /// </summary>
    public ScriptBlock() : this("") { /*Empty*/ }

    /// <summary>
    /// Initializes a new instance of the <see cref="ScriptBlock"/> class with the specified script text.
    /// </summary>
    /// <param name="aScriptText">The script text to place in the block.</param>
    public ScriptBlock(String aScriptText)
    {
      scriptText = aScriptText;
    }

    /// <summary>
    /// Returns the string that will be compiled for this block.
    /// </summary>
    public override string ToString()
    {
      // Wraps the text in a body. The closing paren sits on its own line so that a trailing
      // ;comment in the text cannot swallow it.
      return "(body ;script\n" + scriptText + "\n);end script";
    }

    /// <summary>
    /// The name used for the block. This name will be used when the block is listed in the browser, and when noting the block in-game.
    /// </summary>
    public override string BlockName
    {
      get { return "Script"; }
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
      get { return BlockType.Misc; }
    }

    /// <summary>
    /// Description of the block. This will be name listed in a browser.
    /// </summary>
    public override string Description
    {
      get { return "Script"; }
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

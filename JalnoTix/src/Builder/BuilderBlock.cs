namespace JalnoTix.Builder
{
  /// <summary>
  /// Base class for all blocks that can be placed in a script by the Script Builder tool.
  /// </summary>
  public abstract class BuilderBlock
  {
    /// <summary>
    /// The name used for the block when it is listed in the browser.
    /// </summary>
    public abstract string BlockName
    {
      // Names a block type in the browser list, separately from Description, which is per
      // instance.
      get;
    }

    /// <value>
    /// How the block must be handled when being added to a script.
    /// </value>
    public abstract ParenType ParenType
    {
      // Tells the tool whether a block opens a section, closes one, needs a following item or
      // stands alone.
      get;
    }

    /// <value>
    /// The kind of block, used to organize the blocks listed in a browser.
    /// </value>
    public abstract BlockType BlockType
    {
      get;
    }

    /// <summary>
    /// Description of the block.
    /// </summary>
    public abstract string Description
    {
      // Text shown for the block in the browser. A subclass may build it from its current
      // settings.
      get;
    }

    /// <value>
    /// The image used to show up next to the block when listed in a browser.
    /// </value>
    public abstract string IconName
    {
      get;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BuilderBlock"/> class.
    /// </summary>
    protected BuilderBlock() { /*Empty*/ }
  }
}

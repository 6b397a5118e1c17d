using System.Globalization;
using System.Linq;

namespace JalnoTix.Builder
{
  /// <summary>
  /// Used for testing randomness in a conditional, used for effects that trigger at random chances.
  /// </summary>
  class RandomCondBlock : BuilderBlock
  {
    private float min;
    private float max;
    private float threshold;

    /// <summary>
    /// Minimum random value this block can check for.
    /// </summary>
    public float Min
    {
      get { return min; }
      set { min = value; }
    }
    /// <summary>
    /// Maximum random value this block can check for.
    /// </summary>
    public float Max
    {
      get { return max; }
      set { max = value; }
    }
    /// <summary>
    /// The threshold at which random checks will return true.
    /// </summary>
    public float Threshold
    {
      get { return threshold; }
      set { threshold = value; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RandomCondBlock"/> class.
    /// </summary>
    public RandomCondBlock() : this(0.5f) { /*Empty*/ }

    /// <summary>
    /// Initializes a new instance of the <see cref="RandomCondBlock"/> class with the default min and max.
    /// </summary>
    /// <param name="aThreshold">The threshold of random values.</param>
    public RandomCondBlock(float aThreshold) : this(aThreshold, 0.0f, 1.0f) { /*Empty*/ }

    /// <summary>
    /// Initializes a new instance of the <see cref="RandomCondBlock"/> class with the provided max.
    /// </summary>
    /// <param name="aThreshold">The threshold to check for.</param>
    /// <param name="aMax">The max of the random value to check for.</param>
    public RandomCondBlock(float aThreshold, float aMax) : this(aThreshold, 0.0f, aMax) { /*Empty*/ }

    /// <summary>
    /// Initializes a new instance of the <see cref="RandomCondBlock"/> class with the provided min, max, and threshold.
    /// </summary>
    /// <param name="aThreshold">The threshold to check for.</param>
    /// <param name="aMinValue">The min value of the random value to check for.</param>
    /// <param name="aMaxValue">The max value of the random value to check for.</param>
    public RandomCondBlock(float aThreshold, float aMinValue, float aMaxValue)
    {
      min = aMinValue;
      max = aMaxValue;
      threshold = aThreshold;
    }

    /// <summary>
    /// Returns the string that will be compiled for this block.
    /// </summary>
    public override string ToString()
    {
      // Scales rand from [0, 1) into [min, max). For example min 2 and max 5 produce (+ 2 (* rand
      // 3)). The simpler forms are used when the range starts at 0 or is exactly 0 to 1. Numbers
      // are written with a dot whatever the culture, as the script reads them.
      if (min == 0)
      {
        if (max == 1)
          return "(if (> rand " + threshold.ToString(CultureInfo.InvariantCulture) + ") ";
        else
          return "(if (> (* rand " + max.ToString(CultureInfo.InvariantCulture) + ") " + threshold.ToString(CultureInfo.InvariantCulture) + ") ";
      }
      else
      {
        return "(if (> (+ " + min.ToString(CultureInfo.InvariantCulture) + " (* rand " + (max - min).ToString(CultureInfo.InvariantCulture) + ")) " + threshold.ToString(CultureInfo.InvariantCulture) + ") ";
      }
    }

    /// <summary>
    /// The name used for the block. This name will be used when the block is listed in the browser, and when noting the block in-game.
    /// </summary>
    public override string BlockName
    {
      get { return "Rand Cond"; }
    }

    /// <value>
    /// How the block must be handled when being added to a script. This is generally handled by BuilderAction.
    /// </value>
    /// <seealso cref="JalnoTix.Builder.ParenType"/>
    /// <seealso cref="JalnoTix.BuilderAction"/>
    public override ParenType ParenType
    {
      get { return ParenType.NeedsItem; }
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
      // Gives text such as "If random 0-1 > 0.5".
      get { return "If random " + min + "-" + max + " > " + threshold; }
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

/*
 * Builds an open "if" form that compares a random draw, scaled into the range min to max, against
 * a threshold. ToString picks the shortest text for the range and writes every number with the
 * invariant culture. Like ConditionBlock, the form is left open for a closing block.
 */
using System.Globalization;

namespace DorviRa.Builder.BlockTypes
{
    class RandomCondBlock : BuilderBlock
    {
        private float min;
        private float max;
        private float threshold;

        public float Min { get { return min; } set { min = value; } }
        public float Max { get { return max; } set { max = value; } }
        public float Threshold { get { return threshold; } set { threshold = value; } }

        public RandomCondBlock() : this(0.5f) { }

        public RandomCondBlock(float aThreshold) : this(aThreshold, 0.0f, 1.0f) { }

        /// <summary>
        /// Here the second parameter is the maximum and the minimum stays 0, unlike the
        /// three-argument order of threshold, min, max.
        /// </summary>
        public RandomCondBlock(float aThreshold, float aMax) : this(aThreshold, 0.0f, aMax) { }

        public RandomCondBlock(float aThreshold, float aMinValue, float aMaxValue)
        {
            min = aMinValue;
            max = aMaxValue;
            threshold = aThreshold;
        }

        public override string ToString()
        {
            // Example: min 0, max 1, threshold 0.5 gives "(if (> rand 0.5) "; min 2, max 5,
            // threshold 3 takes the last branch and gives "(if (> (+ 2 (* rand 3)) 3) ", the width
            // max - min being computed here.
            if (min == 0.0)
            {
                if (max == 1.0)
                    return "(if (> rand " + threshold.ToString(CultureInfo.InvariantCulture) + ") ";
                else
                    return "(if (> (* rand " + max.ToString(CultureInfo.InvariantCulture) + ") " + threshold.ToString(CultureInfo.InvariantCulture) + ") ";
            }
            else
            {
                // Floats are written with a dot whatever the culture, as the script reads them.
                return "(if (> (+ " + min.ToString(CultureInfo.InvariantCulture) + " (* rand " + (max - min).ToString(CultureInfo.InvariantCulture) + ")) " + threshold.ToString(CultureInfo.InvariantCulture) + ") ";
            }
        }

        public override string BlockName { get { return "Rand Cond"; } }
        public override ParenType ParenType { get { return ParenType.Open; } }
        public override BlockType BlockType { get { return BlockType.Condition; } }
        /// <summary>
        /// Unlike ToString, this text formats the floats with the current culture.
        /// </summary>
        public override string Description { get { return "If random " + min + "-" + max + " > " + threshold; } }
        public override string IconName { get { return "If.png"; } }
    }
}

/*
 * Tells ScriptBuilder whether a block opens a body, closes one or stands alone.
 */
namespace DorviRa.Builder.BlockTypes
{
    public enum ParenType
    {
        SelfContained,
        Open,
        Close,
    }
}

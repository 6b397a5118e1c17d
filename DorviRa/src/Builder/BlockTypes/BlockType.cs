namespace DorviRa.Builder.BlockTypes
{
    /// <summary>
    /// Category a builder block reports; OpenBlock is Misc, RandomCondBlock Condition.
    /// </summary>
    public enum BlockType
    {
        Misc,
        Condition,
        Loop,
        Variable,
    }
}

namespace JalnoTix.Builder
{
    /// <summary>
    /// The category a builder block belongs to.
    /// </summary>
    public enum BlockType
    {
        Misc, 
        Condition,

        Loop,
        Variable
    }
}

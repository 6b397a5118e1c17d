namespace JalnoTix.Builder
{
    /// <summary>
    /// Says how many nodes a block needs and whether it opens or closes a body.
    /// </summary>
    public enum ParenType
    {
        /// <summary>
        /// Function does not need any subfunction nodes.
        /// E.g. output or other functions with hardcoded node value.
        /// </summary>
        SelfContained,

        /// <summary>
        /// This function needs a minimum of 1 node to function.
        /// Example: while &lt;condition&gt; &lt;body&gt; ...
        /// </summary>
        NeedsItem,

        /// <summary>
        /// Place to fill out behavior function; the body of code.
        /// </summary>
        Open,

        /// <summary>
        /// Close of an Open paren type.
        /// </summary>
        Close
    }
}

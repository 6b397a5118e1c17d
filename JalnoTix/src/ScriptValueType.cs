using System;

namespace JalnoTix
{
    /// <summary>
    /// Only Number and String take part in arithmetic and comparison.
    /// </summary>
    public enum ScriptValueType
    {
        Number,
        String,
        Delegate,
        Object,
        Function,
        FunctionCall,
        Variable,
        Type
    }
}

/*
 * The kinds of compiled node and value that CompilerInstruction.Evaluate dispatches on.
 */
using System;

namespace DorviRa
{
    public enum ScriptValueType
    {
        Number,
        String,
        Delegate,
        Object,
        Function,
        FunctionCall,
        Variable,
        Type,
    }
}

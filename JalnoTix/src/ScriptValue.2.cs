using System;

namespace JalnoTix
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
        Type
    }

    /// <summary>
    /// Receives its arguments as compiled instructions and returns a single script value.
    /// </summary>
    internal delegate ScriptValue ScriptFunctionDelegate(CompilerInstruction[] aArgs);
}

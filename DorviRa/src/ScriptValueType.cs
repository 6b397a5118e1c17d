using System;

namespace DorviRa
{
    public enum ScriptValueType
    {
        Number,
        String,
        Delegate,
        /// <summary>
        /// Function marks a defun, FunctionCall a call to one, Delegate a builtin.
        /// </summary>
        Object,
        Function,
        FunctionCall,
        Variable,
        Type,
    }
}

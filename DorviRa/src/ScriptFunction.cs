/*
 * Pairs a script-visible name with the built-in delegate that GetFunction returns for it.
 */
using DorviRa.Builder.BlockTypes;

namespace DorviRa
{
    internal class ScriptFunction
    {
        internal ScriptFunctionDelegate function;
        internal string functionName;

        public ScriptFunction(string aName, ScriptFunctionDelegate aDelegate)
        {
            functionName = aName;
            function = aDelegate;
        }
    }
}

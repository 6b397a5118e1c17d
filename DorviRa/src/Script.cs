/*
 * A compiled script ready to run. Run evaluates the top-level statements through the head
 * instruction, and CallFunction runs one compiled function by name with arguments from the host.
 * Parameter variables belong to the compiled tree, so values set by CallFunction stay in them
 * after the call.
 */
using DorviRa.Builder.BlockTypes;

namespace DorviRa
{
    public class Script
    {
        private ScriptVariable[] executionVariables;

        private CompiledFunction[] functions;

        private CompilerInstruction instructions;

        private string scriptText;

        internal Script(string aScript, CompilerInstruction aIns, ScriptVariable[] aLocalVariables, CompiledFunction[] aFunctions)
        {
            scriptText = aScript;
            instructions = aIns;
            executionVariables = aLocalVariables;
            functions = aFunctions;
        }

        public ScriptValue Run()
        {
            ScriptValue result = new ScriptValue(0);

            // The head normally holds the body built-in, which runs the top-level statements in
            // order.
            instructions.Evaluate(ref result);

            return result;
        }

        public ScriptValue CallFunction(string aFunctionName)
        {
            return CallFunction(aFunctionName, null);
        }

        public ScriptValue CallFunction(string aFunctionName, params object[] aArguments)
        {
            ScriptValue result = new ScriptValue(0);

            for (int i = 0; i < functions.Length; i++)
            {
                if (functions[i].name == aFunctionName)
                {
                    // A count mismatch only raises OnRuntimeError; execution continues into the
                    // binding loop below.
                    if (aArguments != null)
                        if (aArguments.Length != functions[i].arguments.Length)
                            DorviRaCompiler.Inst.ThrowException("Invalid number of arguments provided to function " + aFunctionName + "!");

                    // With null arguments, as from the one-parameter overload, the parameters keep
                    // whatever values they last held.
                    if (aArguments != null)
                        for (int a = 0; a < aArguments.Length; a++)
                            functions[i].arguments[a].value = new ScriptValue(aArguments[a]);

                    // The parameter children are skipped; the result is the value of the last body
                    // statement.
                    for (int j = functions[i].arguments.Length; j < functions[i].rootInstruction.instructions.Length; j++)
                        functions[i].rootInstruction.instructions[j].Evaluate(ref result);

                    break;
                }
            }

            // An unknown function name returns the starting value without reporting anything.
            return result;
        }
    }
}

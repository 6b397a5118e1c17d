using System.Collections.Generic;

namespace JalnoTix
{
    public class FScript
    {
        private ScriptCore core;
        private ScriptCore defaultCore;

        private CompiledFunction[] functions;
        private CompilerInstruction instructions;
        private string scriptText;

        internal FScript(string aScript, CompilerInstruction aIns, ScriptVariable[] aLocalVariables, CompiledFunction[] aFunctions)
        {
            scriptText = aScript;
            instructions = aIns;
            functions = aFunctions;
            core = new ScriptCore(aLocalVariables);
            // Both cores get their own dictionary over the same ScriptVariable objects, so the
            // default core follows whatever runs change.
            defaultCore = new ScriptCore(aLocalVariables);
        }

        /// <summary>
        /// Evaluates the script for a given script instance.
        /// </summary>
        /// <returns>The return value of the evaluated script.</returns>
        public ScriptValue Run()
        {
            return instructions.Evaluate();
        }

        /// <summary>
        /// Executes a function inside of this script.
        /// </summary>
        /// <param name="aFunctionName">Name of the function to execute.</param>
        /// <returns>Returns the value of the function.</returns>
        public ScriptValue CallFunction(string aFunctionName)
        {
            return CallFunction(aFunctionName, null);
        }

        /// <summary>
        /// Executes a function inside of this script.
        /// </summary>
        /// <param name="aFunctionName">Name of the function to execute.</param>
        /// <param name="aArguments">List of arguments to provide to the function.</param>
        /// <returns>Returns the value of the function.</returns>
        public ScriptValue CallFunction(string aFunctionName, params object[] aArguments)
        {
            ScriptValue funVal = new ScriptValue(0);
            //Find the function name then call it.
            for (int i = 0; i < functions.Length; i++)
            {
                if (functions[i].name == aFunctionName)
                {
                    // Argument values are assigned into the shared parameter variables, so calls
                    // are not reentrant. When aArguments is null, the previous values are left as
                    // they were.
                    if (aArguments != null && aArguments.Length != functions[i].arguments.Length)
                        JalnoTixCompiler.Inst.ThrowException("Invalid number of arguments provided to function " + aFunctionName + "!");
                    if (aArguments != null)
                    {
                        for (int j = 0; j < aArguments.Length; j++)
                        {
                            functions[i].arguments[j].value = new ScriptValue(aArguments[j]);
                        }
                    }
                    if (functions[i].rootInstruction.instructions != null)
                    {
                        // The leading instructions are the parameter declarations, so the body
                        // starts after them.
                        for (int j = functions[i].arguments.Length; j < functions[i].rootInstruction.instructions.Length; j++)
                        {
                            funVal = functions[i].rootInstruction.instructions[j].Evaluate();
                        }
                    }
                    break;
                }
            }
            return funVal;
        }

        /// <summary>
        /// Creates a new Script Core based upon the default core of this script.
        /// </summary>
        /// <returns>Returns a new Script Core with all of the default core's variables.</returns>
        public ScriptCore GetDefaultCore()
        {
            return new ScriptCore(defaultCore);
        }

        /// <summary>
        /// Copies this scripts internal script core to the provided core.
        /// </summary>
        /// <param name="aCore">Script Core to copy this one to.</param>
        public void GetCore(ref ScriptCore aCore)
        {
            aCore.Copy(core);
        }

        /// <summary>
        /// Copies the provided script core to this script's internal core.
        /// </summary>
        /// <param name="aCore">Script Core to copy.</param>
        public void SetCore(ScriptCore aCore)
        {
            core.Copy(aCore);
        }
    }
}

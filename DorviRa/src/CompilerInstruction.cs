/*
 * A node of the compiled tree: value says what the node is, and instructions holds its compiled
 * children. Evaluate dispatches on the value's type. It copies literals and variable contents, and
 * it passes the unevaluated children to built-in delegates, which decide what to evaluate. It runs
 * user-defined functions by binding arguments to the parameter variables and then evaluating the
 * body.
 */
using System;

namespace DorviRa
{
    internal class CompilerInstruction
    {
        /// <summary>
        /// Set by GetScriptValue to a literal, a built-in delegate, a variable, a function
        /// definition or a function call.
        /// </summary>
        internal ScriptValue value;
        /// <summary>
        /// Null for a leaf.
        /// </summary>
        internal CompilerInstruction[] instructions;

        /// <summary>
        /// Writes the result through the ref, so a caller can evaluate straight into its register.
        /// </summary>
        public void Evaluate(ref ScriptValue aResult)
        {
            switch (value.type)
            {
                case ScriptValueType.Number:
                    aResult = new ScriptValue(value);
                    break;

                case ScriptValueType.String:
                    aResult = new ScriptValue(value);
                    break;

                case ScriptValueType.Delegate:
                    ScriptFunctionDelegate func = (ScriptFunctionDelegate)value.value;
                    // The delegate receives the child nodes unevaluated, so a built-in such as if
                    // or while controls which children run and how often.
                    aResult = func(instructions);
                    break;

                case ScriptValueType.Variable:
                    ScriptVariable v = (ScriptVariable)value.value;
                    aResult = new ScriptValue(v.value);
                    break;

                case ScriptValueType.FunctionCall:
                    CompiledFunction f = (CompiledFunction)value.value;

                    // Every argument is evaluated before any parameter is set, and the caller's
                    // parameter values are swapped back in after the call, so a recursive call
                    // does not overwrite them.
                    ScriptValue[] args = new ScriptValue[f.arguments.Length];
                    for (int i = 0; i < f.arguments.Length; i++)
                    {
                        args[i] = new ScriptValue(0);
                        // The call site must supply at least as many child nodes as the function
                        // has parameters.
                        instructions[i].Evaluate(ref args[i]);
                    }

                    for (int i = 0; i < f.arguments.Length; i++)
                    {
                        ScriptValue callerValue = f.arguments[i].value;
                        f.arguments[i].value = args[i];
                        args[i] = callerValue;
                    }

                    // The function node's first arguments.Length children are its parameters, so
                    // the body starts after them. Each statement writes aResult, so the call
                    // yields the value of the last one.
                    for (int i = f.arguments.Length; i < f.rootInstruction.instructions.Length; i++)
                        f.rootInstruction.instructions[i].Evaluate(ref aResult);

                    for (int i = 0; i < f.arguments.Length; i++)
                        f.arguments[i].value = args[i];

                    break;

                default:
                    // Object, Function and Type nodes land here; ThrowException only raises
                    // OnRuntimeError, so aResult keeps its previous value.
                    DorviRaCompiler.Inst.ThrowException("Unsupported ScriptValueType was evaluated! " + value);
                    break;
            }
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }
}

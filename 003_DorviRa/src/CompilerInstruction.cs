using System;

namespace DorviRa
{
    internal class CompilerInstruction
    {
        internal ScriptValue value;
        internal CompilerInstruction[] instructions;

        /// <summary>
        /// Writes the result through the ref, so FunctionCall stores argument values straight into
        /// the callee's parameter variables.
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
                    aResult = func(instructions);
                    break;

                case ScriptValueType.Variable:
                    ScriptVariable v = (ScriptVariable)value.value;
                    aResult = new ScriptValue(v.value);
                    break;

                case ScriptValueType.FunctionCall:
                    CompiledFunction f = (CompiledFunction)value.value;

                    // Arguments are evaluated into shared variables, so a recursive call
                    // overwrites the caller's parameters.
                    for (int i = 0; i < f.arguments.Length; i++)
                        instructions[i].Evaluate(ref f.arguments[i].value);

                    // Statement results are chained into aResult, leaving the last one as the
                    // call's value.
                    for (int i = f.arguments.Length; i < f.rootInstruction.instructions.Length; i++)
                        f.rootInstruction.instructions[i].Evaluate(ref aResult);

                    break;

                default:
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

/*
 * Pairs a function name with its root instruction and derives the parameter list from it: the
 * leading child instructions whose stored values are variables become the arguments, stopping at
 * the first non-variable child, so children x, y, then (+ x y) give two parameters.
 */
namespace DorviRa
{
    class CompiledFunction
    {
        internal string name;
        internal CompilerInstruction rootInstruction;
        internal ScriptVariable[] arguments;

        public CompiledFunction(string aName, CompilerInstruction aRootInstruction)
        {
            name = aName;
            rootInstruction = aRootInstruction;

            //move args
            int c = 0;
            while (c < rootInstruction.instructions.Length && rootInstruction.instructions[c].value.type == ScriptValueType.Variable)
                c++;

            arguments = new ScriptVariable[c];
            
            for (int i = 0; i < c; i++)
            {
                arguments[i] = (ScriptVariable)rootInstruction.instructions[i].value.value;
            }
        }
    }
}

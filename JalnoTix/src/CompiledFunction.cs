/*
 * Holds a named user function whose leading variable children of the root are its parameters and
 * the rest its body; with children a, b and one call, arguments has two entries and evaluation
 * starts at index 2.
 */
namespace JalnoTix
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
      int funArgCount = 0;
      if (rootInstruction.instructions != null)
      {
        while (funArgCount < rootInstruction.instructions.Length &&
          rootInstruction.instructions[funArgCount].value.type == ScriptValueType.Variable)
        {
          funArgCount++;
        }
      }
      arguments = new ScriptVariable[funArgCount];
      for (int j = 0; j < funArgCount; j++)
      {
        arguments[j] = (ScriptVariable)rootInstruction.instructions[j].value.value;
      }
    }
  }
}

using System;

namespace JalnoTix
{
  class CompilerInstruction
  {
    internal ScriptValue value;
    internal CompilerInstruction[] instructions;

    public ScriptValue Evaluate()
    {
      ScriptValue evalValue = new ScriptValue(0);
      switch (value.type)
      {
        case ScriptValueType.Number:
        case ScriptValueType.String:
          // Literals are copied so that a builtin changing its result cannot change the compiled
          // constant.
          evalValue = new ScriptValue(value);
          break;
        case ScriptValueType.Delegate:
          ScriptFunctionDelegate del = (ScriptFunctionDelegate)value.value;
					evalValue = del (instructions);
          break;
        case ScriptValueType.Variable:
          // Returns the variable's current ScriptValue, not a copy.
          evalValue = ((ScriptVariable)value.value).value;
          break;
        case ScriptValueType.FunctionCall:
          CompiledFunction compFunc = (CompiledFunction)value.value;
          //Set the values for all the arguments
          ScriptValue[] argValues = new ScriptValue[compFunc.arguments.Length];
          for (int i = 0; i < compFunc.arguments.Length; i++)
          {
            // Every argument is evaluated before any is assigned, and the caller's values are
            // swapped back in after the call, so a recursive call does not overwrite them.
            argValues[i] = instructions[i].Evaluate();
          }
          for (int i = 0; i < compFunc.arguments.Length; i++)
          {
            ScriptValue callerValue = compFunc.arguments[i].value;
            compFunc.arguments[i].value = argValues[i];
            argValues[i] = callerValue;
          }
          //Now run all the instructions
          for (int i = compFunc.arguments.Length; i < compFunc.rootInstruction.instructions.Length; i++)
          {
            evalValue = compFunc.rootInstruction.instructions[i].Evaluate();
          }
          for (int i = 0; i < compFunc.arguments.Length; i++)
            compFunc.arguments[i].value = argValues[i];
          break;
        default:
          JalnoTixCompiler.Inst.ThrowException("Unsupported ScriptValueType was evaluated! " + value);
          break;
      }
      return evalValue;
    }

    public override string ToString()
    {
      return value.ToString();
    }
  }
}

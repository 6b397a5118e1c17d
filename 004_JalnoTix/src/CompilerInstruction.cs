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
          for (int i = 0; i < compFunc.arguments.Length; i++)
          {
            // Arguments are evaluated and assigned one at a time, so a later argument sees the
            // earlier ones already set.
            compFunc.arguments[i].value = instructions[i].Evaluate();
          }
          //Now run all the instructions
          for (int i = compFunc.arguments.Length; i < compFunc.rootInstruction.instructions.Length; i++)
          {
            evalValue = compFunc.rootInstruction.instructions[i].Evaluate();
          }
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

/*
 * Implements the script's built-in operations as static functions that each get their argument
 * instructions unevaluated and decide what to evaluate and when. That is what lets If, While and
 * For evaluate a branch or body only when needed, while arithmetic folds every argument in order.
 * Comparisons and logic return the shared one or zero, and If, While and For treat any value
 * larger than zero as true. Set, Get, New and Call read some arguments as raw values instead of
 * evaluating them, and reach .NET members through reflection.
 */
using System;
using System.Reflection;

namespace JalnoTix
{
  internal static class BuiltinFunctions
  {
    /// <summary>
    /// Folds left: the first argument's value is combined with each later one in turn, so at least
    /// one argument is needed because aArgs[0] is always read.
    /// </summary>
    internal static ScriptValue Add(CompilerInstruction[] aArgs)
    {
      ScriptValue val = new ScriptValue(0);
			ScriptValue retVal = new ScriptValue(0);
			val = aArgs [0].Evaluate();
			for (int i = 1; i < aArgs.Length; i++)
			{
				retVal = aArgs [i].Evaluate();
				val.Add(ref retVal);
			}
      return val;
    }
    /// <summary>
    /// Same left fold, so (- 10 3 2) works as (10 - 3) - 2 = 5; a single argument comes back as it
    /// is.
    /// </summary>
    internal static ScriptValue Subtract(CompilerInstruction[] aArgs)
    {
      ScriptValue val = new ScriptValue(0);
      ScriptValue retVal = new ScriptValue(0);
      val = aArgs[0].Evaluate();
      for (int i = 1; i < aArgs.Length; i++)
      {
        retVal = aArgs[i].Evaluate();
        val.Subtract(ref retVal);
      }
      return val;
    }
    internal static ScriptValue Multiply(CompilerInstruction[] aArgs)
    {
      ScriptValue val = new ScriptValue(0);
      ScriptValue retVal = new ScriptValue(0);
      val = aArgs[0].Evaluate();
      for (int i = 1; i < aArgs.Length; i++)
      {
        retVal = aArgs[i].Evaluate();
        val.Multiply(ref retVal);
      }
      return val;
    }
    internal static ScriptValue Divide(CompilerInstruction[] aArgs)
    {
      ScriptValue val = new ScriptValue(0);
			ScriptValue retVal = new ScriptValue(0);
			val = aArgs [0].Evaluate();
			for (int i = 1; i < aArgs.Length; i++)
			{
				retVal = aArgs [i].Evaluate();
				val.Divide(ref retVal);
			}
      return val;
    }
    /// <summary>
    /// Reads the argument as a float, computes in double precision and stores the result back as a
    /// float; arguments after the first are ignored.
    /// </summary>
    internal static ScriptValue Sqrt(CompilerInstruction[] aArgs)
    {
      ScriptValue val = new ScriptValue(0);
			val = aArgs [0].Evaluate();
			float fValue = val.GetAsFloat();
			val.value = (float)Math.Sqrt(fValue);
      return val;
    }
    internal static ScriptValue Sin(CompilerInstruction[] aArgs)
    {
      ScriptValue val = new ScriptValue(0);
			val = aArgs [0].Evaluate();
			float fValue = val.GetAsFloat();
			val.value = (float)Math.Sin(fValue);
      return val;
    }
    internal static ScriptValue Cos(CompilerInstruction[] aArgs)
    {
      ScriptValue val = new ScriptValue(0);
			val = aArgs [0].Evaluate();
			float fValue = val.GetAsFloat();
			val.value = (float)Math.Cos(fValue);
      return val;
    }
    /// <summary>
    /// The first argument is the base and the second the exponent, so 2 and 3 give 8.
    /// </summary>
    internal static ScriptValue Pow(CompilerInstruction[] aArgs)
    {
      ScriptValue val = new ScriptValue(0);
			ScriptValue expVal = new ScriptValue(0);
			val = aArgs [0].Evaluate();
			expVal = aArgs [1].Evaluate();
			float fVal = val.GetAsFloat();
			float fExp = expVal.GetAsFloat();
			val.value = (float)Math.Pow(fVal, fExp);
      return val;
    }
    /// <summary>
    /// Only the first two arguments are evaluated and any extra ones are ignored; the result is the
    /// shared one or zero.
    /// </summary>
    internal static ScriptValue LargerThan(CompilerInstruction[] aArgs)
    {
			ScriptValue val = new ScriptValue(0);
			ScriptValue retVal = new ScriptValue(0);
			val = aArgs [0].Evaluate();
			retVal = aArgs [1].Evaluate();
			if (val.LargerThan(ref retVal))
				return one;
			else
				return zero;
    }
    internal static ScriptValue LessThan(CompilerInstruction[] aArgs)
    {
			ScriptValue val = new ScriptValue(0);
			ScriptValue retVal = new ScriptValue(0);
			val = aArgs [0].Evaluate();
			retVal = aArgs [1].Evaluate();
			if (val.LessThan(ref retVal))
				return one;
			else
				return zero;
    }
    internal static ScriptValue LargerThanEq(CompilerInstruction[] aArgs)
    {
			ScriptValue val = new ScriptValue(0);
			ScriptValue retVal = new ScriptValue(0);
			val = aArgs [0].Evaluate();
			retVal = aArgs [1].Evaluate();
			if (val.LargerThanEq(ref retVal))
				return one;
			else
				return zero;
    }
    internal static ScriptValue LessThanEq(CompilerInstruction[] aArgs)
    {
			ScriptValue val = new ScriptValue(0);
			ScriptValue retVal = new ScriptValue(0);
			val = aArgs [0].Evaluate();
			retVal = aArgs [1].Evaluate();
			if (val.LessThanEq(ref retVal))
				return one;
			else
				return zero;
    }
    internal static ScriptValue EqualTo(CompilerInstruction[] aArgs)
    {
			ScriptValue val = new ScriptValue(0);
			ScriptValue retVal = new ScriptValue(0);
			val = aArgs [0].Evaluate();
			retVal = aArgs [1].Evaluate();
			if (val.IsEqual(ref retVal))
				return one;
			else
				return zero;
    }
    internal static ScriptValue NotEqualTo(CompilerInstruction[] aArgs)
    {
			ScriptValue val = new ScriptValue(0);
			ScriptValue retVal = new ScriptValue(0);
			val = aArgs [0].Evaluate();
			retVal = aArgs [1].Evaluate();
			if (val.IsNotEqual(ref retVal))
				return one;
			else
				return zero;
    }
    /// <summary>
    /// Both operands are evaluated before IsAnd is asked, so the second is not skipped even when
    /// the first already decides the result.
    /// </summary>
    internal static ScriptValue And(CompilerInstruction[] aArgs)
    {
			ScriptValue val = new ScriptValue(0);
			ScriptValue retVal = new ScriptValue(0);
			val = aArgs [0].Evaluate();
			retVal = aArgs [1].Evaluate();
			if (val.IsAnd(ref retVal))
				return one;
			else
				return zero;
    }
    internal static ScriptValue Or(CompilerInstruction[] aArgs)
    {
			ScriptValue val = new ScriptValue(0);
			ScriptValue retVal = new ScriptValue(0);
			val = aArgs [0].Evaluate();
			retVal = aArgs [1].Evaluate();
			if (val.IsOr(ref retVal))
				return one;
			else
				return zero;
    }
    /// <summary>
    /// In the two-argument form the first instruction's raw value must be a ScriptVariable and is
    /// not evaluated; returning that variable reference is what lets For use a set as its first
    /// argument.
    /// </summary>
    internal static ScriptValue Set(CompilerInstruction[] aArgs)
    {
      ScriptValue ret = new ScriptValue(0);
      if (aArgs.Length == 2)
      {
        ret = aArgs[1].Evaluate();
        ((ScriptVariable)aArgs[0].value.value).value = ret;
        return aArgs[0].value;
      }
      else if (aArgs.Length == 3)
      {
        // The three-argument form sets the property named by the second argument's raw string on
        // the object the variable holds, giving it the raw value of the evaluated third argument.
        ret = aArgs[2].Evaluate();
        ScriptVariable variable = ((ScriptVariable)aArgs[0].value.value);
        PropertyInfo prop = variable.value.value.GetType().GetProperty((String)aArgs[1].value.value);
        prop.SetValue(variable.value.value, ret.value, null);
        return ret;
      }
      JalnoTixCompiler.Inst.ThrowException("Can only call 'set' with 2 or 3 arguments!");
      return zero;
    }
    /// <summary>
    /// Neither argument is evaluated: the property is read from a variable's stored object, or else
    /// from the first argument's raw value, and the result is wrapped in a new ScriptValue.
    /// </summary>
    internal static ScriptValue Get(CompilerInstruction[] aArgs)
    {
      Object target = null;
      if (aArgs[0].value.type == ScriptValueType.Variable)
      {
        target = ((ScriptVariable)aArgs[0].value.value).value.value;
      }
      else target = aArgs[0].value.value;
      PropertyInfo prop = target.GetType().GetProperty((String)aArgs[1].value.value);
      object propVal = prop.GetValue(target, null);
      ScriptValue returnVal = new ScriptValue(propVal);
      return returnVal;
    }
    /// <summary>
    /// The first argument's raw value must be a Type and the rest are passed as raw values without
    /// evaluation; the constructor is picked by their runtime types.
    /// </summary>
    internal static ScriptValue New(CompilerInstruction[] aArgs)
    {
      Object[] invokeArgs = new Object[aArgs.Length - 1];
      Type[] argTypes = new Type[aArgs.Length - 1];
      for (int i = 0; i < aArgs.Length - 1; i++)
      {
        invokeArgs[i] = aArgs[i + 1].value.value;
        argTypes[i] = invokeArgs[i].GetType();
      }
      Type type = ((Type)aArgs[0].value.value);
      ConstructorInfo constr =  type.GetConstructor(argTypes);
      Object newObj = constr.Invoke(invokeArgs);
      return new ScriptValue(0) {type=ScriptValueType.Object, value=newObj };
    }
    internal static ScriptValue Call(CompilerInstruction[] aArgs)
    {
      ScriptValue ret = new ScriptValue(0);
      // Methods are looked up by name alone. For a variable the call is on its object, for a type
      // it is static; either way variable arguments are first replaced by their values.
      if (aArgs[0].value.type == ScriptValueType.Variable)
      {
				ScriptVariable target = (ScriptVariable)aArgs[0].value.value;
				MethodInfo method = target.value.value.GetType().GetMethod((String)aArgs[1].value.value);
				Object[] invokeArgs = CallArguments(aArgs);
				return new ScriptValue(method.Invoke(target.value.value, invokeArgs));
      }
      else if (aArgs[0].value.type == ScriptValueType.Type)
      {
				Type targetType = (Type)aArgs[0].value.value;
				MethodInfo method = targetType.GetMethod((String)aArgs[1].value.value);
				Object[] invokeArgs = CallArguments(aArgs);
				return new ScriptValue(method.Invoke(null, invokeArgs));
			}
      JalnoTixCompiler.Inst.ThrowException("Can only call 'call' with a variable or a type as the first argument!");
      return zero;
    }
    /// <summary>
    /// The arguments after the target and the method name, with variable arguments replaced by
    /// their values.
    /// </summary>
    private static Object[] CallArguments(CompilerInstruction[] aArgs)
    {
      Object[] invokeArgs = new Object[aArgs.Length - 2];
      for (int i = 2; i < aArgs.Length; i++)
      {
        if (aArgs[i].value.type == ScriptValueType.Variable)
          invokeArgs[i - 2] = ((ScriptVariable)aArgs[i].value.value).value.value;
        else
          invokeArgs[i - 2] = aArgs[i].value.value;
      }
      return invokeArgs;
    }
    /// <summary>
    /// A condition of 0 or below is false; the optional third argument is the else branch, and a
    /// false condition with no else returns zero.
    /// </summary>
    internal static ScriptValue If(CompilerInstruction[] aArgs)
    {
			ScriptValue val = new ScriptValue(0);
			ScriptValue retVal = new ScriptValue(0);
			val = aArgs [0].Evaluate();
			if (val.LargerThan(ref zero))
			{
				retVal = aArgs [1].Evaluate();
				return retVal;
			}
			else if (aArgs.Length > 2)
			{
				retVal = aArgs [2].Evaluate();
				return retVal;
			}
			return zero;
    }
    /// <summary>
    /// Returns the last argument's result, or 0 when there are no arguments.
    /// </summary>
    internal static ScriptValue Body(CompilerInstruction[] aArgs)
    {
			ScriptValue retVal = new ScriptValue(0);
			for (int i = 0; i < aArgs.Length; i++)
			{
				retVal = aArgs [i].Evaluate();
			}
			return retVal;
    }
    /// <summary>
    /// The condition is checked before each pass and only aArgs[1] is the body; if it never runs, 0
    /// is returned.
    /// </summary>
    internal static ScriptValue While(CompilerInstruction[] aArgs)
    {
      ScriptValue val = aArgs[0].Evaluate();
      ScriptValue retVal = new ScriptValue(0);
      while (val.LargerThan(ref zero))
      {
        retVal = aArgs[1].Evaluate();
        val = aArgs[0].Evaluate();
      }
      return retVal;
    }
    /// <summary>
    /// Takes init, test, step, then any number of body statements; the init result must carry a
    /// ScriptVariable, as set returns. The step is evaluated once, then added after each pass
    /// before the test is rechecked: with the variable at 0, step 1 and a test of less than 3, the
    /// body runs for 0, 1 and 2.
    /// </summary>
    internal static ScriptValue For(CompilerInstruction[] aArgs)
    {
			ScriptValue val = new ScriptValue(0);
			val = aArgs [0].Evaluate();
			ScriptVariable loopVar = (ScriptVariable)val.value;
			ScriptValue test = new ScriptValue(0);
			ScriptValue step = new ScriptValue(0);
			ScriptValue retVal = new ScriptValue(0);
			test = aArgs [1].Evaluate();
			step = aArgs [2].Evaluate();
			while (test.LargerThan(ref zero))
			{
				for (int i = 3; i < aArgs.Length; i++)
				{
					retVal = aArgs [i].Evaluate();
				}
				loopVar.value.Add(ref step);
				test = aArgs [1].Evaluate();
			}
			return retVal;
    }
    /// <summary>
    /// Ignores its arguments and returns a float in [0, 1) from the one shared Random.
    /// </summary>
    internal static ScriptValue Rand(CompilerInstruction[] aArgs)
    {
      ScriptValue val = new ScriptValue((float)r.NextDouble());
      return val;
    }
    /// <summary>
    /// A variable-typed result prints the variable's stored value; the return is the instruction's
    /// own value, not the evaluated one.
    /// </summary>
    internal static ScriptValue Print(CompilerInstruction[] aArgs)
    {
			ScriptValue val = new ScriptValue(0);
			val = aArgs [0].Evaluate();
			if (val.type == ScriptValueType.Variable)
				Console.WriteLine(((ScriptVariable)val.value).value.value.ToString());
			else
				Console.WriteLine (val.value.ToString());
			return aArgs [0].value;
    }

    /// <summary>
    /// If, While and For pass zero by reference to LargerThan as the false threshold.
    /// </summary>
    private static ScriptValue zero = new ScriptValue(0);
    private static ScriptValue one = new ScriptValue(1);
    private static Random r = new Random();
  }
}

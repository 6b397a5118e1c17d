/*
 * Implements the interpreter's built-in operations, each receiving its argument instructions
 * unevaluated and choosing which to evaluate and when. Arithmetic folds the arguments left to
 * right into the first one's value, comparisons and logic return int 1 or 0, and control flow
 * re-evaluates instructions to branch and loop. Set, Get, New and Call reach .NET objects through
 * reflection, reading targets and names from the instructions' stored values rather than
 * evaluating them. Type errors are reported through DorviRaCompiler.Inst.ThrowException.
 */
using System;
using System.Reflection;

namespace DorviRa
{
    //function declarations, all called with an array of compilerinstructions
    static class BuiltinFunctions
    {
        //primitive arithmetic
        internal static ScriptValue Add(CompilerInstruction[] aArgs)
        {
            // The first argument's result is the running total, so at least one argument is
            // required; (+ 1 2.5 3) goes int 1, then float 3.5, then float 6.5. A string first
            // argument turns the fold into concatenation.
            ScriptValue total = new ScriptValue(0);
            ScriptValue arg = new ScriptValue(0);

            aArgs[0].Evaluate(ref total);

            for (int i = 1; i < aArgs.Length; i++)
            {
                aArgs[i].Evaluate(ref arg);
                total.Add(ref arg);
            }

            return total;
        }

        /// <summary>
        /// Same left fold as Add: (- 10 3 2) gives 5. With one argument the loop does not run, so
        /// the value comes back unchanged rather than negated.
        /// </summary>
        internal static ScriptValue Subtract(CompilerInstruction[] aArgs)
        {
            ScriptValue total = new ScriptValue(0);
            ScriptValue arg = new ScriptValue(0);

            aArgs[0].Evaluate(ref total);

            for (int i = 1; i < aArgs.Length; i++)
            {
                aArgs[i].Evaluate(ref arg);
                total.Subtract(ref arg);
            }

            return total;
        }

        /// <summary>
        /// (* 2 3 0.5) gives int 6, then float 3 once the float operand is met.
        /// </summary>
        internal static ScriptValue Multiply(CompilerInstruction[] aArgs)
        {
            ScriptValue total = new ScriptValue(0);
            ScriptValue arg = new ScriptValue(0);

            aArgs[0].Evaluate(ref total);

            for (int i = 1; i < aArgs.Length; i++)
            {
                aArgs[i].Evaluate(ref arg);
                total.Multiply(ref arg);
            }

            return total;
        }

        /// <summary>
        /// Two ints divide with truncation, so (/ 7 2) gives 3 while (/ 7 2.0) gives 3.5; integer
        /// division by zero throws DivideByZeroException from ScriptValue.Divide.
        /// </summary>
        internal static ScriptValue Divide(CompilerInstruction[] aArgs)
        {
            ScriptValue total = new ScriptValue(0);
            ScriptValue arg = new ScriptValue(0);

            aArgs[0].Evaluate(ref total);

            for (int i = 1; i < aArgs.Length; i++)
            {
                aArgs[i].Evaluate(ref arg);
                total.Divide(ref arg);
            }

            return total;
        }

        /// <summary>
        /// The argument goes through GetAsFloat, so a non-number reads as 0 and yields 0; a
        /// negative number yields NaN. The stored result is a float even for an int input.
        /// </summary>
        internal static ScriptValue Sqrt(CompilerInstruction[] aArgs)
        {
            ScriptValue reg = new ScriptValue(0);
            aArgs[0].Evaluate(ref reg);

            float value = reg.GetAsFloat();
            reg.value = (float)Math.Sqrt(value);
            return reg;
        }

        /// <summary>
        /// The argument is taken in radians, as Math.Sin expects.
        /// </summary>
        internal static ScriptValue Sin(CompilerInstruction[] aArgs)
        {
            ScriptValue reg = new ScriptValue(0);
            aArgs[0].Evaluate(ref reg);

            float value = reg.GetAsFloat();
            reg.value = (float)Math.Sin(value);
            return reg;
        }

        internal static ScriptValue Cos(CompilerInstruction[] aArgs)
        {
            ScriptValue reg = new ScriptValue(0);
            aArgs[0].Evaluate(ref reg);

            float value = reg.GetAsFloat();
            reg.value = (float)Math.Cos(value);
            return reg;
        }

        /// <summary>
        /// Base and exponent both pass through GetAsFloat, so (pow 2 3) gives float 8, not int 8.
        /// </summary>
        internal static ScriptValue Pow(CompilerInstruction[] aArgs)
        {
            ScriptValue reg = new ScriptValue(0);
            ScriptValue pow = new ScriptValue(0);
            aArgs[0].Evaluate(ref reg);
            aArgs[1].Evaluate(ref pow);

            float value = reg.GetAsFloat();
            float p = pow.GetAsFloat();
            reg.value = (float)Math.Pow(value,p);
            return reg;
        }

        //comparison
        internal static ScriptValue LargerThan(CompilerInstruction[] aArgs)
        {
            // Every comparison returns int 1 for true and int 0 for false, the encoding If, While
            // and For test with greater-than-zero. Mixed int and float operands compare
            // numerically.
            ScriptValue left = new ScriptValue(0);
            ScriptValue right = new ScriptValue(0);

            aArgs[0].Evaluate(ref left);
            aArgs[1].Evaluate(ref right);

            if (left.LargerThan(ref right))
                return new ScriptValue(1);
            else
                return new ScriptValue(0);
        }

        internal static ScriptValue LessThan(CompilerInstruction[] aArgs)
        {
            ScriptValue left = new ScriptValue(0);
            ScriptValue right = new ScriptValue(0);

            aArgs[0].Evaluate(ref left);
            aArgs[1].Evaluate(ref right);

            if (left.LessThan(ref right))
                return new ScriptValue(1);
            else
                return new ScriptValue(0);
        }

        internal static ScriptValue LargerThanEq(CompilerInstruction[] aArgs)
        {
            ScriptValue left = new ScriptValue(0);
            ScriptValue right = new ScriptValue(0);

            aArgs[0].Evaluate(ref left);
            aArgs[1].Evaluate(ref right);

            if (left.LargerThanEq(ref right))
                return new ScriptValue(1);
            else
                return new ScriptValue(0);
        }

        internal static ScriptValue LessThanEq(CompilerInstruction[] aArgs)
        {
            ScriptValue left = new ScriptValue(0);
            ScriptValue right = new ScriptValue(0);

            aArgs[0].Evaluate(ref left);
            aArgs[1].Evaluate(ref right);

            if (left.LessThanEq(ref right))
                return new ScriptValue(1);
            else
                return new ScriptValue(0);
        }

        internal static ScriptValue EqualTo(CompilerInstruction[] aArgs)
        {
            ScriptValue left = new ScriptValue(0);
            ScriptValue right = new ScriptValue(0);

            aArgs[0].Evaluate(ref left);
            aArgs[1].Evaluate(ref right);

            if (left.IsEqual(ref right))
                return new ScriptValue(1);
            else
                return new ScriptValue(0);
        }

        internal static ScriptValue NotEqualTo(CompilerInstruction[] aArgs)
        {
            ScriptValue left = new ScriptValue(0);
            ScriptValue right = new ScriptValue(0);

            aArgs[0].Evaluate(ref left);
            aArgs[1].Evaluate(ref right);

            if (left.IsNotEqual(ref right))
                return new ScriptValue(1);
            else
                return new ScriptValue(0);
        }

        /// <summary>
        /// Both sides are evaluated before the test, so the right side runs even when the left is
        /// false. Each side counts as true only when strictly above zero, so -1 is false.
        /// </summary>
        internal static ScriptValue And(CompilerInstruction[] aArgs)
        {
            ScriptValue left = new ScriptValue(0);
            ScriptValue right = new ScriptValue(0);

            aArgs[0].Evaluate(ref left);
            aArgs[1].Evaluate(ref right);

            if (left.IsAnd(ref right))
                return new ScriptValue(1);
            else
                return new ScriptValue(0);
        }

        /// <summary>
        /// Like And, both sides are always evaluated; (or 0 0.5) gives 1.
        /// </summary>
        internal static ScriptValue Or(CompilerInstruction[] aArgs)
        {
            ScriptValue left = new ScriptValue(0);
            ScriptValue right = new ScriptValue(0);

            aArgs[0].Evaluate(ref left);
            aArgs[1].Evaluate(ref right);

            if (left.IsOr(ref right))
                return new ScriptValue(1);
            else
                return new ScriptValue(0);
        }

        //object(or lisp) set/get/call/new functions
        internal static ScriptValue Set(CompilerInstruction[] aArgs)
        {
            // With two arguments the first instruction's stored value must hold a ScriptVariable,
            // taken without evaluation; the evaluated second argument becomes its value and the
            // variable wrapper itself is returned. With three, the second argument's stored string
            // names a property set by reflection on the object the variable holds, and the
            // evaluated value is returned.
            ScriptValue reg = new ScriptValue(0);

            if (aArgs.Length == 2)
            {
                //variable
                aArgs[1].Evaluate(ref reg);
                ScriptVariable var = (ScriptVariable)aArgs[0].value.value;
                var.value = reg;
                return aArgs[0].value;
            }
            else if (aArgs.Length == 3)
            {
                //member variable
                aArgs[2].Evaluate(ref reg);
                ScriptVariable var = (ScriptVariable)aArgs[0].value.value;
                PropertyInfo prop = var.value.value.GetType().GetProperty((string)aArgs[1].value.value);
                prop.SetValue(var.value.value, reg.value, null);
                return reg;
            }
            else
                DorviRaCompiler.Inst.ThrowException("Can only call 'set' with 2 or 3 arguments!");

            return reg;
        }

        internal static ScriptValue Get(CompilerInstruction[] aArgs)
        {
            // The target comes from the first instruction's stored value without evaluation: a
            // variable is unwrapped to the object it holds, anything else is used as is. The
            // property named by the second argument's stored string is read by reflection, and the
            // result is rewrapped by ScriptValue(Object), which tags it as number, string, type or
            // object.
            Object self = null;
            if (aArgs[0].value.type == ScriptValueType.Variable)
            {
                self = ((ScriptVariable)aArgs[0].value.value).value.value;
            }
            else
                self = aArgs[0].value.value;

            PropertyInfo prop = self.GetType().GetProperty((string)aArgs[1].value.value);

            Object result = prop.GetValue(self, null);

            //foolish, but required.
            ScriptValue returnValue = new ScriptValue(result);

            return returnValue;
        }

        internal static ScriptValue New(CompilerInstruction[] aArgs)
        {
            // The first argument's stored value must be a Type, and the stored values of the rest,
            // unevaluated, are the constructor arguments. Their runtime types select the
            // constructor overload.
            Object[] Args = new Object[aArgs.Length - 1];
            Type[] Types = new Type[aArgs.Length - 1];

            //Iterate through the Args to build an array of the types
            for (int i = 0; i < aArgs.Length - 1; i++)
            {
                Args[i] = aArgs[i + 1].value.value;
                Types[i] = Args[i].GetType();
            }

            Type NewType = (Type)aArgs[0].value.value;
            Object newObject = NewType.GetConstructor(Types).Invoke(Args);

            // The result is tagged Object explicitly, even when the constructed value is a string
            // or number, unlike the classification ScriptValue(Object) would apply.
            ScriptValue ReturnValue = new ScriptValue(0);
            ReturnValue.type = ScriptValueType.Object;
            ReturnValue.value = newObject;

            return ReturnValue;
        }

        internal static ScriptValue Call(CompilerInstruction[] aArgs)
        {
            // The first argument's stored value picks the call kind: a variable means an instance
            // call on the object it holds, a Type means a static call. The method is looked up by
            // name alone from the second argument, the remaining arguments come from
            // CallArguments, and the return is rewrapped by ScriptValue(Object), so a void method
            // yields an Object-typed value holding null.
            ScriptValue val = new ScriptValue(0);

            //instance call
            if (aArgs[0].value.type == ScriptValueType.Variable)
            {
                ScriptVariable var = (ScriptVariable)aArgs[0].value.value;
                MethodInfo meth = var.value.value.GetType().GetMethod((string)aArgs[1].value.value);

                Object[] Args = CallArguments(aArgs);

                return new ScriptValue(meth.Invoke(var.value.value, Args));
            }
            //static call
            else if (aArgs[0].value.type == ScriptValueType.Type)
            {
                Type t = (Type)aArgs[0].value.value;

                MethodInfo meth = t.GetMethod((string)aArgs[1].value.value);

                Object[] Args = CallArguments(aArgs);

                return new ScriptValue(meth.Invoke(null, Args));
            }
            //error
            else
                DorviRaCompiler.Inst.ThrowException("Can only call 'call' with a variable or a type as the first argument!");

            return val;
        }

        /// <summary>
        /// The arguments after the target and the method name, passed unevaluated; variable
        /// arguments are unwrapped to their values, for instance and static calls alike.
        /// </summary>
        private static Object[] CallArguments(CompilerInstruction[] aArgs)
        {
            // The array is two shorter than aArgs, so a call with only a target and a name passes
            // no arguments.
            Object[] Args = new Object[aArgs.Length - 2];
            //skip var/method, note the change in loop range and args
            for (int i = 2; i < aArgs.Length; i++)
            {
                if (aArgs[i].value.type == ScriptValueType.Variable)
                    Args[i - 2] = ((ScriptVariable)aArgs[i].value.value).value.value;
                else
                    Args[i - 2] = aArgs[i].value.value;
            }
            return Args;
        }

        //control flow
        internal static ScriptValue If(CompilerInstruction[] aArgs)
        {
            // Anything above zero takes the then-branch; 0 and negatives take the optional
            // else-branch, and without one the result is int 0. Only the chosen branch is
            // evaluated, and a non-number condition is reported by LargerThan.
            ScriptValue cond = new ScriptValue(0);
            aArgs[0].Evaluate(ref cond);
            ScriptValue zero = new ScriptValue(0);

            if (cond.LargerThan(ref zero))
            {
                ScriptValue reg = new ScriptValue(0);
                aArgs[1].Evaluate(ref reg);
                return reg;
            }
            else if (aArgs.Length > 2)
            {
                ScriptValue reg = new ScriptValue(0);
                aArgs[2].Evaluate(ref reg);
                return reg;
            }
            else
                return zero;
        }

        /// <summary>
        /// Arguments are evaluated in order into one register, which is returned, so a body's value
        /// is what its last expression left there; with no arguments it is int 0.
        /// </summary>
        internal static ScriptValue Body(CompilerInstruction[] aArgs)
        {
            ScriptValue reg = new ScriptValue(0);
            for (int i = 0; i < aArgs.Length; i++)
            {
                aArgs[i].Evaluate(ref reg);
            }
            return reg;
        }

        internal static ScriptValue While(CompilerInstruction[] aArgs)
        {
            // The condition is tested before each pass; if it is not above zero at the start, the
            // body never runs and int 0 is returned, otherwise the last body result is returned.
            ScriptValue conditionReg = new ScriptValue(0);
            ScriptValue bodyReg = new ScriptValue(0);

            aArgs[0].Evaluate(ref conditionReg);

            ScriptValue zero = new ScriptValue(0);

            while (conditionReg.LargerThan(ref zero))
            {
                aArgs[1].Evaluate(ref bodyReg);
                aArgs[0].Evaluate(ref conditionReg);
            }

            return bodyReg;
        }

        internal static ScriptValue For(CompilerInstruction[] aArgs)
        {
            //arg 0 is the var, then the condition, the step and the body
            ScriptValue varReg = new ScriptValue(0);
            // This must evaluate to a ScriptVariable, cast below; the step is added to its value
            // in place on each pass, so the script sees the updated counter.
            aArgs[0].Evaluate(ref varReg);

            ScriptValue loopReg = new ScriptValue(0);
            ScriptValue indexReg = new ScriptValue(0);
            ScriptValue bodyReg = new ScriptValue(0);

            ScriptVariable var = (ScriptVariable)varReg.value;

            aArgs[1].Evaluate(ref loopReg);
            // For example, with i at 0, condition (< i 3) and step 1, the body runs for i = 0, 1
            // and 2, and the loop stops when i reaches 3.
            aArgs[2].Evaluate(ref indexReg);

            ScriptValue zero = new ScriptValue(0);

            while(loopReg.LargerThan(ref zero))
            {
                aArgs[3].Evaluate(ref bodyReg);
                // Step is evaluated once before the loop and applied before the condition is
                // re-tested.
                var.value.Add(ref indexReg);
                aArgs[1].Evaluate(ref loopReg);
            }

            return bodyReg;
        }

        /// <summary>
        /// One generator is shared by every Rand call, so consecutive calls continue one sequence
        /// instead of each building a new generator.
        /// </summary>
        private static Random r = new Random();
        
        internal static ScriptValue Rand(CompilerInstruction[] aArgs)
        {
            // Gives a float in the range 0 inclusive to 1 exclusive; any arguments are ignored.
            ScriptValue val = new ScriptValue((float)r.NextDouble());
            return val;
        }

        //print helper
        internal static ScriptValue Print(CompilerInstruction[] aArgs)
        {
            // A variable is unwrapped to the value it holds before printing. The return is the
            // first instruction's stored value, not the evaluated register.
            ScriptValue reg = new ScriptValue(0);
            aArgs[0].Evaluate(ref reg);

            if(reg.type == ScriptValueType.Variable)
                Console.WriteLine(((ScriptVariable)reg.value).value.value.ToString());
            else
                Console.WriteLine(reg.value.ToString());
            return aArgs[0].value;
        }

    }
}

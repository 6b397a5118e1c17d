using System.Collections.Generic;
using JalnoTix;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class JalnoTixTests
    {
        /// <summary>
        /// JalnoTixCompiler.Inst is shared as well. The assembly attribute above turns off parallel
        /// runs, so tests on one instance, and on the forms of the control tests, never overlap.
        /// </summary>
        static FScript Compile(string aText)
        {
            JalnoTixCompiler.Inst.Errors.Clear();
            return JalnoTixCompiler.Inst.Compile(aText);
        }

        /// <summary>
        /// Collects the runtime errors raised while aRun runs, and unhooks the handler even if aRun
        /// throws.
        /// </summary>
        static List<string> RuntimeErrors(System.Action aRun)
        {
            List<string> errors = new List<string>();
            JalnoTixCompiler.JalnoTixRuntimeErrorEvent handler = errors.Add;
            JalnoTixCompiler.Inst.OnRuntimeError += handler;
            try { aRun(); }
            finally { JalnoTixCompiler.Inst.OnRuntimeError -= handler; }
            return errors;
        }

        [Fact]
        public void LanguageRunsArithmeticLoopsFunctionsAndObjects()
        {
            FScript script = Compile(
                "(defun Square n (* n n))\n" +
                "(defun Fib n (if (< n 2) n (+ (Fib (- n 1)) (Fib (- n 2)))))\n" +
                "(defun Swap a b c (if (> c 0) (Swap b a (- c 1)) (- a b)))\n" +
                "(set total 0)\n" +
                "(for (set i 0) (< i 5) 1 (set total (+ total i)))\n" +
                "(while (< total 20) (set total (+ total 5)))\n" +
                "(set t (new ~JalnoTixTester.TestClass 30))\n" +
                "(set d 10)\n" +
                "(call t 'Damage' d)\n" +
                "(call ~JalnoTixTester.TestClass 'DoSomethingStatic' 2)\n" +
                "(set t 'Health' (+ (get t 'Health') 1))\n" +
                "(set sb (new ~System.Text.StringBuilder 'abc'))\n" +
                "(if (&& (== total 20) (!= 'a' 'b')) (+ (Square 3) (/ 7 2) (get t 'Health') (get sb 'Length') 0.5) 'no')");

            Assert.Empty(JalnoTixCompiler.Inst.Errors);
            // The for loop leaves total at 10, and the while loop adds 5 twice to reach 20. Then 3
            // squared is 9 and 7/2 is 3; adding Health 41, Length 3 and 0.5 gives 56.5.
            Assert.Equal(9 + 3 + 41 + 3 + 0.5f, script.Run().value);
            Assert.Equal(16, script.CallFunction("Square", 4).value);
            // A recursive call leaves the caller's parameters as they were, also when it passes them
            // back in another order.
            Assert.Equal(55, script.CallFunction("Fib", 10).value);
            // Swap(1, 2, 1) recurses as Swap(2, 1, 0), which returns 1.
            Assert.Equal(1, script.CallFunction("Swap", 1, 2, 1).value);
        }

        [Fact]
        public void ParseAndCompileErrorsGoToErrors()
        {
            Assert.Null(Compile("(+ 1 2))"));
            Assert.StartsWith("Too many close parentheses!", Assert.Single(JalnoTixCompiler.Inst.Errors));

            Assert.Null(Compile("(+ 1 (* 2 3)"));
            Assert.Equal("Not enough close parentheses! Missing 1", Assert.Single(JalnoTixCompiler.Inst.Errors));

            Assert.Null(Compile("(+ 1 ())"));
            Assert.Equal("Empty parentheses are not allowed!", Assert.Single(JalnoTixCompiler.Inst.Errors));

            Assert.Null(Compile("; no statements\n"));
            Assert.Equal("No instructions found in the compiled script!", Assert.Single(JalnoTixCompiler.Inst.Errors));

            // Compiling goes on past each error, and all three are listed in source order.
            Compile("(nothing 1) (Math.Abs 2) ~JalnoTix.NoSuchType");
            Assert.Equal(new[] { "Could not find function 'nothing'",
                "The '.' operator is not supported in this context - Math.Abs",
                "Variable type not found!: ~JalnoTix.NoSuchType" }, JalnoTixCompiler.Inst.Errors);
        }

        [Fact]
        public void RuntimeErrorsRaiseOnRuntimeError()
        {
            FScript script = Compile("(defun F a (+ a 1)) (< 'text' 1)");
            List<string> errors = RuntimeErrors(() => { script.Run(); script.CallFunction("F", new object[0]); });

            Assert.Equal(2, errors.Count);
            Assert.StartsWith("Comparing invalid types!", errors[0]);
            Assert.Equal("Invalid number of arguments provided to function F!", errors[1]);
        }

        [Fact]
        public void ScriptStateIsReadAndSetThroughCores()
        {
            FScript script = Compile("(set count (+ count 1)) count");
            ScriptCore core = script.GetDefaultCore();
            // count starts at 10 in the core, so the script's (+ count 1) returns 11.
            core["count"] = 10;

            script.SetCore(core);
            Assert.Equal(11, script.Run().value);
            // Run changes the script's own state. The core passed to SetCore still reads 10 until
            // GetCore(ref core) reads the state back.
            Assert.Equal(10, core["count"]);

            script.GetCore(ref core);
            Assert.Equal(11, core["count"]);
            Assert.True(core.HasVariable("count"));
            Assert.False(core.HasVariable("other"));
        }
    }
}

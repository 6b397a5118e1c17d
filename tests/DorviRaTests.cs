using System.Collections.Generic;
using DorviRa;
using Xunit;

namespace Tests
{
    public class DorviRaTests
    {
        /// <summary>
        /// The compiler is one shared instance whose Errors persist between compiles, so each
        /// compile starts from an empty list.
        /// </summary>
        static Script Compile(string aText)
        {
            DorviRaCompiler.Inst.Errors.Clear();
            return DorviRaCompiler.Inst.Compile(aText);
        }

        [Fact]
        public void LanguageRunsArithmeticLoopsFunctionsAndObjects()
        {
            Script script = Compile(
                "(defun Factorial n (if (<= n 1) 1 (* n (Factorial (- n 1)))))\n" +
                "(defun Fib n (if (< n 2) n (+ (Fib (- n 1)) (Fib (- n 2)))))\n" +
                "(defun Swap a b c (if (> c 0) (Swap b a (- c 1)) (- a b)))\n" +
                "(set total 0)\n" +
                "(for (set i 0) (< i 5) 1 (set total (+ total i)))\n" +
                "(set w 0)\n" +
                "(while (< w total) (set w (+ w 4)))\n" +
                "(set t (new ~DorviRaTester.TestClass 30))\n" +
                "(set d 10)\n" +
                "(call t 'Damage' d)\n" +
                "(call ~DorviRaTester.TestClass 'DoSomethingStatic' 2)\n" +
                "(set t 'Health' (+ (get t 'Health') 1))\n" +
                "(set sb (new ~System.Text.StringBuilder 'abc'))\n" +
                "(if (&& (== total 10) (!= 'a' 'b')) (+ (Factorial 3) (/ 7 2) (get t 'Health') w (get sb 'Length') 0.5) 'no')");

            Assert.Empty(DorviRaCompiler.Inst.Errors);
            // total is 0+1+2+3+4 = 10, and w steps by 4 up to 12. With 3! = 6, 7/2 = 3, the Health
            // of 41 and Length 3, the sum is 65.5.
            Assert.Equal(6 + 3 + 41 + 12 + 3 + 0.5f, script.Run().value);
            Assert.Equal(120, script.CallFunction("Factorial", 5).value);
            // A recursive call leaves the caller's parameters as they were, also when it passes them
            // back in another order.
            Assert.Equal(55, script.CallFunction("Fib", 10).value);
            // Swap(1, 2, 1) recurses as Swap(2, 1, 0), which returns 2 - 1 = 1.
            Assert.Equal(1, script.CallFunction("Swap", 1, 2, 1).value);
        }

        [Fact]
        public void VariablesReadByArithmeticKeepTheirValues()
        {
            Script script = Compile("(set a 4) (set b (+ a 2)) (set r (sqrt a)) (set f 1.5) (set g (- f 1)) (+ a f)");

            // a stays 4 after (+ a 2) and (sqrt a), and f stays 1.5 after (- f 1), so a + f is
            // 5.5.
            Assert.Equal(5.5f, script.Run().value);
        }

        [Fact]
        public void ParseAndCompileErrorsGoToErrors()
        {
            Assert.Null(Compile("(+ 1 2))"));
            Assert.StartsWith("Too many close parentheses!", Assert.Single(DorviRaCompiler.Inst.Errors));

            Assert.Null(Compile("(+ 1 (* 2 3)"));
            Assert.Equal("Not enough close parentheses! Missing 1", Assert.Single(DorviRaCompiler.Inst.Errors));

            Assert.Null(Compile("(+ 1 ())"));
            Assert.Equal("Empty parentheses are not allowed!", Assert.Single(DorviRaCompiler.Inst.Errors));

            Assert.Null(Compile("; no statements\n"));
            Assert.Equal("No instructions found in the compiled script!", Assert.Single(DorviRaCompiler.Inst.Errors));

            // Compiling goes on after an error, and every error is listed in source order. An
            // unknown assembly gives the same message as an unknown type.
            Compile("(nothing 1) (Math.Abs 2) ~DorviRa.NoSuchType ~NoSuchAssembly.Type");
            Assert.Equal(new[] { "Could not find function 'nothing'",
                "The '.' operator is not supported in this context - Math.Abs",
                "Variable type not found!: ~DorviRa.NoSuchType", "Variable type not found!: ~NoSuchAssembly.Type" }, DorviRaCompiler.Inst.Errors);
        }

        [Fact]
        public void RuntimeErrorsRaiseOnRuntimeError()
        {
            Script script = Compile("(defun F a (+ a 1)) (< 'text' 1)");
            List<string> errors = new List<string>();
            DorviRaCompiler.DorviRaRuntimeErrorEvent handler = errors.Add;
            DorviRaCompiler.Inst.OnRuntimeError += handler;
            // Run has to return after its runtime error, or CallFunction is never reached. F takes
            // one argument and gets none. The handler is removed even on failure because every
            // test shares the compiler instance.
            try { script.Run(); script.CallFunction("F", new object[0]); }
            finally { DorviRaCompiler.Inst.OnRuntimeError -= handler; }

            Assert.Equal(2, errors.Count);
            Assert.StartsWith("Comparing invalid types!", errors[0]);
            Assert.Equal("Invalid number of arguments provided to function F!", errors[1]);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Xunit;
using D = DorviRa.Builder.BlockTypes;
using J = JalnoTix.Builder;

namespace Tests
{
    public class BuilderTests
    {
        [Fact]
        public void DorviRaBuilderTextCompilesAndRuns()
        {
            // Rand Cond is internal; the control creates every block type by reflection the same way.
            D.BuilderBlock alwaysTrue = (D.BuilderBlock)Activator.CreateInstance(
                typeof(D.BuilderBlock).Assembly.GetType("DorviRa.Builder.BlockTypes.RandomCondBlock"), -1f);
            // With a = 5: x is 5, the Rand Cond doubles it to 10, (> x 100) fails so x is not
            // reset, and (+ x 1) gives 11; the trailing comment must not change that.
            List<D.BuilderBlock> blocks = new List<D.BuilderBlock> {
                new D.SetVariableBlock("x", "a"), alwaysTrue, new D.OpenBlock(), new D.SetVariableBlock("x", "(* x 2)"),
                new D.CloseBlock(), new D.ConditionBlock("(> x 100)"), new D.SetVariableBlock("x", "0"),
                new D.ScriptBlock("(+ x 1) ; a comment") };

            DorviRa.DorviRaCompiler.Inst.Errors.Clear();
            // DorviRa's BuildFunction takes the blocks before the parameter names; JalnoTix's
            // takes them the other way round.
            DorviRa.Script script = DorviRa.DorviRaCompiler.Inst.Compile(
                DorviRa.Builder.ScriptBuilder.Instance.BuildFunction("Twice", blocks, new List<string> { "a" }));

            Assert.Empty(DorviRa.DorviRaCompiler.Inst.Errors);
            Assert.Equal(11, script.CallFunction("Twice", 5).value);
            // The builder ends each statement with Environment.NewLine, so the expected text is
            // converted to match on any platform.
            Assert.Equal("(set x 3)\r\n".Replace("\r\n", Environment.NewLine),
                DorviRa.Builder.ScriptBuilder.Instance.BuildScript(new List<D.BuilderBlock> { new D.SetVariableBlock("x", "3") }));

            // An Open block with a Close block of its own holds every block up to it.
            script = DorviRa.DorviRaCompiler.Inst.Compile(DorviRa.Builder.ScriptBuilder.Instance.BuildScript(new List<D.BuilderBlock> {
                new D.SetVariableBlock("y", "0"), new D.OpenBlock(), new D.SetVariableBlock("y", "1"),
                new D.SetVariableBlock("y", "(+ y 1)"), new D.CloseBlock(), new D.ScriptBlock("y") }));
            // Inside the block y becomes 1, then (+ y 1) makes it 2.
            Assert.Equal(2, script.Run().value);
        }

        [Fact]
        public void JalnoTixBuilderTextCompilesAndRuns()
        {
            // Same reflection as above, but this type sits directly in JalnoTix.Builder rather
            // than a BlockTypes namespace.
            J.BuilderBlock alwaysTrue = (J.BuilderBlock)Activator.CreateInstance(
                typeof(J.BuilderBlock).Assembly.GetType("JalnoTix.Builder.RandomCondBlock"), -1f);
            // With a = 5, (> x 0) holds, x doubles to 10 and (+ x 1) gives 11.
            List<J.BuilderBlock> blocks = new List<J.BuilderBlock> {
                new J.SetVariableBlock("x", "a"), new J.ConditionBlock("(> x 0)"), new J.OpenBlock(),
                new J.SetVariableBlock("x", "(* x 2)"), new J.CloseBlock(), new J.CloseBlock(),
                alwaysTrue, new J.ScriptBlock("(+ x 1) ; a comment") };

            JalnoTix.JalnoTixCompiler.Inst.Errors.Clear();
            JalnoTix.FScript script = JalnoTix.JalnoTixCompiler.Inst.Compile(
                JalnoTix.Builder.ScriptBuilder.Instance.BuildFunction("Twice", new List<string> { "a" }, blocks));

            Assert.Empty(JalnoTix.JalnoTixCompiler.Inst.Errors);
            Assert.Equal(11, script.CallFunction("Twice", 5).value);
        }

        [Fact]
        public void DecimalsKeepTheirDotUnderACommaCulture()
        {
            // Saved and restored in finally so the comma culture does not leak into other tests on
            // this thread.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // Rand Cond with min = max = 2.5 and threshold 2.25 is true only when both are read as written.
                D.BuilderBlock dRand = (D.BuilderBlock)Activator.CreateInstance(
                    typeof(D.BuilderBlock).Assembly.GetType("DorviRa.Builder.BlockTypes.RandomCondBlock"), 2.25f, 2.5f, 2.5f);
                string dText = DorviRa.Builder.ScriptBuilder.Instance.BuildScript(new List<D.BuilderBlock> {
                    new D.SetVariableBlock("x", "0"), dRand, new D.SetVariableBlock("x", "0.5"), new D.ScriptBlock("(* x 3)") });
                // x becomes 0.5 only if the Rand Cond passes, and 0.5 times 3 is 1.5; de-DE writes
                // decimals with a comma.
                Assert.Equal(1.5f, DorviRa.DorviRaCompiler.Inst.Compile(dText).Run().value);

                J.BuilderBlock jRand = (J.BuilderBlock)Activator.CreateInstance(
                    typeof(J.BuilderBlock).Assembly.GetType("JalnoTix.Builder.RandomCondBlock"), 2.25f, 2.5f, 2.5f);
                string jText = JalnoTix.Builder.ScriptBuilder.Instance.BuildScript(new List<J.BuilderBlock> {
                    new J.SetVariableBlock("x", "0"), jRand, new J.SetVariableBlock("x", "0.5"), new J.ScriptBlock("(* x 3)") });
                Assert.Equal(1.5f, JalnoTix.JalnoTixCompiler.Inst.Compile(jText).Run().value);
            }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }
    }
}

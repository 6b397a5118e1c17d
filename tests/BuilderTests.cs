using System;
using System.Collections.Generic;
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
            List<D.BuilderBlock> blocks = new List<D.BuilderBlock> {
                new D.SetVariableBlock("x", "a"), alwaysTrue, new D.OpenBlock(), new D.SetVariableBlock("x", "(* x 2)"),
                new D.CloseBlock(), new D.ConditionBlock("(> x 100)"), new D.SetVariableBlock("x", "0"),
                new D.ScriptBlock("(+ x 1) ; a comment") };

            DorviRa.DorviRaCompiler.Inst.Errors.Clear();
            DorviRa.Script script = DorviRa.DorviRaCompiler.Inst.Compile(
                DorviRa.Builder.ScriptBuilder.Instance.BuildFunction("Twice", blocks, new List<string> { "a" }));

            Assert.Empty(DorviRa.DorviRaCompiler.Inst.Errors);
            Assert.Equal(11, script.CallFunction("Twice", 5).value);
            Assert.Equal("(set x 3)\r\n".Replace("\r\n", Environment.NewLine),
                DorviRa.Builder.ScriptBuilder.Instance.BuildScript(new List<D.BuilderBlock> { new D.SetVariableBlock("x", "3") }));
        }

        [Fact]
        public void JalnoTixBuilderTextCompilesAndRuns()
        {
            J.BuilderBlock alwaysTrue = (J.BuilderBlock)Activator.CreateInstance(
                typeof(J.BuilderBlock).Assembly.GetType("JalnoTix.Builder.RandomCondBlock"), -1f);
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
    }
}

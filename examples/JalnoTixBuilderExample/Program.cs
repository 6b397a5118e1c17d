using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JalnoTix;
using JalnoTix.Builder;

namespace JalnoTixBuilderExample
{
    // Hosts the JalnoTix block builder; the button builds, compiles and runs the block list.
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Form form = new Form { Text = "JalnoTix Builder", Width = 640, Height = 400 };
            DorviRaBuilderControl.JalnoTixBuilderControl builder = new DorviRaBuilderControl.JalnoTixBuilderControl { Dock = DockStyle.Fill };
            builder.SetBlockList(new List<BuilderBlock>());
            Button run = new Button { Text = "Build and run", Dock = DockStyle.Bottom };
            run.Click += (sender, e) =>
            {
                string text = ScriptBuilder.Instance.BuildScript(builder.GetBlockList());
                Console.WriteLine(text);
                JalnoTixCompiler.Inst.Errors.Clear();
                FScript script = JalnoTixCompiler.Inst.Compile(text);
                Console.WriteLine(script == null ? string.Join(Environment.NewLine, JalnoTixCompiler.Inst.Errors) : "Result: " + script.Run());
            };
            form.Controls.Add(builder);
            form.Controls.Add(run);
            Application.Run(form);
        }
    }
}

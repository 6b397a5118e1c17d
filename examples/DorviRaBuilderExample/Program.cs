using System;
using System.Windows.Forms;
using DorviRa;
using DorviRa.Builder;

namespace DorviRaBuilderExample
{
    // Hosts the DorviRa block builder; the button builds, compiles and runs the block list.
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Form form = new Form { Text = "DorviRa Builder", Width = 640, Height = 400 };
            DorviRaBuilderControl.DorviRaBuilderControl builder = new DorviRaBuilderControl.DorviRaBuilderControl { Dock = DockStyle.Fill };
            Button run = new Button { Text = "Build and run", Dock = DockStyle.Bottom };
            run.Click += (sender, e) =>
            {
                string text = ScriptBuilder.Instance.BuildScript(builder.GetBlockList());
                Console.WriteLine(text);
                DorviRaCompiler.Inst.Errors.Clear();
                Script script = DorviRaCompiler.Inst.Compile(text);
                Console.WriteLine(script == null ? string.Join(Environment.NewLine, DorviRaCompiler.Inst.Errors) : "Result: " + script.Run());
            };
            form.Controls.Add(builder);
            form.Controls.Add(run);
            Application.Run(form);
        }
    }
}

using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    public class TesterTests
    {
        // Runs a tester as the README does: under Mono, from its output folder, with MONO_IOMAP=all;
        // with aFunctionTest, from a copy of that folder whose FunctionTest.txt holds that text.
        static string RunTester(string aFolder, string aExe, string aFunctionTest = null)
        {
            // BaseDirectory ends in a separator. Without trimming it, Name would be empty and
            // Parent would be this same folder.
            DirectoryInfo output = new DirectoryInfo(System.AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'));
            // For an output of root/tests/bin/config/target, four Parents reach root, and the
            // tester's output is root/aFolder/bin/config/target.
            string folder = Path.Combine(output.Parent.Parent.Parent.Parent.FullName, aFolder, "bin", output.Parent.Name, output.Name);
            if (aFunctionTest != null)
            {
                // A random temporary copy, so the built folder keeps its own FunctionTest.txt.
                string copy = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                {
                    string target = copy + file.Substring(folder.Length);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target);
                }
                // The copied output must already hold a Scripts folder.
                File.WriteAllText(Path.Combine(copy, "Scripts", "FunctionTest.txt"), aFunctionTest);
                folder = copy;
            }
            ProcessStartInfo start = new ProcessStartInfo("mono", aExe);
            start.WorkingDirectory = folder;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                // Reading all output before WaitForExit keeps the tester from blocking on a full
                // pipe.
                string text = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // The copy is deleted before the exit code is checked, so a failing run does not
                // leave it behind.
                if (aFunctionTest != null)
                    Directory.Delete(folder, true);
                Assert.Equal(0, process.ExitCode);
                return text;
            }
        }

        static void AssertResults(string aOutput, int aPasses)
        {
            // A compile report such as "FunctionTest.txt, 1 errors" makes this fail.
            Assert.DoesNotContain("errors", aOutput);
            Assert.DoesNotContain("Runtime Exception", aOutput);
            string[] expected = { "FieldsAndObjects.txt", "75", "ForLoopTest.txt", "45", "BasicArithmeticTest.txt", "9.75",
                "MethodCalls.txt", "140", "ScopeTest.txt", "111", "NoBodyTest.txt", "0", "FunctionTest.txt", "720" };
            string runs = "";
            for (int i = 0; i < expected.Length; i += 2)
                runs += "Script executing: " + expected[i] + " Result: Number: " + expected[i + 1] + "\n";
            string seen = "";
            // The tester prints a script's name and its result on separate lines. Each pair is
            // joined back into one line here and all other lines are dropped, so the scripts must
            // appear in this order on every pass.
            foreach (string line in aOutput.Split('\n'))
                if (line.StartsWith("Script executing: ")) seen += line.Trim();
                else if (line.StartsWith("Result: ")) seen += " " + line.Trim() + "\n";
            Assert.Equal(string.Concat(System.Linq.Enumerable.Repeat(runs, aPasses)), seen);
            Assert.Contains("Call to Factorial(5) = Number: 120", aOutput);
        }

        [Fact]
        public void DorviRaTesterRunsEveryScriptTwice()
        {
            AssertResults(RunTester("DorviRaTester", "DorviRaTester.exe"), 2);
        }

        [Fact]
        public void JalnoTixTesterRunsEveryScriptTenTimes()
        {
            AssertResults(RunTester("JalnoTixTester", "JalnoTixTester.exe"), 10);
        }

        [Fact]
        public void JalnoTixTesterReportsAFunctionTestThatDoesNotParse()
        {
            // The text is one close parenthesis short. The tester must still exit with 0, and it
            // skips its Factorial call.
            string output = RunTester("JalnoTixTester", "JalnoTixTester.exe", "(defun Factorial n");

            Assert.Contains("FunctionTest.txt, 1 errors\nNot enough close parentheses! Missing 1\n", output);
            Assert.DoesNotContain("Call to Factorial", output);
        }
    }
}

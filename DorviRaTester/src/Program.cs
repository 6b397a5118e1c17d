/*
 * Compiles a fixed list of script files with the shared compiler instance, printing any compile
 * errors and dropping scripts that yield no Script. Each compiled script then runs twice, with
 * each run timed and its result printed, and the number of generation-0 garbage collections over
 * those runs is reported. Finally one script is compiled again and a function inside it is called
 * by name.
 */
using DorviRa;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace DorviRaTester
{
    class Program
    {
        static void Main(string[] args)
        {
            // Subscribed before any compile or run, so runtime errors raised by Run or
            // CallFunction are printed.
            DorviRaCompiler.Inst.OnRuntimeError += RuntimeException;
            TestScripts();
        }

        static void TestScripts()
        {
            List<String> lScripts = new List<string>();
            List<Script> lCompiledScripts = new List<Script>();

            lScripts.Add("FieldsAndObjects.txt");
            lScripts.Add("ForLoopTest.txt");
            lScripts.Add("BasicArithmeticTest.txt");
            lScripts.Add("MethodCalls.txt");
            lScripts.Add("ScopeTest.txt");
            lScripts.Add("NoBodyTest.txt");
            lScripts.Add("FunctionTest.txt");

            // The loop bound is re-read each pass because failed entries are removed from lScripts
            // inside the loop.
            for (int j = 0; j < lScripts.Count; j++)
            {
                StreamReader lFile = new StreamReader("Scripts\\" + lScripts[j]);
                Script lCompiledScript = DorviRaCompiler.Inst.Compile(lFile.ReadToEnd());
                if (DorviRaCompiler.Inst.Errors.Count > 0) { Console.WriteLine(lScripts[j] + ", " + DorviRaCompiler.Inst.Errors.Count + " errors"); }
                for (int i = 0; i < DorviRaCompiler.Inst.Errors.Count; i++) { Console.WriteLine(DorviRaCompiler.Inst.Errors[i]); }
                if (lCompiledScript != null) lCompiledScripts.Add(lCompiledScript);
                else
                {
                    // Removing the name and stepping j back keeps lScripts aligned by index with
                    // lCompiledScripts, which the run loop uses for names; if the second of seven
                    // fails, the third name moves to index 1 beside its Script.
                    lScripts.RemoveAt(j); j--;
                }
                lFile.Close();
            }

            Stopwatch lStopWatch = Stopwatch.StartNew();
            // Taken before the runs, so the count printed afterwards covers only script execution.
            int startingCollections = GC.CollectionCount(0);
            for (int k = 0; k < 2; k++)
                for (int j = 0; j < lCompiledScripts.Count; j++)
                {

                    Console.WriteLine("____________________________");
                    Console.WriteLine("Script executing: " + lScripts[j] + "\n");
                    lStopWatch.Reset();
                    lStopWatch.Start();
                    ScriptValue lResult = lCompiledScripts[j].Run();
                    lStopWatch.Stop();
                    Console.WriteLine("____________________________");
                    Console.WriteLine("Result: " + lResult);
                    // Ticks divided by Frequency gives seconds, then times 1000 gives
                    // milliseconds; 20000 ticks at 10000000 per second prints 2ms.
                    Console.WriteLine("Script elapsed time = " + lStopWatch.ElapsedTicks / (float)Stopwatch.Frequency * 1000.0f + "ms\n\n\n");

                }
            Console.WriteLine("Collections: " + (GC.CollectionCount(0) - startingCollections));


            // Compiled again here, so this call does not depend on the earlier compile having
            // succeeded; a script that does not parse was reported above and is not called.
            Script lTestScript = DorviRaCompiler.Inst.Compile(File.ReadAllText("Scripts\\FunctionTest.txt"));

            if (lTestScript != null)
            {
                // The integer 5 is passed as the only argument to the script function named
                // Factorial.
                ScriptValue lFactorialResult = lTestScript.CallFunction("Factorial", 5);

                Console.WriteLine("Call to Factorial(5) = " + lFactorialResult);
            }
        }

        public static void RuntimeException(string aExceptionText)
        {
            Console.WriteLine("Runtime Exception! - \n" + aExceptionText);
        }

    }

}

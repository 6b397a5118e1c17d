/*
 * Compiles a fixed list of script files from the Scripts folder with the shared JalnoTix compiler
 * and prints any errors. It then runs every compiled script ten times, timing each run and
 * printing its result, and reports the generation-0 collections made across those runs. The
 * locations and scripts lists are kept index-aligned so each run can print its file name. Finally
 * FunctionTest is compiled again and its Factorial function is called directly with 5.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using JalnoTix; 

namespace JalnoTixTester
{
    class Program
    {
        static void Main(string[] args)
        {            
            // Subscribed before anything compiles so errors raised by any later Run or
            // CallFunction reach the console.
            JalnoTixCompiler.Inst.OnRuntimeError += RuntimeException;
            TestScripts();
        }

        static void TestScripts()
        {
            List<string> locations = new List<string>();
            List<FScript> scripts = new List<FScript>();


            locations.Add("FieldsAndObjects.txt");
            locations.Add("ForLoopTest.txt");
            locations.Add("BasicArithmeticTest.txt");
            locations.Add("MethodCalls.txt");
            locations.Add("ScopeTest.txt");
            locations.Add("NoBodyTest.txt");
            locations.Add("FunctionTest.txt");

            

            for (int i = 0; i < locations.Count; ++i)
            {
                StreamReader reader = new StreamReader("Scripts\\" + locations[i]);
                FScript script = JalnoTixCompiler.Inst.Compile(reader.ReadToEnd());
                // Errors is checked as well as null, so a script that compiles with errors
                // reported still has them printed.
                if (JalnoTixCompiler.Inst.Errors.Count > 0 || script == null)
                {
                    Console.WriteLine(locations[i] + ", " + JalnoTixCompiler.Inst.Errors.Count + " errors");

                    for(int j = 0; j < JalnoTixCompiler.Inst.Errors.Count; ++j)
                    {
                        Console.WriteLine(JalnoTixCompiler.Inst.Errors[j]);
                    }
                }

                if (script != null)
                    scripts.Add(script);
                else
                {
                    // Removing the failed name and stepping i back keeps locations[i] matched to
                    // scripts[i]; e.g. if the second of seven files fails, the third file moves to
                    // index 1 and is read next.
                    locations.RemoveAt(i);
                    i--;
                }

                reader.Close();
            }

            Stopwatch stopWatch = Stopwatch.StartNew();
            // Comparing gen-0 collection counts before and after the passes shows how much the
            // runs allocate.
            int startingCollections = GC.CollectionCount(0);
            for(int pass = 0;pass < 10;++pass)
            for (int i = 0; i < scripts.Count; ++i)
            {
                Console.WriteLine("____________________________");
                Console.WriteLine("Script executing: " + locations[i] + "\n");
                // Reset then Start so each timing covers only that one Run call.
                stopWatch.Reset();
                stopWatch.Start();
                ScriptValue result = scripts[i].Run();
                stopWatch.Stop();
                Console.WriteLine("____________________________");
                Console.WriteLine("Result: " + result);

                // Ticks divided by Frequency gives seconds, times 1000 gives milliseconds; e.g.
                // 5000 ticks at 10,000,000 per second prints 0.5ms.
                Console.WriteLine("Script elapsed time = " + (stopWatch.ElapsedTicks / (float)Stopwatch.Frequency) * 1000 + "ms\n\n\n");


            }
            Console.WriteLine("Collections: " + (GC.CollectionCount(0) - startingCollections));
        
                StreamReader funcReader = new StreamReader("Scripts\\FunctionTest.txt");
                // Compiled again on its own, so Factorial is called even if this file failed
                // earlier; a file that does not parse was reported above and is not called.
                FScript funcScript = JalnoTixCompiler.Inst.Compile(funcReader.ReadToEnd());
                funcReader.Close();

                if (funcScript != null)
                {
                    ScriptValue funcResult = funcScript.CallFunction("Factorial", 5);
                    Console.WriteLine("Call to Factorial(5) = " + funcResult);
                }
            
        }

        public static void RuntimeException(string aExceptionText)
        {
            Console.WriteLine("Runtime Exception! - \n"+aExceptionText);
        }
    }

    
}

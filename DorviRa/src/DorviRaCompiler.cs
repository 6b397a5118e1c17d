/*
 * Compiles script text into a runnable Script. The Parser builds a tree of ParseElements, and
 * CompileElement walks that tree, asking GetScriptValue to classify each node as a literal, a
 * type, a built-in, a user function call or a variable. Variables are scoped by nesting depth:
 * each records a depth when it is created, and after every child is compiled the deeper ones are
 * marked dead, so later uses of the name create fresh variables. Compile then splits top-level
 * defun nodes from ordinary statements, and once all functions exist it patches each recorded call
 * from a name to its CompiledFunction. Compile errors collect in Errors, while runtime problems go
 * to OnRuntimeError.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace DorviRa
{
    public class DorviRaCompiler
    {
        /// <summary>
        /// Created on the first read of Inst, which also builds the built-in table once for every
        /// later compile.
        /// </summary>
        private static DorviRaCompiler instance;

        public static DorviRaCompiler Inst
        {
            get
            {
                if (instance == null)
                    instance = new DorviRaCompiler();

                return instance;
            }
        }

        /// <summary>
        /// The built-in name-to-delegate table, filled by Initialize and searched by GetFunction;
        /// inside Compile a local list of the same name shadows it.
        /// </summary>
        private List<ScriptFunction> functions;
        private List<ScriptVariable> variables;
        /// <summary>
        /// Compile only appends here, so messages from earlier compiles remain until a caller
        /// clears the list.
        /// </summary>
        private List<string> errors;

        public List<string> Errors
        {
            get { return errors; }
        }

        public delegate void DorviRaRuntimeErrorEvent(string aExceptionMessage);
        public event DorviRaRuntimeErrorEvent OnRuntimeError;

        /// <summary>
        /// This does not throw: it only raises OnRuntimeError, so with no subscriber the message is
        /// dropped and the caller carries on.
        /// </summary>
        internal void ThrowException(string aExceptionText)
        {
            if (OnRuntimeError != null)
                OnRuntimeError(aExceptionText);
        }

        private DorviRaCompiler()
        {
            functions = new List<ScriptFunction>();
            variables = new List<ScriptVariable>();
            errors = new List<string>();
            Initialize();
        }

        /// <summary>
        /// A token equal to any of these strings compiles to a Delegate node. GetScriptValue
        /// matches these names before user-defined ones, so a defun named print is never called as
        /// a user function.
        /// </summary>
        private void Initialize()
        {
            functions = new List<ScriptFunction>();
            functions.Add(new ScriptFunction("+", BuiltinFunctions.Add));
            functions.Add(new ScriptFunction("-", BuiltinFunctions.Subtract));
            functions.Add(new ScriptFunction("*", BuiltinFunctions.Multiply));
            functions.Add(new ScriptFunction("/", BuiltinFunctions.Divide));
            functions.Add(new ScriptFunction(">", BuiltinFunctions.LargerThan));
            functions.Add(new ScriptFunction("<", BuiltinFunctions.LessThan));
            functions.Add(new ScriptFunction(">=", BuiltinFunctions.LargerThanEq));
            functions.Add(new ScriptFunction("<=", BuiltinFunctions.LessThanEq));
            functions.Add(new ScriptFunction("==", BuiltinFunctions.EqualTo));
            functions.Add(new ScriptFunction("!=", BuiltinFunctions.NotEqualTo));
            functions.Add(new ScriptFunction("&&", BuiltinFunctions.And));
            functions.Add(new ScriptFunction("||", BuiltinFunctions.Or));
            functions.Add(new ScriptFunction("sqrt", BuiltinFunctions.Sqrt));
            functions.Add(new ScriptFunction("sin", BuiltinFunctions.Sin));
            functions.Add(new ScriptFunction("cos", BuiltinFunctions.Cos));
            functions.Add(new ScriptFunction("pow", BuiltinFunctions.Pow));
            functions.Add(new ScriptFunction("if", BuiltinFunctions.If));

            functions.Add(new ScriptFunction("body", BuiltinFunctions.Body));
            functions.Add(new ScriptFunction("while", BuiltinFunctions.While));
            functions.Add(new ScriptFunction("for", BuiltinFunctions.For));

            functions.Add(new ScriptFunction("set", BuiltinFunctions.Set));
            functions.Add(new ScriptFunction("get", BuiltinFunctions.Get));
            functions.Add(new ScriptFunction("new", BuiltinFunctions.New));
            functions.Add(new ScriptFunction("call", BuiltinFunctions.Call));
            functions.Add(new ScriptFunction("print", BuiltinFunctions.Print));

            functions.Add(new ScriptFunction("rand", BuiltinFunctions.Rand));
        }

        public Script Compile(string aScript)
        {
            List<ScriptVariable> localVariables = new List<ScriptVariable>();
            List<CompiledFunction> functions = new List<CompiledFunction>();
            List<CompilerInstruction> instructions = new List<CompilerInstruction>();
            List<string> functionNames = new List<string>();
            List<CompilerInstruction> functionCalls = new List<CompilerInstruction>();

            // ParseScript returns null whenever its static error list is non-empty, so those
            // messages are copied into Errors before giving up.
            ParseElement scriptHead = Parser.ParseScript(aScript);

            if (scriptHead == null)
            {
                for (int i = 0; i < Parser.parseErrors.Count; i++)
                    errors.Add(Parser.parseErrors[i]);

                return null;
            }

            CompilerInstruction instructionHead = new CompilerInstruction();
            // Depth starts at 0 for the implicit body element that Parser wraps around the whole
            // script.
            CompileElement(scriptHead, instructionHead, localVariables, functionNames, functionCalls, 0);

            // A script without statements leaves the head without instructions and is reported.
            if (instructionHead.instructions == null)
            {
                errors.Add("No instructions found in the compiled script!");
                return null;
            }

            ScriptVariable[] localVariablesArray = localVariables.ToArray();

            for (int i = 0; i < instructionHead.instructions.Length; i++)
            {
                // Only direct children of the head are checked. A defun found here is moved into
                // the function list, keeping it out of the statements Run evaluates.
                // GetScriptValue has already stripped its name, so the node's children start with
                // whatever followed that name.
                if (instructionHead.instructions[i].value.type == ScriptValueType.Function)
                {
                    instructionHead.value.type = ScriptValueType.Delegate;
                    instructionHead.value.value = new ScriptFunctionDelegate(BuiltinFunctions.Body);

                    functions.Add(new CompiledFunction((string)instructionHead.instructions[i].value.value, instructionHead.instructions[i]));
                }
                else
                    instructions.Add(instructionHead.instructions[i]);
            }

            instructionHead.instructions = instructions.ToArray();

            // CompiledFunction objects exist only from this point, so every call recorded during
            // the walk, including recursive calls inside a function's own body, still holds the
            // function name as a string until it is swapped here.
            for (int i = 0; i < functionCalls.Count; i++)
            {
                for (int j = 0; j < functions.Count; j++)
                {
                    if ((string)functionCalls[i].value.value == functions[j].name)
                    {
                        functionCalls[i].value.value = functions[j];
                        // When names repeat, the first matching function wins.
                        break;
                    }
                }
            }

            // The variable array holds every variable created, including ones that were later
            // marked dead.
            Script s = new Script(aScript, instructionHead, localVariablesArray, functions.ToArray());
            return s;
        }

        /// <summary>
        /// Fills aIns from aElement, then recurses into each child at one greater depth. The
        /// variable, function-name and call lists are shared across the whole walk, so order
        /// matters: whatever an earlier node registers is visible to later ones.
        /// </summary>
        private void CompileElement(ParseElement aElement, CompilerInstruction aIns, List<ScriptVariable> aLocalVariables, List<string> aFunctionNames, List<CompilerInstruction> aFunctionCalls, int aCurrIndent)
        {
            // The node is classified before its children are compiled. A defun therefore adds its
            // name and drops the name element first, so recursive calls in its body resolve and
            // the loop below never compiles the name.
            aIns.value = GetScriptValue(aElement, aLocalVariables, aFunctionNames, aCurrIndent);

            // Call nodes are remembered so Compile can patch their names once all functions exist.
            if (aIns.value.type == ScriptValueType.FunctionCall)
                aFunctionCalls.Add(aIns);

            if (aElement.subElements != null)
                if (aElement.subElements.Count > 0)
                {

                    #region Set Sub Elements

                    // Leaf nodes keep instructions null; Compile's empty-script check relies on
                    // this for the head.
                    aIns.instructions = new CompilerInstruction[aElement.subElements.Count];

                    for (int i = 0; i < aElement.subElements.Count; i++)
                    {
                        aIns.instructions[i] = new CompilerInstruction();

                        CompileElement(aElement.subElements[i], aIns.instructions[i], aLocalVariables, aFunctionNames, aFunctionCalls, aCurrIndent + 1);
                        // After each child, variables deeper than this node's depth are marked
                        // dead. For example, in a top-level (set x 5) the atom x sits at depth 2
                        // and gets indent 0, which no kill at depth 0 or deeper removes, so x
                        // lives for the rest of the script.
                        KillVariables(aLocalVariables, aCurrIndent);
                    }

                    #endregion
                }
        }

        /// <summary>
        /// Classifies one node. A defun is recognised first. Atoms are then tried in order as
        /// number, quoted string, ~type, dotted name, built-in, user function and finally variable.
        /// A list head is tried only as a built-in, then as a user function.
        /// </summary>
        private ScriptValue GetScriptValue(ParseElement aElement, List<ScriptVariable> localVariables, List<string> aFunctionNames, int aCurrIndent)
        {
            // Branches that only add an error return this starting value unchanged.
            ScriptValue result = new ScriptValue(0);

            #region Define function

            if (aElement.value == "defun")
            {
                result.type = ScriptValueType.Function;

                if (aElement.subElements.Count <= 0)
                    errors.Add("Function has no name!");
                else
                {
                    aFunctionNames.Add(aElement.subElements[0].value);
                    result.value = aElement.subElements[0].value;
                    // Removing the name leaves the defun's remaining children as what the compiled
                    // function receives.
                    aElement.subElements.RemoveAt(0);
                }


            }
            #endregion
                #region Identify Atom

            else if (aElement.IsAtom())
            {
                #region Literal

                float parsedFloat = 0;
                int parsedInt = 0;
                bool isInt = false;
                bool isFloat = false;

                // int is tried first so "3" stays an integer; "3.5" falls to float, read with a dot
                // whatever the culture. Strings that parse as neither go on to the other checks.
                try
                {
                    parsedInt = int.Parse(aElement.value);
                    isInt = true;
                }
                catch
                {
                    try
                    {
                        parsedFloat = float.Parse(aElement.value, CultureInfo.InvariantCulture);
                        isFloat = true;
                    }
                    catch
                    {

                    }
                }

                if (isInt)
                {
                    result.type = ScriptValueType.Number;
                    result.value = parsedInt;
                }
                else if (isFloat)
                {
                    result.type = ScriptValueType.Number;
                    result.value = parsedFloat;
                }
                else if (aElement.value.StartsWith("'") && aElement.value.EndsWith("'"))
                {
                    result.type = ScriptValueType.String;
                    result.value = aElement.value.Replace("'", "");
                }
                #endregion
                    #region Assign type

                else if (aElement.value.StartsWith("~"))
                {
                    // A "~" prefix names a CLR type; one that Type.GetType does not find is looked
                    // up in the assembly named by the part before the first dot, e.g.
                    // "~DorviRaTester.TestClass" loads "DorviRaTester".
                    string typeName = aElement.value.Remove(0, 1);
                    result.type = ScriptValueType.Type;
                    result.value = Type.GetType(typeName);

                    string[] namespaceArray = typeName.Split('.');
                    // Assembly.Load throws rather than returning null when the name does not
                    // resolve; the type is then reported as not found.
                    Assembly assembly = null;
                    try
                    {
                        if (result.value == null)
                            assembly = Assembly.Load(namespaceArray[0]);
                    }
                    catch
                    {

                    }
                    if (assembly != null)
                        result.value = assembly.GetType(typeName);

                    if (result.value == null)
                        errors.Add("Variable type not found!: " + aElement.value);
                }
                #endregion
                    #region Namespace operator

                else if (aElement.value.Contains('.'))
                {
                    // Numbers such as 3.5 and quoted strings were taken above, so only bare dotted
                    // words such as a.b reach this error.
                    errors.Add("The '.' operator is not supported in this context - " + aElement.value);
                }
                #endregion
                    #region Function

                else if (GetFunction(aElement.value, ref result)) { }
                else if (LocalFunction(aElement.value, aFunctionNames, ref result)) { }
                #endregion
                    #region Variable

                else if (aElement.subElements == null || aElement.subElements.Count <= 0)
                {
                    // A live variable with this name is reused. Otherwise a new one is created, so
                    // a word not used before, including a misspelling, becomes a fresh variable
                    // holding ScriptVariable's initial value.
                    if (!GetVariable(aElement.value, localVariables, ref result))
                        MakeVariable(aElement.value, localVariables, ref result, aCurrIndent - 2);
                }
                #endregion
                    #region Unknown

                else
                {
                    if (aElement.subElements.Count > 0)
                        errors.Add("No function found by the name of " + aElement.value + "!");
                }
                #endregion
            }
            #endregion
                #region Is function

            else
            {
                // A list whose head is a number or a string still goes through the function
                // lookups, so (5 1) reports that function 5 could not be found.
                if (aElement.value.Contains('.'))
                {
                    errors.Add("The '.' operator is not supported in this context - " + aElement.value);
                }
                else if (!GetFunction(aElement.value, ref result))
                {
                    if (!LocalFunction(aElement.value, aFunctionNames, ref result))
                        errors.Add("Could not find function '" + aElement.value + "'");
                }
            }

            #endregion
            return result;
        }

        /// <summary>
        /// Matches against names from defuns seen so far and stores the name as a placeholder that
        /// Compile later replaces.
        /// </summary>
        private static bool LocalFunction(string aName, List<string> aFunctionNames, ref ScriptValue val)
        {
            for (int i = 0; i < aFunctionNames.Count; i++)
            {
                if (aFunctionNames[i] == aName)
                {
                    val.type = ScriptValueType.FunctionCall;
                    val.value = aName;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// aCurrIndent here is the scope depth passed by GetScriptValue, already reduced by two.
        /// </summary>
        private static void MakeVariable(string aName, List<ScriptVariable> localVariables, ref ScriptValue val, int aCurrIndent)
        {
            ScriptVariable v = new ScriptVariable();
            v.varName = aName;
            v.indent = aCurrIndent;
            v.alive = true;

            val.type = ScriptValueType.Variable;
            val.value = v;

            localVariables.Add(v);
        }

        /// <summary>
        /// The first live match wins; dead variables with the same name are skipped, so a name
        /// reused after its scope ended gets a new variable.
        /// </summary>
        private static bool GetVariable(string aName, List<ScriptVariable> localVariables, ref ScriptValue val)
        {
            for (int i = 0; i < localVariables.Count; i++)
            {
                if (localVariables[i].varName == aName && localVariables[i].alive == true)
                {
                    val.type = ScriptValueType.Variable;
                    val.value = localVariables[i];

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Dead variables stay in the list and in the Script's array; they only stop matching in
        /// GetVariable.
        /// </summary>
        private void KillVariables(List<ScriptVariable> localVariables, int aCurrIndent)
        {
            for (int i = 0; i < localVariables.Count; i++)
            {
                if (aCurrIndent < localVariables[i].indent)
                    localVariables[i].alive = false;
            }
        }

        /// <summary>
        /// Searches the built-ins in registration order.
        /// </summary>
        private bool GetFunction(string aFunctionName, ref ScriptValue val)
        {
            for (int i = 0; i < functions.Count; i++)
            {
                if (functions[i].functionName == aFunctionName)
                {
                    val.type = ScriptValueType.Delegate;
                    val.value = functions[i].function;
                    return true;
                }
            }

            return false;
        }
    }
}

/*
 * Turns script source into an FScript. Parser.ParseScript builds an element tree, and
 * CompileElement walks it depth-first, giving each node a CompilerInstruction whose ScriptValue
 * names a builtin delegate, a script-defined function, a variable, a literal or a type. Compile
 * then lifts each top-level defun that has a body into a CompiledFunction list and keeps the
 * remaining top-level elements as the root's instructions. Finally it points every recorded call
 * at its matching CompiledFunction. Lookup problems are gathered in Errors, while problems found
 * when the script runs leave through OnRuntimeError.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalnoTix
{
	public class JalnoTixCompiler {
		public static JalnoTixCompiler Inst {
			get { if (instance == null) instance = new JalnoTixCompiler(); return instance; }
		}

		public delegate void JalnoTixRuntimeErrorEvent(string aExceptionMessage);
		/// <summary>
		/// Subscribers receive the message text of script runtime errors; ScriptValue operations
		/// report type mismatches through this event.
		/// </summary>
		public event JalnoTixRuntimeErrorEvent OnRuntimeError;
		
		private static JalnoTixCompiler instance;
		private List<ScriptFunction> functions;
		private List<ScriptVariable> variables;
		private List<string> errors;
		/// <summary>
		/// The one instance behind Inst keeps this list for its whole life; Compile appends to it
		/// and never clears it, so messages from earlier Compile calls remain.
		/// </summary>
		public List<string> Errors { get { return errors; } }

		/// <summary>
		/// Raises OnRuntimeError instead of throwing a .NET exception, so execution continues after
		/// the call; with no subscriber the message is dropped.
		/// </summary>
		internal void ThrowException(string aExceptionText) {
			if (OnRuntimeError != null)
				OnRuntimeError(aExceptionText);
		}
		
		private JalnoTixCompiler()
		{
			this.functions = new List<ScriptFunction>();
			this.variables = new List<ScriptVariable>();
			this.errors = new List<string>();
			Initialize();
		}
		/// <summary>
		/// Registers the builtin table by script name. GetScriptValue tries this table before
		/// script-defined names, so a defun named print is shadowed: calls to print resolve to the
		/// builtin delegate.
		/// </summary>
		private void Initialize()
		{
			this.functions = new List<ScriptFunction>();
			//Arithmetic Functions
			functions.Add(new ScriptFunction("+", new ScriptFunctionDelegate(BuiltinFunctions.Add)));
			functions.Add(new ScriptFunction("-", new ScriptFunctionDelegate(BuiltinFunctions.Subtract)));
			functions.Add(new ScriptFunction("*", new ScriptFunctionDelegate(BuiltinFunctions.Multiply)));
			functions.Add(new ScriptFunction("/", new ScriptFunctionDelegate(BuiltinFunctions.Divide)));
			functions.Add(new ScriptFunction(">", new ScriptFunctionDelegate(BuiltinFunctions.LargerThan)));
			functions.Add(new ScriptFunction("<", new ScriptFunctionDelegate(BuiltinFunctions.LessThan)));
			functions.Add(new ScriptFunction(">=", new ScriptFunctionDelegate(BuiltinFunctions.LargerThanEq)));
			functions.Add(new ScriptFunction("<=", new ScriptFunctionDelegate(BuiltinFunctions.LessThanEq)));
			functions.Add(new ScriptFunction("==", new ScriptFunctionDelegate(BuiltinFunctions.EqualTo)));
			functions.Add(new ScriptFunction("!=", new ScriptFunctionDelegate(BuiltinFunctions.NotEqualTo)));
			functions.Add(new ScriptFunction("&&", new ScriptFunctionDelegate(BuiltinFunctions.And)));
			functions.Add(new ScriptFunction("||", new ScriptFunctionDelegate(BuiltinFunctions.Or)));
			functions.Add(new ScriptFunction("sqrt", new ScriptFunctionDelegate(BuiltinFunctions.Sqrt)));
			functions.Add(new ScriptFunction("sin", new ScriptFunctionDelegate(BuiltinFunctions.Sin)));
			functions.Add(new ScriptFunction("cos", new ScriptFunctionDelegate(BuiltinFunctions.Cos)));
			functions.Add(new ScriptFunction("pow", new ScriptFunctionDelegate(BuiltinFunctions.Pow)));
			//Misc Functions
			functions.Add(new ScriptFunction("if", new ScriptFunctionDelegate(BuiltinFunctions.If)));
			functions.Add(new ScriptFunction("body", new ScriptFunctionDelegate(BuiltinFunctions.Body)));
			functions.Add(new ScriptFunction("while", new ScriptFunctionDelegate(BuiltinFunctions.While)));
			functions.Add(new ScriptFunction("for", new ScriptFunctionDelegate(BuiltinFunctions.For)));
			functions.Add(new ScriptFunction("set", new ScriptFunctionDelegate(BuiltinFunctions.Set)));
			functions.Add(new ScriptFunction("get", new ScriptFunctionDelegate(BuiltinFunctions.Get)));
			functions.Add(new ScriptFunction("new", new ScriptFunctionDelegate(BuiltinFunctions.New)));
			functions.Add(new ScriptFunction("call", new ScriptFunctionDelegate(BuiltinFunctions.Call)));
			//System Functions
			functions.Add(new ScriptFunction("print", new ScriptFunctionDelegate(BuiltinFunctions.Print)));
			functions.Add(new ScriptFunction("rand", new ScriptFunctionDelegate(BuiltinFunctions.Rand)));
		}
		
		/// <summary>
		/// Returns null after a parse failure (copying Parser.parseErrors into Errors) or when the
		/// root has no child elements. Errors found during CompileElement do not stop compilation,
		/// so a non-null result can still come with new Errors entries.
		/// </summary>
		public FScript Compile(string aScript)
		{
			List<ScriptVariable> localVariables = new List<ScriptVariable>();
			List<CompiledFunction> compiledFunctions = new List<CompiledFunction>();
			List<CompilerInstruction> instructions = new List<CompilerInstruction>();
			List<string> functionNames = new List<string>();
			
			List<CompilerInstruction> functionCalls = new List<CompilerInstruction>();
			ParseElement lRootElement = Parser.ParseScript(aScript);
			
			if(lRootElement == null)
			{
				for(int i = 0; i < Parser.parseErrors.Count; i++)
					errors.Add(Parser.parseErrors[i]);
					
				return null;
			}
			
			CompilerInstruction lRootInstruction = new CompilerInstruction();
			// The root is depth 0 and each level adds one; MakeVariable and KillVariables count
			// scope by this depth.
			CompileElement(lRootElement, lRootInstruction, localVariables, functionNames, functionCalls,0);
			
			// Taken after the whole tree is compiled, so it holds every variable ever created,
			// including those KillVariables marked dead.
			ScriptVariable[] variableStack = localVariables.ToArray();
			
			if (lRootInstruction.instructions != null)
			{
				for (int i = 0; i < lRootInstruction.instructions.Length; i++)
				{
					// Top-level defuns with a body become CompiledFunction entries and switch the
					// root to a Body delegate. A defun with no child left after its name was
					// removed goes into neither list and is dropped.
					if (lRootInstruction.instructions[i].value.type == ScriptValueType.Function)
					{
						if (lRootInstruction.instructions[i].instructions != null)
						{
							lRootInstruction.value.type = ScriptValueType.Delegate;
							lRootInstruction.value.value = new ScriptFunctionDelegate(BuiltinFunctions.Body);
							compiledFunctions.Add(new CompiledFunction((string)lRootInstruction.instructions[i].value.value, lRootInstruction.instructions[i]));
						}
					}
					else
					{
						instructions.Add(lRootInstruction.instructions[i]);
					}
				}
				// If every top-level element was a defun, this is an empty array rather than null,
				// so an FScript is still returned.
				lRootInstruction.instructions = instructions.ToArray();
			}
			
			// Calls were recorded with the function name as their value; the first
			// CompiledFunction with that name replaces it. A name with no top-level compiled
			// function, such as a defun nested inside another element, keeps its string value.
			for(int i = 0; i < functionCalls.Count; i++)
			{
				for(int j = 0; j < compiledFunctions.Count; j++)
				{
					if((string)functionCalls[i].value.value == compiledFunctions[j].name)
					{
						functionCalls[i].value.value = compiledFunctions[j];
						break;
					}
				}
			}
			
			if (lRootInstruction.instructions != null)
			{
				FScript lCompiledScript = new FScript(aScript, lRootInstruction, variableStack, compiledFunctions.ToArray());
				
				return lCompiledScript;
			}
			else
			{
				this.errors.Add("No instructions found in the compiled script!");
			}
			return null;
		}
		
		/// <summary>
		/// GetScriptValue runs before the children are visited because, for a defun, it removes the
		/// name from subElements, so the loop below sees only arguments and body. Instructions are
		/// registered in aFunctionCalls by reference, which lets Compile replace their value later.
		/// </summary>
		private void CompileElement(ParseElement aElement, CompilerInstruction aIns, List<ScriptVariable> aLocalVariables, List<string> aFunctionNames, List<CompilerInstruction> aFunctionCalls, int aCurrIndent)
		{
			aIns.value = GetScriptValue(aElement, aLocalVariables, aFunctionNames, aCurrIndent);
			
			if (aIns.value.type == ScriptValueType.FunctionCall)
				aFunctionCalls.Add(aIns);

			if (aElement.subElements != null && aElement.subElements.Count > 0)
			{
				aIns.instructions = new CompilerInstruction[aElement.subElements.Count];
				for(int i = 0; i < aElement.subElements.Count; i++)
				{
					aIns.instructions[i] = new CompilerInstruction();
					CompileElement(aElement.subElements[i], aIns.instructions[i], aLocalVariables, aFunctionNames, aFunctionCalls, aCurrIndent+1);
					// Runs after every child and kills variables whose indent exceeds this
					// element's depth. Example: an atom at depth 3 creates a variable with indent
					// 1. Returning to depths 2 and 1 keeps it alive for later siblings; returning
					// to depth 0 kills it.
					KillVariables(aLocalVariables, aCurrIndent);
				}
			}
		}
		
		private ScriptValue GetScriptValue(ParseElement aElement, List<ScriptVariable> localVariables, List<string> aFunctionNames, int aCurrIndent)
		{
			// Every branch that only records an error leaves this Number 0 as the result.
			ScriptValue lReturnValue = new ScriptValue(0);
			
			if(aElement.value == "defun")
			{
				lReturnValue.type = ScriptValueType.Function;
				
				if(aElement.subElements != null && aElement.subElements.Count > 0)
				{
					// Registering the name before the body is compiled lets the body call itself.
					// A call that appears before its defun in the source is not seen as a
					// FunctionCall: a bare name becomes a variable, and a list head gets an error.
					aFunctionNames.Add(aElement.subElements[0].value);
					lReturnValue.value = aElement.subElements[0].value;
					aElement.subElements.RemoveAt(0);
				}
				else
					errors.Add("Function has no name!");
			}
			else
			{ //Value Set & Get
				// The order of tests matters. Numbers come before the '.' check so 3.5 is not
				// rejected, builtins come before script functions, and an atom that matches none
				// of them and has no children becomes a variable.
				if(aElement.IsAtom())
				{
					float parsedFloat = 0;
					int parsedInt = 0;
					bool isInt = false;
					bool isFloat = false;
					
					try
					{ 
						// int is tried first so that "3" stays an integer and "3.5" falls through
						// to float, which reads a dot as the decimal point whatever the culture.
						parsedInt = int.Parse(aElement.value);
						isInt = true;
					}
					catch
					{
						try
						{
							parsedFloat = float.Parse(aElement.value, System.Globalization.CultureInfo.InvariantCulture);
							isFloat = true;
						}
						catch { /* This isn't a number */ }
					}
					
					if(isInt)
					{
						lReturnValue.type = ScriptValueType.Number;
						lReturnValue.value = parsedInt;
					}
					else if (isFloat)
					{
						lReturnValue.type = ScriptValueType.Number;
						lReturnValue.value = parsedFloat;
					}
					else if(aElement.value.StartsWith("'") && aElement.value.EndsWith("'"))
					{
						lReturnValue.type = ScriptValueType.String;
						// Replace removes every apostrophe, not just the outer pair, so 'it''s'
						// becomes its.
						lReturnValue.value = aElement.value.Replace("'","");
					}
					else if(aElement.value.StartsWith("~"))
					{
						// "~Name.Space.Type" is resolved by loading an assembly named after the
						// first dotted segment, unless Type.GetType already found the type.
						string type = aElement.value.Remove(0, 1);
						lReturnValue.type = ScriptValueType.Type;
						lReturnValue.value = Type.GetType(type);
						
						System.Reflection.Assembly lTargetAssembly = null;
						// The split runs even when Type.GetType succeeded; its first segment is
						// used only for the Load call and the error text.
						string[] namespaceArray = type.Split('.');
						try
						{
							if(lReturnValue.value == null)
								lTargetAssembly = System.Reflection.Assembly.Load(namespaceArray[0]);
						}
						catch 
						{
							errors.Add("Unable to find namespace " + namespaceArray[0] + " for " + aElement.value);
						}
						
						if(lTargetAssembly != null)
							lReturnValue.value = lTargetAssembly.GetType(type);
						
						// After a failed Load the value is still null, so both the namespace error
						// and this one are recorded.
						if(lReturnValue.value == null)
							errors.Add("Variable type not found!: " + aElement.value);
					}
					else if(aElement.value.Contains('.'))
					{
						errors.Add("The '.' operator is not supported in this context - " + aElement.value);
					}
					else if(GetFunction(aElement.value, ref lReturnValue));
					else if(LocalFunction(aElement.value, aFunctionNames, ref lReturnValue));
					else if(aElement.subElements == null || aElement.subElements.Count <= 0)
					{
						// An unknown bare name is created as a variable with indent aCurrIndent-2,
						// so any undeclared identifier compiles without error.
						if(GetVariable(aElement.value, localVariables, ref lReturnValue));
						//Else this is a variable we know nothing about so create it!
						else 
							MakeVariable(aElement.value, localVariables, ref lReturnValue, aCurrIndent-2);
					}
					else
						errors.Add("No function found by the name of " + aElement.value + "!");
				}
				else
				{
					// A list element's head must name a builtin or script function; variables and
					// literals are rejected here.
					if(aElement.value.Contains('.'))
					{
						//alert alert, whatever.whatever wil not work here!
						errors.Add("The '.' operator is not supported in this context - " + aElement.value);
					}
					else if(GetFunction(aElement.value, ref lReturnValue));
					else if(LocalFunction(aElement.value, aFunctionNames, ref lReturnValue));
					else
						errors.Add("Could not find function '" + aElement.value + "'");
				}
			}
			return lReturnValue;
		}
		
		/// <summary>
		/// Produces a FunctionCall whose value is still the name string; Compile later swaps in the
		/// CompiledFunction.
		/// </summary>
		private static bool LocalFunction(string aName, List<string> aFunctionNames, ref ScriptValue val)
		{
			for(int i = 0; i < aFunctionNames.Count; i++)
			{
				if(aFunctionNames[i] == aName)
				{
					val.type = ScriptValueType.FunctionCall;
					val.value = aName;
					return true;
				}
			}
			return false;
		}
		
		private static void MakeVariable(string aName, List<ScriptVariable> localVariables, ref ScriptValue val, int aCurrIndent)
		{
			ScriptVariable newVariable = new ScriptVariable();
			newVariable.varName = aName;
			newVariable.indent = aCurrIndent;
			newVariable.alive = true;
			val.type = ScriptValueType.Variable;
			val.value = newVariable;
			localVariables.Add(newVariable);
		}
		
		/// <summary>
		/// Returns the first live variable with that name. Dead entries stay in the list, so
		/// reusing a name after its scope ends creates a second ScriptVariable.
		/// </summary>
		private static bool GetVariable(string aName, List<ScriptVariable> localVariables, ref ScriptValue val)
		{
			for(int i = 0; i < localVariables.Count; i++)
			{
				if(localVariables[i].varName == aName && localVariables[i].alive)
				{
					val.type = ScriptValueType.Variable;
					val.value = localVariables[i];
					return true;
				}
			}
			return false;
		}
		
		private void KillVariables(List<ScriptVariable> localVariables, int aCurrIndent)
		{
			for(int i = 0; i < localVariables.Count; i++)
			{
				if(aCurrIndent < localVariables[i].indent)
					localVariables[i].alive = false;
			}
		}
		
		/// <summary>
		/// Linear search over the builtin table; a match stores the delegate itself, not the
		/// ScriptFunction wrapper.
		/// </summary>
		private bool GetFunction(string aFunctionName, ref ScriptValue val)
		{
			for(int i = 0; i < functions.Count; i++)
			{
				if(functions[i].functionName == aFunctionName)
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

/*
 * Pairs a script function name with the delegate that implements it.
 */
namespace JalnoTix
{
	internal class ScriptFunction
	{
		internal ScriptFunctionDelegate function;
		internal string functionName;

		public ScriptFunction(string aName, ScriptFunctionDelegate aDelegate)
		{
			functionName = aName;
			function = aDelegate;
		}
	}
}

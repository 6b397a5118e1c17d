/*
 * Signature for script functions: compiled argument instructions in, one ScriptValue out.
 */
namespace JalnoTix
{
    internal delegate ScriptValue ScriptFunctionDelegate(CompilerInstruction[] aArgs);
}

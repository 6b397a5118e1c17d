/*
 * Built-ins receive their argument nodes unevaluated and evaluate them as needed.
 */
namespace DorviRa
{
    internal delegate ScriptValue ScriptFunctionDelegate(CompilerInstruction[] aArgs);
}

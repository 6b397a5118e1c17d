/*
 * A script variable slot; indent and alive carry the compiler's nesting-based scoping.
 */
namespace DorviRa
{
    internal class ScriptVariable
    {
        internal string varName;
        internal ScriptValue value;
        internal int indent;
        internal bool alive;

        public ScriptVariable()
        {
            value = new ScriptValue(0);
        }
    }
}

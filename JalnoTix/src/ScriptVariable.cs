/*
 * A named script variable whose value starts at zero until assigned.
 */
using System;

namespace JalnoTix
{
  class ScriptVariable
  {
    internal String varName;
    internal ScriptValue value;
    internal int indent;
    internal bool alive;

    public ScriptVariable()
    {
      value = new ScriptValue(0);
    }
  }
}

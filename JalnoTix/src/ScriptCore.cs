using System;
using System.Collections.Generic;
using System.Linq;

namespace JalnoTix
{
  public class ScriptCore
  {
    /// <summary>
    /// Dictionary that matches variable names to their variable objects.
    /// </summary>
    internal Dictionary<string, ScriptVariable> executionVariables;

    /// <summary>
    /// Used for accessing only the value of the variables being stored, not the variables themselves.
    /// </summary>
    /// <param name="aVariableName">Name of the variable to reference.</param>
    /// <returns>The value of the variable named. If not found, will throw an exception. For checking if it exists, refer to <code>HasVariable</code></returns>
    public object this[String aVariableName]
    {
      get
      {
        // Reads the value held inside the variable's ScriptValue, not the ScriptValue itself.
        return executionVariables[aVariableName].value.value;
      }
      set
      {
        // Replaces the variable's ScriptValue rather than changing it in place, so any copy taken
        // earlier keeps the old value.
        executionVariables[aVariableName].value = new ScriptValue(value);
      }
    }

    /// <summary>
    /// Creates a new instance of <code>ScriptCore</code> where the <paramref name="aVariables"/> are inserted into a dictionary.
    /// </summary>
    internal ScriptCore(ScriptVariable[] aVariables)
    {
      // Only variables flagged alive are indexed by name, and a duplicate name among live
      // variables makes Add throw.
      executionVariables = new Dictionary<string, ScriptVariable>(aVariables.Length);
      /////Loop through all passed-in variables
      for (int i = 0; i < aVariables.Length; i++)
      {
        if (aVariables[i].alive) executionVariables.Add(aVariables[i].varName, aVariables[i]);
      }
    }

    internal ScriptCore(ScriptCore aOther)
    {
      Copy(aOther);
    }

    /// <summary>
    /// Determines whether this <code>ScriptCore</code> has a specific variable.
    /// </summary>
    /// <param name="aVarName">Name of the variable to check for.</param>
    public bool HasVariable(string aVarName)
    {
      return executionVariables.ContainsKey(aVarName);
    }

    /// <summary>
    /// Copies all variables in the passed-in script core to this core.
    /// </summary>
    /// <param name="aOther">The script core to copy the variables from.</param>
    internal void Copy(ScriptCore aOther)
    {
      // A fresh core builds its own ScriptVariable objects so later writes do not reach the source
      // core's variables. An existing core keeps its objects and only takes over values, looked up
      // by name.
      if (executionVariables == null)
      {
        executionVariables = new Dictionary<string, ScriptVariable>();
        foreach (KeyValuePair<string, ScriptVariable> otherVar in aOther.executionVariables)
        {
          ScriptVariable newVar = new ScriptVariable();
          newVar.indent = otherVar.Value.indent;
          newVar.alive = otherVar.Value.alive;
          newVar.varName = otherVar.Value.varName;
          newVar.value = otherVar.Value.value;
          executionVariables.Add(newVar.varName, newVar);
        }
      }
      else
      {
        foreach (KeyValuePair<string, ScriptVariable> sVar in executionVariables)
        {
          // Every variable in this core must also exist in the other core, or the dictionary
          // lookup throws.
          sVar.Value.value = aOther.executionVariables[sVar.Value.varName].value;
        }
      }
    }
  }
}

/*
 * Holds one script value as a type tag plus a boxed object, with numbers kept as a boxed int or
 * float. The arithmetic methods overwrite this value in place and only read the right operand,
 * while the comparison and logic methods return a bool. Operand combinations they do not handle
 * are reported through JalnoTixCompiler.Inst.ThrowException, which raises an event rather than
 * throwing. In that case arithmetic leaves the value unchanged and comparisons return false.
 */
using System;

namespace JalnoTix
{
	public struct ScriptValue
	{
		public ScriptValueType type;
		public object value;
		/// <summary>
		/// Carried along by Copy; every constructor and Zero set it to null.
		/// </summary>
		internal object typeInfo;

		/// <summary>
		/// A struct constructor must assign every field before calling an instance method, hence
		/// the placeholder values that Copy then overwrites.
		/// </summary>
		public ScriptValue(ScriptValue aCopy)
		{
			type = ScriptValueType.Number;
			value = null;
			typeInfo = null;
			Copy(aCopy);
		}
		public ScriptValue(int aValue)
		{
			type = ScriptValueType.Number;
			value = aValue;
			typeInfo = null;
		}
		public ScriptValue(float aValue)
		{
			type = ScriptValueType.Number;
			value = aValue;
			typeInfo = null;
		}
		public ScriptValue(string aValue)
		{
			type = ScriptValueType.String;
			value = aValue;
			typeInfo = null;
		}
		public ScriptValue(Type aValue)
		{
			type = ScriptValueType.Type;
			value = aValue;
			typeInfo = null;
		}
		/// <summary>
		/// Only a boxed int or float counts as Number; a double, a long or null ends up as Object.
		/// </summary>
		public ScriptValue(object aObj)
		{
			value = aObj;
			typeInfo = null;
			if(value is float || value is int)
				type = ScriptValueType.Number;
			else if (value is string)
				type = ScriptValueType.String;
			else if(value is Type)
				type = ScriptValueType.Type;
			else
				type = ScriptValueType.Object;
		}
		
		/// <summary>
		/// Resets to the int 0, the same state new ScriptValue(0) produces.
		/// </summary>
		public void Zero()
		{
			type = ScriptValueType.Number;
			value = 0;
			typeInfo = null;
		}

		/// <summary>
		/// Copies the reference held in value, so a reference-type payload is shared with aValue.
		/// </summary>
		public void Copy(ScriptValue aValue)
		{
			this.value = aValue.value;
			this.type = aValue.type;
			this.typeInfo = aValue.typeInfo;
		}
		
		/// <summary>
		/// Returns 0 for any non-Number; an int is widened, e.g. 3 becomes 3.0f.
		/// </summary>
		internal float GetAsFloat()
		{
			float returnValue = 0;
			if(type == ScriptValueType.Number)
			{
				if(value is float)
					returnValue = (float)value;
				else
					returnValue = (int)value;
			}
			return returnValue;
		}

		/// <summary>
		/// int + int stays int, while any float operand makes the result a boxed float: 2 + 0.5
		/// stores 2.5f, and the value is a float from then on. A String on the left appends the
		/// right value's ToString whatever its type, so 'a' + 3 gives a3.
		/// </summary>
		internal void Add(ref ScriptValue aRight)
		{
			switch(type)
			{
				case ScriptValueType.Number:
					if(aRight.type == ScriptValueType.Number) {
						if(value is int) {
							if(aRight.value is int)
								value = (int)value + (int)aRight.value;
							else if(aRight.value is float)
								value = (int)value + (float)aRight.value;
						}
						else {
							if(aRight.value is float)
								value = (float)value + (float)aRight.value;
							else if (aRight.value is int)
								value = (float)value + (int)aRight.value;
						}
					}
					else JalnoTixCompiler.Inst.ThrowException("Trying to add two values of unsupported types!");
					break;
				case ScriptValueType.String:
					value = (string)value + aRight.value.ToString();
					break;
				default:
					JalnoTixCompiler.Inst.ThrowException("Trying to add two values of unsupported types!");
					break;
			}
		}
		
		/// <summary>
		/// Uses the same int/float promotion as Add, but has no String case, so subtracting from a
		/// string is reported.
		/// </summary>
		internal void Subtract(ref ScriptValue aRight)
		{
			switch(type)
			{
				case ScriptValueType.Number:
					if(aRight.type == ScriptValueType.Number) {
						if(value is int) {
							if(aRight.value is int)
								value = (int)value - (int)aRight.value;
							else if(aRight.value is float)
								value = (int)value - (float)aRight.value;
						}
						else {
							if(aRight.value is float)
								value = (float)value - (float)aRight.value;
							else if (aRight.value is int)
								value = (float)value - (int)aRight.value;
						}
					}
					else JalnoTixCompiler.Inst.ThrowException("Trying to subtract two values of unsupported types!");
					break;
				default:
					JalnoTixCompiler.Inst.ThrowException("Trying to subtract two values of unsupported types!");
					break;
			}
		}
		
		/// <summary>
		/// Tests float first instead of int, but the outcome follows Add's rule: int * int stays
		/// int, and any float operand gives a float.
		/// </summary>
		internal void Multiply(ref ScriptValue aRight)
		{
			switch(type)
			{
				case ScriptValueType.Number:
					if(aRight.type == ScriptValueType.Number) {
						if(value is float) {
							if(aRight.value is float)
								value = (float)value * (float)aRight.value;
							else if(aRight.value is int)
								value = (float)value * (int)aRight.value;
						}
						else {
							if(aRight.value is int)
								value = (int)value * (int)aRight.value;
							else if (aRight.value is float)
								value = (int)value * (float)aRight.value;
						}
					}
					else JalnoTixCompiler.Inst.ThrowException("Trying to multiply two values of unsupported types!");
					break;
				default:
					JalnoTixCompiler.Inst.ThrowException("Trying to multiply two values of unsupported types!");
					break;
			}
		}
		
		/// <summary>
		/// int / int uses integer division truncating toward zero, so 7 / 2 stores 3 while 7 / 2.0
		/// stores 3.5f. An int zero divisor under an int dividend throws DivideByZeroException
		/// rather than going through ThrowException; any float division by zero gives infinity or
		/// NaN.
		/// </summary>
		internal void Divide(ref ScriptValue aRight)
		{
			switch(type)
			{
				case ScriptValueType.Number:
					if(aRight.type == ScriptValueType.Number) {
						if(value is float) {
							if(aRight.value is float)
								value = (float)value / (float)aRight.value;
							else if(aRight.value is int)
								value = (float)value / (int)aRight.value;
						}
						else {
							if(aRight.value is int)
								value = (int)value / (int)aRight.value;
							else if (aRight.value is float)
								value = (int)value / (float)aRight.value;
						}
					}
					else JalnoTixCompiler.Inst.ThrowException("Trying to divide two values of unsupported types!");
					break;
				default:
					JalnoTixCompiler.Inst.ThrowException("Trying to divide two values of unsupported types!");
					break;
			}
		}

		/// <summary>
		/// Mixed operands compare after the int is widened to float; any side that is not int is
		/// unboxed as float.
		/// </summary>
		internal bool LargerThan(ref ScriptValue aRight)
		{
			if (type == ScriptValueType.Number && aRight.type == ScriptValueType.Number)
			{
				if (value is int)
				{
					if (aRight.value is int)
						return (int)value > (int)aRight.value;
					else
						return (int)value > (float)aRight.value;
				}
				else
				{
					if (aRight.value is int)
						return (float)value > (int)aRight.value;
					else
						return (float)value > (float)aRight.value;
				}
			}
			else
			{
				JalnoTixCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
				return false;
			}
		}

		internal bool LessThan(ref ScriptValue aRight)
		{
			if (type == ScriptValueType.Number && aRight.type == ScriptValueType.Number)
			{
				if (value is int)
				{
					if (aRight.value is int)
						return (int)value < (int)aRight.value;
					else
						return (int)value < (float)aRight.value;
				}
				else
				{
					if (aRight.value is int)
						return (float)value < (int)aRight.value;
					else
						return (float)value < (float)aRight.value;
				}
			}
			else
			{
				JalnoTixCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
				return false;
			}
		}

		internal bool LargerThanEq(ref ScriptValue aRight)
		{
			if (type == ScriptValueType.Number && aRight.type == ScriptValueType.Number)
			{
				if (value is int)
				{
					if (aRight.value is int)
						return (int)value >= (int)aRight.value;
					else
						return (int)value >= (float)aRight.value;
				}
				else
				{
					if (aRight.value is int)
						return (float)value >= (int)aRight.value;
					else
						return (float)value >= (float)aRight.value;
				}
			}
			else
			{
				JalnoTixCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
				return false;
			}
		}

		internal bool LessThanEq(ref ScriptValue aRight)
		{
			if (type == ScriptValueType.Number && aRight.type == ScriptValueType.Number)
			{
				if (value is int)
				{
					if (aRight.value is int)
						return (int)value <= (int)aRight.value;
					else
						return (int)value <= (float)aRight.value;
				}
				else
				{
					if (aRight.value is int)
						return (float)value <= (int)aRight.value;
					else
						return (float)value <= (float)aRight.value;
				}
			}
			else
			{
				JalnoTixCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
				return false;
			}
		}

		/// <summary>
		/// An int and a float compare after widening, so 2 equals 2.0; float equality is exact.
		/// Strings compare with string.Equals, which is ordinal and case-sensitive.
		/// </summary>
		internal bool IsEqual(ref ScriptValue aRight)
		{
			switch (type) 
			{
				case ScriptValueType.Number:
				   	if (aRight.type == ScriptValueType.Number)
				   	{
						if (value is int)
						{
						    if (aRight.value is int)
						    	return ((int)value == (int)aRight.value);
						    else
						    	return ((int)value == (float)aRight.value);
						}
						else if (aRight.value is int)
						   	return ((float)value == (int)aRight.value);
						else
						   	return ((float)value == (float)aRight.value);
				   	}
				   	else
				   	{
						JalnoTixCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
						return false;
				   	}
				case ScriptValueType.String:
					if(aRight.type == ScriptValueType.String) 
					{
						if(((string)value).Equals(aRight.value))
								return true;
					    return false;
					}
					else
					{
						JalnoTixCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
						return false;
					}
				default:
					JalnoTixCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
					return false;
			}
		}

		/// <summary>
		/// On mismatched types this also returns false, so a number and a string are neither equal
		/// nor not equal.
		/// </summary>
		internal bool IsNotEqual(ref ScriptValue aRight)
		{
			switch (type)
			{
				case ScriptValueType.Number:
					if (aRight.type == ScriptValueType.Number)
					{
						if (value is int)
						{
							if (aRight.value is int)
								return !((int)value == (int)aRight.value);
							else
								return !((int)value == (float)aRight.value);
						}
						else if (aRight.value is int)
							return !((float)value == (int)aRight.value);
						else
							return !((float)value == (float)aRight.value);
					}
					else
					{
						JalnoTixCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
						return false;
					}
				case ScriptValueType.String:
					if (aRight.type == ScriptValueType.String)
					{
						if (((string)value).Equals(aRight.value))
							return false;
						return true;
					}
					else
					{
						JalnoTixCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
						return false;
					}
				default:
					JalnoTixCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
					return false;
			}
		}

		/// <summary>
		/// A number counts as true only when strictly positive, so -1 &amp;&amp; 1 gives false and
		/// 0.5 &amp;&amp; 1 gives true.
		/// </summary>
		internal bool IsAnd(ref ScriptValue aRight)
		{
			if (type == ScriptValueType.Number && aRight.type == ScriptValueType.Number)
			{
				//Check ints
				if (value is int)
				{
					if (aRight.value is int)
						return ((int)value > 0 && (int)aRight.value > 0);
					else
						return ((int)value > 0 && (float)aRight.value > 0);
				}
				//Check floats
				else
				{
					if (aRight.value is int)
						return ((float)value > 0 && (int)aRight.value > 0);
					else
						return ((float)value > 0 && (float)aRight.value > 0);
				}
			}
			else
			{
				JalnoTixCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
				return false;
			}
		}

		/// <summary>
		/// Uses the same truth rule as IsAnd, so -3 || 0 gives false.
		/// </summary>
		internal bool IsOr(ref ScriptValue aRight)
		{
			if (type == ScriptValueType.Number && aRight.type == ScriptValueType.Number)
			{
				//Check ints
				if (value is int)
				{
					if (aRight.value is int)
						return ((int)value > 0 || (int)aRight.value > 0);
					else
						return ((int)value > 0 || (float)aRight.value > 0);
				}
				//Check floats
				else
				{
					if (aRight.value is int)
						return ((float)value > 0 || (int)aRight.value > 0);
					else
						return ((float)value > 0 || (float)aRight.value > 0);
				}
			}
			else
			{
				JalnoTixCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
				return false;
			}
		}

		/// <summary>
		/// Produces text such as "Number: 3", which the comparison error messages embed for both
		/// operands.
		/// </summary>
		public override string ToString()
		{
			return type.ToString() + ": " + (value != null ? value.ToString() : "null");
		}
	}
}

/*
 * Represents a dynamically typed script value as a type tag plus a boxed payload: numbers are
 * boxed int or float, and other tags hold strings, Type objects, ScriptVariable instances or
 * arbitrary objects. The arithmetic methods change the left operand in place, switching it to
 * float when either side is float, while the comparisons return bool and accept only numbers, with
 * equality and inequality also taking two strings. Unsupported combinations are reported through
 * DorviRaCompiler.Inst.ThrowException. Because ScriptValue is a class, every holder of the same
 * instance sees an in-place change.
 */
using System;
using System.Linq;

namespace DorviRa
{
    public class ScriptValue
    {
        /// <summary>
        /// The tag decides how the payload below is cast: Number means a boxed int or float, String
        /// a string, Type a System.Type.
        /// </summary>
        public ScriptValueType type;
        public Object value;
        /// <summary>
        /// Copy carries this along, but each of the other constructors sets it to null.
        /// </summary>
        internal Object typeInfo;

        /// <summary>
        /// The copy is shallow: the payload reference is shared, so a copied Object-typed value
        /// refers to the same .NET instance.
        /// </summary>
        public ScriptValue(ScriptValue aCopy)
        {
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

        //you'll always get null typeinfo
        public ScriptValue(Object aObj)
        {
            // Only int and float payloads count as numbers, so a double or long is tagged Object
            // and later arithmetic on it is reported as unsupported; null is tagged Object as
            // well, as is a ScriptVariable.
            value = aObj;
            typeInfo = null;

            if (value is float || value is int)
                type = ScriptValueType.Number;
            else if (value is string)
                type = ScriptValueType.String;
            else if (value is Type)
                type = ScriptValueType.Type;
            else
                type = ScriptValueType.Object;
        }

        public void Copy(ScriptValue aValue)
        {
            value = aValue.value;
            type = aValue.type;
            typeInfo = aValue.typeInfo;
        }

        /// <summary>
        /// Any non-number, including strings and objects, reads as 0 rather than raising an error;
        /// an int payload is widened to float.
        /// </summary>
        internal float GetAsFloat()
        {
            float value = 0;
            if (type == ScriptValueType.Number)
            {
                if (this.value is float)
                    value = (float)this.value;
                else
                    value = (int)this.value;
            }
            return value;
        }

        /// <summary>
        /// The result's type follows the operands: int plus int stays int, and any float operand
        /// makes a float, so int 2 plus float 0.5 stores float 2.5. A number on the left with a
        /// non-number on the right is reported as unsupported.
        /// </summary>
        internal void Add(ref ScriptValue aRight)
        {
            //add this/right
            switch (type)
            {
                case ScriptValueType.Number:
                    if (aRight.type == ScriptValueType.Number)
                    {
                        if (value is float)
                        {
                            if (aRight.value is float)
                                this.value = (float)this.value + (float)aRight.value;
                            if (aRight.value is int)
                                this.value = (float)this.value + (int)aRight.value;
                        }
                        else
                        {
                            if (aRight.value is float)
                                this.value = (int)this.value + (float)aRight.value;
                            if (aRight.value is int)
                                this.value = (int)this.value + (int)aRight.value;
                        }
                    }
                    else
                        DorviRaCompiler.Inst.ThrowException("Trying to add two values of unsupported types!");
                    break;
                // A string on the left appends the right side's ToString whatever its tag, so "n="
                // plus int 3 gives "n=3".
                case ScriptValueType.String:
                    this.value = (string)this.value + aRight.value.ToString();
                    break;
                default:
                    DorviRaCompiler.Inst.ThrowException("Trying to add two values of unsupported types!");
                    break;
            }
        }

        /// <summary>
        /// Numbers only, so strings are rejected here even though Add accepts them; int 5 minus
        /// float 1.5 stores float 3.5.
        /// </summary>
        internal void Subtract(ref ScriptValue aRight)
        {
            //subtract right from this
            switch (type)
            {
                case ScriptValueType.Number:
                    if (aRight.type == ScriptValueType.Number)
                    {
                        if (value is float)
                        {
                            if (aRight.value is float)
                                this.value = (float)this.value - (float)aRight.value;
                            if (aRight.value is int)
                                this.value = (float)this.value - (int)aRight.value;
                        }
                        else
                        {
                            if (aRight.value is float)
                                this.value = (int)this.value - (float)aRight.value;
                            if (aRight.value is int)
                                this.value = (int)this.value - (int)aRight.value;
                        }
                    }
                    else
                        DorviRaCompiler.Inst.ThrowException("Trying to subtract two values of unsupported types!");
                    break;
                default:
                    DorviRaCompiler.Inst.ThrowException("Trying to subtract two values of unsupported types!");
                    break;
            }
        }

        /// <summary>
        /// Same promotion as Add: int 3 times int 4 stays int 12, while int 3 times float 0.5
        /// becomes float 1.5.
        /// </summary>
        internal void Multiply(ref ScriptValue aRight)
        {
            //multiply right to this
            switch (type)
            {
                case ScriptValueType.Number:
                    if (aRight.type == ScriptValueType.Number)
                    {
                        if (value is float)
                        {
                            if (aRight.value is float)
                                this.value = (float)this.value * (float)aRight.value;
                            if (aRight.value is int)
                                this.value = (float)this.value * (int)aRight.value;
                        }
                        else
                        {
                            if (aRight.value is float)
                                this.value = (int)this.value * (float)aRight.value;
                            if (aRight.value is int)
                                this.value = (int)this.value * (int)aRight.value;
                        }
                    }
                    else
                        DorviRaCompiler.Inst.ThrowException("Trying to multiply two values of unsupported types!");
                    break;
                default:
                    DorviRaCompiler.Inst.ThrowException("Trying to multiply two values of unsupported types!");
                    break;
            }
        }

        /// <summary>
        /// Int by int truncates toward zero, so 7 / 2 gives 3 and -7 / 2 gives -3, and an int
        /// divisor of zero throws DivideByZeroException. With a float on either side, 7 / 2.0 gives
        /// 3.5 and a zero divisor gives infinity or NaN.
        /// </summary>
        internal void Divide(ref ScriptValue aRight)
        {
            //divide this by right
            switch (type)
            {
                case ScriptValueType.Number:
                    if (aRight.type == ScriptValueType.Number)
                    {
                        if (value is float)
                        {
                            if (aRight.value is float)
                                this.value = (float)this.value / (float)aRight.value;
                            if (aRight.value is int)
                                this.value = (float)this.value / (int)aRight.value;
                        }
                        else
                        {
                            if (aRight.value is float)
                                this.value = (int)this.value / (float)aRight.value;
                            if (aRight.value is int)
                                this.value = (int)this.value / (int)aRight.value;
                        }
                    }
                    else
                        DorviRaCompiler.Inst.ThrowException("Trying to divide two values of unsupported types!");
                    break;
                default:
                    DorviRaCompiler.Inst.ThrowException("Trying to divide two values of unsupported types!");
                    break;
            }
        }

        /// <summary>
        /// Both sides must be numbers. A payload that is not an int is cast as float, which holds
        /// for values built by the numeric constructors; in mixed cases the int is promoted, so int
        /// 2 &gt; float 1.5 is true.
        /// </summary>
        internal bool LargerThan(ref ScriptValue aRight)
        {
            if (type == ScriptValueType.Number && aRight.type == ScriptValueType.Number)
            {
                if (value is int)
                {
                    if (aRight.value is int)
                    {
                        return (int)value > (int)aRight.value;
                    }
                    else
                    {
                        return (int)value > (float)aRight.value;
                    }
                }
                else
                {
                    if (aRight.value is int)
                    {
                        return (float)value > (int)aRight.value;
                    }
                    else
                    {
                        return (float)value > (float)aRight.value;
                    }
                }
            }
            else
            {
                // The message embeds both operands through ToString, for example "Comparing
                // invalid types! Number: 1 & String: a", and false is returned after the report.
                DorviRaCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
                return false;
            }
        }

        /// <summary>
        /// Same dispatch as LargerThan; int 1 &lt; float 1.5 is true.
        /// </summary>
        internal bool LessThan(ref ScriptValue aRight)
        {
            if (type == ScriptValueType.Number && aRight.type == ScriptValueType.Number)
            {
                if (value is int)
                {
                    if (aRight.value is int)
                    {
                        return (int)value < (int)aRight.value;
                    }
                    else
                    {
                        return (int)value < (float)aRight.value;
                    }
                }
                else
                {
                    if (aRight.value is int)
                    {
                        return (float)value < (int)aRight.value;
                    }
                    else
                    {
                        return (float)value < (float)aRight.value;
                    }
                }
            }
            else
            {
                DorviRaCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
                return false;
            }
        }

        /// <summary>
        /// Mixed operands are compared after promoting the int, so int 3 &gt;= float 3.0 is true.
        /// </summary>
        internal bool LargerThanEq(ref ScriptValue aRight)
        {
            if (type == ScriptValueType.Number && aRight.type == ScriptValueType.Number)
            {
                if (value is int)
                {
                    if (aRight.value is int)
                    {
                        return (int)value >= (int)aRight.value;
                    }
                    else
                    {
                        return (int)value >= (float)aRight.value;
                    }
                }
                else
                {
                    if (aRight.value is int)
                    {
                        return (float)value >= (int)aRight.value;
                    }
                    else
                    {
                        return (float)value >= (float)aRight.value;
                    }
                }
            }
            else
            {
                DorviRaCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
                return false;
            }
        }

        /// <summary>
        /// Mirrors LargerThanEq; float 2.5 &lt;= int 2 is false.
        /// </summary>
        internal bool LessThanEq(ref ScriptValue aRight)
        {
            if (type == ScriptValueType.Number && aRight.type == ScriptValueType.Number)
            {
                if (value is int)
                {
                    if (aRight.value is int)
                    {
                        return (int)value <= (int)aRight.value;
                    }
                    else
                    {
                        return (int)value <= (float)aRight.value;
                    }
                }
                else
                {
                    if (aRight.value is int)
                    {
                        return (float)value <= (int)aRight.value;
                    }
                    else
                    {
                        return (float)value <= (float)aRight.value;
                    }
                }
            }
            else
            {
                DorviRaCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
                return false;
            }
        }

        /// <summary>
        /// Numbers compare by value across int and float, so int 2 equals float 2.0, and float
        /// equality is exact. Strings compare by content through the string == operator. A number
        /// against a string, or any Object, Type or Variable value, is reported as invalid and
        /// gives false.
        /// </summary>
        internal bool IsEqual(ref ScriptValue aRight)
        {
            switch(type)
            {
                case ScriptValueType.Number:
                    if (aRight.type == ScriptValueType.Number)
                    {
                        if (value is int)
                        {
                            if (aRight.value is int)
                            {
                                return (int)value == (int)aRight.value;
                            }
                            else
                            {
                                return (int)value == (float)aRight.value;
                            }
                        }
                        else
                        {
                            if (aRight.value is int)
                            {
                                return (float)value == (int)aRight.value;
                            }
                            else
                            {
                                return (float)value == (float)aRight.value;
                            }
                        }
                    }
                    else
                    {
                        DorviRaCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
                        return false;
                    }
                case ScriptValueType.String:
                    if (aRight.type == ScriptValueType.String)
                    {
                        if ((string)value == (string)aRight.value)
                            return true;
                        else
                            return false;
                    }
                    else
                    {
                        DorviRaCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
                        return false;
                    }
                default:
                    DorviRaCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
                    return false;
            }
        }

        /// <summary>
        /// Same type rules as IsEqual. Every branch that reports an invalid comparison returns
        /// false here as well, so such a pair comes out as neither equal nor not equal.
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
                            {
                                return ((int)value != (int)aRight.value);
                            }
                            else
                            {
                                return ((int)value != (float)aRight.value);
                            }
                        }
                        else
                        {
                            if (aRight.value is int)
                            {
                                return ((float)value != (int)aRight.value);
                            }
                            else
                            {
                                return ((float)value != (float)aRight.value);
                            }
                        }
                    }
                    else
                    {
                        DorviRaCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
                        return false;
                    }
                case ScriptValueType.String:
                    if (aRight.type == ScriptValueType.String)
                    {
                        if ((string)value == (string)aRight.value)
                            return false;
                        else
                            return true;
                    }
                    else
                    {
                        DorviRaCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
                        return false;
                    }
                default:
                    DorviRaCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
                    return false;
            }
        }

        /// <summary>
        /// A side counts as true only when strictly above zero, so 0.5 and 2 are true while 0 and
        /// -1 are false; both sides must be numbers.
        /// </summary>
        internal bool IsAnd(ref ScriptValue aRight)
        {
            if (type == ScriptValueType.Number && aRight.type == ScriptValueType.Number)
            {
                if (value is int)
                {
                    if (aRight.value is int)
                    {
                        return (int)value > 0 && (int)aRight.value > 0;
                    }
                    else
                    {
                        return (int)value > 0 && (float)aRight.value > 0;
                    }
                }
                else
                {
                    if (aRight.value is int)
                    {
                        return (float)value > 0 && (int)aRight.value > 0;
                    }
                    else
                    {
                        return (float)value > 0 && (float)aRight.value > 0;
                    }
                }
            }
            else
            {
                DorviRaCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
                return false;
            }
        }

        /// <summary>
        /// Same truth rule and type check as IsAnd; int 0 with float 0.1 gives true.
        /// </summary>
        internal bool IsOr(ref ScriptValue aRight)
        {
            if (type == ScriptValueType.Number && aRight.type == ScriptValueType.Number)
            {
                if (value is int)
                {
                    if (aRight.value is int)
                    {
                        return (int)value > 0 || (int)aRight.value > 0;
                    }
                    else
                    {
                        return (int)value > 0 || (float)aRight.value > 0;
                    }
                }
                else
                {
                    if (aRight.value is int)
                    {
                        return (float)value > 0 || (int)aRight.value > 0;
                    }
                    else
                    {
                        return (float)value > 0 || (float)aRight.value > 0;
                    }
                }
            }
            else
            {
                DorviRaCompiler.Inst.ThrowException("Comparing invalid types! " + this + " & " + aRight);
                return false;
            }
        }

        //debug
        public override string ToString()
        {
            // This text goes into the comparison error messages; a null payload prints as "null",
            // for example "Object: null".
            return type.ToString() + ": " + (value != null ? value.ToString() : "null");
        }
    }
}

using System;
using System.Collections;
using System.Globalization;

public static class TypeHelper
{
    /// <summary>
    /// Converts a value decoded from a server message to the type of the field it fills.
    /// Null gives the type's default. Numbers, numeric strings and bools convert between the
    /// primitive types and string (invariant culture); enums come from numbers or names; an
    /// ASObject fills a new instance of a class through ObjectHelper.SetValue; an object[] fills a
    /// new List through ObjectHelper.SetValue or an array element by element. Anything else
    /// throws InvalidCastException, and failed conversions throw too.
    /// </summary>
    public static object ChangeType(object value, Type type)
    {
        if (value == null)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
        if (type.IsInstanceOfType(value))
        {
            return value;
        }
        if (type.IsEnum)
        {
            if (value is string)
            {
                return Enum.Parse(type, (string)value);
            }
            return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
        }
        if ((type.IsPrimitive || type == typeof(string)) && value is IConvertible)
        {
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
        if (value is ASObject && type.IsClass && !type.IsAbstract && type != typeof(string))
        {
            object instance = Activator.CreateInstance(type);
            ObjectHelper.SetValue(instance, value);
            return instance;
        }
        if (value is object[])
        {
            object[] data = (object[])value;
            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                Array array = Array.CreateInstance(elementType, data.Length);
                for (int k = 0; k < data.Length; k++)
                {
                    array.SetValue(ChangeType(data[k], elementType), k);
                }
                return array;
            }
            if (type.IsGenericType && typeof(IList).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
            {
                object list = Activator.CreateInstance(type);
                ObjectHelper.SetValue(list, value);
                return list;
            }
        }
        throw new InvalidCastException("Cannot convert " + value.GetType().FullName + " to " + type.FullName);
    }
}

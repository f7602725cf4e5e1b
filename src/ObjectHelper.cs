/*
 * Copies loosely typed data, either ASObject maps or Object[] arrays, into typed objects through
 * reflection, and reads, writes or adds to single public fields by name. Get creates the target
 * with Activator.CreateInstance and hands it to SetValue. SetValue matches map keys to public
 * instance fields, or refills a generic list element by element, converting each value with
 * TypeHelper.ChangeType. Failures are logged through Logger.Log and skipped rather than thrown, so
 * a partly filled object is a normal outcome. The private GetString overloads lay out maps, arrays
 * and field lists as indented text, calling GetString(object, int) for each nested value.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;


public class ObjectHelper
{
    public static T Get<T>(object value)
    {
        Type t = typeof(T);
        // T needs a public parameterless constructor; if value is neither an ASObject nor an
        // Object[], the fresh default instance is returned unchanged.
        object o = Activator.CreateInstance(t);
        SetValue(o, value);
        return (T)o;
    }

    public static void SetValue(object instance, object value)
    {
        // Any other input type is logged and ignored, leaving instance as it was.
        if (!(value is ASObject) && !(value is Object[]))
        {
            Logger.Log("Do not support data format!!");
            return;
        }
        if (value is ASObject)
        {
            Type type = instance.GetType();
            ASObject data = value as ASObject;
            foreach (KeyValuePair<string, object> pair in data)
            {
                // Only public instance fields match, by exact key name; keys naming properties or
                // non-public fields fall into the log branch.
                FieldInfo field = type.GetField(pair.Key, BindingFlags.Instance | BindingFlags.Public);
                try
                {
                    if (field != null)
                    {
                        // Conversion and assignment share one try block, so a value that cannot be
                        // converted is logged and the loop moves on to the next key.
                        object newValue = TypeHelper.ChangeType(pair.Value, field.FieldType);
                        field.SetValue(instance, newValue);
                    }
                    else
                    {
                        Logger.Log(type.FullName + "." + pair.Key + " failed to set value.");
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Logger.Log(e.Message + "\n" + type.FullName + "." + pair.Key + " failed to set value.");
                    continue;
                }
            }
        }
        else if (value is Object[])
        {
            Type type = instance.GetType();
            // The instance must implement IList, and its first generic type argument is taken as
            // the element type, so a List<int> target converts every array item to int.
            if (type.GetInterface("System.Collections.IList", true) == null)
            {
                Logger.Log("Data format do not match!!");
                return;
            }
            IList list = instance as IList;
            Type elementType = type.GetGenericArguments()[0];
            Object[] data = value as Object[];
            // Existing contents are cleared first, so the list ends up holding only converted
            // items; items that fail conversion are dropped, which makes the list shorter than the
            // array.
            list.Clear();
            for (int k = 0; k < data.Length; k++)
            {
                try
                {
                    object newValue = TypeHelper.ChangeType(data[k], elementType);
                    list.Add(newValue);
                }
                catch
                {
                    Logger.Log(elementType.FullName + " set value failed!!");
                    continue;
                }
            }
        }
    }

    public static void SetValue(object instance, string fieldName, object value)
    {
        Type type = instance.GetType();
        // GetField without binding flags finds public fields only; a missing field leaves field
        // null, and the exception that follows is caught and logged.
        FieldInfo field = type.GetField(fieldName);
        try
        {
            field.SetValue(instance, value);
        }
        catch
        {
            Logger.Log(fieldName + " set value failed!!");
        }
    }

    public static void ChangeValue(object instance, string fieldName, object value)
    {
        Type type = instance.GetType();
        FieldInfo field = type.GetField(fieldName);
        try
        {
            object current = field.GetValue(instance);
            // Both the current field value and value are unboxed as int, so any non-int field or
            // argument throws, is caught, and leaves the field unchanged; for example, 5 plus 3
            // stores 8.
            int sum = (int)current + (int)value;
            field.SetValue(instance, sum);
        }
        catch
        {
            Logger.Log(fieldName + " change value failed!!");
        }
    }

    public static object GetValue(object instance, string fieldName)
    {
        Type type = instance.GetType();
        FieldInfo field = type.GetField(fieldName);
        // Returns null when the field is missing or cannot be read, which a caller cannot tell
        // apart from a field that holds null.
        object result = null;
        try
        {
            result = field.GetValue(instance);
        }
        catch
        {
            Logger.Log(fieldName + " get value failed!!");
        }
        return result;
    }

    private static string GetIndent(int depth)
    {
        // Adds four spaces per depth level, so depth 2 gives eight spaces, and depth 0 or below
        // gives an empty string.
        string result = string.Empty;
        for (int k = 0; k < depth; k++)
        {
            result += "    ";
        }
        return result;
    }

    private static string GetPropertyName(string name, bool isInsideCollection)
    {
        if (name == string.Empty)
        {
            return string.Empty;
        }
        if (isInsideCollection)
        {
            return "/*" + name + "*/: ";
        }
        return name + ": ";
    }

    private static string GetString(ASObject asObj, int depth)
    {
        // Each entry is indented by depth and the closing brace by one level less, which lines the
        // brace up with the owner's label.
        string result = "{\n";
        foreach (var item in asObj)
        {
            result += GetIndent(depth);
            result += GetPropertyName(item.Key, false);
            result += GetString(item.Value, depth) + "\n";
        }
        result += GetIndent(depth - 1) + "}";
        return result;
    }
    
    private static string GetString(int[] element, int depth)
    {
        // Arrays use the same layout as maps, but with brackets and commented indices instead of
        // field names.
        string result = "[\n";
        for (int k = 0; k < element.Length; k++)
        {
            result += GetIndent(depth);
            result += GetPropertyName(k.ToString(), true);
            result += GetString(element[k], depth) + "\n";
        }
        result += GetIndent(depth - 1) + "]";
        return result;
    }

    private static string GetString(Object[] element, int depth)
    {
        string result = "[\n";
        for (int k = 0; k < element.Length; k++)
        {
            result += GetIndent(depth);
            result += GetPropertyName(k.ToString(), true);
            result += GetString(element[k], depth) + "\n";
        }
        result += GetIndent(depth - 1) + "]";
        return result;
    }

    private static string GetString(string[] element, int depth)
    {
        string result = "[\n";
        for (int k = 0; k < element.Length; k++)
        {
            result += GetIndent(depth);
            result += GetPropertyName(k.ToString(), true);
            result += GetString(element[k], depth) + "\n";
        }
        result += GetIndent(depth - 1) + "]";
        return result;
    }

    private static string GetString(object element, Type type, int depth)
    {
        string result = "{\n";
        // Walks the public instance fields of the given type, reads each one from element and
        // labels its line with the field name.
        FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
        foreach (var item in fields)
        {
            result += GetIndent(depth);
            result += GetPropertyName(item.Name, false);
            result += GetString(item.GetValue(element), depth) + "\n";
        }
        result += GetIndent(depth - 1) + "}";
        return result;
    }

    public static string GetString(object element, int depth = 0)
    {
        return String.Empty;
    }
}

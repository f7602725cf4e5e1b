using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Xml;

/// <summary>
/// The config tables. The game downloads them as one bundle from Config.XmlPath
/// (AssetURI.GetXmlBundlePath): a zip archive with one XML file per table, named after the row
/// class (XmlHero.xml), each &lt;XmlHero&gt;&lt;item id="1" name="..."/&gt;...&lt;/XmlHero&gt;. Each row element
/// fills a new row object: an attribute sets the public field of the same name through
/// TypeHelper.ChangeType, and an array field takes the attributes named after it and numbered
/// from 1 (lv1, lv2, ...), in order. A row's key is the text of its id attribute, so tables keyed
/// by name or level use that text as id.
/// </summary>
public class XmlModel : Model
{
    private static Dictionary<string, Dictionary<string, object>> mTables = new Dictionary<string, Dictionary<string, object>>();

    /// <summary>
    /// Replaces every table with those of the bundle. A file whose row class is not in the game
    /// is logged and skipped.
    /// </summary>
    public static void Load(byte[] bundle)
    {
        mTables.Clear();
        using (ZipArchive archive = new ZipArchive(new MemoryStream(bundle), ZipArchiveMode.Read))
        {
            foreach (ZipArchiveEntry entry in archive.Entries)
            {
                if (!entry.Name.EndsWith(".xml"))
                {
                    continue;
                }
                using (StreamReader reader = new StreamReader(entry.Open()))
                {
                    Parse(Path.GetFileNameWithoutExtension(entry.Name), reader.ReadToEnd());
                }
            }
        }
    }

    /// <summary>
    /// Reads the table of row class name from its XML text, replacing any table of that name.
    /// </summary>
    public static void Parse(string name, string xml)
    {
        Type type = FindType(name);
        if (type == null)
        {
            Logger.Log("XmlModel: no row class " + name);
            return;
        }
        XmlDocument document = new XmlDocument();
        document.LoadXml(xml);
        FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
        Dictionary<string, object> table = new Dictionary<string, object>();
        foreach (XmlNode node in document.DocumentElement.ChildNodes)
        {
            XmlElement element = node as XmlElement;
            if (element == null)
            {
                continue;
            }
            object row = Activator.CreateInstance(type);
            foreach (FieldInfo field in fields)
            {
                if (field.FieldType.IsArray)
                {
                    List<object> values = new List<object>();
                    for (int k = 1; element.HasAttribute(field.Name + k); k++)
                    {
                        values.Add(element.GetAttribute(field.Name + k));
                    }
                    field.SetValue(row, TypeHelper.ChangeType(values.ToArray(), field.FieldType));
                }
                else if (element.HasAttribute(field.Name))
                {
                    field.SetValue(row, TypeHelper.ChangeType(element.GetAttribute(field.Name), field.FieldType));
                }
            }
            table[element.GetAttribute("id")] = row;
        }
        mTables[name] = table;
    }

    /// <summary>
    /// The row of table T whose id is key (an int, a string or either boxed), or null when the
    /// table or the row is missing.
    /// </summary>
    public static T Get<T>(object key)
    {
        Dictionary<string, object> table;
        object row;
        if (mTables.TryGetValue(typeof(T).Name, out table) && table.TryGetValue(Convert.ToString(key, CultureInfo.InvariantCulture), out row))
        {
            return (T)row;
        }
        return default(T);
    }

    /// <summary>
    /// A new list of the rows of table T in file order; empty when the table is missing.
    /// </summary>
    public static List<T> GetAll<T>()
    {
        List<T> result = new List<T>();
        Dictionary<string, object> table;
        if (mTables.TryGetValue(typeof(T).Name, out table))
        {
            foreach (object row in table.Values)
            {
                result.Add((T)row);
            }
        }
        return result;
    }

    /// <summary>
    /// The table of row class name, row objects by id text; empty when missing.
    /// </summary>
    public Dictionary<string, object> GetXml(string name)
    {
        Dictionary<string, object> table;
        if (mTables.TryGetValue(name, out table))
        {
            return table;
        }
        return new Dictionary<string, object>();
    }

    public T GetXmlItem<T>(object key)
    {
        return Get<T>(key);
    }

    private static Type FindType(string name)
    {
        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type type = assembly.GetType(name);
            if (type != null)
            {
                return type;
            }
        }
        return null;
    }
}

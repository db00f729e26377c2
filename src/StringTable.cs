/*
 * Keeps string tables grouped by StringType, each mapping an index to a StringData record loaded
 * from XML. Initialize must create the outer dictionary before Deserialize or any lookup, and
 * Deserialize loads only the UI table. On a miss, the indexer returns a new empty StringData and
 * GetString returns an empty string. ContainsKey also tolerates the outer dictionary being null,
 * which is the case before Initialize or after Terminate.
 */
using CyvaNor.Declarations;
using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Helper;
using CyvaNor.Pattern;
using System.Collections.Generic;
using UnityEngine;

class StringTable : Singleton<StringTable>
{
    private Dictionary<StringType, SerializableDictionary<int, StringData>> stringTables = null;

    public StringData this[StringType type, int index]
    {
        get
        {
            if (!stringTables.ContainsKey(type))
                { return new StringData(); }
            SerializableDictionary<int, StringData> datas = stringTables[type];
            if (!datas.ContainsKey(index))
                { return new StringData(); }
            return datas[index];
        }
    }

    public void Initialize()
    {
        // Must run before Deserialize and before lookups; the indexer and GetString do not
        // null-check stringTables.
        stringTables = new Dictionary<StringType, SerializableDictionary<int, StringData>>();
    }

    public void Terminate()
    {
        foreach (KeyValuePair<StringType, SerializableDictionary<int, StringData>> item in stringTables)
        {
            // Each inner table is emptied before the outer dictionary is cleared and released.
            item.Value.Clear();
        }

        stringTables.Clear();
        stringTables = null;
    }

    public bool Deserialize()
    {
        AddTable(StringType.UI, "docs/tables/string/UIString");
        return true;
    }

    private void AddTable(StringType type, string filePath)
    {
        // A type that is already loaded is skipped, so calling Deserialize again does not reload
        // or replace it.
        if (stringTables.ContainsKey(type)) return;

        SerializableDictionary<int, StringData> datas = null;

        TextAsset textAsset = Resources.Load(filePath, typeof(TextAsset)) as TextAsset;
        if (null == textAsset)
        { }

        XmlHelpers.DeserializeObject<SerializableDictionary<int, StringData>>(textAsset.text, ref datas);

        if (null == datas)
        { }

        stringTables.Add(type, datas);
    }

    public string GetString(StringType type, int index)
    {
        if (!stringTables.ContainsKey(type))
            { return string.Empty; }
        SerializableDictionary<int, StringData> datas = stringTables[type];
        if (!datas.ContainsKey(index))
            { return string.Empty; }
        // Returns only the record's context text.
        return datas[index].context;
    }

    public bool ContainsKey(StringType type, int index)
    {
        if (null == stringTables || !stringTables.ContainsKey(type))
        {
            return false;
        }
        SerializableDictionary<int, StringData> datas = stringTables[type];
        if (!datas.ContainsKey(index))
        {
            return false;
        }
        return true;
    }
}

/*
 * Loads level records keyed by level index from one XML text asset and serves them through an
 * indexer and ContainsKey. Deserialize returns false only when the asset is missing, and Terminate
 * clears and releases the table.
 */
using CyvaNor.Declarations;
using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Helper;
using CyvaNor.Pattern;
using UnityEngine;

public class LevelTable : Singleton<LevelTable>
{
    public SerializableDictionary<int, LevelData> levelDatas = null;

    public LevelData this[int index]
    {
        get
        {
            // The empty branch takes no action, so a missing index reaches levelDatas[index]
            // directly. Check ContainsKey first.
            if (!levelDatas.ContainsKey(index))
                { }
            return levelDatas[index];
        }
    }

    public void Initialize()
    {
    }

    public void Terminate()
    {
        if (null != levelDatas)
        {
            levelDatas.Clear();
            // The field is nulled only when a table was loaded; calling Terminate again does
            // nothing.
            levelDatas = null;
        }
    }

    public bool ContainsKey(int index)
    {
        if (false == levelDatas.ContainsKey(index))
            return false;

        return true;
    }

    public bool Deserialize()
    {
        TextAsset textAsset = Resources.Load("docs/tables/share/LevelSystemData", typeof(TextAsset)) as TextAsset;
        if (null == textAsset) return false;

        XmlHelpers.DeserializeObject<SerializableDictionary<int, LevelData>>(textAsset.text, ref levelDatas);

        return true;
    }
}

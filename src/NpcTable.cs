/*
 * Loads NPC records keyed by NPC index from one XML text asset and serves them through an indexer
 * and ContainsKey. Deserialize returns false only when the asset is missing, and Terminate clears
 * and releases the table.
 */
using CyvaNor.Declarations;
using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Helper;
using CyvaNor.Pattern;
using UnityEngine;

public class NpcTable : Singleton<NpcTable>
{
    public SerializableDictionary<int, NpcData> npcDatas = null;

    public NpcData this[int index]
    {
        get
        {
            // The empty branch takes no action, so a missing index reaches npcDatas[index]
            // directly. Check ContainsKey first.
            if (!npcDatas.ContainsKey(index))
                { }
            return npcDatas[index];
        }
    }

    public void Initialize()
    {
    }

    public void Terminate()
    {
        if (null != npcDatas)
        {
            npcDatas.Clear();
            // The field is nulled only when a table was loaded; calling Terminate again does
            // nothing.
            npcDatas = null;
        }
    }

    public bool ContainsKey(int index)
    {
        if (false == npcDatas.ContainsKey(index))
            return false;

        return true;
    }

    public bool Deserialize()
    {
        TextAsset textAsset = Resources.Load("docs/tables/char/NpcData", typeof(TextAsset)) as TextAsset;
        if (null == textAsset) return false;

        XmlHelpers.DeserializeObject<SerializableDictionary<int, NpcData>>(textAsset.text, ref npcDatas);

        return true;
    }
}

using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Helper;
using CyvaNor.Pattern;
using UnityEngine;

/// <summary>
/// Character rows keyed by character index, loaded from the CharData resource.
/// </summary>
public class CharTable : Singleton<CharTable>
{
    public SerializableDictionary<int, CharData> charDatas = null;

    /// <summary>
    /// Reads charDatas directly, so Deserialize must have loaded it first. Use ContainsKey for
    /// indices that may be absent.
    /// </summary>
    public CharData this[int index]
    {
        get { return charDatas[index]; }
    }

    public void Initialize()
    {
    }

    public bool ContainsKey(int index)
    {
        return null != charDatas && charDatas.ContainsKey(index);
    }

    /// <summary>
    /// Returns false only when the resource is missing. The table then stays as it was.
    /// </summary>
    public bool Deserialize()
    {
        TextAsset textAsset = Resources.Load("docs/tables/char/CharData", typeof(TextAsset)) as TextAsset;
        if (null == textAsset) return false;

        XmlHelpers.DeserializeObject<SerializableDictionary<int, CharData>>(textAsset.text, ref charDatas);

        return true;
    }
}

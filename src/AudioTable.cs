using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Helper;
using CyvaNor.Pattern;
using UnityEngine;

/// <summary>
/// Audio rows keyed by audio index, loaded from the AudioData resource.
/// </summary>
public class AudioTable : Singleton<AudioTable>
{
    public SerializableDictionary<int, AudioData> audioDatas = null;

    /// <summary>
    /// Reads audioDatas directly, so Deserialize must have loaded it first. Use ContainsKey for
    /// indices that may be absent.
    /// </summary>
    public AudioData this[int index]
    {
        get { return audioDatas[index]; }
    }

    public void Initialize()
    {
    }

    public bool ContainsKey(int index)
    {
        return null != audioDatas && audioDatas.ContainsKey(index);
    }

    /// <summary>
    /// Returns false only when the resource is missing. The table then stays as it was.
    /// </summary>
    public bool Deserialize()
    {
        TextAsset textAsset = Resources.Load("docs/tables/audio/AudioData", typeof(TextAsset)) as TextAsset;
        if (null == textAsset) return false;

        XmlHelpers.DeserializeObject<SerializableDictionary<int, AudioData>>(textAsset.text, ref audioDatas);

        return true;
    }
}

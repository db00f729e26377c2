using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Helper;
using CyvaNor.Pattern;
using UnityEngine;

/// <summary>
/// Startup settings, loaded first from the ConfigData resource: local or server mode, the server
/// address, and the user and rival data.
/// </summary>
public class ConfigTable : Singleton<ConfigTable>
{
    private ConfigData configData = null;

    public ConfigData Data
    {
        get { return configData; }
    }

    public void Initialize()
    {
    }

    /// <summary>
    /// Returns false only when the resource is missing. The settings then stay as they were.
    /// </summary>
    public bool Deserialize()
    {
        TextAsset textAsset = Resources.Load("docs/tables/config/ConfigData", typeof(TextAsset)) as TextAsset;
        if (null == textAsset) return false;

        XmlHelpers.DeserializeObject<ConfigData>(textAsset.text, ref configData);

        return true;
    }
}

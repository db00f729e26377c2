// Stand-in for NGUI 3's UIAtlas: a named set of sprites without art.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    // The sprite names the atlas holds (in a prefab: spriteNames="a;b;c"). An atlas that lists
    // none is a blank placeholder for art not in the repo and answers for any name.
    public string[] spriteNames;

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        if (spriteNames == null || spriteNames.Length == 0)
        {
            return new UISpriteData(name);
        }

        for (int i = 0; i < spriteNames.Length; i++)
        {
            if (spriteNames[i] == name)
            {
                return new UISpriteData(name);
            }
        }
        return null;
    }
}

// Stand-in for NGUI: a sprite atlas; with no sprite sheet behind it, every requested name is an entry
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    readonly Dictionary<string, UISpriteData> sprites = new Dictionary<string, UISpriteData>();

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        UISpriteData sd;
        if (!sprites.TryGetValue(name, out sd))
        {
            sd = new UISpriteData { name = name };
            sprites[name] = sd;
        }
        return sd;
    }
}

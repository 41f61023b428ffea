// Stand-in for NGUI: a sprite widget (sprite name within an atlas)
using UnityEngine;

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName;

    public UISpriteData GetAtlasSprite() { return atlas != null ? atlas.GetSprite(spriteName) : null; }
}

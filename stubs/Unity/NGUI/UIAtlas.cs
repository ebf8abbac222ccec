// Stand-in for NGUI's UIAtlas and UISpriteData (outside Unity asset): only what the game's scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A named set of sprites with their sizes (the texture itself is not drawn outside Unity).</summary>
public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        return spriteList.Find(s => s != null && s.name == name);
    }
}

[Serializable]
public class UISpriteData
{
    public string name;
    public int width;
    public int height;
}

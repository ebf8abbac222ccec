// Stand-in for 2D Toolkit's tk2dSpriteCollectionData and tk2dSpriteDefinition (outside Unity asset): only what the game's scripts call.
using System;
using UnityEngine;

/// <summary>A sprite collection: the definitions of its sprites, looked up by name or index.</summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

    /// <summary>Index of the sprite with that name, or -1 when the collection has none.</summary>
    public int GetSpriteIdByName(string name)
    {
        if (spriteDefinitions == null || name == null) return -1;
        for (int i = 0; i < spriteDefinitions.Length; i++)
        {
            if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name) return i;
        }
        return -1;
    }

    public bool IsValidSpriteId(int id)
    {
        return spriteDefinitions != null && id >= 0 && id < spriteDefinitions.Length && spriteDefinitions[id] != null;
    }
}

/// <summary>One sprite of a collection: its name and its untrimmed bounds in local units.</summary>
[Serializable]
public class tk2dSpriteDefinition
{
    public string name;
    public Bounds untrimmedBounds;
}

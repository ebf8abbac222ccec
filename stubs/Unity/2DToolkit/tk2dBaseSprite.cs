// Stand-in for 2D Toolkit's tk2dBaseSprite (outside Unity asset): the common part of tk2dSprite and tk2dClippedSprite.
using UnityEngine;

/// <summary>A sprite showing one definition of a collection, tinted by color.</summary>
public abstract class tk2dBaseSprite : MonoBehaviour
{
    private Color mColor = Color.white;

    public tk2dSpriteCollectionData Collection { get; set; }

    /// <summary>Index of the shown sprite in Collection.</summary>
    public int spriteId { get; set; }

    public Color color
    {
        get => mColor;
        set => mColor = value;
    }

    /// <summary>The definition shown, or null when the collection lacks it.</summary>
    public tk2dSpriteDefinition CurrentSprite => Collection != null && Collection.IsValidSpriteId(spriteId) ? Collection.spriteDefinitions[spriteId] : null;

    /// <summary>Shows the named sprite of the current collection; false (nothing changed) when it has none by that name.</summary>
    public bool SetSprite(string spriteName)
    {
        return SetSprite(Collection, spriteName);
    }

    /// <summary>Switches to the collection and shows its named sprite; false (nothing changed) when it has none by that name.</summary>
    public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
    {
        int id = newCollection != null ? newCollection.GetSpriteIdByName(spriteName) : -1;
        if (id < 0) return false;
        Collection = newCollection;
        spriteId = id;
        return true;
    }

    /// <summary>Switches to the collection and shows sprite number spriteId; false when there is no such sprite.</summary>
    public bool SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
    {
        if (newCollection == null || !newCollection.IsValidSpriteId(newSpriteId)) return false;
        Collection = newCollection;
        spriteId = newSpriteId;
        return true;
    }

    /// <summary>Untrimmed bounds of the shown sprite (zero size when none is shown).</summary>
    public Bounds GetUntrimmedBounds()
    {
        tk2dSpriteDefinition def = CurrentSprite;
        return def != null ? def.untrimmedBounds : new Bounds(Vector3.zero, Vector3.zero);
    }
}

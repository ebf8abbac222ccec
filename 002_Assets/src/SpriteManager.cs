/*
 * Builds a name-to-Sprite lookup from the parallel Sprites and SpriteIds lists on the required
 * ExecuteInEdit component. It also keeps the keys as a separate list. LoadSprites clears the
 * dictionary first, so it can be called again to rebuild from scratch.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(ExecuteInEdit))]
public class SpriteManager : MonoBehaviour
{
    public static SpriteManager Instance;

    public Dictionary<string, Sprite> Sprites = new Dictionary<string, Sprite>();

    public List<string> SpriteKeys = new List<string>();

    private void Awake()
    {
        // Later instances do not replace Instance, but they still load their own dictionary.
        if (Instance == null)
        {
            Instance = this;
        }
        LoadSprites();
    }

    public void LoadSprites()
    {
        Sprites.Clear();

        var sprites = GetComponent<ExecuteInEdit>();

        // Both lists are read by the same index, so SpriteIds must be at least as long as Sprites.
        // For duplicate ids the first sprite wins: ids "a" and "a" with sprites X and Y map "a" to
        // X.
        for (int i = 0; i < sprites.Sprites.Count; i++)
        {
            var sprite   = sprites.Sprites[i];
            var spriteId = sprites.SpriteIds[i];

            if (Sprites.ContainsKey(spriteId))
            {
                continue;
            }
            Sprites.Add(spriteId, sprite);
        }
        // A new key list replaces the old one on every load.
        SpriteKeys = Sprites.Keys.ToList();
    }
}

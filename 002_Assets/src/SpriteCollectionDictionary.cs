/*
 * Maps names to tk2d sprite collections in one scene-wide registry. The first instance to wake
 * claims Instance, and any later one only logs a warning, so lookups through Instance reach the
 * first one's SpriteCollection.
 */
using System;
using UnityEngine;

/// <summary>
/// Scene-wide registry that looks up a tk2d sprite collection by name through Instance.
/// </summary>
public class SpriteCollectionDictionary : MonoBehaviour
{
    public static SpriteCollectionDictionary Instance = null;

    public SpriteCollectionSerializableDictionary SpriteCollection = new SpriteCollectionSerializableDictionary();

    private void Awake()
    {
        // Under Unity's equality, an earlier registry that was destroyed compares equal to null,
        // so a replacement can take over Instance.
        if (SpriteCollectionDictionary.Instance == null)
        {
            SpriteCollectionDictionary.Instance = this;
        }
        else
        {
            Debugger.Warning("Instance already declared, that's not right. Fix it or suffer the consequences...",
                Debugger.LogCategory.None);
        }
    }
}

[Serializable]
public class SpriteCollectionSerializableDictionary : SerializableDictionari<string, tk2dSpriteCollectionData>
{
}

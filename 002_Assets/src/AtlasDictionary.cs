/*
 * Unity component that exposes a serializable map from string to UIAtlas. The first instance to
 * wake is stored in a static field; any later one only logs a warning and leaves the field
 * unchanged.
 */
using System;
using UnityEngine;

public class AtlasDictionary : MonoBehaviour
{
    public static AtlasDictionary Instance = null;

    public AtlasSerializableDictionary SpriteAtlas = new AtlasSerializableDictionary();

    private void Awake()
    {
        if (AtlasDictionary.Instance == null)
        {
            AtlasDictionary.Instance = this;
        }
        else
        {
            Debugger.Warning("Instance already declared, that's not right. Fix it or suffer the consequences...",
                Debugger.LogCategory.None);
        }
    }
}

/// <summary>
/// Closes the generic dictionary over concrete types so the field above has a non-generic type.
/// </summary>
[Serializable]
public class AtlasSerializableDictionary : SerializableDictionari<string, UIAtlas>
{
}

// Stand-in for 2D Toolkit's tk2dSpriteAnimation and its clips (outside Unity asset): only what the game's scripts call.
using System;
using UnityEngine;

/// <summary>A library of named animation clips.</summary>
public class tk2dSpriteAnimation : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        if (clips == null) return null;
        foreach (tk2dSpriteAnimationClip clip in clips)
        {
            if (clip != null && clip.name == name) return clip;
        }
        return null;
    }
}

/// <summary>A named sequence of sprite frames shown at fps, looping or once.</summary>
[Serializable]
public class tk2dSpriteAnimationClip
{
    public string name;
    public float fps = 30f;
    public bool loop = true;
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
}

[Serializable]
public class tk2dSpriteAnimationFrame
{
    public tk2dSpriteCollectionData spriteCollection;
    public int spriteId;
}

// Stand-in for 2D Toolkit's tk2dSpriteAnimator (outside Unity asset): only what the game's scripts call.
using UnityEngine;

/// <summary>Plays clips of its Library on the sprite of the same object, one frame per 1/fps seconds.</summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimation Library { get; set; }

    public tk2dSpriteAnimationClip CurrentClip { get; private set; }

    public bool Playing { get; private set; }

    private float mClipTime;

    /// <summary>Starts the named clip of Library from its first frame; an unknown name stops the animator.</summary>
    public void Play(string name)
    {
        tk2dSpriteAnimationClip clip = Library != null ? Library.GetClipByName(name) : null;
        if (clip == null)
        {
            Debug.LogWarning("Unable to find clip named '" + name + "' in library");
            Stop();
            return;
        }
        CurrentClip = clip;
        mClipTime = 0f;
        Playing = true;
        ShowFrame(0);
    }

    public void Stop()
    {
        Playing = false;
    }

    public bool IsPlaying(string name)
    {
        return Playing && CurrentClip != null && CurrentClip.name == name;
    }

    protected virtual void Update()
    {
        if (!Playing || CurrentClip == null || CurrentClip.frames == null || CurrentClip.frames.Length == 0) return;
        mClipTime += Time.deltaTime * CurrentClip.fps;
        int count = CurrentClip.frames.Length;
        int frame = (int)mClipTime;
        if (frame >= count)
        {
            if (CurrentClip.loop)
            {
                frame %= count;
            }
            else
            {
                frame = count - 1;
                Playing = false;
            }
        }
        ShowFrame(frame);
    }

    private void ShowFrame(int index)
    {
        if (CurrentClip.frames == null || index >= CurrentClip.frames.Length) return;
        tk2dSpriteAnimationFrame f = CurrentClip.frames[index];
        tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
        if (f != null && sprite != null) sprite.SetSprite(f.spriteCollection, f.spriteId);
    }
}

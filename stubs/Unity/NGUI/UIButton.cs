// Stand-in for NGUI's UIButton (outside Unity asset): only what the game's scripts call.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A clickable button: runs its onClick delegates when clicked while enabled.</summary>
public class UIButton : MonoBehaviour
{
    public static UIButton current;

    public GameObject tweenTarget;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    private string mNormalSprite;

    /// <summary>False when the component or its collider is disabled; setting it toggles the collider (or the component when there is none).</summary>
    public virtual bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            else enabled = value;
        }
    }

    /// <summary>The sprite shown in the normal state; setting it also changes the target's UISprite.</summary>
    public string normalSprite
    {
        get
        {
            if (mNormalSprite == null)
            {
                UISprite sprite = TargetSprite();
                if (sprite != null) mNormalSprite = sprite.spriteName;
            }
            return mNormalSprite;
        }
        set
        {
            mNormalSprite = value;
            UISprite sprite = TargetSprite();
            if (sprite != null) sprite.spriteName = value;
        }
    }

    private UISprite TargetSprite()
    {
        GameObject target = tweenTarget != null ? tweenTarget : gameObject;
        return target.GetComponent<UISprite>();
    }

    /// <summary>The click handler (also reached by the OnClick message): runs onClick when the button is enabled.</summary>
    public virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try
        {
            EventDelegate.Execute(onClick);
        }
        finally
        {
            current = null;
        }
    }
}

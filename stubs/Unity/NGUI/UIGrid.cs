// Stand-in for NGUI's UIGrid (outside Unity asset): only what the game's scripts call.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Lays its children out in rows and columns of cellWidth by cellHeight.</summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;

    private bool mReposition;

    /// <summary>Setting it makes the grid reposition on its next Update.</summary>
    public bool repositionNow
    {
        get => mReposition;
        set
        {
            mReposition = value;
            if (value) enabled = true;
        }
    }

    protected virtual void Start()
    {
        Reposition();
    }

    protected virtual void Update()
    {
        if (!mReposition) return;
        mReposition = false;
        Reposition();
    }

    /// <summary>The children in hierarchy order (inactive ones left out when hideInactive), then ordered by Sort.</summary>
    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        Transform t = transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
        }
        Sort(list);
        return list;
    }

    /// <summary>Orders (or filters) the children before layout; the base keeps hierarchy order.</summary>
    protected virtual void Sort(List<Transform> list)
    {
    }

    /// <summary>Places each listed child at its cell: x grows by cellWidth, y falls by cellHeight, a new line every maxPerLine.</summary>
    public virtual void Reposition()
    {
        List<Transform> list = GetChildList();
        int x = 0;
        int y = 0;
        foreach (Transform child in list)
        {
            Vector3 pos = child.localPosition;
            pos = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, pos.z)
                : new Vector3(cellWidth * y, -cellHeight * x, pos.z);
            child.localPosition = pos;
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}

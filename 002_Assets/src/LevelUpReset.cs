/*
 * Re-enables every non-null tween in four inspector-assigned arrays (position, scale, alpha and
 * rotation) so they run again. Null entries are skipped, and the obj field is not read here.
 */
using UnityEngine;

public class LevelUpReset : MonoBehaviour
{
	public GameObject obj;
	public TweenPosition[] tposes;
	public TweenScale[] tscales;
	public TweenAlpha[] talphas;
	public TweenRotation[] trots;
	
    public void reset()
    {
        foreach (TweenPosition pos in tposes)
        {
            if(pos!=null)
                pos.enabled=true;
        }
        foreach (TweenScale scl in tscales)
        {
            if(scl!=null)
                scl.enabled=true;
        }
        foreach(TweenAlpha alpha in talphas)
        {
            if(alpha!=null)
                alpha.enabled=true;
        }
        foreach(TweenRotation rot in trots)
        {
            if(rot!=null)
                rot.enabled=true;
        }
    }
}

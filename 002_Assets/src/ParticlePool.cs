/*
 * Reuses a fixed set of particle instances for one effect; Start instantiates them from Effect
 * into the slot array set by the creator.
 */
using UnityEngine;

public class ParticlePool : MonoBehaviour
{
    public GameObject Effect;

    public ParticleSystem[] EffectPool { get; set; }

    private void Start()
    {
        for (var i = 0; i < EffectPool.Length; i++)
        {
            var effectGo = Instantiate(Effect);
            EffectPool[i] = effectGo.GetComponent<ParticleSystem>();
            EffectPool[i].transform.SetParent(transform);
        }
    }

    /// <summary>
    /// Picks the first stopped instance, or else the one playing longest. Example: if all are
    /// playing with times 0.4, 1.2 and 0.8, index 1 is picked.
    /// </summary>
    public void PlayEffect(Vector3 particlePosition, bool isUi = false)
    {
        var selected = 0;
        for (var i = 0; i < EffectPool.Length; i++)
        {
            if (EffectPool[i].isStopped)
            {
                selected = i;
                break;
            }

            if (EffectPool[i].time > EffectPool[selected].time)
            {
                selected = i;
            }
        }

        EffectPool[selected].transform.position = isUi ? Camera.main.ScreenToWorldPoint(particlePosition) : particlePosition;
        EffectPool[selected].Play();
    }
}

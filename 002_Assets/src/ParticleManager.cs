/*
 * Creates one ParticlePool child object per pooled effect, each with three slots and an effect
 * prefab assigned in the inspector. The pools are published through static fields, so other code
 * can play effects without a reference to the manager. The manager also instantiates effects
 * parented to other objects and records them in ActiveAttachedParticles. It can stop or destroy
 * the particle objects found under a fixed UI particle object in the scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleManager : MonoBehaviour
{
    public static ParticleManager Instance;

    /// <summary>
    /// Found by path in InitializeParticles instead of being assigned in the inspector.
    /// </summary>
    [HideInInspector]
    public GameObject UiParticles;
    //All effects have to be assigned up in the manager
    public Transform WarStrategyEffectPrefab;
    public Transform BuildingDropEffectPrefab;
    public Transform ConstructEffectPrefab;
    public Transform RefinerySmokePrefab;

    public Transform GlimmerPrefab;
    public Transform GlimmerBurstPrefab;
    
    //Assign the particle pool to a variable so we can retreive and access it from outside
    public static ParticlePool WarStrategyEffect;
    public static ParticlePool BuildingDropEffect;
    public static ParticlePool ConstructEffect;
    public static ParticlePool GlimmerEffect;
    public static ParticlePool GlimmerBurstEffect;

    //For particles that have to follow an object
    public List<ParticleSystem> ActiveAttachedParticles = new List<ParticleSystem>();

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        // Runs for every instance, not only the one kept in Instance, so the static pools point at
        // those of the manager that woke last.
        InitializeParticles();
    }

    public void InitializeParticles()
    {
        // The scene must contain this object path; otherwise Find returns null and the call
        // throws.
        UiParticles = GameObject.Find("UIParticleCamera/Particles").gameObject;

        //for each different entity setup a new pool
        var warStrategyEffectGo = new GameObject("WarStrategyEffect");
        warStrategyEffectGo.AddComponent<ParticlePool>();
        warStrategyEffectGo.transform.SetParent(transform);
        // Each pool's slot array and prefab are set right after AddComponent. The pool's Start
        // runs later, before its first frame, and fills the slots from these values, so both must
        // be set here.
        WarStrategyEffect = warStrategyEffectGo.GetComponent<ParticlePool>();
        //Setting up the pool size of the war strategy effect to 3
        WarStrategyEffect.EffectPool = new ParticleSystem[3];
        WarStrategyEffect.Effect = WarStrategyEffectPrefab.gameObject;

        var buildingDropEffectGO = new GameObject("BuildingDropEffect");
        buildingDropEffectGO.AddComponent<ParticlePool>();
        buildingDropEffectGO.transform.SetParent(transform);
        BuildingDropEffect = buildingDropEffectGO.GetComponent<ParticlePool>();
        BuildingDropEffect.EffectPool = new ParticleSystem[3];
        BuildingDropEffect.Effect = BuildingDropEffectPrefab.gameObject;

        var constructEffectGO = new GameObject("ConstructEffect");
        constructEffectGO.AddComponent<ParticlePool>();
        constructEffectGO.transform.SetParent(transform);
        ConstructEffect = constructEffectGO.GetComponent<ParticlePool>();
        ConstructEffect.EffectPool = new ParticleSystem[3];
        ConstructEffect.Effect = ConstructEffectPrefab.gameObject;

        var glimmerEffectGo = new GameObject("GlimmerEffect");
        glimmerEffectGo.AddComponent<ParticlePool>();
        glimmerEffectGo.transform.SetParent(transform);
        GlimmerEffect = glimmerEffectGo.GetComponent<ParticlePool>();
        GlimmerEffect.EffectPool = new ParticleSystem[3];
        GlimmerEffect.Effect = GlimmerPrefab.gameObject;

        var glimmerEffectBurstGo = new GameObject("GlimmerEffectBurst");
        glimmerEffectBurstGo.AddComponent<ParticlePool>();
        glimmerEffectBurstGo.transform.SetParent(transform);
        GlimmerBurstEffect = glimmerEffectBurstGo.GetComponent<ParticlePool>();
        GlimmerBurstEffect.EffectPool = new ParticleSystem[3];
        GlimmerBurstEffect.Effect = GlimmerBurstPrefab.gameObject;
    }

    public ParticleSystem AttachEffectPrefab(Transform attachObject, Transform effectPrefab, Vector3 effectPosition)
    {
        var newParticle = Instantiate(effectPrefab);
        // The position is set after parenting, so effectPosition is in world space.
        newParticle.SetParent(attachObject);
        newParticle.position = effectPosition;
        ActiveAttachedParticles.Add(newParticle.GetComponent<ParticleSystem>());
        return newParticle.GetComponent<ParticleSystem>();
    }

    public void ClearUiParticles()
    {
        // Every child must have a ParticleSystem. Destroy takes effect at the end of the frame, so
        // destroying children while iterating over them does not disturb the loop.
        foreach (Transform child in UiParticles.transform)
        {
            var particle = child.GetComponent<ParticleSystem>();
            particle.Stop();
            ActiveAttachedParticles.Remove(particle);
            Destroy(particle.gameObject);
        }
    }

    /// <summary>
    /// Unlike ClearUiParticles, this keeps the objects and their entries in
    /// ActiveAttachedParticles.
    /// </summary>
    public void StopUiParticles(bool onlyUiParticles = false)
    {
        foreach (Transform child in UiParticles.transform)
        {
            var particle = child.GetComponent<ParticleSystem>();
            particle.Stop();
        }
    }
}

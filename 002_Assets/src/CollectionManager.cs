/*
 * Builds four pools of resource-collection effects (money, oil, food and xp) when the component
 * starts, each on its own child object that carries a CollectionPool aimed at a UI icon. Each pool
 * is kept in a static field, so other code can start effects through the class without a reference
 * to this manager. Every block follows the same order: create the pool, set Target, Effect,
 * TypeIdentifier and a 40-slot EffectPool, and only then call InitializeInstances, because that
 * method reads all four. Init.Instance and its UI root must already exist when Start runs.
 */
using UnityEngine;

public class CollectionManager : MonoBehaviour
{
    public GameObject CollectMoneyPrefab;
    public GameObject CollectOilPrefab;
    public GameObject CollectFoodPrefab;
    public GameObject CollectXpPrefab;
    public GameObject QuantityLabel;

    public static CollectionPool CollectMetalEffect;
    public static CollectionPool CollectOilEffect;
    public static CollectionPool CollectFoodEffect;
    public static CollectionPool CollectXpEffect;

    void Start()
    {
        InitializePrefabs();
    }

    public void InitializePrefabs()
    {
        // This object is only a template. AddChild makes a copy of it under this manager, and the
        // Destroy below removes the template so that only the child copy remains.
        var resourceMetal = new GameObject("CollectMoneyEffect");
        var metalParentObject = NGUITools.AddChild(gameObject, resourceMetal);
        // Oil's parent, further down, is not moved to this layer; the other three are.
        metalParentObject.layer = LayerMask.NameToLayer("collectionlight");

        Destroy(resourceMetal);

        // The component is added before the transform is reset. The GetComponent call below
        // returns it so the static field can hold it.
        metalParentObject.AddComponent<CollectionPool>();
        metalParentObject.transform.localPosition = Vector3.zero;
        metalParentObject.transform.localScale = Vector3.one;
        CollectMetalEffect = metalParentObject.GetComponent<CollectionPool>();

        // If this path doesn't exist, Target is null, and InitializeInstances fails when it looks
        // up the QuantityLabel child.
        CollectMetalEffect.Target = Init.Instance.UiObjectsRoot.FindChild("BaseResources/cashMeterBg/cashIcon");
        CollectMetalEffect.Effect = CollectMoneyPrefab;
        CollectMetalEffect.TypeIdentifier = "Money";
        // Forty slots sets how many money pieces can be in flight at once. PlayEffect only hands
        // out pieces that are idle.
        CollectMetalEffect.EffectPool = new GameObject[40];
        CollectMetalEffect.InitializeInstances();
        CollectMetalEffect.tag = "keeplayer";

        var resourceOil = new GameObject("CollectOilEffect");
        var oilParentObject = NGUITools.AddChild(gameObject, resourceOil);

        Destroy(resourceOil);

        oilParentObject.AddComponent<CollectionPool>();
        oilParentObject.transform.localPosition = Vector3.zero;
        oilParentObject.transform.localScale = Vector3.one;
        CollectOilEffect = oilParentObject.GetComponent<CollectionPool>();

        CollectOilEffect.Target = Init.Instance.UiObjectsRoot.FindChild("BaseResources/oilMeterBg/oilIcon");
        CollectOilEffect.Effect = CollectOilPrefab;
        CollectOilEffect.TypeIdentifier = "Oil";
        CollectOilEffect.EffectPool = new GameObject[40];
        CollectOilEffect.InitializeInstances();
        CollectOilEffect.tag = "keeplayer";

        var resourceFood = new GameObject("CollectFoodEffect");
        var foodParentObject = NGUITools.AddChild(gameObject, resourceFood);
        foodParentObject.layer = LayerMask.NameToLayer("collectionlight");

        Destroy(resourceFood);

        foodParentObject.AddComponent<CollectionPool>();
        foodParentObject.transform.localPosition = Vector3.zero;
        foodParentObject.transform.localScale = Vector3.one;
        CollectFoodEffect = foodParentObject.GetComponent<CollectionPool>();

        CollectFoodEffect.Target = Init.Instance.UiObjectsRoot.FindChild("BaseResources/foodMeterBg/foodIcon");
        CollectFoodEffect.Effect = CollectFoodPrefab;
        CollectFoodEffect.TypeIdentifier = "Food";
        CollectFoodEffect.EffectPool = new GameObject[40];
        CollectFoodEffect.InitializeInstances();
        CollectFoodEffect.tag = "keeplayer";

        var resourceXp = new GameObject("CollectXpEffect");
        var xpParentObject = NGUITools.AddChild(gameObject, resourceXp);
        xpParentObject.layer = LayerMask.NameToLayer("collectionlight");

        Destroy(resourceXp);

        xpParentObject.AddComponent<CollectionPool>();
        xpParentObject.transform.localPosition = Vector3.zero;
        xpParentObject.transform.localScale = Vector3.one;
        CollectXpEffect = xpParentObject.GetComponent<CollectionPool>();

        // Xp flies to the level bar rather than to a resource meter icon. That target needs a
        // barFill child with a TweenColor2.
        CollectXpEffect.Target = Init.Instance.UiObjectsRoot.FindChild("Level/bg");
        CollectXpEffect.Effect = CollectXpPrefab;
        CollectXpEffect.TypeIdentifier = "Xp";
        CollectXpEffect.EffectPool = new GameObject[40];
        CollectXpEffect.InitializeInstances();
        CollectXpEffect.tag = "keeplayer";
    }
}

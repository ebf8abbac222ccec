/*
 * Kinds of resource transaction. Members from SoldOil to SpeedupResearch carry explicit values 0
 * to 19, and every member after them takes its number implicitly from its position.
 */
namespace Jalberel.Shared.Enums
{
    public enum TransactionType
    {
        // ----- Basics -----
        SoldOil = 0,
        AttackMutagenLoot = 1,
        AttackOilLoot = 2,
        MeteoriteMutagenCollected = 3,
        CancelledProject = 4,
        CancelledUnitProduction = 5,
        OilCollected = 6,
        RemovedObstacle = 7,
        ConstructedBuilding = 8,
        GotLooted = 9,
        UpgradedBuilding = 10,
        SpeedupConstruction = 11,
        RepairedBuilding = 12,
        SpeedupProduction = 13,
        ProducedUnits = 14,
        BaseConstructed = 15,

        // ----- Store -----
        GoldPurchased = 16,

        // ----- Resource Collecting -----
        ResourceCollected = 17,
        ResourceSold = 18,

        // ----- Speedups -----
        SpeedupResearch = 19,

        //--------- Adding and Reducing Resources
        AdminAddResources,
        AdminReduceResources,

        // ---------------------------
        // ----- NEW TRANSACTIONS ----
        // ---------------------------
        // ----- Explorations-----
        SpeedUpExploration,
        CollectReward,

        //research
        BeginResearch,
    }
}

/*
 * Identifies every placeable or spawnable game object by a fixed number, grouped in bands:
 * production buildings, defense buildings 20 to 29, special buildings 30 to 39, units 50 to 93, a
 * zombie at 100 and obstacles from 110.
 */
namespace Jalberel.Shared.Enums
{
    public enum GameObjectId
    {
        None = 0,

        //  Production Buildings EnumRange 1 - 19
        OilPump = 1,
        Refinery = 2,
        OilTank = 3,
        Warehouse = 4,
        Farm = 5,
        FoodSilo = 6,
        Metalworks = 7,
        /// <summary>
        /// Production values jump from 7 to 10, so 8 and 9 belong to no member.
        /// </summary>
        Barrack = 10,
        Factory = 11,
        Airfield = 12,
        DogCage = 13,
        ResearchCenter = 14,

        // Defense Buildings Building IDs range from 20 - 29
        GuardTower = 20,
        Bunker = 21,
        AaTower = 22,
        Wall = 23,

        // Special Buildings Building IDs range from 30 - 39
        GeneralsMansion = 30,
        Embassy = 31,
        Radar = 32,
        CommandCenter = 33,
        LivingQuarters = 34,
        RadioTower = 35,
        StorageVault = 36,
        ExploringCamp = 37,

        // Units
        Jeep = 50,
        LightTank = 51,
        HeavyTank = 52,
        AaTank = 53,
        Artillery = 54,
        GasTruck = 55,
        LightHeli = 60,
        AttackHeli = 61,
        FighterJet = 62,
        BomberJet = 63,
        Pitbull = 70,
        /// <summary>
        /// Rottweiler is listed before GermanShepherd but holds 72 to its 71, because the values
        /// are explicit and not taken from line order.
        /// </summary>
        Rottweiler = 72,
        GermanShepherd = 71,
        Soldier = 80,
        BazookaSoldier = 81,
        Sniper = 82,
        Medic = 83,
        Spy = 90,
        Engineer = 91,
        General = 92,
        Civilian = 93,

        // Zombies
        Zombie1 = 100,

        // Obstacles
        Obstacle1 = 110,
        Obstacle2 = 111,
        Obstacle3 = 112,
        Obstacle4 = 113,
        Obstacle5 = 114,
        Obstacle6 = 115,
        Obstacle7 = 116,
        Obstacle8 = 117,
        Obstacle9 = 118,
        Obstacle10 = 119,
        Obstacle11 = 120,
        Obstacle12 = 121,
        Obstacle13 = 122,
        Obstacle14 = 123,
        Obstacle15 = 124,
        Obstacle16 = 125,
        Obstacle17 = 126,
        Obstacle18 = 127,
        Obstacle19 = 128,
        Obstacle20 = 129,
        Obstacle21 = 130,
        Obstacle22 = 131,
        Obstacle23 = 132,
        Obstacle24 = 133
    }
}

/*
 * Keeps the player's power as a float, seeded from the user record and recomputed on demand. The
 * new value is XP plus research, plus for every base the balance-table power of its buildings by
 * level and of its units by count. InitializePower must run before CalculatePlayerPower, since the
 * building and unit sums call the cached balance handler.
 */
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Services;
using UnityEngine;

public static class PowerManager
{
    private static float _clientPower = 0;
    private static IGameBalanceHandler _gameBalanceHandler;

    public static void InitializePower()
    {
        _clientPower = UserObject.MyUser.Power;
        _gameBalanceHandler = ServiceLocator<IGameBalanceHandler>.Service;
    }

    public static int GetPower()
    {
        // Example: 1234.6 rounds to 1235, which GetPowerString formats with the current culture's
        // group separator, such as "1,235".
        return Mathf.RoundToInt(_clientPower);
    }

    public static string GetPowerString()
    {
        return $"{GetPower():n0}";
    }

    public static void CalculatePlayerPower()
    {
        float calculatedPower = 0.0f;

        calculatedPower += GetPowerFromXp();
        calculatedPower += GetPowerFromResearch();
        calculatedPower += GetPowerFromAllBases();

        // Replaces the seeded server value entirely.
        _clientPower = calculatedPower;
    }

    private static float GetPowerFromAllBases()
    {
        float basePower = 0;

        var bases = UserObject.MyUser.Bases;

        foreach (var @base in bases)
        {
            basePower += GetPowerFromBuildings(@base);
            basePower += GetPowerFromUnits(@base);
        }

        return basePower;
    }

    private static float GetPowerFromBuildings(ClientPlayerBase playerBase)
    {
        float buildingPower = 0;

        var buildings = playerBase.Buildings();
        foreach (var building in buildings)
        {
            buildingPower += _gameBalanceHandler.GetPowerForBuilding(building.ObjectId, building.CurrentLevel());
        }

        return buildingPower;
    }

    private static float GetPowerFromUnits(ClientPlayerBase playerBase)
    {
        float unitPower = 0;

        var units = playerBase.Units();
        foreach (var unit in units)
        {
            unitPower += _gameBalanceHandler.GetPowerFromUnit(unit.ObjectId, unit.Count);
        }

        return unitPower;
    }

    private static int GetPowerFromXp()
    {
        return UserObject.MyUser.Xp;
    }

    private static float GetPowerFromResearch()
    {
        return 0f;
    }
}

/*
 * Derives level progress from raw XP through the game balance service. Example: if level 3 starts
 * at 100 XP and level 4 at 250, then Xp 180 gives XpNeeded 150 and CurrentLevelXp 80.
 */
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Services;

public static class ClientUserExtension
{
    public static int Level(this ClientUser myUser)
    {
        return ServiceLocator<IGameBalanceHandler>.Service.XpToLevel(myUser.Xp);
    }

    public static int ExpFrom(this ClientUser myuser)
    {
        return ServiceLocator<IGameBalanceHandler>.Service.LevelToXp(myuser.Level());
    }

    public static int ExpNext(this ClientUser myuser)
    {
        // This is the XP threshold where the next level begins, so it is the level-up target.
        return ServiceLocator<IGameBalanceHandler>.Service.LevelToXp(myuser.Level() + 1);
    }

    public static int XpNeeded(this ClientUser myUser)
    {
        return myUser.ExpNext() - myUser.ExpFrom();
    }

    public static int CurrentLevelXp(this ClientUser myUser)
    {
        return myUser.Xp - myUser.ExpFrom();
    }
}

/// <summary>
/// Builds a new OwnBase from a player base DTO by copying its identity, owner, alliance, XP, power
/// and shield fields. The type is forced to PlayerBase, and the base starts with an empty
/// BaseSceneObjects list.
/// </summary>
public static class ClientPlayerBaseExtension
{
    public static OwnBase ToOwnBase(this Jalberel.Shared.Models.Dto.ClientPlayerBase theBase)
    {
        return new OwnBase
        {
            Bounds = theBase.Bounds,
            BaseType = Jalberel.Shared.Enums.BaseType.PlayerBase,
            Name = theBase.Name,
            Id = theBase.Id,
            AvailableFrom = theBase.AvailableFrom,

            UserId = theBase.UserId,
            WorldObjects = theBase.WorldObjects,

            JammerDate = theBase.JammerDate,
            Power = theBase.Power,
            Xp = theBase.Xp,
            AllianceName = theBase.AllianceName,
            UserName = theBase.UserName,
            AllianceId = theBase.AllianceId,
            BaseSceneObjects = new System.Collections.Generic.List<GraphicalBaseObject>()
        };
    }
}

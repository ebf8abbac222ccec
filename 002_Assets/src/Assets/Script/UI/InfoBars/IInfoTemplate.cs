using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Assets.Script.UI.InfoBars
{
    /// <summary>
    /// One row of an info screen, a bar or a text line; the screen lays rows out by NextDistance.
    /// </summary>
    public interface IInfoTemplate
    {
        int NextDistance { get; set; }

        void Reset();

        void Activate(int index);

        void Deactivate();

        void SetValues(ClientWorldObject building, bool isUpgrade);

        void SetValues(GameObjectId unitId);
    }
}

/// <summary>
/// Groups of HUD objects that UIManager hides and shows together.
/// </summary>
public enum HidableGroupType
{
    AttackView,
    BaseAndStrategyView
}

/// <summary>
/// The client's top-level state, held by GameStateManager. Loading is the start state; Base,
/// AttackScreen and Map switch the view behind the cloud transition.
/// </summary>
public enum GameState
{
    Loading,
    Base,
    Map,
    AttackScreen
}

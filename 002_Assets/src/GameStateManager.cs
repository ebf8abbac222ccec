/*
 * Holds the current GameState and changes it. For Base, AttackScreen and Map, the change is put
 * off until the midpoint of the cloud animation; for any other state it happens at once.
 */
using System;
using UnityEngine;

// Manages transitioning between game states
public static class GameStateManager
{

    public static GameState GameState = GameState.Loading;

    public static bool IsInBaseView
    {
        get { return GameState == GameState.AttackScreen || GameState == GameState.Base; }
    }

    /// <summary>
    /// actionWhenCompleted is stored only for the cloud-animated states; for any other state it is
    /// ignored.
    /// </summary>
    public static void TransitionToGameState(GameState newGameState, Action actionWhenCompleted = null)
    {
        switch (newGameState)
        {
            case GameState.Base:
            case GameState.AttackScreen:
                CloudAnimator.ActionAtMidTransition = () => SetGameState(newGameState);
                CloudAnimator.ActionWhenCompleted = actionWhenCompleted;
                break;
            case GameState.Map:
                CloudAnimator.ActionAtMidTransition = () => SetGameState(newGameState);
                CloudAnimator.ActionWhenCompleted = actionWhenCompleted;

                break;
            default:
                SetGameState(newGameState);
                break;
        }
    }

    /// <summary>
    /// Does nothing if the state is unchanged. The field is assigned last, so AudioHandler and
    /// ChangeViewType still see the previous state in GameState while they run.
    /// </summary>
    public static void SetGameState(GameState newGameState)
    {
        if (GameState == newGameState)
        {
            return;
        }
        Debugger.Info("Setting new gamestate to " + Enum.GetName(GameState.GetType(), newGameState), Debugger.LogCategory.GameState);
        AudioHandler.Instance.GameStateChanged(newGameState);
        if (newGameState == GameState.Map || newGameState == GameState.Base || newGameState == GameState.AttackScreen)
        {
            JalberelGame.Instance.ChangeViewType(newGameState);
        }
        GameState = newGameState;
    }
}

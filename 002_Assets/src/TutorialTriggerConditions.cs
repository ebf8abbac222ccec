/*
 * Decides when the optional tutorials start and records which ones are done. Completion is kept
 * both in static flags and in PlayerPrefs. GetCompletedTutorials walks every ExtendedTutorial
 * value and marks each one played when PlayerPrefs already holds it or when the player's level and
 * buildings make it unnecessary; FinishedAllTutorials is set only when no tutorial is left. The
 * Check methods take a building and start the matching tutorial once its conditions hold, and each
 * returns early when all tutorials are finished or that one is already stored as played. Several
 * paths read World.Instance.CurrentBase, so they need a loaded base.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Assets.Tutorial.Scripts;
using Jalberel.Shared.Enums;
using UnityEngine;

public class TutorialTriggerConditions : MonoBehaviour
{
    #region Literals

    /// <summary>
    /// Set by GetCompletedTutorials and reset by ClearPlayedTutorial. Every Check method returns at
    /// once while it is true.
    /// </summary>
    public static bool FinishedAllTutorials;
    
    /// <summary>
    /// These are set to true by SetTutorialPlayed; ClearPlayedTutorial leaves them unchanged.
    /// </summary>
    public static bool CompletedMain;
    public static bool CompletedTrainUnits;
    public static bool CompletedResearch;
    public static bool CompletedWorkers;

    #endregion

    #region Overrides

    /// <summary>
    /// Pressing E deletes the stored record of the Workers tutorial and clears
    /// FinishedAllTutorials, so CheckIncreaseWorkers can start that tutorial again.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown("e"))
        {
            ClearPlayedTutorial(ExtendedTutorial.Workers);
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Call this only after the user and the current base are loaded, because CheckSkipTutorial
    /// reads both. A tutorial skipped by its condition is also written to PlayerPrefs through
    /// SetTutorialPlayed, so it stays played even if the condition later stops holding.
    /// </summary>
    public static void GetCompletedTutorials()
    {
        Array tutorialsArray = Enum.GetValues(typeof(ExtendedTutorial));

        // Starts as true, so a single unplayed tutorial is enough to turn it false.
        bool tutorialsFinished = true;

        for (int i = 0; i < tutorialsArray.Length; i++)
        {
            object value = tutorialsArray.GetValue(i);
            
            if (PlayerPrefsManager.IsTutorialPlayed(value.ToString()) || CheckSkipTutorial((ExtendedTutorial)value))
            {
                SetTutorialPlayed((ExtendedTutorial)value);    
                Debugger.Info("#Tutorial# Setting Tutorial Played: " + (ExtendedTutorial) value);
            }
            else
            {
                tutorialsFinished = false;
            }
        }

        FinishedAllTutorials = tutorialsFinished;
    }

    /// <summary>
    /// Trigger Extended Tutorials
    /// </summary>
    public static void TriggerTutorial(ExtendedTutorial tutorial)
    {
        // Main has nothing to start here. Any value not listed throws.
        switch (tutorial)
        {
            case ExtendedTutorial.Main:
                break;
            case ExtendedTutorial.TrainUnits:
                TutorialInstanceTrainUnit.Initialize();
                break;
            case ExtendedTutorial.Research:
                TutorialInstanceResearch.Initialize();
                break;
            case ExtendedTutorial.Workers:
                TutorialInstanceIncreaseWorkers.Initialize();
                break;
            default:
                throw new ArgumentOutOfRangeException("tutorial", tutorial, null);
        }
    }

    public static void SetTutorialPlayed(ExtendedTutorial tutorial)
    {
        // Sets the in-memory flag and stores the same tutorial in PlayerPrefs. A value outside
        // these four cases throws ArgumentOutOfRangeException, so a new ExtendedTutorial member
        // needs a case here as well, or GetCompletedTutorials can throw when it reaches that
        // member.
        switch (tutorial)
        {
            case ExtendedTutorial.Main:
                CompletedMain = true;
                PlayerPrefsManager.SetTutorialPlayed(ExtendedTutorial.Main);
                break;
            case ExtendedTutorial.TrainUnits:
                CompletedTrainUnits = true;
                PlayerPrefsManager.SetTutorialPlayed(ExtendedTutorial.TrainUnits);
                break;
            case ExtendedTutorial.Research:
                CompletedResearch = true;
                PlayerPrefsManager.SetTutorialPlayed(ExtendedTutorial.Research);
                break;
            case ExtendedTutorial.Workers:
                CompletedWorkers = true;
                PlayerPrefsManager.SetTutorialPlayed(ExtendedTutorial.Workers);
                break;
            default:
                throw new ArgumentOutOfRangeException("tutorial", tutorial, null);
        }
    }

    public static void ClearPlayedTutorial(ExtendedTutorial tutorial)
    {
        // The key is KeyPrefix followed by the enum name, for example KeyPrefix + "Workers".
        PlayerPrefs.DeleteKey(PlayerPrefsManager.KeyPrefix + tutorial);
        FinishedAllTutorials = false;
    }

    /// <summary>
    /// Returns true when a tutorial is not needed. Main is skipped if the first CommandCenter is
    /// undamaged or the level is 3 or more. Workers is skipped from level 7 upward, so a level 6
    /// player still gets it. Values with no case return false.
    /// </summary>
    static bool CheckSkipTutorial(ExtendedTutorial tutorial)
    {
        int level = UserObject.MyUser.Level();

        switch (tutorial)
        {
            case ExtendedTutorial.Main:
                //if the main building has already been repaired
                if (World.Instance.CurrentBase.GetBuildingObjectsOfType(GameObjectId.CommandCenter).Count > 0
                    && !World.Instance.CurrentBase.GetBuildingObjectsOfType(GameObjectId.CommandCenter)[0].Item.IsDamaged)
                {
                    return true;
                }
                //if the user is already at a reasonable level
                if (level > 2)
                {
                    return true;
                }
                break;
            case ExtendedTutorial.TrainUnits:
                //if the user has barracks, he already knows how to do this
                if (World.Instance.CurrentBase.HasBuilding(GameObjectId.Barrack))
                {
                    return true;
                }
                break;
            case ExtendedTutorial.Research:
                //if the user has research center he already knows how to do this
                if (World.Instance.CurrentBase.HasBuilding(GameObjectId.ResearchCenter))
                {
                    return true;
                }
                break;
            case ExtendedTutorial.Workers:
                //if the user has reached this level, he probably knows how to do this already
                if (level > 6)
                {
                    return true;
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Returns true only when it starts the Workers tutorial. A ResearchCenter, Barrack or
    /// Warehouse never starts it. Any other building needs at least two free civilians
    /// (GetFreeCivilians above 1) and no extended tutorial already running.
    /// </summary>
    public static bool CheckIncreaseWorkers(PlayerBuildingObject _building)
    {
       
        Debugger.Info("#Tutorial# _______________________");
        Debugger.Info("#Tutorial# CheckIncreaseWorkers");

        if (FinishedAllTutorials)
        {
            Debugger.Info("#Tutorial# All Tutorials Are Finished");
            return false;
        } 

        if (PlayerPrefsManager.IsTutorialPlayed(ExtendedTutorial.Workers.ToString()))
        {
            Debugger.Info("#Tutorial# Increase Workers Tutorial Has Been Played");
            return false;
        }
        
        if (_building.Item.ObjectId == GameObjectId.ResearchCenter
            || _building.Item.ObjectId == GameObjectId.Barrack
            || _building.Item.ObjectId == GameObjectId.Warehouse)
        {
            Debugger.Info("#Tutorial# Increase Workers Tutorial Has Been Played");
            return false;
        }

        if (World.Instance.CurrentBase.GetFreeCivilians() > 1
            && !TutorialManager.Instance.InExtendedTutorial)
        {
            Debugger.Info("#Tutorial# Increase Workers Tutorial Playing");
            TriggerTutorial(ExtendedTutorial.Workers);
            return true;
        }

        Debugger.Info("#Tutorial# Conditions to start Increase Workers Tutorial were not met.");
        return false;
    }
    
    /// <summary>
    /// Starts the Research tutorial only for a ResearchCenter building, and only while that
    /// tutorial is not yet stored as played.
    /// </summary>
    public static void CheckResearchConditions(PlayerBuildingObject _building)
    {
       
        Debugger.Info("#Tutorial# _______________________");
        Debugger.Info("#Tutorial# CheckResearchConditions");
        if (FinishedAllTutorials)
        {
            Debugger.Info("#Tutorial# All Tutorials Are Finished");
            return;
        } 
        
        if (PlayerPrefsManager.IsTutorialPlayed(ExtendedTutorial.Research.ToString()))
        {
            Debugger.Info("#Tutorial# Train Units Tutorial Has Been Played");
            return;
        }
        
        if (_building.Item.ObjectId == GameObjectId.ResearchCenter)
        {
            Debugger.Info("#Tutorial# Research Tutorial Playing");
            TriggerTutorial(ExtendedTutorial.Research);
            return;
        }
        
        Debugger.Info("#Tutorial# Conditions to start Research Tutorial were not met.");
        return;
    }
    
    /// <summary>
    /// The current base needs a Warehouse resource amount of at least 70; below that, the method
    /// returns without starting anything. A Barrack in a base with no CommandCenter plays the
    /// commander prompt instead. Otherwise the tutorial starts when the building passed in is one
    /// of the pair and the base already has the other. Any other building does nothing.
    /// </summary>
    public static void CheckTrainConditions(PlayerBuildingObject _building)
    {
        Debugger.Info("#Tutorial# _______________________");
        Debugger.Info("#Tutorial# CheckTutorialConditions");
        if (FinishedAllTutorials)
        {
            Debugger.Info("#Tutorial# All Tutorials Are Finished");
            return;
        }
        
        if (PlayerPrefsManager.IsTutorialPlayed(ExtendedTutorial.TrainUnits.ToString()) || World.Instance.CurrentBase.GetResourceAmount(GameObjectId.Warehouse) < 70)
        {
            Debugger.Info("#Tutorial# Train Units Tutorial Has Been Played");
            return;
        }

        if (!HasCommandCenter() && _building.Item.ObjectId == GameObjectId.Barrack)
        {
            Debugger.Info("#Tutorial# Train Units Tutorial Requires Command Center Prompt");
            TutorialManager.Instance.PerformSequenceAction(CommanderPrompt());
            return;
        }
        
        if (_building.Item.ObjectId == GameObjectId.CommandCenter && HasBarrack())
        {
            Debugger.Info("#Tutorial# Train Units PLAYING");
            TriggerTutorial(ExtendedTutorial.TrainUnits);
            return;
        }
        
        if (_building.Item.ObjectId == GameObjectId.Barrack && HasCommandCenter())
        {
            Debugger.Info("#Tutorial# Train Units PLAYING");
            TriggerTutorial(ExtendedTutorial.TrainUnits);
            return;
        }
    }
    
    static bool HasResearchCenter()
    {
        return World.Instance.CurrentBase.GetBuildingObjectsOfType(GameObjectId.ResearchCenter).Count > 0;        
    }
    
    /// <summary>
    /// Counts the spawned objects of the current base, not the building passed to the checks.
    /// </summary>
    static bool HasCommandCenter()
    {
        return World.Instance.CurrentBase.GetBuildingObjectsOfType(GameObjectId.CommandCenter).Count > 0;        
    }
    
    static bool HasBarrack()
    {
        return World.Instance.CurrentBase.GetBuildingObjectsOfType(GameObjectId.Barrack).Count > 0;        
    }
    
    /// <summary>
    /// Runs as a sequence action. It blocks all input, waits one second, then speaks the first
    /// general one-shot line with "Idle".
    /// </summary>
    static IEnumerator CommanderPrompt()
    {
        ConversationManager.Instance.RevealCharacter(false);
        PressCollider.Instance.UsePressCollider(true);
        UIManager.BlockAllInput(true);
        yield return new WaitForSeconds(1);
        
        ConversationManager.Instance.SpeakLine(CharacterLines.GeneralLines_OneShots[0], "Idle");
        
        yield return null;
    }
    #endregion
}

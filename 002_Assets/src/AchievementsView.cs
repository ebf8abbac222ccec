/*
 * Shows a list of enabled achievements from the shared global achievement dictionary and applies
 * the task statuses that the achievements manager returns through a callback. The status step
 * sorts the list and keeps the first ten. Both Setup and a reward click rebuild the list before
 * statuses are applied. A click is ignored during a long drag, on a disabled button, or while the
 * manager's IsCollecting flag is set.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.MarkUX.ViewModels.Models;
using Assets.Script.Game.Managers;
using MarkUX.Views;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Models.Shared;

public class AchievementsView : CustomView
{
    /// <summary>
    /// Replaced in full by CreateAchievements, then replaced by the sorted, ten-item list in
    /// UpdateAchievements.
    /// </summary>
    public List<AchievementPresentation> Achievements = new List<AchievementPresentation>();

    private bool _isInitialized;

    public override void Setup()
    {
        if (!_isInitialized)
        {
            this._isInitialized = true;
        }

        CreateAchievements();

        AchievementsManager.Instance.GetAchievementTaskStatuses(statuses =>
        {
            UpdateAchievements(statuses);
        });
    }
    
    private void CreateAchievements()
    {
        Achievements = new List<AchievementPresentation>();
        Dictionary<int, SharedAchievement> model = Jalberel.Shared.Globals.Achievements.AchievementsList;

        for (int i = 0; i < model.Count; i++)
        {
            // Entries come in the dictionary's enumeration order, and disabled achievements are
            // skipped.
            KeyValuePair<int, SharedAchievement> achievementEntry = model.ElementAt(i);
            
            if (achievementEntry.Value.IsDisabled) continue;

            Achievements.Add(new AchievementPresentation(achievementEntry.Value));    
        }
    }
    
    public void UpdateAchievements(List<SharedAchievementTaskStatus> achievementStatuses)
    {
        //Update model
        for (int i = 0; i < Achievements.Count; i++) //Update Model
        {
            AchievementPresentation item = Achievements[i];
            
            // Collects every status whose AchievementId matches this item, so an achievement with
            // no statuses gets an empty list.
            var taskStatuses = new List<SharedAchievementTaskStatus>();

            for (int j = 0; j < achievementStatuses.Count; j++)
            {
                SharedAchievementTaskStatus status = achievementStatuses[j];
                if (status.AchievementId == item.Achievement.Id)
                {
                    taskStatuses.Add(status);
                }  
            }
            
            Achievements[i].Update(taskStatuses);
        }

        // Items whose reward button is enabled sort first, because false orders before true.
        // Example: among enabled items, one at level 1 with SortIndex 3 gets key 3 and one at
        // level 2 with 40% gets key 40, so the level-1 item comes first.
        Achievements = Achievements
            .OrderBy(p => p.IsRewardButtonDisabled)
            .ThenBy(p => p.Status.Level == 1 ? p.Achievement.SortIndex : p.Status.CompletionPercentage) //SortIndex or CompletionPercentage if there is level
            .ThenBy(p => p.Status.CompletionPercentage)
            .ThenBy(p => p.Achievement.Id)
            .Take(10)
            .ToList();

        SetChanged(() => Achievements);
    }
    
    public void ButtonClick(CustomButton source)
    {
        // A drag counts as a click only if it moved 15 units or less.
        if (InputManager.Instance.IsDragging && InputManager.Instance.DragDistance > 15f) return;
        if (source.Disabled) return;

        // This view sets the shared flag before collecting, so further clicks stop here while it
        // stays set.
        if (AchievementsManager.Instance.IsCollecting) return;
        AchievementsManager.Instance.IsCollecting = true;

        AchievementPresentation item = this.GetClickedAchievement(source);
        AchievementsManager.Instance.CollectReward(item.Achievement.Id, item.Status.Level);
        AchievementsManager.Instance.GetAchievementTaskStatuses(statuses =>
        {
            // The list is rebuilt because the last update trimmed it to ten items.
            CreateAchievements();
            UpdateAchievements(statuses);
        });
        
        this.UpdateViews();
    }
    
    public void CloseClick()
    {
        ViewManager.Instance.CloseView();
    }
    
    private AchievementPresentation GetClickedAchievement(CustomButton clickedButton)
    {
        // Keeps only the digits of the button id, so "Btn12" gives 12. An id with no digits makes
        // int.Parse throw.
        string buttonId = new string(clickedButton.Id.ToCharArray().Where(c => char.IsDigit(c)).ToArray());
        return Achievements.Find(x => x.Achievement.Id == int.Parse(buttonId));
    }
}

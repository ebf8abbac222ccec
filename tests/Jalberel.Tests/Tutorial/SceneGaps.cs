using System;
using System.Linq;
using UnityEngine;

namespace Jalberel.Tests.Tutorial
{
    /// <summary>
    /// Scene objects the tutorial reaches that the stand-in scene lacks (listed in /tmp/scenegaps2.md under
    /// TUTORIAL). Each is added only where missing; once the scene has them, this file goes.
    /// </summary>
    internal static class SceneGaps
    {
        /// <summary>The object at the scene path (made, with its parents, where missing), with the components added where missing.</summary>
        internal static GameObject Ensure(string path, params Type[] components)
        {
            var names = path.Split('/');
            var current = GameObject.Find(names[0]);
            if (current == null) current = new GameObject(names[0]);
            for (int i = 1; i < names.Length; i++)
            {
                var child = current.transform.Find(names[i]);
                if (child == null)
                {
                    var made = new GameObject(names[i]);
                    made.transform.SetParent(current.transform, false);
                    child = made.transform;
                }
                current = child.gameObject;
            }
            foreach (var type in components)
            {
                if (current.GetComponent(type) == null) current.AddComponent(type);
            }
            return current;
        }

        /// <summary>The building menu's add-worker button (Button: its press animation and action, IncreaseWorkersSequence1_2).</summary>
        internal static void FillWorkersTutorial()
        {
            var plus = Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons/buildingCivilians/bg/civilianPlus").gameObject;
            if (plus.GetComponent<global::Button>() == null) plus.AddComponent<global::Button>();
            FillConversation();
        }

        /// <summary>The speech bubble's parts and the character's mouth locator (ConversationManager.RevealText, RevealTapToNext).</summary>
        private static void FillConversation()
        {
            Ensure("Canvas/TutorialCanvas/ConversationUI/Panel/Bubble/TapToContinue", typeof(DG.Tweening.DOTweenAnimation));
            Ensure("Canvas/TutorialCanvas/ConversationUI/Panel/Bubble", typeof(UnityEngine.UI.Image));
            var conversation = Assets.Tutorial.Scripts.ConversationManager.Instance;
            if (conversation.MouthLocator == null)
                conversation.MouthLocator = Ensure("UIParticleCamera/TutorialCharacters/ConversationSet/MouthLocator").transform;
        }

        internal static void FillMainTutorial()
        {
            Ensure("Canvas/TutorialCanvas/TutorialFingerZoom");
            Ensure("Canvas/TutorialCanvas/TutorialFingerZoom/ArrowsIn").SetActive(false);
            Ensure("Canvas/TutorialCanvas/TutorialFingerZoom/ArrowsOut").SetActive(false);
            FillConversation();
            // The HUD's shop button (UIButton, its inspector onClick: NguiToMarkuxBridge.SwitchToShop).
            var shopButton = UiUser.Instance.UiShop;
            if (shopButton.GetComponent<UIButton>() == null)
                shopButton.AddComponent<UIButton>().onClick.Add(new EventDelegate(shopButton.AddComponent<NguiToMarkuxBridge>(), "SwitchToShop"));
            // The building template's collect icon (ResourceActionClick: the tap collects the building's resources).
            foreach (var building in World.Instance.CurrentBase.BaseSceneObjects)
            {
                var icon = building.transform.Find("collectIcon");
                if (icon != null && icon.GetComponent<ResourceActionClick>() == null) icon.gameObject.AddComponent<ResourceActionClick>();
            }
            Ensure("Troops", typeof(Assets.Tutorial.Scripts.TutorialAttackCreator));
            Ensure("TutorialManager", typeof(Assets.Tutorial.Scripts.TutorialBaseCreator));
            // Views the markup registers by SaveKey (CustomView.UpdateLayout); the markup is not in the scene.
            EnsureViewReference("ConquerAbandonedBase", "MarkUX/ViewManager/BaseInfoPopup/ConquerAbandonedBase");
            EnsureViewReference("ConquerAbandonedBaseButton", "MarkUX/ViewManager/BaseInfoPopup/ConquerAbandonedBase/Button");
            var nameView = ViewManager.Instance.ChangePlayerName;
            var namePath = "MarkUX/ViewManager/Switcher/ChangePlayerName/";
            EnsureViewReference("ChangePlayerNameInput", namePath + "Input", null, null, typeof(MarkUX.Views.InputField), typeof(UnityEngine.UI.InputField));
            EnsureViewReference("ChangePlayerNameButton", namePath + "ConfirmButton", nameView, "ButtonClick");
            EnsureViewReference("Special", "MarkUX/ViewManager/Switcher/Shop/Categories/Special");
            // The building menu's NGUI repair button (its inspector onClick: GridPlacer.repairit).
            var repair = Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons/buildingRepair").gameObject;
            if (repair.GetComponent<UIButton>() == null) repair.AddComponent<UIButton>().onClick.Add(new EventDelegate(GridPlacer.Instance, "repairit"));
        }

        /// <summary>
        /// A markup view registered under its SaveKey, where no view registered one: a CustomButton whose Click
        /// runs the method of the target (as Click="Method" in the markup), or the given components.
        /// </summary>
        internal static GameObject EnsureViewReference(string key, string path, object target = null, string click = null, params Type[] components)
        {
            GameObject found;
            if (ViewManager.ViewReferences.TryGetValue(key, out found) && found != null) return found;
            var view = Ensure(path, components.Length > 0 ? components : new[] { typeof(MarkUX.Views.CustomButton) });
            var button = view.GetComponent<MarkUX.Views.CustomButton>();
            if (button != null && button.Click == null) button.Click = new MarkUX.ViewAction(button);
            if (click != null) button.Click.AddHandler(target, click);
            ViewManager.ViewReferences[key] = view;
            return view;
        }
    }
}

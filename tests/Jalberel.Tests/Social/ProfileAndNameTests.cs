/*
 * Covers the player's ranking and naming screens: toplists of players and alliances, renaming the
 * player from the HUD name, and renaming the current base from the base list. Each is checked
 * against the server log and the server's stored state. The client refuses names shorter than
 * three characters before any PATCH is sent.
 */
using System.Linq;
using Jalberel.Shared.Enums;
using MarkUX.Views;
using TMPro;
using UnityEngine;
using Xunit;
using static Jalberel.Tests.Social.Social;

namespace Jalberel.Tests.Social
{
    public class ProfileAndNameTests
    {
        /// <summary>
        /// Looks under the view switcher for the first component of type T, inactive ones included,
        /// since a view may not be shown yet.
        /// </summary>
        private static T View<T>() where T : Component
        {
            return Find("MarkUX/ViewManager/Switcher").GetComponentInChildren<T>(true);
        }

        /// <summary>Types into the name view's input (registered by its SaveKey).</summary>
        private static InputField Typed(string text)
        {
            var field = ViewManager.ViewReferences["ChangePlayerNameInput"].GetComponent<InputField>();
            field.Text = text;
            return field;
        }

        [Fact]
        public void Toplists_OfPlayersAndAlliances_AreFetchedRankedAndShown()
        {
            Start();
            // The raider founds an open alliance with no level requirement, which becomes the only
            // entry of the alliance toplist.
            AsRaider("POST", "/alliances", new { Name = "Raiders", Text = "", RequiredLevel = 0, Type = (int)AllianceType.Open });
            Press("~/MenuPanel/highscore");
            var highscore = View<HighscoreView>();
            RunUntil(() => HighscoreView.HighscoreList.Count == 2);
            Assert.Contains("GET /toplist/players -> 200", Log);
            // The raider ranks first and the player second.
            Assert.Equal(new[] { "Raider", UserObject.MyUser.Name }, HighscoreView.HighscoreList.Select(h => h.ToplistItem.Name));
            Assert.Equal(new[] { 1, 2 }, HighscoreView.HighscoreList.Select(h => h.ToplistItem.Rank));
            Assert.True(highscore.ShowLevel);

            // The alliance button switches the list to alliances, fetched anew, and ShowLevel
            // turns off.
            highscore.transform.Find("AllianceButton").GetComponent<CustomButton>().Click.Trigger();
            RunUntil(() => HighscoreView.HighscoreList.Count == 1);
            Assert.Contains("GET /toplist/alliances -> 200", Log);
            Assert.Equal("Raiders", HighscoreView.HighscoreList[0].ToplistItem.Name);
            Assert.False(highscore.ShowLevel);
        }

        [Fact]
        public void ChangingThePlayersName_IsSentAndShown_AndATooShortOneIsRefused()
        {
            Start();
            // The player's name on the HUD opens the view.
            Press("~/Level/playername");
            StartedGame.RunFrames(15);
            var view = View<ChangePlayerNameView>();
            Assert.True(view.gameObject.activeInHierarchy);
            // A two-letter name goes to the view through InputValueChanged and then the button,
            // and no PATCH /users request follows.
            view.InputValueChanged(Typed("ab"));
            view.ButtonClick();
            StartedGame.RunFrames(10);
            Assert.DoesNotContain(Log, l => l.StartsWith("PATCH /users/"));

            view.InputValueChanged(Typed("Warlord"));
            view.ButtonClick();
            // The accepted name shows on the HUD label, is sent as PATCH /users/{id} and is stored
            // by the server.
            RunUntil(() => Find("~/Level/playername").GetComponent<TextMeshPro>().text == "Warlord");
            Assert.Contains("PATCH /users/" + UserObject.MyUser.Id + " -> 200", Log);
            Assert.Equal("Warlord", State.Users[UserObject.MyUser.Id].Name);
        }

        [Fact]
        public void TheBasesName_TappedOnTheHud_OpensItsView_WhichRefusesATooShortOne_AndRenamesTheBase()
        {
            Start();
            var baseId = World.Instance.CurrentBase.Id;
            Press("~/BaseListPanel/baseCLONE/baseName");
            StartedGame.RunFrames(15);
            var view = ViewManager.Instance.ChangeBaseName;
            Assert.True(view.gameObject.activeInHierarchy);
            // The view opens holding the base's current name.
            Assert.Equal("Home", view.NameInput.Text);
            var confirm = view.transform.Find("ConfirmButton").GetComponent<CustomButton>();

            view.NameInput.Text = "Hq";
            confirm.Click.Trigger();
            StartedGame.RunFrames(10);
            // A two-letter base name brings up a HUD alert with the 3 to 15 rule and sends no
            // PATCH /bases request.
            Assert.Equal("A name has 3 to 15 characters.", GameObject.Find("UIParticleCamera/HUDAlerts/HUDMessageUI").GetComponent<TextMeshPro>().text);
            Assert.DoesNotContain(Log, l => l.StartsWith("PATCH /bases/"));

            view.NameInput.Text = "Fort Hope";
            confirm.Click.Trigger();
            // The new name shows on the client's base, on the server and in the HUD list, and then
            // the view closes.
            RunUntil(() => World.Instance.CurrentBase.Name() == "Fort Hope");
            Assert.Contains("PATCH /bases/" + baseId + " -> 200", Log);
            Assert.Equal("Fort Hope", State.Bases[baseId].Name);
            Assert.Equal("Fort Hope", Find("~/BaseListPanel/baseCLONE/baseName").GetComponent<TextMeshPro>().text);
            RunUntil(() => !view.gameObject.activeInHierarchy);
        }
    }
}

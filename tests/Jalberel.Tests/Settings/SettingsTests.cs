/*
 * Tests that start the game, work the settings, texts, alerts and admin commands through the
 * client's own handlers, and then check client flags, PlayerPrefs, the playing audio sources, and
 * the stub server's log and state. Every test calls StartedGame.Start first and then advances
 * frames with RunFrames or RunUntil, so fades, queued alerts and server replies have time to land.
 * Playing, Press and Answered are the shared probes for audio, button taps and server replies.
 * Dispose clears Debugger.Publish after each test because one test sets it.
 */
using System;
using System.Linq;
using Jalberel.Shared.Enums;
using Jalberel.Stubs.Server;
using TMPro;
using UnityEngine;
using Xunit;

namespace Jalberel.Tests.Settings
{
    /// <summary>
    /// Settings (music, sound, language), texts, alerts and the development build's admin commands,
    /// each driven through the client's own handler on the started game.
    /// </summary>
    public sealed class SettingsTests : IDisposable
    {
        /// <summary>
        /// xUnit calls this after every test on its own instance; Publish is reset so the
        /// published-build test does not stop the admin requests of later tests.
        /// </summary>
        public void Dispose()
        {
            Debugger.Publish = false;
        }

        /// <summary>The clips the AudioHandler's sources are playing whose ids start so ("music", "ambience").</summary>
        private static string[] Playing(string kind)
        {
            // Only sources that are playing and whose clip name starts with the given prefix
            // count; with the base music on this gives one name starting "music_maingame".
            return AudioHandler.Instance.GetComponents<AudioSource>().Where(s => s.isPlaying && s.clip.name.StartsWith(kind)).Select(s => s.clip.name).ToArray();
        }

        /// <summary>The player's tap on a button of the settings panel or the HUD: NGUI runs its onClick.</summary>
        private static void Press(string path)
        {
            // The path is relative to the UI root, e.g. "Settings/music/musicOn".
            var button = Init.Instance.UiObjectsRoot.FindChild(path).gameObject;
            // The button is made the selected object before its OnClick runs, as it would be after
            // a tap.
            UICamera.selectedObject = button;
            button.GetComponent<UIButton>().OnClick();
        }

        private static bool Answered(string request)
        {
            // Only an exact "request -> 200" entry counts, so another status or a longer path does
            // not match; e.g. "GET /languages/en -> 200".
            return GameServer.Current.Log.Any(l => l == request + " -> 200");
        }

        [Fact]
        public void Settings_opened_from_the_menu_switch_the_music_off_and_on_and_store_it()
        {
            Assert.True(StartedGame.Start());
            // The settings panel exists under the UI root but stays hidden until the menu button
            // opens it.
            var settings = Init.Instance.UiObjectsRoot.FindChild("Settings").gameObject;
            Assert.False(settings.activeSelf);
            // The base's music plays from the start, music being on.
            Assert.StartsWith("music_maingame", Assert.Single(Playing("music")));

            Press("MenuPanel/settings");
            Assert.True(settings.activeSelf);
            Assert.True(Init.Instance.UiObjectsRoot.FindChild("BackgroundMini").gameObject.activeSelf);

            // musicOn is the button shown while music is on, so pressing it turns music off; the
            // default of 1 passed to GetInt means the check passes only if 0 was written.
            Press("Settings/music/musicOn");
            Assert.False(JalberelGame.IsMusicOn);
            Assert.Equal(0, PlayerPrefs.GetInt("Music Key", 1));
            // The music stops over several frames rather than at once, so the test waits up to 300
            // frames.
            Assert.True(StartedGame.RunUntil(() => Playing("music").Length == 0, 300));
            Assert.False(settings.transform.FindChild("music/musicOn").gameObject.activeSelf);
            Assert.True(settings.transform.FindChild("music/musicOff").gameObject.activeSelf);

            // The off button now shows; pressing it turns music back on, and the default of 0
            // makes the check prove that 1 was stored.
            Press("Settings/music/musicOff");
            Assert.True(JalberelGame.IsMusicOn);
            Assert.Equal(1, PlayerPrefs.GetInt("Music Key", 0));
            // No wait is needed here: the base track is already playing right after the press.
            Assert.StartsWith("music_maingame", Assert.Single(Playing("music")));
            Assert.True(AudioHandler.Instance.AudioChannelIsPlaying(AudioChannel.Music));

            Press("Settings/close");
            // The panel closes over up to 30 frames, not at once.
            Assert.True(StartedGame.RunUntil(() => !settings.activeSelf, 30));
        }

        [Fact]
        public void Sound_toggled_is_stored_and_stops_and_restarts_the_base_ambience()
        {
            Assert.True(StartedGame.Start());

            Assert.Equal("ambience_loop", Assert.Single(Playing("ambience")));

            // The handler is called directly, with no button press.
            JalberelSettings.Instance.toggleSound();
            Assert.False(JalberelGame.IsSoundOn);
            Assert.Equal(0, PlayerPrefs.GetInt("Sound Key", 1));
            Assert.True(StartedGame.RunUntil(() => !AudioHandler.Instance.AudioChannelIsPlaying(AudioChannel.Ambience), 300));

            JalberelSettings.Instance.toggleSound();
            Assert.True(JalberelGame.IsSoundOn);
            Assert.Equal(1, PlayerPrefs.GetInt("Sound Key", 0));
            Assert.Equal("ambience_loop", Assert.Single(Playing("ambience")));
        }

        [Fact]
        public void Game_state_changes_switch_the_music_between_base_and_attack_and_start_none_with_music_off()
        {
            Assert.True(StartedGame.Start());
            Assert.Single(Playing("music"));

            // The base track fades out while the attack music starts.
            GameStateManager.SetGameState(GameState.AttackScreen);
            // Right after the switch the attack track has started, but the base track may still be
            // fading, so only containment is checked here.
            Assert.Contains("music_attack_screen", Playing("music"));
            Assert.True(StartedGame.RunUntil(() => Playing("music").SequenceEqual(new[] { "music_attack_screen" }), 300));

            GameStateManager.SetGameState(GameState.Base);
            Assert.True(StartedGame.RunUntil(() => Playing("music").Length == 1 && Playing("music")[0].StartsWith("music_maingame"), 300));

            // Music was on from the start, so this toggle turns it off; after that the attack
            // state ends with no track playing.
            JalberelSettings.Instance.toggleMusic();
            GameStateManager.SetGameState(GameState.AttackScreen);
            Assert.True(StartedGame.RunUntil(() => Playing("music").Length == 0, 300));
        }

        [Fact]
        public void Texts_brought_by_the_language_request_are_looked_up_by_id_and_a_missing_id_gives_empty()
        {
            Assert.True(StartedGame.Start());

            Assert.True(Answered("GET /languages/en"));
            Assert.Equal("Welcome to Jalberel, commander!", LanguageManager.getText(4002));
            Assert.Equal("Not enough resources.", LanguageManager.getText(2828));
            // An unknown id gives an empty string rather than an error.
            Assert.Equal(string.Empty, LanguageManager.getText(987654));
        }

        [Fact]
        public void Language_button_keeps_the_stored_language_and_tells_more_are_coming()
        {
            Assert.True(StartedGame.Start());
            Assert.Equal("en", PlayerPrefs.GetString("Language Key"));
            // The log length is taken now so that the check below looks only at requests sent
            // after the button.
            int requests = GameServer.Current.Log.Count;

            JalberelSettings.Instance.toggleLanguage();
            StartedGame.RunFrames(10);

            var alert = GameObject.Find("UIParticleCamera/HUDAlerts/HUDMessageUI");
            Assert.True(alert.activeSelf);
            Assert.Equal("More languages will be available in the future", alert.GetComponent<TextMeshPro>().text);
            Assert.Equal("en", PlayerPrefs.GetString("Language Key"));
            Assert.Equal("en", Init.UserLanguage);
            Assert.DoesNotContain(GameServer.Current.Log.Skip(requests), l => l.Contains("/languages/"));
        }

        [Fact]
        public void Alert_shows_for_its_duration_then_the_next_queued_one_and_a_repeat_extends_it()
        {
            Assert.True(StartedGame.Start());
            // The alert is looked up through its parent's transform because it is still inactive
            // here, and GameObject.Find does not return inactive objects.
            var alert = GameObject.Find("UIParticleCamera/HUDAlerts").transform.FindChild("HUDMessageUI").gameObject;
            var text = alert.GetComponent<TextMeshPro>();
            Assert.False(alert.activeSelf);
            // Converts seconds to a whole number of frames, truncating toward zero.
            Func<float, int> frames = seconds => (int)(seconds / StartedGame.FrameTime);

            // The first alert shows at once, the second is queued, and the identical third is not
            // queued again, as the final check shows.
            AlertsManager.Instance.Add("first", HudAlertType.Failure, HudAlertDuration.Long);
            AlertsManager.Instance.Add("second", HudAlertType.Info, HudAlertDuration.Normal);
            AlertsManager.Instance.Add("second", HudAlertType.Info, HudAlertDuration.Normal);
            Assert.True(alert.activeSelf);
            Assert.Equal("first", text.text);
            // The Failure colour is kept so that the Info alert's colour can be compared with it.
            var failureColour = text.color;

            // Long is 5 s: still up after 4, then the queued one (queued once) takes its place.
            StartedGame.RunFrames(frames(4f));
            // Four seconds into the five-second Long duration, the first alert is still shown.
            Assert.Equal("first", text.text);
            Assert.True(StartedGame.RunUntil(() => text.text == "second", frames(2f)));
            // Each alert type shows in its own colour.
            Assert.NotEqual(failureColour, text.color);

            // Re-added while on screen: its 3 s start again.
            StartedGame.RunFrames(frames(2f));
            // Two seconds into the second alert's three seconds, adding it again restarts its
            // time.
            AlertsManager.Instance.Add("second", HudAlertType.Info, HudAlertDuration.Normal);
            StartedGame.RunFrames(frames(2f));
            // Four seconds have passed since it first showed, so it is still up only because of
            // the restart.
            Assert.True(alert.activeSelf);
            Assert.True(StartedGame.RunUntil(() => !alert.activeSelf, frames(2f)));

            // The repeat added while "first" was up was never queued.
            StartedGame.RunFrames(frames(1f));
            // If the duplicate from the start had been queued, it would be showing now.
            Assert.False(alert.activeSelf);
        }

        [Fact]
        public void Admin_top_up_fills_the_base_storage_from_its_reply_and_keeps_gold_above_its_target()
        {
            Assert.True(StartedGame.Start());
            var server = GameServer.Current.State;
            var user = server.Users[UserObject.MyUser.Id];
            // Gold is set to 5000 on both the server and the client so the test can check that the
            // top-up leaves it there.
            user.Gold = 5000;
            UserObject.MyUser.Gold = 5000;
            var ownBase = World.Instance.CurrentBase;

            JalberelGame.Instance.AdminTopUpResources();
            // The client storage and Mutagen are updated from the admin reply; with no frame limit
            // given, RunUntil uses its own default limit.
            Assert.True(StartedGame.RunUntil(() => ownBase.GetResourceAmount(Currency.Oil) == ownBase.GetMaxOilStorage() && UserObject.MyUser.Mutagen == 300000));
            // Then the storage is read again from the server.
            Assert.True(StartedGame.RunUntil(() => GameServer.Current.Log.SkipWhile(l => !l.StartsWith("GET /admin/resources")).Contains("GET /users/" + user.Id + "/storage -> 200")));
            // Extra frames let the storage reply apply before the checks.
            StartedGame.RunFrames(10);

            Assert.True(Answered("GET /admin/resources"));
            foreach (var type in new[] { GameObjectId.OilTank, GameObjectId.Warehouse, GameObjectId.FoodSilo })
            {
                // Each storage building must be full on the client and on the server, each side
                // measured against its own maximum.
                Assert.Equal(ownBase.GetMaxStorage(type), ownBase.GetResourceAmount(type));
                var store = server.Bases[ownBase.Id].WorldObjects.Single(o => o.ObjectId == (int)type);
                Assert.Equal(server.MaxStorage(store), store.Storage);
            }
            Assert.Equal(300000, user.Mutagen);
            Assert.Equal(5000, user.Gold);
            Assert.Equal(5000, UserObject.MyUser.Gold);
        }

        [Fact]
        public void Admin_top_up_is_not_sent_by_a_published_build()
        {
            Assert.True(StartedGame.Start());
            // This is set after Start, so the game has already started normally before admin
            // commands are blocked.
            Debugger.Publish = true;

            JalberelGame.Instance.AdminTopUpResources();
            StartedGame.RunFrames(30);

            Assert.DoesNotContain(GameServer.Current.Log, l => l.Contains("/admin/"));
            // Mutagen is still the 0 it had at start, so nothing was applied locally either.
            Assert.Equal(0, UserObject.MyUser.Mutagen);
        }

        [Fact]
        public void Admin_level_up_sets_the_xp_of_the_next_level_on_both_sides()
        {
            Assert.True(StartedGame.Start());
            var user = GameServer.Current.State.Users[UserObject.MyUser.Id];
            Assert.Equal(1, UserObject.MyUser.Level());

            JalberelGame.Instance.AdminLevelUp();
            Assert.True(StartedGame.RunUntil(() => UserObject.MyUser.Xp != 0));

            Assert.True(Answered("GET /admin/levelup"));
            // Level 2 begins at 10 xp (LevelToXp(2) == 10), so level 1 at 0 xp goes to exactly 10.
            Assert.Equal(10, user.Xp);
            Assert.Equal(10, UserObject.MyUser.Xp);
            Assert.Equal(2, UserObject.MyUser.Level());

            // From inside a level: to the first xp of the next one.
            user.Xp = UserObject.MyUser.Xp = 45;
            JalberelGame.Instance.AdminLevelUp();
            Assert.True(StartedGame.RunUntil(() => UserObject.MyUser.Xp == 60));
            Assert.Equal(4, UserObject.MyUser.Level());
        }
    }
}

/*
 * Drives the settings screen: it finds the music, sound and notification toggle widgets under the
 * "Settings" UI root and restores their saved states from PlayerPrefs. When a setting is toggled,
 * it keeps the on/off buttons, their labels, the shared JalberelGame flags and PlayerPrefs in
 * step. Awake must run first, because it caches every widget and then calls load(), and the toggle
 * methods rely on both. Open and Close show or hide the panel and its small background, and
 * UpdateWorldInfo writes the selected game world's name into the server label. Each preference is
 * stored as 1 for on and 0 for off.
 */
using System;
using System.Linq;
using UnityEngine;
using TMPro;
using Assets.Script.Utility;
using WelveRix.Network;
using Newtonsoft.Json;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Models.Shared;

public class JalberelSettings : MonoBehaviour
{
    /// <summary>
    /// The first instance to wake sets this singleton; a later instance logs an error and leaves
    /// this reference pointing at the first one.
    /// </summary>
    public static JalberelSettings Instance;

    private Transform _settingsObject;

    /// <summary>
    /// Each setting has an "on" and an "off" Visibility. After load() exactly one of each pair is
    /// active, and the toggle methods flip both so they stay opposite.
    /// </summary>
    private Visibility _musicOn, _musicOff, _soundOn, _soundOff, _notificationsOn, _notificationsOff;
    private Visibility _musicOnLabel, _musicOffLabel, _soundOnLabel, _soundOffLabel, _notificationsOnLabel, _notificationsOffLabel;
    private TextMeshPro _serverLabel;
    private GameObject _versionLabel;
    private GameObject _adminPanel;

    private GameObject _languageBtn;
    private GameObject _serverBtn;

    /// <summary>
    /// Local copy of the notifications preference; music and sound use the static flags on
    /// JalberelGame instead.
    /// </summary>
    private bool _notifications = true;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Debugger.Error("Instance already declared, that's not right. Fix it or suffer the consequences...", Debugger.LogCategory.None);

        // Every lookup below is relative to this transform, so a renamed or moved child under
        // "Settings" makes its GetComponent call throw here during Awake.
        _settingsObject = Init.Instance.UiObjectsRoot.FindChild("Settings");

        _musicOn = _settingsObject.FindChild("music/musicOn").GetComponent<Visibility>();
        _musicOnLabel = _musicOn.transform.FindChild("label").GetComponent<Visibility>();

        _musicOff = _settingsObject.FindChild("music/musicOff").GetComponent<Visibility>();
        _musicOffLabel = _musicOff.transform.FindChild("label").GetComponent<Visibility>();

        _soundOn = _settingsObject.FindChild("sound/soundOn").GetComponent<Visibility>();
        _soundOnLabel = _soundOn.transform.FindChild("label").GetComponent<Visibility>();

        _soundOff = _settingsObject.FindChild("sound/soundOff").GetComponent<Visibility>();
        _soundOffLabel = _soundOff.transform.FindChild("label").GetComponent<Visibility>();

        _notificationsOn = _settingsObject.FindChild("notifications/notificationsOn").GetComponent<Visibility>();
        _notificationsOnLabel = _notificationsOn.transform.FindChild("label").GetComponent<Visibility>();

        _notificationsOff = _settingsObject.FindChild("notifications/notificationsOff").GetComponent<Visibility>();
        _notificationsOffLabel = _notificationsOff.transform.FindChild("label").GetComponent<Visibility>();

        _serverLabel = _settingsObject.transform.FindChild("server/serverName").GetComponent<TextMeshPro>();
        _versionLabel = _settingsObject.FindChild("versionLabel").gameObject;
        _adminPanel = _settingsObject.FindChild("adminCommands").gameObject;
        _languageBtn = _settingsObject.FindChild("language").gameObject;
        _serverBtn = _settingsObject.FindChild("server").gameObject;

        // Runs last so the cached widgets exist when load() sets their active states.
        load();
    }

    public void Open()
    {
        ViewManager2.Instance.CloseBaseInfoPopup();
        Init.Instance.UiObjectsRoot.FindChild("Settings").GetComponent<Visibility>().show();
        Init.Instance.UiObjectsRoot.FindChild("BackgroundMini").GetComponent<Visibility>().show();
        GridPlacer.Instance.CancelMovement();
        // The admin commands appear for developer accounts, or for everyone when Debugger.Publish
        // is false.
        _adminPanel.SetActive(UserObject.MyUser.IsDeveloper || !Debugger.Publish);
        _languageBtn.SetActive(true);
        _serverBtn.SetActive(true);
    }

    public void Close()
    {
        Init.Instance.UiObjectsRoot.FindChild("Settings").GetComponent<Visibility>().hide();
        Init.Instance.UiObjectsRoot.FindChild("BackgroundMini").GetComponent<Visibility>().hide();
        Init.Instance.glRelease();
    }

    public void toggleMusic()
    {
        _musicOn.toggle();
        _musicOff.toggle();
        // Labels and the preference are set from the old value of IsMusicOn before it flips, so
        // each one ends up holding the new state: turning music off from on writes 0 and activates
        // the off label.
        _musicOnLabel.gameObject.SetActive(!JalberelGame.IsMusicOn);
        _musicOffLabel.gameObject.SetActive(JalberelGame.IsMusicOn);
        PlayerPrefs.SetInt("Music Key", JalberelGame.IsMusicOn ? 0 : 1);
        // The flag flips before AudioHandler.AudioToggled runs, so the handler sees the new value.
        JalberelGame.IsMusicOn = !JalberelGame.IsMusicOn;
        AudioHandler.Instance.AudioToggled();
    }

    /// <summary>
    /// Follows the same order as toggleMusic, using IsSoundOn and the "Sound Key" preference.
    /// </summary>
    public void toggleSound()
    {
        _soundOn.toggle();
        _soundOff.toggle();
        _soundOnLabel.gameObject.SetActive(!JalberelGame.IsSoundOn);
        _soundOffLabel.gameObject.SetActive(JalberelGame.IsSoundOn);
        PlayerPrefs.SetInt("Sound Key", JalberelGame.IsSoundOn ? 0 : 1);
        JalberelGame.IsSoundOn = !JalberelGame.IsSoundOn;
        AudioHandler.Instance.AudioToggled();
    }

    /// <summary>
    /// Works like toggleMusic but uses the _notifications field; the plugin is given the new state
    /// (!_notifications) before the field flips at the end.
    /// </summary>
    public void toggleNotifications()
    {
        _notificationsOn.toggle();
        _notificationsOff.toggle();
        _notificationsOnLabel.gameObject.SetActive(!_notifications);
        _notificationsOffLabel.gameObject.SetActive(_notifications);
        PlayerPrefs.SetInt("Notifications Key", _notifications ? 0 : 1);
        UTNotifications.Manager.Instance.SetNotificationsEnabled(!_notifications);

        // The local notification manager is started again only when switching from off to on.
        if (!_notifications)
            LocalNotificationManager.Instance.Start();

        _notifications = !_notifications;
    }

    private void load()
    {
        // Missing keys default to 1, so a first launch has music, sound and notifications on.
        JalberelGame.IsMusicOn = (PlayerPrefs.GetInt("Music Key", 1) == 1);
        JalberelGame.IsSoundOn = (PlayerPrefs.GetInt("Sound Key", 1) == 1);
        _notifications = (PlayerPrefs.GetInt("Notifications Key", 1) == 1);

        // Pushes the restored notification state to the plugin at startup, matching what
        // toggleNotifications sets later.
        UTNotifications.Manager.Instance.SetNotificationsEnabled(_notifications);

        // Active states are set directly here rather than through toggle, so each pair starts in
        // the saved state whatever the scene had.
        _musicOn.gameObject.SetActive(JalberelGame.IsMusicOn);
        _musicOnLabel.gameObject.SetActive(JalberelGame.IsMusicOn);
        _musicOff.gameObject.SetActive(!JalberelGame.IsMusicOn);
        _musicOffLabel.gameObject.SetActive(!JalberelGame.IsMusicOn);

        _soundOn.gameObject.SetActive(JalberelGame.IsSoundOn);
        _soundOnLabel.gameObject.SetActive(JalberelGame.IsSoundOn);
        _soundOff.gameObject.SetActive(!JalberelGame.IsSoundOn);
        _soundOffLabel.gameObject.SetActive(!JalberelGame.IsSoundOn);

        _notificationsOn.gameObject.SetActive(_notifications);
        _notificationsOnLabel.gameObject.SetActive(_notifications);
        _notificationsOff.gameObject.SetActive(!_notifications);
        _notificationsOffLabel.gameObject.SetActive(!_notifications);

        // Falls back to the current Init.UserLanguage when no language was saved.
        Init.UserLanguage = PlayerPrefs.GetString("Language Key", Init.UserLanguage);        

        _versionLabel.GetComponent<TextMeshPro>().text = "Version: " + JalberelGame.AppVersion;
    }

    public void UpdateWorldInfo()
    {
        string currentGameWorldId = PlayerPrefs.GetString("gameworld");
        // SingleOrDefault gives null when no world has the saved id, which is shown as "None"; it
        // throws if two worlds share that id.
        SharedGameWorld currentGameWorld = JalberelGame.Instance.GameWorlds.SingleOrDefault(p => p.Id == currentGameWorldId);
        _serverLabel.GetComponent<TextMeshPro>().text = currentGameWorld != null ? currentGameWorld.Name : "None";
    }

    /// <summary>
    /// Only shows an info alert; the language is not changed here.
    /// </summary>
    public void toggleLanguage()
    {
        AlertsManager.Instance.Add("More languages will be available in the future", HudAlertType.Info, HudAlertDuration.Normal);
    }

    /// <summary>
    /// Parses the language strings, then saves Init.UserLanguage under "Language Key" so load()
    /// restores it at the next launch. Finally it sends the change to the server and restarts the
    /// game once that request succeeds.
    /// </summary>
    private void GetLanguageDataSuccess(Response response)
    {
        ResponseParser.GetLanguageStrings(response);
        PlayerPrefs.SetString("Language Key", Init.UserLanguage);
        ClientRequestQueue.AddItem(new ChangeLanguageRequest(UserObject.MyUser.Id, Init.UserLanguage), success => JalberelGame.Instance.Restart());
    }    
}

/*
 * Holds a static table from text id to localized string, loaded from a given dictionary or from a
 * file in streaming assets. It also swaps TextMeshPro fonts to match the user language and
 * refreshes labels that carry a LabelTranslator. getText is static and reads the table created in
 * Awake, so lookups depend on an instance having woken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Game.IO;
using TMPro;
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
    public static LanguageManager Instance;

    private static Dictionary<int, string> _localizedTexts;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        _localizedTexts = new Dictionary<int, string>();
    }

    public bool LoadLanguage(Dictionary<int, string> data = null)
    {
        Debugger.Info("Fetching texts", Debugger.LogCategory.Assets);
        try
        {
            // If loading from the file throws, the old table stays cleared, so later lookups warn
            // that texts have not been loaded.
            _localizedTexts.Clear();
            if (data == null)
            {
                var fileManager = new StreamingAssetsFileManager();
                data = fileManager.Load<Dictionary<int, string>>("Language.bson");
            }
            _localizedTexts = data;

            // Fonts and label texts are refreshed here only before the game has started.
            if (!Init.IsGameStarted)
            {
                UpdateTmpFonts();
            }

            return true;
        }
        catch (Exception ex)
        {
            Debugger.Error("Failed to fetch texts locally: " + ex.StackTrace + "\n" + ex.Message, Debugger.LogCategory.Assets);
            return false;
        }
    }

    public static string getText(int id)
    {
        if (_localizedTexts.ContainsKey(id))
            return _localizedTexts[id];

        // The warning tells an unloaded table apart from a single missing id; either way callers
        // get an empty string.
        if (_localizedTexts.Count == 0)
            Debugger.Warning("Texts have not been loaded");
        else
            Debugger.Warning("Missing text ID " + id);
        return string.Empty;
    }

    public void UpdateTmpFonts()
    {
        // An exception stops the loop and is only logged, leaving the remaining labels unchanged.
        try
        {
            // Font assets are found by language code and style; for example language "en" gives
            // "Fonts/EN_Thin_SDF".
            var fontString = "Fonts/" + Init.UserLanguage.ToUpper();
            var tmpThinFont = Resources.Load<TMP_FontAsset>(fontString + "_Thin_SDF");
            var tmpNormalFont =  Resources.Load<TMP_FontAsset>(fontString + "_Normal_SDF");
            var tmpOrangeFont =  Resources.Load<TMP_FontAsset>(fontString + "_Orange_SDF");

            var allTmpTexts = Resources.FindObjectsOfTypeAll<TextMeshPro>();
            for (var t = 0; t < allTmpTexts.Count(); t++)
            {
                var tmpText = allTmpTexts[t];
                if (tmpText.font != null)
                {
                    // The current font is matched by name, checking Thin, then Normal, then
                    // Orange; fonts with none of these are left as they are.
                    if (tmpText.font.ToString().Contains("Thin")) tmpText.font = tmpThinFont;
                    else if (tmpText.font.ToString().Contains("Normal")) tmpText.font = tmpNormalFont;
                    else if (tmpText.font.ToString().Contains("Orange")) tmpText.font = tmpOrangeFont;

                    // Labels with a LabelTranslator get their text read again from the table;
                    // labels whose font is null are skipped entirely.
                    var translator = allTmpTexts[t].GetComponent<LabelTranslator>();
                    if (translator != null)
                    {
                        tmpText.text = getText(translator.langID);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Debugger.Error("UpdateFromDB exception: " + ex.StackTrace + "\n" + ex.Message, Debugger.LogCategory.Assets);
        }
    }
}

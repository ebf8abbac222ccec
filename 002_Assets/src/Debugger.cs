/*
 * Static logging front end whose public methods all end in Log, which returns at once while
 * Publish is true. Otherwise Log can append to a file, adds category markers, shortens long text,
 * and writes to the Unity console at the matching severity. Error and Critical first send a
 * GameAnalytics error event, before the Publish check, so those events go out even when console
 * output is off.
 */
using System;
using System.IO;
using GameAnalyticsSDK;
using UnityEngine;

public class Debugger : MonoBehaviour
{
    public enum DebugLevel
    {
        Info,
        Warning,
        Error,
        Critical
    }

    public enum LogCategory
    {
        None,
        Server,
        EventService,
        Request,
        Response,
        Assets,
        Audio,
        GameState,
        Tutorial,
        Input,
        Store,
        ResourceTile,
        UI
    }

    private static readonly bool LogToConsole = true;
    private static readonly bool LogToFile = false;
    /// <summary>
    /// Created under Application.persistentDataPath and opened in append mode.
    /// </summary>
    private static readonly string LogFileName = "log.dat";
    /// <summary>
    /// Public, so other code can silence every console and file write at run time.
    /// </summary>
    public static bool Publish = false;

    /// <summary>
    /// The only method that passes the category on to Log, so only Info gets the *Category* and
    /// #Category# markers.
    /// </summary>
    public static void Info(string message, LogCategory category = LogCategory.None)
    {
        Log(message, DebugLevel.Info, category);
    }

    public static void Warning(string message, LogCategory category = LogCategory.None)
    {
        // Warning, Error and Critical put a plain "Category: " prefix in front of the message and
        // call Log with no category.
        var categoryText = (category == LogCategory.None) ? string.Empty : category + ": ";
        Log(categoryText + message, DebugLevel.Warning);
    }

    public static void Error(string message, LogCategory category = LogCategory.None)
    {
        GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, message);
        var categoryText = (category == LogCategory.None) ? string.Empty : category + ": ";
        Log(categoryText + message, DebugLevel.Error);
    }

    public static void Critical(string message, LogCategory category = LogCategory.None)
    {
        GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, message);
        var categoryText = (category == LogCategory.None) ? string.Empty : category + ": ";
        Log(categoryText + message, DebugLevel.Critical);
    }

    private static void Log(string message, DebugLevel type = DebugLevel.Info, LogCategory category = LogCategory.None)
    {
        if (Publish)
        {
            return;
        }

        if (LogToFile)
        {
            // Reopens the file for each line, in append mode, so the log grows across sessions.
            using (var file = new StreamWriter(Application.persistentDataPath + "/" + LogFileName, true))
            {
                var time = DateTime.Now + " # ";

                switch (type)
                {
                    case DebugLevel.Info:
                        time += "INF # ";
                        break;
                    case DebugLevel.Warning:
                        time += "WAR # ";
                        break;
                    case DebugLevel.Error:
                        time += "ERR # ";
                        break;
                }

                file.WriteLine(time + message);
            }
        }

        // For example, Info("x", Tutorial) becomes "#Tutorial# *Tutorial* x", while Info("x",
        // Server) becomes only "*Server* x".
        if (category != LogCategory.None)
        {
            message = "*" + category + "* " + message;
            if (ShouldCreateFilter(category))
            {
                message = "#" + category + "# " + message;
            }
        }


        if (LogToConsole)
        {
            // iOS doesn't support logging very long messages, so they are cut.
            const int iOsMaxMessageLength = 900;
            // The limit is checked after the prefixes are added, so they count toward the 900
            // characters, and any text past that point is dropped.
            if (message.Length > iOsMaxMessageLength)
            {
                message = message.Substring(0, iOsMaxMessageLength);
            }

            switch (type)
            {
                case DebugLevel.Info:
                    Debug.Log(message);
                    break;
                case DebugLevel.Warning:
                    Debug.LogWarning(message);
                    break;
                case DebugLevel.Error:
                // Critical has no console method of its own and is shown as an error.
                case DebugLevel.Critical:
                    Debug.LogError(message);
                    break;
            }
        }
    }

    /// <summary>
    /// True for every category except EventService, Response, Request, Server, Assets and Audio;
    /// those get only the *Category* marker.
    /// </summary>
    private static bool ShouldCreateFilter(LogCategory category)
    {
        return ((category != LogCategory.EventService) &&
                (category != LogCategory.Response) &&
                (category != LogCategory.Request) &&
                (category != LogCategory.Server) &&
                (category != LogCategory.Assets) &&
                (category != LogCategory.Assets) &&
                (category != LogCategory.Audio));
    }

    /// <summary>
    /// The detail message is logged first, then a banner such as "#None# ==================== Login
    /// &lt;color=green&gt;SUCCESS&lt;/color&gt; ====================".
    /// </summary>
    public static void LogResult(string title, string message, DebugLevel level, LogCategory category = LogCategory.None)
    {
        var resultString = "<color=green>SUCCESS</color>";
        // Only DebugLevel.Error counts as failure; every other level, including Critical, takes
        // the success branch.
        if (level == DebugLevel.Error)
        {
            resultString = "<color=red>FAILED</color>";
            Error(message, category);
        }
        else
        {
            Info("<color=blue>" + message + "</color>", category);
        }

        Info(
            "#" + category + "# " + new string('=', 20) + " " + title + " " + resultString + " " +
            new string('=', 20), category);
    }
}

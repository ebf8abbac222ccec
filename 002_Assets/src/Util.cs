using System;
using System.Threading;
using UnityEngine;
using WelveRix.Network;

/// <summary>
/// Small helpers used all over the client.
/// </summary>
public static class Util
{
    /// <summary>
    /// The id this device logs in with.
    /// </summary>
    public static string GetDeviceUnique()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// "HighEnd" or "LowEnd", to split analytics by device class.
    /// </summary>
    public static string GetHighEndDeviceString()
    {
        return SystemInfo.systemMemorySize >= 2048 ? "HighEnd" : "LowEnd";
    }

    public static float DeviceDiagonalSizeInInches()
    {
        var width = Screen.width / Screen.dpi;
        var height = Screen.height / Screen.dpi;
        return Mathf.Sqrt(width * width + height * height);
    }

    /// <summary>
    /// 1234567 gives "1,234,567"; no number gives an empty text.
    /// </summary>
    public static string FormatComma(int? number)
    {
        return number.HasValue ? number.Value.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture) : string.Empty;
    }

    /// <summary>
    /// Runs background off the main thread, then hands its result to main on the main thread.
    /// </summary>
    public static void RunAndReturnOnMain(Func<object> background, Action<object> main)
    {
        ThreadPool.QueueUserWorkItem(state =>
        {
            var result = background();
            NetworkHandler.AzureQueueHandler.QueueActionItemOnMain(new AzureQueueItem { ThreadAction = main, ThreadParameter = result });
        });
    }

    public static void RunAndReturnOnMain(Action background, Action main)
    {
        RunAndReturnOnMain(() =>
        {
            background();
            return null;
        }, result => main());
    }

    public static Vector3 GetWorldPosOfSpriteCenter(tk2dBaseSprite sprite)
    {
        return sprite.GetComponent<Renderer>().bounds.center;
    }
}

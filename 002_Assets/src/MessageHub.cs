/*
 * Creates the shared TinyMessengerHub in Awake and exposes it through a static field; a second
 * MessageHub only logs a warning and keeps the first hub.
 */
using UnityEngine;

public class MessageHub : MonoBehaviour
{
    public static ITinyMessengerHub Instance;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = new TinyMessengerHub();
        }
        else
        {
            Debugger.Warning("Instance already declared, that's not right. Fix it or suffer the consequences...");
        }
    }
}

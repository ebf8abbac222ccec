using System;
using System.Reflection;

/// <summary>
/// Represents an active subscription to a message
/// </summary>
public sealed class TinyMessageSubscriptionToken : IDisposable
{
    /// <summary>
    /// Hub to unsubscribe from.
    /// </summary>
    private WeakReference _Hub;

    /// <summary>
    /// Gets the type of message that this subscription is for.
    /// </summary>
    private Type _MessageType;

    /// <summary>
    /// Initializes a new instance of the TinyMessageSubscriptionToken class.
    /// </summary>
    /// <param name="hub">Hub this subscription belongs to</param>
    /// <param name="messageType">Type of message</param>
    public TinyMessageSubscriptionToken(ITinyMessengerHub hub, Type messageType)
    {
        // Fails early so Dispose always has a hub reference to check.
        if (hub == null)
        {
            throw new ArgumentNullException("hub");
        }

        // The type must implement ITinyMessage, because Dispose passes it as the generic argument
        // to Unsubscribe.
        if (!typeof(ITinyMessage).IsAssignableFrom(messageType))
        {
            throw new ArgumentOutOfRangeException("messageType");
        }

        // Using a weak reference means we don't hold up the hub for garbage collection
        // when nobody else is referring to it
        _Hub = new WeakReference(hub);
        _MessageType = messageType;
    }

    /// <summary>
    /// Unsubscribes from the message
    /// </summary>
    public void Dispose()
    {
        // Call unsubscribe via reflection, as we cannot specify T here
        if (_Hub.IsAlive)
        {
            // If the hub has already been collected, there is nothing to unsubscribe from and only
            // finalization is suppressed.
            ITinyMessengerHub hub = (_Hub.Target as ITinyMessengerHub);
            if (hub != null)
            {
                // Looked up by name and parameter type, so renaming Unsubscribe on the interface
                // breaks Dispose at run time.
                MethodInfo unsubscribeMethod = typeof(ITinyMessengerHub).GetMethod("Unsubscribe", new[] { typeof(TinyMessageSubscriptionToken) });
                unsubscribeMethod = unsubscribeMethod.MakeGenericMethod(_MessageType);
                unsubscribeMethod.Invoke(hub, new object[] { this });
            }
        }

        GC.SuppressFinalize(this);
    }
}

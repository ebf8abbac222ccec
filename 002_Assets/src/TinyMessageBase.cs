using System;

/// <summary>
/// Generic message.
/// </summary>
public abstract class TinyMessageBase : ITinyMessage
{
    /// <summary>
    /// Message sender.
    /// </summary>
    private WeakReference _Sender;

    /// <summary>
    /// Initializes a new instance of the TinyMessage class.
    /// </summary>
    /// <param name="sender">Message sender</param>
    public TinyMessageBase(object sender)
    {
        // Using a weak reference means the message won't keep the sender alive for garbage collection.
        _Sender = new WeakReference(sender);
    }

    /// <summary>
    /// Message sender.
    /// </summary>
    public object Sender
    {
        get
        {
            // Null once the sender has been collected, so handlers must allow for it.
            return _Sender == null ? null : _Sender.Target;
        }
    }
}

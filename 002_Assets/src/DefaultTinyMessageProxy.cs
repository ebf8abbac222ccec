/// <summary>
/// Default message proxy - delivers message with a direct proxy.
/// </summary>
public sealed class DefaultTinyMessageProxy : ITinyMessageProxy
{
    /// <summary>
    /// Singleton instance
    /// </summary>
    static readonly DefaultTinyMessageProxy _Instance = new DefaultTinyMessageProxy();

    /// <summary>
    /// Singleton instance of the default TinyMessageProxy.
    /// </summary>
    private DefaultTinyMessageProxy()
    {
    }

    /// <summary>
    /// Singleton instance of the default TinyMessageProxy.
    /// </summary>
    public static DefaultTinyMessageProxy Instance
    {
        get
        {
            // Always the same instance, and the private constructor prevents any other.
            return _Instance;
        }
    }

    /// <summary>
    /// Delivers a message to a subscription.
    /// </summary>
    /// <param name="message">Message to be sent</param>
    /// <param name="subscription">Subscription to send to</param>
    public void Deliver(ITinyMessage message, ITinyMessageSubscription subscription)
    {
        // Delivers at once on the calling thread, with no queuing or marshalling.
        subscription.Deliver(message);
    }
}

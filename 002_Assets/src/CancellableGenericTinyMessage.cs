using System;

/// <summary>
/// Message that provides content and a cancellation action
/// </summary>
/// <typeparam name="TContent">Type of content</typeparam>
public class CancellableGenericTinyMessage<TContent> : TinyMessageBase
{
    /// <summary>
    /// Initializes a new instance of the CancellableGenericTinyMessage class.
    /// </summary>
    /// <param name="sender">Message sender (usually "this")</param>
    /// <param name="content">Message content</param>
    /// <param name="cancelAction">Action to perform when cancel is invoked</param>
    /// <exception cref="ArgumentNullException">If the cancel action is null</exception>
    public CancellableGenericTinyMessage(object sender, TContent content, Action cancelAction)
        : base(sender)
    {
        // Rejecting null lets subscribers call Cancel without a check.
        if (cancelAction == null)
            throw new ArgumentNullException("cancelAction");

        Content = content;
        // What cancelling does is up to the sender's action; the message only hands it to
        // subscribers.
        Cancel = cancelAction;
    }

    /// <summary>
    /// Cancellation action
    /// </summary>
    public Action Cancel { get; protected set; }

    /// <summary>
    /// Content
    /// </summary>
    public TContent Content { get; protected set; }
}

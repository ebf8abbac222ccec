/// <summary>
/// Message that provides a lightweight way to transfer generic content.
/// </summary>
/// <typeparam name="TContent">Type of content</typeparam>
public class GenericTinyMessage<TContent> : TinyMessageBase
{
    /// <summary>
    /// Initializes a new instance of the GenericTinyMessage class.
    /// </summary>
    /// <param name="sender">Message sender (usually "this")</param>
    /// <param name="content">Message content</param>
    public GenericTinyMessage(object sender, TContent content)
        : base(sender)
    {
        // The content is held as given, and the protected setter lets subclasses replace it.
        Content = content;
    }

    /// <summary>
    /// Message content.
    /// </summary>
    public TContent Content { get; protected set; }
}

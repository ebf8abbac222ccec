namespace Jalberel.Shared.Enums
{
    /// <summary>
    ///     Unity version wont know about all message types which results in an error when parsing.
    ///     To be able to use old messages, undefined is assigned to all new message types.
    ///     When an undefined message is recieved the message is parsed as a wall post message instead.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        ///     The receiver of the message will not know about this type and will try to parse it as wall post (<see cref="Info"/>).
        /// </summary>
        Undefined = 0,
        /// <summary>
        ///     A wallpost message sent from the director that was not a direct reply.
        /// </summary>
        Info = 1,
        Report = 2,
        Alliance = 3
    }
}

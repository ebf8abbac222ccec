namespace Jalberel.Shared.Enums
{
    /// <summary>
    /// These members have no explicit values, so they are numbered 0 to 5 by position. Inserting a
    /// member or reordering them changes the stored numbers, so add new devices only at the end.
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// The user is using an unidentified device.
        /// </summary>
        Undefined,

        /// <summary>
        /// The user is using a phone device.
        /// </summary>
        Phone,

        /// <summary>
        /// The user is using a tablet device.
        /// </summary>
        Tablet,

        /// <summary>
        /// The user is using a web browser as visitor.
        /// </summary>
        Web,

        /// <summary>
        /// The user is using the unity editor.
        /// </summary>
        Editor,

        /// <summary>
        /// Client used for performing Unity Tests.
        /// </summary>
        Tests
    }
}

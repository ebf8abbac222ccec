/*
 * HTTP methods, each tagged with its uppercase verb text in a Description attribute; Get is the
 * zero default.
 */
using System.ComponentModel;

namespace Jalberel.Shared.Enums
{
    public enum RequestMethod
    {
        [Description("GET")]
        Get = 0,
        [Description("PATCH")]
        Patch = 1,
        [Description("POST")]
        Post = 2,
        [Description("DELETE")]
        Delete = 3,
        [Description("PUT")]
        Put = 4,
    }
}

using System;
using Jalberel.Shared.Enums;

namespace Jalberel.Shared.Models.Shared
{
    /// <summary>
    /// A change the server pushes: what was done (Method) to which resource (Endpoint), with its
    /// data.
    /// </summary>
    public class SharedEvent
    {
        public string Id;
        public RequestMethod Method;
        public string Endpoint;
        public object Data;

        /// <summary>
        /// The endpoint's parts, e.g. "/achievements/7/tasks/2" gives achievements, 7, tasks, 2.
        /// </summary>
        public string[] GetEndpointList()
        {
            return Endpoint.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public override string ToString()
        {
            return Method + " " + Endpoint;
        }
    }
}

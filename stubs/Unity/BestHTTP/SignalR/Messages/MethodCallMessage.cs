// Stand-in for BestHTTP.SignalR.Messages' MethodCallMessage (outside Unity asset): a call the server
// made to a client hub method.
namespace BestHTTP.SignalR.Messages
{
    public sealed class MethodCallMessage
    {
        public MethodCallMessage(string hub, string method, object[] arguments)
        {
            Hub = hub;
            Method = method;
            Arguments = arguments;
        }

        public string Hub { get; }

        public string Method { get; }

        public object[] Arguments { get; }
    }
}

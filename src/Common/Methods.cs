/*
 * Holds the hub method names the client uses: FromClient for SendAsync, FromHub for incoming
 * messages, and ClientSocketReady as the Function of the readiness message. The hub must use the
 * same strings.
 */
namespace WebSocket.Client.Common;

public static class Methods
{
    public static class Functions
    {
        public const string ClientInvokeHubMethod = "FromClient";
        public const string HubSendToClient = "FromHub";
        public const string ClientSetuUp = "ClientSocketReady";
    }

    public static class Command
    {

        public const string Info =        "SealsInfo";
        public const string Stamp =       "SealStamp";

    }
}

/*
 * Contract of the hub client that the rest of the application uses.
 */
using WebSocket.Client.Client;
using WebSocket.Client.Common;

namespace WebSocket.Client
{
    public interface IWebSocketClient
    {
        public bool IsConnected { get; }
        public string HubAddress { get; }

        public Func<WebSocketMessage, Task> FromHubAction { get; set; }

        public Task ToHub(WebSocketMessage message);

        /// <summary>
        /// Creates or reuses the factory and returns its shared socket, or null when HubUrl is
        /// unset and no factory exists. The connection itself is opened later by the factory's
        /// timer.
        /// </summary>
        public static IWebSocketClient GetClient(Func<WebSocketMessage, Task> fromHubAction)
        {
            ClientWebSocketFactory.GetFactory(fromHubAction);
            return ClientWebSocketFactory.GetSocket();
        }
    }
}

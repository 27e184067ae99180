/*
 * Registers the WebSocket client at startup, but only when the signalr configuration supplies a
 * hub URL. The URL and pass phrase go into the factory's static fields before the registrations,
 * because the container-built WebSocketClientSignalR reads HubUrl in its parameterless
 * constructor. The client and the policy are registered as singletons, along with the assembly's
 * command handlers.
 */
using ICE.Infrastructure;
using ICE.Infrastructure.IoC;
using ICE.Infrastructure.Logging;
using WebSocket.Client.Client;
using WebSocket.Client.Config;

namespace WebSocket.Client
{
    public class WebsocketClientStartupModule : StartupModuleBase
    {
        private static ILogger _log = LogManager.Get("WebsocketClientStartupModule");

        public override void Configure(IRegistrationBuilder builder)
        {
            var policy = new DefaultSignalRPolicy();
            if (!string.IsNullOrEmpty(policy.HubUrl))
            {
                ClientWebSocketFactory.HubUrl = policy.HubUrl;
                ClientWebSocketFactory.PreSharedPassPhrase = policy.PreSharedPassPhrase;
                
                builder.RegisterCommandHandlersFromAssembly(typeof(WebsocketClientStartupModule).Assembly);

                builder.Register<WebSocketClientSignalR>().As<IWebSocketClient>().Singleton();

                builder.Register<DefaultSignalRPolicy>().As<ISignalRPolicy>().Singleton();
            }
        }
    }
}

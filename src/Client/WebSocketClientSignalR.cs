/*
 * Wraps one SignalR hub connection that uses only the WebSockets transport. Start registers the
 * handler for hub-to-client messages, opens the connection and announces readiness with a
 * ClientSetuUp message. ToHub sends messages only while connected. The incoming handler lives in a
 * static field, so every instance shares it, including the one the DI container builds through the
 * parameterless constructor.
 */
using ICE.Infrastructure.Logging;
using Microsoft.AspNetCore.SignalR.Client;
using WebSocket.Client.Common;

namespace WebSocket.Client.Client
{
    /// <summary>
    /// Obiekt (jedyny) reprezentujący połączenie z HUBem SignalR 
    /// </summary>
    internal class WebSocketClientSignalR : IAsyncDisposable, IWebSocketClient
    {
        private readonly string _url;
        private readonly HubConnection _hubConnection;
        private static readonly ILogger _log = LogManager.Get("WebSocketClientSignalR");
 
        public Func<WebSocketMessage, Task> FromHubAction
        {
            get => _fromHub;
            set => _fromHub = value;
        }

        public string HubAddress
        {
            get => _url;
        }

        /// <summary>
        /// Konstruktor - wymagany do rejestracji w kontenerze DI
        /// </summary>
        public WebSocketClientSignalR()
            : this(ClientWebSocketFactory.HubUrl)
        {

        }

        internal WebSocketClientSignalR(string url)
        {
            _url = url;

            // Negotiation is skipped, which SignalR allows only with the WebSockets transport
            // chosen here. The TLS callback accepts a server certificate only when no policy error
            // is reported. WithAutomaticReconnect without arguments retries a few times and then
            // leaves the state Disconnected, the state in which the factory's timer starts the
            // connection again.
            _hubConnection = new HubConnectionBuilder()
                .WithUrl(url, Microsoft.AspNetCore.Http.Connections.HttpTransportType.WebSockets,options =>
                {
                    options.SkipNegotiation = true;
                    options.WebSocketConfiguration = webSocketOptions => webSocketOptions.RemoteCertificateValidationCallback = (
                        (sender, certificate, chain, errors) => errors == System.Net.Security.SslPolicyErrors.None);
                })
                .WithAutomaticReconnect()
                .WithKeepAliveInterval(TimeSpan.FromSeconds(15))
                .Build();
        }

        /// <summary>
        /// Otwarcie połączenia
        /// </summary>
        public async Task Start()
        {
            // The handler is registered before StartAsync so that messages sent right after the
            // connection opens are not missed. This throws when FromHubAction is null, before any
            // connection attempt.
            ListenerFromHub();
           
            await _hubConnection.StartAsync();
            _log.Debug($"Wywołano hub {_url}, nr {_hubConnection.ConnectionId}");
 
            var message = new WebSocketMessage()
            {
                Function = Methods.Functions.ClientSetuUp, 
                
                Message = new MessageSignalR()
                {
                    MessageR = "Pieczęć - melduje gotowość do użycia!!!" 
                }
            };
            // Sent after StartAsync completes, so the state is normally Connected and ToHub does
            // not skip it.
            await ToHub(message);
        }

        public async Task Stop()
        {
 
           await _hubConnection.StopAsync();
        }



        /// <summary>
        /// Polecenie nasłuchu żądań od Huba o danych, ID obiektu
        /// </summary>
        private void ListenerFromHub()
        {
            if (FromHubAction == null)
            {
                throw new ArgumentNullException("Nie zdefiniowano funkcji nasłuchu: FromHubAction");
            }
            // Removing first keeps a single handler when Start runs again after a disconnect;
            // without it each restart would add another handler, and every message would be
            // handled once per restart.
            _hubConnection.Remove(Methods.Functions.HubSendToClient);
            // The lambda reads FromHubAction at each message, so a handler assigned later is used
            // without registering again.
            _hubConnection.On<WebSocketMessage>(Methods.Functions.HubSendToClient, message => 
                FromHubAction.Invoke(message));
        }

        /// <summary>
        /// Wysłanie wiadomości do Huba
        /// </summary>
        public async Task ToHub( WebSocketMessage message)
        {
            // In any state other than Connected, the message is dropped with no error or log.
            if (IsConnected)
            {
                await _hubConnection.SendAsync(Methods.Functions.ClientInvokeHubMethod, message);
                _log.Debug($"ToHub wysłał do Huba {message.Message.Id}");
            }

        }



        public bool IsConnected => _hubConnection.State == HubConnectionState.Connected;
        /// <summary>
        /// Not the negation of IsConnected: Connecting and Reconnecting make both properties false.
        /// </summary>
        public bool IsDisconnected => _hubConnection.State == HubConnectionState.Disconnected;
        /// <summary>
        /// Static, so setting FromHubAction on any instance changes the handler for all of them.
        /// </summary>
        private static Func<WebSocketMessage, Task> _fromHub = null;
        public ValueTask DisposeAsync()
        {
           return _hubConnection.DisposeAsync();

        }
    }
}

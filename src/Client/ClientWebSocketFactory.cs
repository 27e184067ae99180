/*
 * Keeps one SignalR client for the whole process and a timer that keeps it connected. GetFactory
 * creates the single factory, which wraps one WebSocketClientSignalR built from the static HubUrl.
 * It also restarts a timer that runs SetupSignalRConnection every 30 seconds with the caller's
 * message handler. Each tick checks the socket and, if it is fully disconnected, starts it through
 * ConnectClientSignalR. GetSocket then hands the shared socket to callers. HubUrl must be set
 * before GetFactory is called, or nothing is created.
 */
using ICE.Infrastructure.Logging;
using WebSocket.Client.Common;

namespace WebSocket.Client.Client;

    /// <summary>
    /// Fabryka do tworzenia poączeń (jedno)
    /// </summary>
    public sealed class ClientWebSocketFactory : IDisposable
    {
        private static readonly ILogger _log = LogManager.Get("ClientWebSocketFactory");

        private const string MessageName = "ReceiveFromHub";

        public static string HubUrl = null;
        public static string PreSharedPassPhrase = null;

        private readonly WebSocketClientSignalR _socket;

        private static readonly TimeSpan _updateInterval = TimeSpan.FromMilliseconds(30000);

        private static ClientWebSocketFactory _factory = null;
        private static Timer _timer = null;

        private static string _preSharedPassPhrase = null;


        public static IWebSocketClient  GetSocket()
        {
            // Returns null until GetFactory has created the factory.
            return _factory?._socket ;
        }

        public static ClientWebSocketFactory GetFactory(Func<WebSocketMessage, Task> fromHubAction)
        {
            if (HubUrl == null)
            {
                _log.Warn($"Nieznany adres Huba SignalR");
                return null;
            }

            // The factory is built only once; later calls reuse it and its socket and replace only
            // the timer, so each tick carries the handler from the latest call.
            if(_factory==null) _factory = new ClientWebSocketFactory(HubUrl);
            _timer?.Dispose();
            // Due time and period are both 30 s, so the first connection attempt happens 30 s
            // after this call, not at once.
            _timer = new System.Threading.Timer(SetupSignalRConnection, fromHubAction, _updateInterval, _updateInterval);
            return _factory;
        }



       /// <summary>
       /// Runs on a timer thread as async void, so any exception, including a failed StartAsync, is
       /// caught below and only logged; the next tick tries again.
       /// </summary>
       private static async void SetupSignalRConnection(object param)
       {
          

           try
            {
               _log.Debug("Timer websocket - sprawdzenie połączenia");
               if (_factory == null)
               {
                   throw new ArgumentNullException($"Niezainicjowana fabryka");

               }
               else      
                    if (!_factory._socket.IsConnected )
                      {

                        bool justConnected = await _factory.ConnectClientSignalR(param as Func<WebSocketMessage, Task>);
                        if (justConnected)
                        {
                            _log.Info($"Zestawiono websocket !!!!!!!!");
                        }
                        else
                        {
                            _log.Debug($"Nie udało się zestawić połączenia z hubem: {HubUrl}");
                        }

                      }
                      else
                      {
                            _log.Debug($"Połączenie do {HubUrl} jest zestawione");
                      }

                  }
                  catch (Exception e)
                  {
                    _log.Warn($"Nie można nawiązać łączności z hubem: {HubUrl}: {e.Message}");
            }
       }

        private ClientWebSocketFactory(string url)
        {
            if (url == null)
            {
                throw new ArgumentNullException(nameof(url));
            }

            _socket = new WebSocketClientSignalR(url);
        }

        public IWebSocketClient Socket => _socket;


     
        /// <summary>
        /// Starts only from the Disconnected state; while the connection is Connecting or
        /// Reconnecting it returns false without starting. The handler is stored only if none is
        /// set yet, so a handler passed later does not replace the first one.
        /// </summary>
        public async Task<bool> ConnectClientSignalR(Func<WebSocketMessage, Task> fromHub)
        {
            if (_socket.IsDisconnected)
            {

                 _socket.FromHubAction ??= fromHub;
                await _socket.Start();

                return true;
            }

            return false;
        }

        public void Dispose()
        {
            _socket.DisposeAsync();
            _timer.DisposeAsync();
        }
    }

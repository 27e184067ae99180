namespace WebSocket.Client.Config
{
    /// <summary>
    ///     Interfejs obiektu jednostki odpowiedzialnej za ustawienia połączenia SignalR
    /// </summary>
    public interface ISignalRPolicy
    {
        /// <summary>
        /// Read-only. The default implementation reads its file once, in its constructor.
        /// </summary>
        public string EndpointPath { get; }
        public string PreSharedPassPhrase { get; }
        public string HubUrl { get; }

    }
}

namespace WebSocket.Client.Common
{

    /// <summary>
    /// Rekord do przenoszenia info 
    /// </summary>
    public record UserIdRec
    {
        /// <summary>
        /// As a record, two instances are equal when both Id and Name are equal.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// nazwa obiektu
        /// </summary>
        public string Name { get; set; }
    }

}

/*
 * Envelope sent to and received from the hub: Function and Command route it, and Message carries
 * the payload and credentials.
 */
using Org.BouncyCastle.Utilities.Encoders;
using WebSocket.Client.Utils;

namespace WebSocket.Client.Common
{
    public class WebSocketMessage
    {
        public string Function { get; set; }
        public string Command { get; set; }

        /// <summary>
        /// przesyłany obiekt
        /// </summary>
        public MessageSignalR Message { get; set; }
        

 
        public override string ToString()
        {
            return $"[{Function}; {Message}]";
        }
        
        /// <summary>
        /// The Base64 token is decrypted with the pass phrase through AES.DecryptByteArray and read
        /// as UTF-8. The message is valid when that text equals Challenge. Throws when Message is
        /// null.
        /// </summary>
        public bool validate(string pass)
        {
            var token = Base64.Decode(Message.TokenB64);
            var challenge= AES.DecryptByteArray(token, pass);
            return Equals(System.Text.Encoding.UTF8.GetString(challenge), Message.Challenge);
        }
    }

}

/*
 * Wraps any object for transfer through the hub. It adds an Id derived from the object's content,
 * a creation time, and the challenge and token fields inherited from Authorize.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace WebSocket.Client.Common
{
    /// <summary>
    /// Powłoka obiektu transferowanego przez Hub SignalR
    /// </summary>
    public class MessageSignalR : Authorize
    {
        /// <summary>
        /// Identyfikator obiektu
        /// </summary>
        public string Id { get; set; }
        
        /// <summary>
        /// Czas wytworzenia
        /// </summary>
        public DateTime Time { get; set; }
        
        /// <summary>
        /// Przesyłany obiekt
        /// </summary>
        public object MessageR { get; set; }


        public override string ToString()
        {
            var str = new StringBuilder();
            // The base text already ends with a newline when any field is set, so this leaves a
            // blank line before MessageR.
            str.Append(base.ToString()).Append('\n');

            str.Append("MessageR : ").Append(MessageR);

            return str.ToString();
        }

        public static MessageSignalR GetInstance(object ob)
        {
            // Time is local time. The Id depends only on content, so two wrappers of equal objects
            // share an Id.
            return new MessageSignalR(){Id = CountId(ob), Time = DateTime.Now, MessageR = ob};
        }

        private static string CountId(object ob)
        {
            var sha256 = new SHA256Managed();
            // The object is serialized to JSON and hashed; the 32-byte SHA-256 digest becomes a
            // 44-character Base64 string.
            byte[] hashByte = sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(JsonSerializer.Serialize(ob)));
            return Convert.ToBase64String(hashByte);
        }
    }
}

/*
 * Carries a challenge string and a Base64 token that WebSocketMessage.validate checks by
 * decrypting the token and comparing the result with the challenge.
 */
namespace WebSocket.Client.Common
{
    public class Authorize
    {
        public string Challenge { get; set; }
        public string TokenB64 { get; set; }
        

        /// <summary>
        /// Null fields are skipped, so an object with both fields unset gives an empty string.
        /// </summary>
        public override string ToString()
        {
            var str = new System.Text.StringBuilder();

            if (Challenge != null)
            {
                str.Append("Challange : ").Append(Challenge).Append('\n');

            }

            if (TokenB64 != null)
            {
                str.Append("Token : ").Append(TokenB64).Append('\n');
            }
            
             return str.ToString();
        }
    }

}

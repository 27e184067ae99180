/*
 * Unit tests of message objects that need no hub. One shows that a MessageSignalR built from a
 * UserIdRec gets an Id that follows its content. The other shows that a token made by
 * AES-encrypting the challenge with a pass phrase validates with that phrase and not with another.
 */
using System.Security.Cryptography;
using System.Text;
using WebSocket.Client.Common;
using WebSocket.Client.Utils;
using Xunit;

namespace WebSocket.Client.Tests
{
    public class MessageTests
    {
        [Fact]
        public void MessageIdFollowsContent()
        {
            var first = MessageSignalR.GetInstance(new UserIdRec { Id = "1", Name = "Jan" });
            var same = MessageSignalR.GetInstance(new UserIdRec { Id = "1", Name = "Jan" });
            var other = MessageSignalR.GetInstance(new UserIdRec { Id = "2", Name = "Jan" });

            Assert.Equal(first.Id, same.Id);
            // Only the user Id differs here, so the message Id cannot come from Name alone.
            Assert.NotEqual(first.Id, other.Id);
            Assert.Contains("Jan", first.ToString());
        }

        [Fact]
        public void TokenMadeFromChallengeAndPassValidates()
        {
            var message = new WebSocketMessage
            {
                Message = new MessageSignalR
                {
                    Challenge = "abc",
                    TokenB64 = Convert.ToBase64String(AES.EncryptByteArray(Encoding.UTF8.GetBytes("abc"), "pass"))
                }
            };

            Assert.True(message.validate("pass"));
            // A wrong pass phrase may throw CryptographicException instead of returning false, and
            // both count as a failed check.
            bool passed;
            try
            {
                passed = message.validate("inne");
            }
            catch (CryptographicException)
            {
                passed = false;
            }
            Assert.False(passed);
        }
    }
}

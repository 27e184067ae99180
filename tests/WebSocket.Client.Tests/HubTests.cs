/*
 * Integration tests that run SealHub inside the test process and drive WebSocketClientSignalR and
 * ClientWebSocketFactory against it. Each test starts its own hub through StartHub and releases it
 * with await using, so the port is free for the next test. Parallel runs are turned off for the
 * whole assembly by the attribute in StartupTests, which keeps two hubs from binding the same port
 * at once. WaitFor polls instead of sleeping a fixed time.
 */
using ICE.Infrastructure.IoC;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using WebSocket.Client.Client;
using WebSocket.Client.Common;
using WebSocket.Client.Config;
using Xunit;

namespace WebSocket.Client.Tests
{
    /// <summary>
    /// Klient z zastępnikiem huba uruchomionym w procesie testów na ustawieniach z signalr.json
    /// </summary>
    public class HubTests
    {
        /// <summary>
        /// Must equal the HubUrl read from signalr.json, because StartHub binds to the host and
        /// port given there.
        /// </summary>
        private const string HubUrl = "ws://localhost:5080/hub";

        private static async Task<WebApplication> StartHub()
        {
            var hub = SealHub.Build([]);
            await hub.StartAsync();
            return hub;
        }

        /// <summary>
        /// Returns when the condition holds or time runs out, without failing, so the following
        /// assertion decides; it checks every 100 ms, so 10 seconds allows about 100 checks.
        /// </summary>
        private static async Task WaitFor(Func<bool> condition, int seconds)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < end)
            {
                await Task.Delay(100);
            }
        }

        [Fact]
        public async Task HubCommandReachesHandlerOnceAfterFailedStarts()
        {
            // With no handler set, Start must throw ArgumentNullException.
            await using var client = new WebSocketClientSignalR(HubUrl) { FromHubAction = null };
            await Assert.ThrowsAsync<ArgumentNullException>(client.Start);

            var received = new List<WebSocketMessage>();
            client.FromHubAction = message =>
            {
                lock (received) received.Add(message);
                return Task.CompletedTask;
            };
            // No hub is running yet, so both starts fail; the test then shows these failed starts
            // leave no extra handler, because one hub command arrives exactly once.
            await Assert.ThrowsAnyAsync<Exception>(client.Start);
            await Assert.ThrowsAnyAsync<Exception>(client.Start);

            await using var hub = await StartHub();
            await client.Start();
            await WaitFor(() => received.Count > 0, 10);
            // The extra half second gives a duplicate delivery time to arrive before Assert.Single
            // counts the messages.
            await Task.Delay(500);

            var command = Assert.Single(received);
            Assert.Equal(Methods.Command.Info, command.Command);
            // SealHub encrypts the challenge with the policy's pass phrase, so the same phrase
            // must validate the token.
            Assert.True(command.validate(new DefaultSignalRPolicy().PreSharedPassPhrase));
        }

        [Fact]
        public async Task ToHubSendsOnlyWhileConnected()
        {
            // SealHub only prints what it receives, so the captured console text shows which
            // messages reached it.
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            string Printed()
            {
                lock (Console.Out) return output.ToString();
            }
            try
            {
                await using var hub = await StartHub();
                await using var client = new WebSocketClientSignalR(HubUrl) { FromHubAction = _ => Task.CompletedTask };
                // Sent before Start, while not connected; it must never reach the hub.
                await client.ToHub(new WebSocketMessage { Message = new MessageSignalR { MessageR = "przed-polaczeniem" } });
                await client.Start();
                await client.ToHub(new WebSocketMessage { Message = new MessageSignalR { MessageR = "po-polaczeniu" } });
                // Waiting for the later message also gives the earlier one time to be printed if
                // it had been sent.
                await WaitFor(() => Printed().Contains("po-polaczeniu"), 10);

                Assert.Contains("po-polaczeniu", Printed());
                Assert.DoesNotContain("przed-polaczeniem", Printed());
            }
            finally
            {
                // Restored even when an assertion fails, so later tests write to the real console.
                Console.SetOut(console);
            }
        }

        [Fact]
        public async Task FactoryTimerConnectsSharedClientAndDisposeCloses()
        {
            // Sets the hub URL and pass phrase on the factory before GetFactory is called.
            new WebsocketClientStartupModule().Configure(new RegistrationBuilder(new ServiceCollection()));
            await using var hub = await StartHub();
            Func<WebSocketMessage, Task> handler = _ => Task.CompletedTask;

            var client = IWebSocketClient.GetClient(handler);
            // Forty seconds leaves room for the roughly thirty seconds the example program waits
            // for the client to be connected.
            await WaitFor(() => client.IsConnected, 40);
            Assert.True(client.IsConnected);

            var factory = ClientWebSocketFactory.GetFactory(handler);
            // GetFactory hands out the same client instance that GetClient returned.
            Assert.Same(client, factory.Socket);
            // A second connect on an already connected client must return false.
            Assert.False(await factory.ConnectClientSignalR(handler));
            // Disposing the factory must close the shared client.
            factory.Dispose();
            await WaitFor(() => !client.IsConnected, 5);
            Assert.False(client.IsConnected);
        }
    }
}

/*
 * Checks the settings shipped in signalr.json, the registrations and static factory settings made
 * by WebsocketClientStartupModule, and that GetFactory returns null without a hub URL. The
 * assembly attribute turns off parallel runs for all test classes, because tests here and in
 * HubTests change the static ClientWebSocketFactory settings and bind the same hub port.
 */
using ICE.Infrastructure.IoC;
using Microsoft.Extensions.DependencyInjection;
using WebSocket.Client.Client;
using WebSocket.Client.Config;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WebSocket.Client.Tests
{
    public class StartupTests
    {
        private const string HubUrl = "ws://localhost:5080/hub";

        [Fact]
        public void PolicyReadsShippedSettings()
        {
            ISignalRPolicy policy = new DefaultSignalRPolicy();

            Assert.Equal(HubUrl, policy.HubUrl);
            Assert.Equal("/hub", policy.EndpointPath);
            Assert.False(string.IsNullOrEmpty(policy.PreSharedPassPhrase));
        }

        [Fact]
        public void ModuleRegistersClientAndPolicyAndConfiguresFactory()
        {
            var services = new ServiceCollection();
            new WebsocketClientStartupModule().Configure(new RegistrationBuilder(services));
            var provider = services.BuildServiceProvider();

            Assert.Equal(HubUrl, provider.GetRequiredService<ISignalRPolicy>().HubUrl);
            // Resolving twice gives the same instance, so the client is registered as a singleton.
            Assert.Same(provider.GetRequiredService<IWebSocketClient>(), provider.GetRequiredService<IWebSocketClient>());
            Assert.Equal(HubUrl, provider.GetRequiredService<IWebSocketClient>().HubAddress);
            Assert.Equal(HubUrl, ClientWebSocketFactory.HubUrl);
            Assert.Equal(new DefaultSignalRPolicy().PreSharedPassPhrase, ClientWebSocketFactory.PreSharedPassPhrase);
        }

        [Fact]
        public void FactoryIsNullWithoutHubUrl()
        {
            var hubUrl = ClientWebSocketFactory.HubUrl;
            // HubUrl is static and shared by all tests, so the old value is restored in finally
            // even if the assertion fails.
            ClientWebSocketFactory.HubUrl = null;
            try
            {
                Assert.Null(ClientWebSocketFactory.GetFactory(_ => Task.CompletedTask));
            }
            finally
            {
                ClientWebSocketFactory.HubUrl = hubUrl;
            }
        }
    }
}

// Zastępnik serwera huba SignalR (niedostępnego): wypisuje wiadomości klientów, na gotowość klienta wysyła mu polecenie z tokenem.
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.SignalR;
using WebSocket.Client.Common;
using WebSocket.Client.Config;
using WebSocket.Client.Utils;

await SealHub.Build(args).RunAsync();

public class SealHub : Hub
{
    private readonly ISignalRPolicy _policy;

    public SealHub(ISignalRPolicy policy)
    {
        _policy = policy;
    }

    /// <summary>
    /// Serwer huba na adresie i ścieżce z ustawień signalr.json
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        var policy = new DefaultSignalRPolicy();
        var hubUri = new Uri(policy.HubUrl);
        var builder = WebApplication.CreateBuilder(args);
        builder.WebHost.UseUrls($"http://{hubUri.Host}:{hubUri.Port}");
        builder.Services.AddSingleton<ISignalRPolicy>(policy);
        builder.Services.AddSignalR();
        var app = builder.Build();
        app.MapHub<SealHub>(policy.EndpointPath);
        return app;
    }

    public async Task FromClient(WebSocketMessage message)
    {
        Console.WriteLine($"Hub otrzymał od {Context.ConnectionId}: {message}");
        if (message.Function == Methods.Functions.ClientSetuUp)
        {
            var challenge = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
            var token = AES.EncryptByteArray(Encoding.UTF8.GetBytes(challenge), _policy.PreSharedPassPhrase);
            await Clients.Caller.SendAsync(Methods.Functions.HubSendToClient, new WebSocketMessage
            {
                Function = Methods.Functions.HubSendToClient,
                Command = Methods.Command.Info,
                Message = new MessageSignalR { Challenge = challenge, TokenB64 = Convert.ToBase64String(token) }
            });
        }
    }
}

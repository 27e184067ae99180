// Przykład gospodarza: moduł startowy, klient z fabryki, odpowiedź na polecenie huba
using ICE.Infrastructure.IoC;
using Microsoft.Extensions.DependencyInjection;
using WebSocket.Client;
using WebSocket.Client.Client;
using WebSocket.Client.Common;

// Must run before GetFactory: it sets ClientWebSocketFactory.HubUrl and PreSharedPassPhrase, which
// GetFactory and the token check below read.
new WebsocketClientStartupModule().Configure(new RegistrationBuilder(new ServiceCollection()));

var answered = new TaskCompletionSource();
// Declared before the call so the handler can capture it and send through factory.Socket when a
// hub command arrives after GetFactory has returned.
ClientWebSocketFactory factory = null;
factory = ClientWebSocketFactory.GetFactory(async message =>
{
    Console.WriteLine($"Polecenie huba: {message}");
    var passed = message.validate(ClientWebSocketFactory.PreSharedPassPhrase);
    Console.WriteLine($"Sprawdzenie tokenu: {(passed ? "poprawny" : "niepoprawny")}");
    if (!passed)
    {
        return;
    }

    var answer = new WebSocketMessage
    {
        Function = Methods.Functions.ClientInvokeHubMethod,
        Command = message.Command,
        Message = MessageSignalR.GetInstance(new UserIdRec
        {
            Id = args.Length > 0 ? args[0] : Environment.UserName,
            Name = args.Length > 1 ? args[1] : Environment.MachineName
        })
    };
    await factory.Socket.ToHub(answer);
    Console.WriteLine($"Odpowiedź: {answer}");
    answered.SetResult();
});
// GetFactory gives null when no hub URL is configured; exit code 1 reports that.
if (factory == null)
{
    return 1;
}

Console.WriteLine("Czekam, aż zegar fabryki połączy klienta z hubem (ok. 30 s)...");
// Blocks until the handler has sent its first answer.
await answered.Task;
factory.Dispose();
return 0;

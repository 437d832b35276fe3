// Plain stand-in of a registry's WHOIS server (RFC 3912: the query is one line, the answer text until the server
// closes), for the domain expiration task's lookups: each domain of the JSON file (name -> expires, created,
// registrar, nameServers) is answered in the registries' "Key: Value" form, any other name with "No match for".
// Start: dotnet run --project stubs/Whois.Server -- <port> <registrations.json>
// (e.g. 8243 and stubs/Whois.Server/registrations.json; the file is read again on each query).
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

var port = args.Length > 0 ? int.Parse(args[0]) : 8243;
var file = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "registrations.json");
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"WHOIS stand-in on 127.0.0.1:{port}, registrations from {file}");
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(async () =>
    {
        using (client)
        await using (var stream = client.GetStream())
        {
            var query = (await new StreamReader(stream, Encoding.ASCII).ReadLineAsync() ?? "").Trim().ToLowerInvariant();
            var registrations = JsonSerializer.Deserialize<Dictionary<string, Registration>>(File.ReadAllText(file),
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true }) ?? new();
            var answer = registrations.TryGetValue(query, out var r)
                ? $"Domain Name: {query.ToUpperInvariant()}\r\nRegistrar: {r.Registrar}\r\nUpdated Date: {r.Updated ?? r.Created}\r\n" +
                  $"Creation Date: {r.Created}\r\nRegistry Expiry Date: {r.Expires}\r\n" +
                  string.Concat((r.NameServers ?? []).Select(n => $"Name Server: {n.ToUpperInvariant()}\r\n")) + ">>> Last update of WHOIS database <<<\r\n"
                : $"No match for \"{query.ToUpperInvariant()}\".\r\n";
            Console.WriteLine($"{query}: {(r == null ? "no match" : r.Expires)}");
            await stream.WriteAsync(Encoding.UTF8.GetBytes(answer));
        }
    });
}

record Registration(string? Registrar, string? Created, string? Updated, string? Expires, string[]? NameServers);

using System.Net;
using System.Net.Sockets;
using System.Text;
using ARSoft.Tools.Net;
using ARSoft.Tools.Net.Dns;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// A name server of the test's own on port 53 of a loopback address (the domain policy's resolvers are addresses on
/// port 53), answering the records given; and a WHOIS server on a port of its own, answering the registrations given
/// in the registries' "Key: Value" form (any other name "No match"). "&lt;tld&gt;.whois-servers.net" resolves to it.
/// </summary>
public sealed class TestNameServer : IDisposable
{
    public const string Address = "127.0.82.53";

    private readonly DnsServer _dns;
    private readonly TcpListener _whois = new(IPAddress.Loopback, 0);
    private readonly List<DnsRecordBase> _records = [];

    public Dictionary<string, string> Registrations { get; } = new(StringComparer.OrdinalIgnoreCase);

    public int WhoisPort => ((IPEndPoint)_whois.LocalEndpoint).Port;

    public TestNameServer()
    {
        _dns = new DnsServer([new UdpServerTransport(new IPEndPoint(IPAddress.Parse(Address), 53), 2000)]);
        _dns.QueryReceived += (_, e) =>
        {
            var query = (DnsMessage)e.Query;
            var response = query.CreateResponseInstance();
            foreach (var question in query.Questions)
            {
                if (question.Name.ToString().TrimEnd('.').EndsWith(".whois-servers.net", StringComparison.OrdinalIgnoreCase) && question.RecordType == RecordType.A)
                    response.AnswerRecords.Add(new ARecord(question.Name, 60, IPAddress.Loopback));
                lock (_records)
                    response.AnswerRecords.AddRange(_records.Where(r => r.Name.Equals(question.Name) && r.RecordType == question.RecordType));
            }
            response.ReturnCode = ReturnCode.NoError;
            e.Response = response;
            return Task.CompletedTask;
        };
        _dns.Start();
        _whois.Start();
        _ = Task.Run(async () =>
        {
            while (true)
            {
                TcpClient client;
                try { client = await _whois.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                using (client)
                await using (var stream = client.GetStream())
                {
                    var name = (await new StreamReader(stream, Encoding.ASCII).ReadLineAsync() ?? "").Trim();
                    var answer = Registrations.TryGetValue(name, out var text) ? $"Domain Name: {name.ToUpperInvariant()}\r\n{text}" : $"No match for \"{name}\".\r\n";
                    await stream.WriteAsync(Encoding.UTF8.GetBytes(answer));
                }
            }
        });
    }

    public void Add(string name, RecordType type, string data)
    {
        var owner = DomainName.Parse(name);
        DnsRecordBase record = type switch
        {
            RecordType.Ns => new NsRecord(owner, 60, DomainName.Parse(data)),
            RecordType.Mx => new MxRecord(owner, 60, 10, DomainName.Parse(data)),
            RecordType.Txt => new TxtRecord(owner, 60, data),
            _ => new ARecord(owner, 60, IPAddress.Parse(data)),
        };
        lock (_records)
            _records.Add(record);
    }

    public void Dispose()
    {
        _dns.Stop();
        _whois.Stop();
    }
}

using System.ServiceModel;
using TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.ServerAdmin;

namespace TalleRex.Tests.Providers;

public class SmarterStatsSoapTests
{
    private const string Ns = "http://www.smartertools.com/smarterstats/ServerAdmin.asmx";

    private static string Envelope(string body) =>
        "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
        + body + "</soap:Body></soap:Envelope>";

    [Fact]
    public void GetServers_sends_credentials_and_reads_server_list()
    {
        var reply = Envelope($"<GetServersResponse xmlns=\"{Ns}\"><GetServersResult><Result>true</Result><ResultCode>0</ResultCode>"
            + "<Message /><Servers><ServerInfo><ServerID>3</ServerID><IP>stats.example.com</IP><Name>Stats</Name></ServerInfo></Servers>"
            + "</GetServersResult></GetServersResponse>");
        using var host = new LoopbackHost(_ => (200, reply, "text/xml; charset=utf-8"));
        var client = new ServerAdminSoapClient(new BasicHttpBinding(), new EndpointAddress(host.Url + "Services/ServerAdmin.asmx"));

        var result = client.GetServers("admin", "pw");

        Assert.True(result.Result);
        var server = Assert.Single(result.Servers);
        Assert.Equal((3, "stats.example.com", "Stats"), (server.ServerID, server.IP, server.Name));
        var request = host.Requests.Single();
        Assert.Contains("<authUserName>admin</authUserName>", request.Body);
        Assert.Contains("<authPassword>pw</authPassword>", request.Body);
    }
}

using System.Text.Json;
using TalleRex.Core.Providers.DNS.SimpleDNS;
using TalleRex.Providers.Base.DNS;

namespace TalleRex.Tests.Providers;

public class SimpleDnsPlusTests
{
    private const string Json = "application/json";

    private static SimpleDnsPlus Provider(LoopbackHost host)
    {
        var provider = new SimpleDnsPlus();
        provider.SetSettings(new[] { "SimpleDnsUrl=" + host.Url, "MinimumTTL=900" });
        return provider;
    }

    private static string Records(params object[] records) => JsonSerializer.Serialize(records);

    [Fact]
    public void GetZoneRecords_converts_api_records_and_leaves_out_soa()
    {
        var body = Records(
            new { id = "1", name = "example.com.", type = "SOA", data = "ns1.example.com. hostmaster.example.com. 1 3600 600 604800 3600", ttl = 3600 },
            new { id = "2", name = "example.com.", type = "MX", data = "10 mail.example.com.", ttl = 3600 },
            new { id = "3", name = "example.com.", type = "TXT", data = "\"v=spf1 -all\"", ttl = 300 },
            new { id = "4", name = "_sip._tcp.example.com.", type = "SRV", data = "10 60 5060 sip.example.com.", ttl = 300 });
        using var host = new LoopbackHost(_ => (200, body, Json));

        var records = Provider(host).GetZoneRecords("example.com");

        Assert.Equal("/v2/zones/example.com/records", host.Requests.Single().PathAndQuery);
        Assert.Equal(3, records.Length);
        var mx = records.Single(r => r.RecordType == DnsRecordType.MX);
        Assert.Equal(("@", "mail.example.com", 10), (mx.RecordName, mx.RecordData, mx.MxPriority));
        Assert.Equal("v=spf1 -all", records.Single(r => r.RecordType == DnsRecordType.TXT).RecordData);
        var srv = records.Single(r => r.RecordType == DnsRecordType.SRV);
        Assert.Equal(("_sip._tcp", "sip.example.com", 10, 60, 5060, 300u),
            (srv.RecordName, srv.RecordData, srv.SrvPriority, srv.SrvWeight, srv.SrvPort, srv.TimeToLive));
    }

    [Fact]
    public void AddZoneRecord_posts_fqdn_absolute_target_and_default_ttl()
    {
        using var host = new LoopbackHost(r => (200, r.Body, Json));

        Provider(host).AddZoneRecord("example.com",
            new DnsRecord { RecordName = "www", RecordType = DnsRecordType.CNAME, RecordData = "target.example.net" });

        var request = host.Requests.Single();
        Assert.Equal(("POST", "/v2/zones/example.com/records"), (request.Method, request.PathAndQuery));
        using var sent = JsonDocument.Parse(request.Body);
        Assert.Equal("www.example.com.", sent.RootElement.GetProperty("name").GetString());
        Assert.Equal("CNAME", sent.RootElement.GetProperty("type").GetString());
        Assert.Equal("target.example.net.", sent.RootElement.GetProperty("data").GetString());
        Assert.Equal(900, sent.RootElement.GetProperty("ttl").GetInt32());
    }

    [Fact]
    public void ZoneExists_reads_404_as_absent_but_throws_on_other_failures()
    {
        using var missing = new LoopbackHost(_ => (404, "", Json));
        Assert.False(Provider(missing).ZoneExists("example.com"));

        using var failing = new LoopbackHost(_ => (500, "", Json));
        Assert.Throws<HttpRequestException>(() => Provider(failing).ZoneExists("example.com"));
    }

    [Fact]
    public void DeleteZoneRecord_deletes_the_record_matching_type_and_name()
    {
        var body = Records(
            new { id = "7", name = "www.example.com.", type = "A", data = "x", ttl = 300 },
            new { id = "8", name = "www.example.com.", type = "CNAME", data = "t.example.net.", ttl = 300 });
        using var host = new LoopbackHost(r => (200, r.Method == "GET" ? body : "", Json));

        Provider(host).DeleteZoneRecord("example.com",
            new DnsRecord { RecordName = "www", RecordType = DnsRecordType.CNAME, RecordData = "t.example.net" });

        var delete = host.Requests.Last();
        Assert.Equal(("DELETE", "/v2/zones/example.com/records/8"), (delete.Method, delete.PathAndQuery));
    }

    [Fact]
    public void DeleteZoneRecords_deletes_each_of_two_records_with_the_same_type_and_name()
    {
        var body = Records(
            new { id = "7", name = "www.example.com.", type = "A", data = "192.0.2.1", ttl = 300 },
            new { id = "8", name = "www.example.com.", type = "A", data = "192.0.2.2", ttl = 300 });
        using var host = new LoopbackHost(r => (200, r.Method == "GET" ? body : "", Json));

        Provider(host).DeleteZoneRecords("example.com",
        [
            new DnsRecord { RecordName = "www", RecordType = DnsRecordType.A, RecordData = "192.0.2.1" },
            new DnsRecord { RecordName = "www", RecordType = DnsRecordType.A, RecordData = "192.0.2.2" },
        ]);

        Assert.Equal(new[] { "/v2/zones/example.com/records/7", "/v2/zones/example.com/records/8" },
            host.Requests.Where(r => r.Method == "DELETE").Select(r => r.PathAndQuery));
    }

    [Fact]
    public void UpdateSoaRecord_bumps_todays_serial_and_replaces_the_soa_by_id()
    {
        var today = DateTime.UtcNow.ToString("yyyyMMdd");
        var body = Records(new { id = "1", name = "example.com.", type = "SOA",
            data = $"ns1.example.com. hostmaster.example.com. {today}07 3600 600 604800 3600", ttl = 3600 });
        using var host = new LoopbackHost(r => (200, r.Method == "GET" ? body : "", Json));

        Provider(host).UpdateSoaRecord("example.com", "", "ns2.example.com", "admin.example.com");

        var patch = host.Requests.Single(r => r.Method == "PATCH");
        Assert.Equal("/v2/zones/example.com/records/1", patch.PathAndQuery);
        using var sent = JsonDocument.Parse(patch.Body);
        Assert.Equal($"ns2.example.com. admin.example.com. {today}08 3600 600 604800 3600",
            sent.RootElement.GetProperty("data").GetString());
    }
}

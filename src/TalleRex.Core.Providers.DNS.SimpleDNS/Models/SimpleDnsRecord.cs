namespace TalleRex.Core.Providers.DNS.SimpleDNS.Models;

/// <summary>
/// A record as the API gives it: Name is the FQDN with its trailing dot, Data the record value in
/// zone-file form (e.g. "10 mail.example.com." for MX). Id is set by the server.
/// </summary>
internal sealed class SimpleDnsRecord
{
    public string? Id { get; set; }

    public string Name { get; set; } = string.Empty;

    public string Type { get; set; } = string.Empty;

    public string Data { get; set; } = string.Empty;

    public int Ttl { get; set; }
}

/*
 * Connects the provider's DNS-server operations to Simple DNS Plus over its HTTP API. Each public
 * method builds a fresh SimpleDnsApiClient from the provider settings, blocks on one or more async
 * calls, and disposes the client when the method ends. Writes pass through ToApiRecord, which
 * turns host labels into absolute names with a trailing dot and packs type-specific fields into a
 * single space-separated data string. Reads go the other way through ToBrilalinRecord and the
 * Parse helpers. SOA data is kept out of the general record list and has its own get and set pair,
 * and IsInstalled checks the Windows registry's uninstall entries.
 */
using TalleRex.Core.Providers.DNS.SimpleDNS.Models;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.DNS;
using Microsoft.Win32;

namespace TalleRex.Core.Providers.DNS.SimpleDNS;

/// <summary>
/// TalleRex DNS provider for Simple DNS Plus, managed through its HTTP API.
/// </summary>
[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public sealed class SimpleDnsPlus : HostingServiceProviderBase, IDnsServer
{
    // ── Provider settings ─────────────────────────────────────────────

    private string ServerUrl   => ProviderSettings["SimpleDnsUrl"]   ?? "http://127.0.0.1:8053";
    private string AdminLogin  => ProviderSettings["AdminLogin"]     ?? string.Empty;
    private string Password    => ProviderSettings["Password"]       ?? string.Empty;
    /// <summary>
    /// Every setting is read again on each access. A missing or non-numeric value falls back to the
    /// literal default, so a MinimumTTL of "abc" gives 3600. DefaultTtl serves both as the TTL for
    /// records and as the SOA minimum field.
    /// </summary>
    private int    DefaultTtl  => int.TryParse(ProviderSettings["MinimumTTL"], out var v) ? v : 3600;
    private int    ExpireLimit => int.TryParse(ProviderSettings["ExpireLimit"], out var v) ? v : 604800;
    private int    Refresh     => int.TryParse(ProviderSettings["RefreshInterval"], out var v) ? v : 3600;
    private int    Retry       => int.TryParse(ProviderSettings["RetryDelay"], out var v) ? v : 600;
    /// <summary>Semicolon-delimited list of nameserver hostnames, e.g. ns1.example.com;ns2.example.com</summary>
    private string[] NameServers => (ProviderSettings["NameServers"] ?? string.Empty)
        .Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

    /// <summary>
    /// Each public operation gets its own client and disposes it through a using declaration, so no
    /// connection state is shared between calls.
    /// </summary>
    private SimpleDnsApiClient CreateClient()
        => new(ServerUrl, AdminLogin, Password);

    // ── Installed check ──────────────────────────────────────────────

    public override bool IsInstalled()
    {
        // Both registry views are scanned so that an uninstall entry under either the 64-bit or
        // the 32-bit view is found. The method returns at the first acceptable entry.
        foreach (var view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
        {
            using var hive = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view);
            using var uninstall = hive.OpenSubKey(
                @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall");
            // A view that has no Uninstall key is skipped rather than treated as an error.
            if (uninstall is null) continue;

            foreach (var subKey in uninstall.GetSubKeyNames())
            {
                using var entry = uninstall.OpenSubKey(subKey);
                // An entry that fails to open, or whose DisplayName is missing or not a string, is
                // skipped.
                if (entry?.GetValue("DisplayName") is not string displayName) continue;
                // The display name must match exactly, ignoring case, so a name with extra words
                // such as an edition suffix does not count.
                if (!displayName.Equals("Simple DNS Plus", StringComparison.OrdinalIgnoreCase)) continue;

                var version = entry.GetValue("DisplayVersion") as string ?? string.Empty;
                // Only versions starting with "8." or "9." are accepted. "9.1" returns true, while
                // "10.0" or a missing version keeps the scan going through the remaining entries
                // and views.
                if (version.StartsWith("8.") || version.StartsWith("9.")) return true;
            }
        }
        return false;
    }

    // ── Zone operations ──────────────────────────────────────────────

    public bool ZoneExists(string zoneName)
    {
        using var client = CreateClient();
        // GetAwaiter().GetResult() blocks the calling thread until the API call finishes and
        // rethrows the original exception rather than an AggregateException. Every method below
        // follows the same pattern.
        return client.ZoneExistsAsync(zoneName).GetAwaiter().GetResult();
    }

    public string[] GetZones()
    {
        using var client = CreateClient();
        return client.GetZonesAsync().GetAwaiter().GetResult();
    }

    /// <summary>
    /// The zone is created first and then seeded with records one call at a time. If a record call
    /// throws, the zone already exists and keeps only the records added before the failure.
    /// </summary>
    public void AddPrimaryZone(string zoneName, string[] secondaryServers, string[] notifyServers)
    {
        using var client = CreateClient();

        // Null server lists become empty arrays, so the config always carries non-null transfer
        // and notify lists.
        var zone = new SimpleDnsZone
        {
            Name   = zoneName,
            Config = new SimpleDnsZoneConfig
            {
                Type              = "Primary",
                DefaultTtl        = DefaultTtl,
                AllowZoneTransfer = secondaryServers ?? Array.Empty<string>(),
                AlsoNotify        = notifyServers    ?? Array.Empty<string>(),
            },
        };

        // The zone must exist before the initial records are added, because each AddRecordAsync
        // call targets this zone by name.
        client.CreateZoneAsync(zone).GetAwaiter().GetResult();

        // Add default SOA + NS records for the zone apex
        foreach (var r in BuildInitialRecords(zoneName))
            client.AddRecordAsync(zoneName, r).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Only the first master address is passed to the API and any others are ignored. An empty
    /// array leaves PrimaryIp null.
    /// </summary>
    public void AddSecondaryZone(string zoneName, string[] masterServers)
    {
        using var client = CreateClient();

        var zone = new SimpleDnsZone
        {
            Name   = zoneName,
            Config = new SimpleDnsZoneConfig
            {
                Type      = "Secondary",
                PrimaryIp = masterServers.FirstOrDefault(),
            },
        };

        client.CreateZoneAsync(zone).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Sends a newly built primary config with the same fields AddPrimaryZone uses, so those config
    /// values are rewritten on every call. The zone's records are not touched.
    /// </summary>
    public void UpdatePrimaryZone(string zoneName, string[] secondaryServers, string[] notifyServers)
    {
        using var client = CreateClient();
        client.UpdateZoneConfigAsync(zoneName, new SimpleDnsZoneConfig
        {
            Type              = "Primary",
            DefaultTtl        = DefaultTtl,
            AllowZoneTransfer = secondaryServers ?? Array.Empty<string>(),
            AlsoNotify        = notifyServers    ?? Array.Empty<string>(),
        }).GetAwaiter().GetResult();
    }

    /// <summary>
    /// As with AddSecondaryZone, only the first master is used.
    /// </summary>
    public void UpdateSecondaryZone(string zoneName, string[] masterServers)
    {
        using var client = CreateClient();
        client.UpdateZoneConfigAsync(zoneName, new SimpleDnsZoneConfig
        {
            Type      = "Secondary",
            PrimaryIp = masterServers.FirstOrDefault(),
        }).GetAwaiter().GetResult();
    }

    public void DeleteZone(string zoneName)
    {
        using var client = CreateClient();
        client.DeleteZoneAsync(zoneName).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Only DnsZone items are acted on and other item types are silently ignored. Each deletion
    /// opens its own client through DeleteZone.
    /// </summary>
    public override void DeleteServiceItems(ServiceProviderItem[] items)
    {
        foreach (var zone in items.OfType<TalleRex.Providers.Base.DNS.DnsZone>())
            DeleteZone(zone.Name);
    }

    public void StartDnsServerZoneTransfer(string zoneName)
    {
        using var client = CreateClient();
        client.TriggerZoneTransferAsync(zoneName).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Suspending a zone always throws, so callers must expect NotSupportedException here and in
    /// ResumeZone.
    /// </summary>
    public void SuspendZone(string zoneName)
        => throw new NotSupportedException("Simple DNS Plus does not support suspending a zone.");

    public void ResumeZone(string zoneName)
        => throw new NotSupportedException("Simple DNS Plus does not support resuming a zone.");

    /// <summary>
    /// Reports Running for any name without contacting the server, even for a zone that does not
    /// exist.
    /// </summary>
    public DnsZoneState GetZoneState(string zoneName) => DnsZoneState.Running;

    /// <summary>
    /// Returns one Running entry per requested name, in input order, again without asking the
    /// server.
    /// </summary>
    public DnsZoneStateEntry[] GetZoneStates(string[] zoneNames)
        => zoneNames.Select(name => new DnsZoneStateEntry
        {
            ZoneName = name,
            State = DnsZoneState.Running,
        }).ToArray();

    // ── SOA Record ───────────────────────────────────────────────────

    public DnsSOARecord GetDnsSOARecord(string zoneName)
    {
        using var client = CreateClient();
        // All records of the zone are fetched and the first SOA among them is used.
        var records = client.GetRecordsAsync(zoneName).GetAwaiter().GetResult();
        var soa = records.FirstOrDefault(r => r.Type.Equals("SOA", StringComparison.OrdinalIgnoreCase));
        // If the zone has no SOA, a default-constructed DnsSOARecord is returned. UpdateSoaRecord
        // then fills that in and SetDnsSOARecord adds it as a new record.
        return soa is null ? new DnsSOARecord() : ParseSoaData(zoneName, soa.Data);
    }

    /// <summary>
    /// Works as an upsert. It replaces the zone's first SOA when that record has an id, and adds
    /// one otherwise. The TTL is always DefaultTtl, not any value carried in soaRec.
    /// </summary>
    public void SetDnsSOARecord(string zoneName, DnsSOARecord soaRec)
    {
        using var client = CreateClient();
        var records = client.GetRecordsAsync(zoneName).GetAwaiter().GetResult();
        var existing = records.FirstOrDefault(r => r.Type.Equals("SOA", StringComparison.OrdinalIgnoreCase));

        var apiRecord = new SimpleDnsRecord
        {
            Name = EnsureTrailingDot(zoneName),
            Type = "SOA",
            Data = BuildSoaData(soaRec),
            Ttl  = DefaultTtl,
        };

        if (existing?.Id is not null)
        {
            // The id is sent both as the call argument and inside the record body.
            apiRecord.Id = existing.Id;
            client.UpdateRecordAsync(zoneName, existing.Id, apiRecord).GetAwaiter().GetResult();
        }
        else
        {
            client.AddRecordAsync(zoneName, apiRecord).GetAwaiter().GetResult();
        }
    }

    /// <summary>
    /// A read-modify-write that fetches the record list twice, once here through GetDnsSOARecord
    /// and once inside SetDnsSOARecord. Every field not set here is written back exactly as it was
    /// read.
    /// </summary>
    public void UpdateSoaRecord(string zoneName, string host, string primaryNsServer, string primaryPerson)
    {
        var soa = GetDnsSOARecord(zoneName);
        soa.PrimaryNsServer = primaryNsServer;
        soa.PrimaryPerson   = primaryPerson;
        // Advancing the serial on each change is what lets secondaries notice that the zone
        // changed.
        soa.SerialNumber    = IncrementSerial(soa.SerialNumber);
        SetDnsSOARecord(zoneName, soa);
    }

    // ── Record operations ────────────────────────────────────────────

    public DnsRecord[] GetZoneRecords(string zoneName)
    {
        using var client = CreateClient();
        // SOA is left out here and served by GetDnsSOARecord. Types that ToBrilalinRecord does not map
        // come back null and are dropped by OfType.
        return client.GetRecordsAsync(zoneName).GetAwaiter().GetResult()
            .Where(r => !r.Type.Equals("SOA", StringComparison.OrdinalIgnoreCase))
            .Select(r => ToBrilalinRecord(zoneName, r))
            .OfType<DnsRecord>()
            .ToArray();
    }

    /// <summary>
    /// Built on GetZoneRecords, so the export also leaves out the SOA and any record type that
    /// cannot be mapped.
    /// </summary>
    public ExportDnsRecord[] ExportZoneRecords(string zoneName)
        => GetZoneRecords(zoneName)
            .Select(r => new ExportDnsRecord
            {
                HostName   = r.RecordName,
                ZoneName   = zoneName,
                RecordType = r.RecordType,
                RecordData = r.RecordData,
            })
            .ToArray();

    public void AddZoneRecord(string zoneName, DnsRecord record)
    {
        using var client = CreateClient();
        client.AddRecordAsync(zoneName, ToApiRecord(zoneName, record)).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Records are added in order. A failing call stops the loop, and the earlier records stay
    /// added.
    /// </summary>
    public void AddZoneRecords(string zoneName, DnsRecord[] records)
    {
        using var client = CreateClient();
        foreach (var record in records)
            client.AddRecordAsync(zoneName, ToApiRecord(zoneName, record)).GetAwaiter().GetResult();
    }

    /// <summary>
    /// FindRecordId matches on type and name only, not on data. If several records share a name and
    /// type, for example two A records for www, the first one the API lists is deleted. No match is
    /// a silent no-op.
    /// </summary>
    public void DeleteZoneRecord(string zoneName, DnsRecord record)
    {
        using var client = CreateClient();
        var existing = client.GetRecordsAsync(zoneName).GetAwaiter().GetResult();
        var match = FindRecordId(existing, zoneName, record);
        if (match is not null)
            client.DeleteRecordAsync(zoneName, match).GetAwaiter().GetResult();
    }

    public void DeleteZoneRecords(string zoneName, DnsRecord[] records)
    {
        using var client = CreateClient();
        // Fetched once before the loop. Each deleted record is then dropped from the list, so it
        // is not matched again by a later record in this call.
        var existing = client.GetRecordsAsync(zoneName).GetAwaiter().GetResult();
        foreach (var record in records)
        {
            var match = FindRecordId(existing, zoneName, record);
            if (match is not null)
            {
                client.DeleteRecordAsync(zoneName, match).GetAwaiter().GetResult();
                // The deleted id is filtered out of the local list, so a second identical request
                // in this call falls through to the next record with that name and type.
                existing = existing.Where(r => r.Id != match).ToArray();
            }
        }
    }

    // ── Mapping helpers ──────────────────────────────────────────────

    private SimpleDnsRecord ToApiRecord(string zoneName, DnsRecord r)
    {
        var fqdn = ToFqdn(zoneName, r.RecordName);

        // Host targets get a trailing dot, and numeric fields are prefixed with spaces. An MX
        // record with priority 10 and data "mail.example.com" becomes "10 mail.example.com.". An
        // SRV record with 10, 60, 5 and "tenant.example.com" becomes "10 60 5
        // tenant.example.com.". Unlisted types fall through with their enum name and raw data.
        var (type, data) = r.RecordType switch
        {
            DnsRecordType.A     => ("A",     r.RecordData),
            DnsRecordType.AAAA  => ("AAAA",  r.RecordData),
            DnsRecordType.CNAME => ("CNAME", EnsureTrailingDot(r.RecordData)),
            DnsRecordType.NS    => ("NS",    EnsureTrailingDot(r.RecordData)),
            DnsRecordType.MX    => ("MX",    $"{r.MxPriority} {EnsureTrailingDot(r.RecordData)}"),
            DnsRecordType.TXT   => ("TXT",   NormaliseTxtForWrite(r.RecordData)),
            DnsRecordType.SRV   => ("SRV",   $"{r.SrvPriority} {r.SrvWeight} {r.SrvPort} {EnsureTrailingDot(r.RecordData)}"),
            DnsRecordType.CAA   => ("CAA",   $"{r.CaaFlags} {r.CaaTag} {r.CaaValue}"),
            DnsRecordType.HTTPS => ("HTTPS", r.RecordData),
            DnsRecordType.PTR   => ("PTR",   EnsureTrailingDot(r.RecordData)),
            _                   => (r.RecordType.ToString(), r.RecordData),
        };

        // A TimeToLive of 0 means "use the default". With MinimumTTL unset, such a record is
        // written with a TTL of 3600.
        return new SimpleDnsRecord { Name = fqdn, Type = type, Data = data, Ttl = r.TimeToLive > 0 ? (int)r.TimeToLive : DefaultTtl };
    }

    /// <summary>
    /// The reverse of ToApiRecord. Names become host labels, type names match case-insensitively,
    /// and host targets lose their trailing dot. Unknown types return null, which GetZoneRecords
    /// then drops.
    /// </summary>
    private static DnsRecord? ToBrilalinRecord(string zoneName, SimpleDnsRecord r)
    {
        var hostLabel = StripZoneSuffix(zoneName, r.Name);
        uint ttl = (uint)r.Ttl;

        return r.Type.ToUpperInvariant() switch
        {
            "A"     => new DnsRecord { RecordName = hostLabel, RecordType = DnsRecordType.A,     RecordData = r.Data,                    TimeToLive = ttl },
            "AAAA"  => new DnsRecord { RecordName = hostLabel, RecordType = DnsRecordType.AAAA,  RecordData = r.Data,                    TimeToLive = ttl },
            "CNAME" => new DnsRecord { RecordName = hostLabel, RecordType = DnsRecordType.CNAME, RecordData = StripTrailingDot(r.Data),  TimeToLive = ttl },
            "NS"    => new DnsRecord { RecordName = hostLabel, RecordType = DnsRecordType.NS,    RecordData = StripTrailingDot(r.Data),  TimeToLive = ttl },
            "TXT"   => new DnsRecord { RecordName = hostLabel, RecordType = DnsRecordType.TXT,   RecordData = NormaliseTxtForRead(r.Data), TimeToLive = ttl },
            "MX"    => ParseMxRecord(hostLabel, r, ttl),
            "SRV"   => ParseSrvRecord(hostLabel, r, ttl),
            "CAA"   => ParseCaaRecord(hostLabel, r, ttl),
            "HTTPS" => new DnsRecord { RecordName = hostLabel, RecordType = DnsRecordType.HTTPS, RecordData = r.Data, TimeToLive = ttl },
            "PTR"   => new DnsRecord { RecordName = hostLabel, RecordType = DnsRecordType.PTR,   RecordData = StripTrailingDot(r.Data), TimeToLive = ttl },
            _       => null,
        };
    }

    // ── SOA helpers ──────────────────────────────────────────────────

    private static string BuildSoaData(DnsSOARecord soa)
        => $"{EnsureTrailingDot(soa.PrimaryNsServer)} " +
           $"{EnsureTrailingDot(soa.PrimaryPerson)} " +
           $"{soa.SerialNumber} " +
           $"{soa.RefreshInterval} " +
           $"{soa.RetryInterval} " +
           $"{soa.ExpireLimit} " +
           $"{soa.MinimumTimeToLive}";

    /// <summary>
    /// Fields are read in the order BuildSoaData writes them: name server, contact, serial,
    /// refresh, retry, expire, minimum. A field that is absent becomes an empty string, so
    /// "ns1.example.com. hostmaster.example.com. 5" leaves the four timers empty.
    /// </summary>
    private static DnsSOARecord ParseSoaData(string zoneName, string data)
    {
        var parts = data.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        return new DnsSOARecord
        {
            RecordName          = zoneName,
            RecordType          = DnsRecordType.SOA,
            PrimaryNsServer     = StripTrailingDot(parts.ElementAtOrDefault(0) ?? string.Empty),
            PrimaryPerson       = StripTrailingDot(parts.ElementAtOrDefault(1) ?? string.Empty),
            SerialNumber        = parts.ElementAtOrDefault(2) ?? string.Empty,
            RefreshInterval     = parts.ElementAtOrDefault(3) ?? string.Empty,
            RetryInterval       = parts.ElementAtOrDefault(4) ?? string.Empty,
            ExpireLimit         = parts.ElementAtOrDefault(5) ?? string.Empty,
            MinimumTimeToLive   = parts.ElementAtOrDefault(6) ?? string.Empty,
        };
    }

    /// <summary>
    /// The serial is the current UTC date in yyyyMMdd form plus "01", the same ten-character format
    /// that IncrementSerial advances. With default settings and zone example.com, the SOA data ends
    /// with "3600 600 604800 3600".
    /// </summary>
    private List<SimpleDnsRecord> BuildInitialRecords(string zoneName)
    {
        // Default SOA and NS records for a newly created zone
        var serial = DateTime.UtcNow.ToString("yyyyMMdd") + "01";
        // When the NameServers setting is empty, the SOA names "ns1." plus the zone. No NS records
        // are produced in that case, because the spread over the empty list adds nothing.
        var ns = NameServers.FirstOrDefault() ?? ("ns1." + zoneName);
        return
        [
            new SimpleDnsRecord
            {
                // The apex name is written as an absolute name, matching how ToFqdn names "@"
                // records.
                Name = EnsureTrailingDot(zoneName),
                Type = "SOA",
                Data = $"{EnsureTrailingDot(ns)} {EnsureTrailingDot("hostmaster." + zoneName)} {serial} {Refresh} {Retry} {ExpireLimit} {DefaultTtl}",
                Ttl  = DefaultTtl,
            },
            .. NameServers.Select(ns => new SimpleDnsRecord
            {
                Name = EnsureTrailingDot(zoneName),
                Type = "NS",
                Data = EnsureTrailingDot(ns),
                Ttl  = DefaultTtl,
            }),
        ];
    }

    // Find the API record id that matches an incoming BRILALIN DnsRecord
    private static string? FindRecordId(SimpleDnsRecord[] all, string zoneName, DnsRecord record)
    {
        // The enum name is upper-cased to compare with the API's type string. Names are compared
        // in their absolute form from ToFqdn, so "@", "" and the zone name all match the apex.
        var type = record.RecordType.ToString().ToUpperInvariant();
        var fqdn = ToFqdn(zoneName, record.RecordName);
        return all.FirstOrDefault(r =>
            r.Type.Equals(type, StringComparison.OrdinalIgnoreCase) &&
            r.Name.Equals(fqdn, StringComparison.OrdinalIgnoreCase))?.Id;
    }

    /// <summary>
    /// The data is split into at most two parts, priority and host. "10 mail.example.com." gives 10
    /// and "mail.example.com". A non-numeric priority defaults to 10.
    /// </summary>
    private static DnsRecord ParseMxRecord(string name, SimpleDnsRecord r, uint ttl)
    {
        var parts = r.Data.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        return new DnsRecord
        {
            RecordName  = name,
            RecordType  = DnsRecordType.MX,
            TimeToLive  = ttl,
            MxPriority  = int.TryParse(parts.ElementAtOrDefault(0), out var p) ? p : 10,
            RecordData  = StripTrailingDot(parts.ElementAtOrDefault(1) ?? string.Empty),
        };
    }

    private static DnsRecord ParseSrvRecord(string name, SimpleDnsRecord r, uint ttl)
    {
        // Simple DNS Plus uses spaces between SRV fields (RFC 2782 format),
        // e.g. "10 60 5 tenant.example.com."
        var parts = r.Data.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
        // Missing or non-numeric numeric fields become 0. The four-way split keeps anything after
        // the port inside the target.
        return new DnsRecord
        {
            RecordName  = name,
            RecordType  = DnsRecordType.SRV,
            TimeToLive  = ttl,
            SrvPriority = int.TryParse(parts.ElementAtOrDefault(0), out var pri) ? pri : 0,
            SrvWeight   = int.TryParse(parts.ElementAtOrDefault(1), out var wt)  ? wt  : 0,
            SrvPort     = int.TryParse(parts.ElementAtOrDefault(2), out var pt)  ? pt  : 0,
            RecordData  = StripTrailingDot(parts.ElementAtOrDefault(3) ?? string.Empty),
        };
    }

    /// <summary>
    /// The data is split into at most three parts, so the value keeps its spaces and any quotes. "0
    /// issue \"ca.example.net\"" gives flags 0, tag issue, and the value with its quotes.
    /// </summary>
    private static DnsRecord ParseCaaRecord(string name, SimpleDnsRecord r, uint ttl)
    {
        var parts = r.Data.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        return new DnsRecord
        {
            RecordName  = name,
            RecordType  = DnsRecordType.CAA,
            TimeToLive  = ttl,
            CaaFlags    = int.TryParse(parts.ElementAtOrDefault(0), out var f) ? f : 0,
            CaaTag      = parts.ElementAtOrDefault(1) ?? string.Empty,
            CaaValue    = parts.ElementAtOrDefault(2) ?? string.Empty,
        };
    }

    /// <summary>
    /// Trims whitespace and removes one pair of enclosing quotes, so "\"v=spf1 -all\"" reads back
    /// as v=spf1 -all. Quotes inside the text, and a lone quote character, are left as they are.
    /// </summary>
    private static string NormaliseTxtForRead(string raw)
    {
        var t = raw.Trim();
        return t.Length >= 2 && t.StartsWith('"') && t.EndsWith('"') ? t[1..^1] : t;
    }

    /// <summary>
    /// Applies the same transformation before writing, so a value sent to the API has no outer
    /// quotes whether or not the caller supplied them.
    /// </summary>
    private static string NormaliseTxtForWrite(string value)
    {
        var t = value.Trim();
        return t.Length >= 2 && t.StartsWith('"') && t.EndsWith('"') ? t[1..^1] : t;
    }

    // Convert BRILALIN host label back to an FQDN with trailing dot for the API.
    // e.g. host="www"  zone="example.com"  → "www.example.com."
    //      host="@"    zone="example.com"  → "example.com."
    //      host=""     zone="example.com"  → "example.com."
    private static string ToFqdn(string zoneName, string host)
    {
        if (string.IsNullOrEmpty(host) || host == "@")
            return EnsureTrailingDot(zoneName);

        // A host that already ends with a dot is taken as absolute and passed through unchanged,
        // even when it lies outside the zone.
        if (host.EndsWith('.'))   // already FQDN
            return host;

        // Avoid doubling: if host already ends with the zone, don't append again
        if (host.EndsWith(zoneName, StringComparison.OrdinalIgnoreCase))
            return host + ".";

        // This is the usual path for a bare label, such as "mail" giving "mail.example.com.".
        return $"{host}.{zoneName}.";
    }

    // Strip the zone suffix from an FQDN to get an BRILALIN-style host label.
    // e.g. "www.example.com." in zone "example.com" → "www"
    //      "example.com." in zone "example.com"     → "@"
    private static string StripZoneSuffix(string zoneName, string fqdn)
    {
        // Matching on ".zone." rather than "zone." keeps a name like "myexample.com." from being
        // treated as inside example.com. The comparison ignores case.
        var zoneDot = "." + zoneName + ".";
        if (fqdn.EndsWith(zoneDot, StringComparison.OrdinalIgnoreCase))
            return fqdn[..^zoneDot.Length];
        if (fqdn.Equals(zoneName + ".", StringComparison.OrdinalIgnoreCase))
            return "@";
        // A name outside the zone comes back as its full name without the trailing dot.
        return StripTrailingDot(fqdn);
    }

    /// <summary>
    /// Adds or removes at most one dot. An empty string becomes "." here and stays empty in
    /// StripTrailingDot.
    /// </summary>
    private static string EnsureTrailingDot(string s) => s.EndsWith('.') ? s : s + ".";
    private static string StripTrailingDot(string s)  => s.EndsWith('.') ? s[..^1] : s;

    /// <summary>
    /// A serial carrying today's UTC date has its two-digit counter bumped, so today plus "05"
    /// becomes today plus "06". Any other serial restarts at today plus "01". A counter of 99
    /// produces an eleven-character serial, which the length check then rejects, so the following
    /// call returns today plus "01".
    /// </summary>
    private static string IncrementSerial(string current)
    {
        var today = DateTime.UtcNow.ToString("yyyyMMdd");
        // If the serial already uses today's date prefix, bump the counter
        if (current.Length == 10 && current.StartsWith(today) &&
            int.TryParse(current[8..], out var counter))
            return today + (counter + 1).ToString("D2");

        return today + "01";
    }
}

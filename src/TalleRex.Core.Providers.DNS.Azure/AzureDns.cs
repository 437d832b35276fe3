/*
 * Implements the platform's DNS server interface on top of an Azure DNS API client. Each operation
 * builds a fresh AzureApiClient from five string settings, so no client state is kept between
 * calls. Zones are created, deleted and listed through that client. Secondary zones, suspend and
 * resume throw NotSupportedException, and SOA data is synthesized on read and ignored on write.
 * Records are handled per Azure record set, keyed by name and type. Reads expand each set into one
 * DnsRecord per value. Adds fetch the set, append a value and put the whole set back. Deletes
 * remove the matching values, then either put the set back or delete it once it is empty.
 */
using System.Collections.Specialized;
using TalleRex.Core.Providers.DNS.Azure.Models;
using TalleRex.Base.Log;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.DNS;

namespace TalleRex.Core.Providers.DNS.Azure
{
    public class AzureDns : HostingServiceProviderBase, IDnsServer
    {
        /// <summary>
        /// Each settings property casts ProviderSettings to StringDictionary on every read, so a
        /// key that is not present yields null rather than throwing.
        /// </summary>
        protected string TenantId => ((StringDictionary)ProviderSettings)["TenantId"];
        protected string ClientId => ((StringDictionary)ProviderSettings)["ClientId"];
        protected string ClientSecret => ((StringDictionary)ProviderSettings)["ClientSecret"];
        protected string SubscriptionId => ((StringDictionary)ProviderSettings)["SubscriptionId"];
        protected string ResourceGroupName => ((StringDictionary)ProviderSettings)["ResourceGroupName"];

        /// <summary>
        /// A new client is built per call from the current settings, so changed settings apply from
        /// the next operation on.
        /// </summary>
        private AzureApiClient CreateClient() =>
            new(TenantId, ClientId, ClientSecret, SubscriptionId, ResourceGroupName);

        #region IProvider
        public override bool IsInstalled()
        {
            // Without settings the provider counts as installed: the add-service check runs on a
            // provider with no settings, before they are entered.
            if (string.IsNullOrWhiteSpace(TenantId) ||
                string.IsNullOrWhiteSpace(ClientId) ||
                string.IsNullOrWhiteSpace(ClientSecret) ||
                string.IsNullOrWhiteSpace(SubscriptionId) ||
                string.IsNullOrWhiteSpace(ResourceGroupName))
                return true;

            // Any exception from listing zones counts as not installed, whether the cause is
            // credentials, network or resource group; the error is swallowed without being logged.
            try
            {
                // The zone list is discarded; the call only proves that the configured settings
                // can reach the zone listing.
                CreateClient().ListZones();
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region IDnsServer - Zones

        public bool ZoneExists(string zoneName)
        {
            // A failure is logged and reads as "does not exist", so a failed lookup cannot be told
            // apart from a missing zone.
            try { return CreateClient().GetZone(zoneName) is not null; }
            catch (Exception ex) { Log.WriteError(ex); return false; }
        }

        public string[] GetZones()
        {
            // Only TenantId is checked up front. Other missing settings reach the client, and any
            // resulting exception is logged and turned into an empty array.
            if (string.IsNullOrWhiteSpace(TenantId)) return [];
            try { return CreateClient().ListZones().Select(z => z.Name).ToArray(); }
            catch (Exception ex) { Log.WriteError(ex); return []; }
        }

        public void AddPrimaryZone(string zoneName, string[] secondaryServers, string[] notifyServers)
        {
            // secondaryServers and notifyServers are ignored and only the zone name is sent.
            // Failures are logged and rethrown so the caller sees them.
            try { CreateClient().CreateZone(zoneName); }
            catch (Exception ex) { Log.WriteError(ex); throw; }
        }

        public void AddSecondaryZone(string zoneName, string[] masterServers)
        {
            // Azure DNS is always a hosted primary; it does not support secondary zones.
            throw new NotSupportedException("Azure DNS secondary zones are not supported by this provider.");
        }

        public void UpdatePrimaryZone(string zoneName, string[] secondaryServers, string[] notifyServers)
        {
            // Nothing to configure here.
        }

        public void UpdateSecondaryZone(string zoneName, string[] masterServers)
        {
            // Not supported by Azure DNS provider.
            throw new NotSupportedException("Azure DNS secondary zones are not supported by this provider.");
        }

        public void DeleteZone(string zoneName)
        {
            // Logged and rethrown, like AddPrimaryZone, so a failed delete is not silently lost.
            try { CreateClient().DeleteZone(zoneName); }
            catch (Exception ex) { Log.WriteError(ex); throw; }
        }

        // Azure DNS does not support transfers.
        public void StartDnsServerZoneTransfer(string zoneName) { }

        /// <summary>
        /// These throw rather than doing nothing, so a caller that suspends or resumes zones gets
        /// an exception.
        /// </summary>
        public void SuspendZone(string zoneName) =>
            throw new NotSupportedException("Azure DNS does not support suspending a zone.");

        public void ResumeZone(string zoneName) =>
            throw new NotSupportedException("Azure DNS does not support resuming a zone.");

        public DnsZoneState GetZoneState(string zoneName)
        {
            // Azure is not contacted, so any name reports PrimaryZone, even a zone that does not
            // exist.
            return DnsZoneState.PrimaryZone;
        }

        public DnsZoneStateEntry[] GetZoneStates(string[] zoneNames)
        {
            // Yields one entry per input name, in the same order; a null array makes Select throw
            // ArgumentNullException.
            return zoneNames.Select(name => new DnsZoneStateEntry { ZoneName = name, State = DnsZoneState.PrimaryZone }).ToArray();
        }
        #endregion

        #region IDnsServer - SOA

        public void UpdateSoaRecord(string zoneName, string host, string primaryNsServer, string primaryPerson)
        {
            // Azure does not allow direct modification of SOA fields via this API.
            // Azure manages SOA values on the client's behalf; no explicit update is needed or permitted.
        }

        /// <summary>
        /// Nothing is read from Azure. The serial is the current UTC date followed by "01", so it
        /// stays the same within a UTC day.
        /// </summary>
        public DnsSOARecord GetDnsSOARecord(string zoneName) =>
            // Azure-managed SOA record; return synthetic defaults for UI purposes.
            new DnsSOARecord
            {
                RecordName = zoneName,
                RecordType = DnsRecordType.SOA,
                PrimaryNsServer = "ns1-01.azure-dns.com",
                PrimaryPerson = "hostmaster." + zoneName,
                SerialNumber = DateTime.UtcNow.ToString("yyyyMMdd01"),
                RefreshInterval = "3600",
                RetryInterval = "300",
                ExpireLimit = "2419200",
                MinimumTimeToLive = "300",
                SoaTimeToLive = "3600"
            };

        public void SetDnsSOARecord(string zoneName, DnsSOARecord soaRec)
        {
            // Azure SOA is read-only; TalleRex cannot modify it.
        }
        #endregion

        #region IDnsServer - Records

        public DnsRecord[] GetZoneRecords(string zoneName)
        {
            // Data path: list every record set once, skip sets without Properties and SOA sets,
            // map the apex name, then flatten each set into DnsRecords.
            try
            {
                var recordSets = CreateClient().ListRecordSets(zoneName);
                var records = new List<DnsRecord>();

                foreach (var rs in recordSets)
                {
                    // ExpandRecordSet dereferences Properties with "!", so sets without Properties
                    // must be dropped here.
                    if (rs.Properties is null) continue;

                    // Type may be a slash-separated path; only its last segment is kept, e.g.
                    // "a/b/MX" becomes "MX".
                    var type = ExtractRecordType(rs.Type);
                    // SOA comes from GetDnsSOARecord instead, so it is kept out of the record
                    // list.
                    if (string.Equals(type, "SOA", StringComparison.OrdinalIgnoreCase)) continue;

                    // Azure names the apex "@"; convert to empty string (TalleRex convention).
                    var name = rs.Name == "@" ? string.Empty : rs.Name;
                    // ExpandRecordSet is a lazy iterator; AddRange enumerates it fully here, so
                    // any exception it raises is caught and logged by this try block.
                    records.AddRange(ExpandRecordSet(rs, name, type));
                }

                return records.ToArray();
            }
            catch (Exception ex) { Log.WriteError(ex); throw; }
        }

        /// <summary>Returns zone records in provider-neutral format for migration between DNS providers.</summary>
        public ExportDnsRecord[] ExportZoneRecords(string zoneName) =>
            GetZoneRecords(zoneName).Select(r => new ExportDnsRecord
            {
                ZoneName = zoneName,
                HostName = r.RecordName,
                RecordType = r.RecordType,
                RecordData = r.RecordData,
                TimeToLive = r.TimeToLive
            }).ToArray();

        public void AddZoneRecord(string zoneName, DnsRecord record)
        {
            // Read-modify-write on the whole record set keeps other values that share the same
            // name and type. NS is rejected before any client is built. Types without an Azure
            // mapping return silently.
            try
            {
                // The null-conditional covers only this test; a null record throws at the next
                // dereference, and that exception is logged and rethrown.
                if (record?.RecordType == DnsRecordType.NS)
                    throw new NotSupportedException("Azure DNS: NS records must not be created or modified via TalleRex.");

                var client = CreateClient();
                var azureType = ToAzureType(record.RecordType);
                // Types outside ToAzureType's mapping are ignored without error or log entry.
                if (azureType is null) return;

                // Empty name or "@" both map to Azure's apex "@"; this is the inverse of the
                // mapping in GetZoneRecords.
                var recordName = string.IsNullOrEmpty(record.RecordName) || record.RecordName == "@"
                    ? "@" : record.RecordName;

                var existing = client.GetRecordSet(zoneName, azureType, recordName);
                // With no existing set a new one is started, and its Ttl comes from the model's
                // default of 3600. The next line covers a set returned without Properties.
                existing ??= new AzureDnsRecordSet { Name = recordName, Properties = new AzureDnsRecordSetProperties() };
                existing.Properties ??= new AzureDnsRecordSetProperties();

                // A TTL of 0 keeps the set's current Ttl, or 3600 for a new set. A positive TTL
                // replaces the single Ttl that all values in the set share.
                if (record.TimeToLive > 0)
                    existing.Properties.Ttl = (int)record.TimeToLive;

                // List types append, so adding a value already present stores it twice. CNAME
                // replaces the set's single target.
                AddToRecordSet(existing.Properties, record);
                // The PUT sends the complete set, including values added earlier and the one just
                // appended.
                client.PutRecordSet(zoneName, azureType, recordName, existing);
            }
            catch (Exception ex) { Log.WriteError(ex); throw; }
        }

        public void AddZoneRecords(string zoneName, DnsRecord[] records)
        {
            // Each record is its own fetch-and-put round trip. The first failure ends the loop,
            // and records already added stay in place.
            foreach (var record in records)
                AddZoneRecord(zoneName, record);
        }

        public void DeleteZoneRecord(string zoneName, DnsRecord record)
        {
            try
            {
                if (record?.RecordType == DnsRecordType.NS)
                    throw new NotSupportedException("Azure DNS: NS records must not be created or modified via TalleRex.");

                var client = CreateClient();
                var azureType = ToAzureType(record.RecordType);
                if (azureType is null) return;

                var recordName = string.IsNullOrEmpty(record.RecordName) || record.RecordName == "@"
                    ? "@" : record.RecordName;

                var rs = client.GetRecordSet(zoneName, azureType, recordName);
                // A missing set, or one without Properties, means there is nothing to remove, so
                // the method returns without error.
                if (rs?.Properties is null) return;

                // The flag is true when the type's list is empty after removal. Example: a set
                // with two A values loses one and has Count 1, so it is put back; deleting the
                // last value gives Count 0 and deletes the set. A value that matches nothing
                // leaves the set unchanged, and it is put back as is.
                var hadOnlyOneRecord = RemoveFromRecordSet(rs.Properties, record, azureType);

                if (hadOnlyOneRecord)
                    client.DeleteRecordSet(zoneName, azureType, recordName);
                else
                    client.PutRecordSet(zoneName, azureType, recordName, rs);
            }
            catch (Exception ex) { Log.WriteError(ex); throw; }
        }

        public void DeleteZoneRecords(string zoneName, DnsRecord[] records)
        {
            // Same per-record round trips as AddZoneRecords: a failure stops the loop after the
            // earlier deletions.
            foreach (var record in records)
                DeleteZoneRecord(zoneName, record);
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Gives the type segment passed to the client calls. Unlisted types give null, which makes
        /// add and delete no-ops. NS is mapped, but AddZoneRecord and DeleteZoneRecord reject it
        /// before this is called.
        /// </summary>
        private static string? ToAzureType(DnsRecordType type) => type switch
        {
            DnsRecordType.A    => "A",
            DnsRecordType.AAAA => "AAAA",
            DnsRecordType.CNAME => "CNAME",
            DnsRecordType.MX   => "MX",
            DnsRecordType.NS   => "NS",
            DnsRecordType.TXT  => "TXT",
            DnsRecordType.SRV  => "SRV",
            DnsRecordType.CAA  => "CAA",
            DnsRecordType.PTR  => "PTR",
            _                  => null,
        };

        private static string? ExtractRecordType(string? azureFullType)
        {
            if (azureFullType is null) return null;
            var slash = azureFullType.LastIndexOf('/');
            // Without a slash the whole string is returned, so both "a/b/TXT" and "TXT" give
            // "TXT".
            return slash < 0 ? azureFullType : azureFullType[(slash + 1)..];
        }

        private static void AddToRecordSet(
            AzureDnsRecordSetProperties props, DnsRecord record)
        {
            // Each list is created on demand and RecordData goes into the type's main field. Any
            // type not listed here leaves props unchanged.
            switch (record.RecordType)
            {
                case DnsRecordType.A:
                    props.ARecords ??= [];
                    props.ARecords.Add(new AzureARecord { IpV4Address = record.RecordData });
                    break;

                case DnsRecordType.AAAA:
                    props.AAAARecords ??= [];
                    props.AAAARecords.Add(new AzureAaaaRecord { IpV6Address = record.RecordData });
                    break;

                case DnsRecordType.CNAME:
                    // A CNAME set holds one target, so a new value overwrites the old one instead
                    // of being added.
                    props.CNAMERecord = new AzureCnameRecord { Cname = record.RecordData };
                    break;

                case DnsRecordType.MX:
                    props.MXRecords ??= [];
                    props.MXRecords.Add(new AzureMxRecord
                    {
                        Preference = record.MxPriority,
                        Exchange = record.RecordData
                    });
                    break;

                case DnsRecordType.NS:
                    props.NSRecords ??= [];
                    props.NSRecords.Add(new AzureNsRecord { Nsdname = record.RecordData });
                    break;

                case DnsRecordType.TXT:
                    props.TXTRecords ??= [];
                    // Stored as a one-element list; ExpandRecordSet joins the elements with no
                    // separator, so the value reads back unchanged.
                    props.TXTRecords.Add(new AzureTxtRecord { Value = [record.RecordData] });
                    break;

                case DnsRecordType.SRV:
                    props.SRVRecords ??= [];
                    props.SRVRecords.Add(new AzureSrvRecord
                    {
                        Priority = record.SrvPriority,
                        Weight = record.SrvWeight,
                        Port = record.SrvPort,
                        Target = record.RecordData
                    });
                    break;

                case DnsRecordType.CAA:
                    props.CaaRecords ??= [];
                    props.CaaRecords.Add(new AzureCaaRecord
                    {
                        Flags = record.CaaFlags,
                        Tag = record.CaaTag,
                        Value = record.RecordData
                    });
                    break;

                case DnsRecordType.PTR:
                    props.PTRRecords ??= [];
                    props.PTRRecords.Add(new AzurePtrRecord { Ptrdname = record.RecordData });
                    break;
            }
        }

        /// <summary>Removes the matching entry from a record-set's sub-list.
        /// Returns true when the entire set is now empty (caller should DeleteRecordSet).</summary>
        private static bool RemoveFromRecordSet(
            AzureDnsRecordSetProperties props, DnsRecord record, string azureType)
        {
            // RemoveAll drops every matching entry, so duplicates go together. Comparisons ignore
            // case, except for TXT, which is compared exactly.
            switch (record.RecordType)
            {
                case DnsRecordType.A:
                    props.ARecords?.RemoveAll(r =>
                        string.Equals(r.IpV4Address, record.RecordData, StringComparison.OrdinalIgnoreCase));
                    // A list that was never created counts as empty, which makes the caller delete
                    // the set.
                    return props.ARecords is null || props.ARecords.Count == 0;

                case DnsRecordType.AAAA:
                    props.AAAARecords?.RemoveAll(r =>
                        string.Equals(r.IpV6Address, record.RecordData, StringComparison.OrdinalIgnoreCase));
                    return props.AAAARecords is null || props.AAAARecords.Count == 0;

                case DnsRecordType.CNAME:
                    // RecordData is not compared, and the result is always true, so the whole
                    // CNAME set is deleted.
                    props.CNAMERecord = null;
                    return true;

                case DnsRecordType.MX:
                    // Both host and priority must match; the same host with a different MxPriority
                    // stays.
                    props.MXRecords?.RemoveAll(r =>
                        string.Equals(r.Exchange, record.RecordData, StringComparison.OrdinalIgnoreCase)
                        && r.Preference == record.MxPriority);
                    return props.MXRecords is null || props.MXRecords.Count == 0;

                case DnsRecordType.NS:
                    props.NSRecords?.RemoveAll(r =>
                        string.Equals(r.Nsdname, record.RecordData, StringComparison.OrdinalIgnoreCase));
                    return props.NSRecords is null || props.NSRecords.Count == 0;

                case DnsRecordType.TXT:
                    // The chunks are joined exactly as ExpandRecordSet joins them, so TXT data
                    // read through GetZoneRecords matches when passed back for deletion.
                    props.TXTRecords?.RemoveAll(r =>
                        r.Value is not null &&
                        string.Equals(string.Join(string.Empty, r.Value), record.RecordData, StringComparison.Ordinal));
                    return props.TXTRecords is null || props.TXTRecords.Count == 0;

                case DnsRecordType.SRV:
                    // All four SRV fields must match, so two targets that differ only in port or
                    // weight are told apart.
                    props.SRVRecords?.RemoveAll(r =>
                        string.Equals(r.Target, record.RecordData, StringComparison.OrdinalIgnoreCase)
                        && r.Priority == record.SrvPriority
                        && r.Weight == record.SrvWeight
                        && r.Port == record.SrvPort);
                    return props.SRVRecords is null || props.SRVRecords.Count == 0;

                case DnsRecordType.CAA:
                    // Value and tag ignore case, while flags must be equal.
                    props.CaaRecords?.RemoveAll(r =>
                        string.Equals(r.Value, record.RecordData, StringComparison.OrdinalIgnoreCase)
                        && string.Equals(r.Tag, record.CaaTag, StringComparison.OrdinalIgnoreCase)
                        && r.Flags == record.CaaFlags);
                    return props.CaaRecords is null || props.CaaRecords.Count == 0;

                case DnsRecordType.PTR:
                    props.PTRRecords?.RemoveAll(r =>
                        string.Equals(r.Ptrdname, record.RecordData, StringComparison.OrdinalIgnoreCase));
                    return props.PTRRecords is null || props.PTRRecords.Count == 0;

                default:
                    // False makes DeleteZoneRecord put the set back unchanged instead of deleting
                    // it.
                    return false;
            }
        }

        /// <summary>Expands one Azure record set into zero-or-more TalleRex DnsRecord objects.</summary>
        private static IEnumerable<DnsRecord> ExpandRecordSet(
            AzureDnsRecordSet rs, string? name, string? azureType)
        {
            var props = rs.Properties;
            // A negative Ttl is clamped to 0 before the uint cast, e.g. -5 gives 0 and 300 stays
            // 300; missing props also give 0.
            uint ttl = (uint)(props is not null ? Math.Max(props.Ttl, 0) : 0);

            // The type is upper-cased, so "a" and "A" both match; an unknown type yields no
            // records. The body runs only when the result is enumerated.
            switch (azureType!.ToUpperInvariant())
            {
                case "A":
                    if (props!.ARecords is not null)
                        foreach (var r in props.ARecords)
                            yield return new DnsRecord { RecordName = name, RecordType = DnsRecordType.A, RecordData = r.IpV4Address, TimeToLive = ttl };
                    break;

                case "AAAA":
                    if (props!.AAAARecords is not null)
                        foreach (var r in props.AAAARecords)
                            yield return new DnsRecord { RecordName = name, RecordType = DnsRecordType.AAAA, RecordData = r.IpV6Address, TimeToLive = ttl };
                    break;

                case "CNAME":
                    // A CNAME set yields at most one record, and none when it has no target.
                    if (props!.CNAMERecord?.Cname is not null)
                        yield return new DnsRecord { RecordName = name, RecordType = DnsRecordType.CNAME, RecordData = props.CNAMERecord.Cname, TimeToLive = ttl };
                    break;

                case "MX":
                    if (props!.MXRecords is not null)
                        foreach (var r in props.MXRecords)
                        {
                            yield return new DnsRecord
                            {
                                RecordName = name,
                                RecordType = DnsRecordType.MX,
                                RecordData = r.Exchange,
                                MxPriority = r.Preference,
                                TimeToLive = ttl
                            };
                        }

                    break;

                case "NS":
                    if (props!.NSRecords is not null)
                        foreach (var r in props.NSRecords)
                            yield return new DnsRecord { RecordName = name, RecordType = DnsRecordType.NS, RecordData = r.Nsdname, TimeToLive = ttl };
                    break;

                case "TXT":
                    if (props!.TXTRecords is not null)
                        foreach (var r in props.TXTRecords)
                            yield return new DnsRecord { RecordName = name, RecordType = DnsRecordType.TXT, RecordData = r.Value is not null ? string.Join(string.Empty, r.Value) : string.Empty, TimeToLive = ttl };
                    break;

                case "SRV":
                    if (props!.SRVRecords is not null)
                        foreach (var r in props.SRVRecords)
                        {
                            // SRV priority, weight and port are copied into their own fields;
                            // RecordData carries only the target.
                            yield return new DnsRecord
                            {
                                RecordName = name,
                                RecordType = DnsRecordType.SRV,
                                RecordData = r.Target,
                                SrvPriority = r.Priority,
                                SrvWeight = r.Weight,
                                SrvPort = r.Port,
                                TimeToLive = ttl
                            };
                        }

                    break;

                case "CAA":
                    if (props!.CaaRecords is not null)
                        foreach (var r in props.CaaRecords)
                        {
                            // CAA flags and tag go into their own fields; RecordData carries only
                            // the value.
                            yield return new DnsRecord
                            {
                                RecordName = name,
                                RecordType = DnsRecordType.CAA,
                                RecordData = r.Value,
                                CaaFlags = r.Flags,
                                CaaTag = r.Tag,
                                TimeToLive = ttl
                            };
                        }

                    break;

                case "PTR":
                    if (props!.PTRRecords is not null)
                        foreach (var r in props.PTRRecords)
                            yield return new DnsRecord { RecordName = name, RecordType = DnsRecordType.PTR, RecordData = r.Ptrdname, TimeToLive = ttl };
                    break;
            }
        }
        #endregion
    }
}

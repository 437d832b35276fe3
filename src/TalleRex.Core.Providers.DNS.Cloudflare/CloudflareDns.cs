/*
 * Implements a DNS server provider on top of a Cloudflare API client, translating between the
 * host's zone and record model and Cloudflare's zones and records. A zone name is resolved to a
 * Cloudflare zone ID either by exact match or by walking up its labels to a parent zone; in the
 * parent case the leftover labels become a subdomain prefix. Both results live in two static,
 * case-insensitive caches shared by every instance in the process. Reads map each Cloudflare
 * record to a host record, packing proxy status and structured data into a JSON RecordText. Writes
 * unpack that text again so the record round-trips.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using TalleRex.Base.Log;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.DNS;
using TalleRex.Core.Providers.DNS.Cloudflare.Models;

namespace TalleRex.Core.Providers.DNS.Cloudflare
{
    /// <summary>
    /// Cloudflare DNS Server Provider
    /// Manages DNS zones and records using the Cloudflare API v4
    /// </summary>
    public class CloudflareDns : HostingServiceProviderBase, IDnsServer
    {
        /// <summary>
        /// Maps a zone name as the caller gives it to the Cloudflare zone ID that holds it. For a
        /// subdomain zone, the key is the full subdomain name and the value is the parent zone's
        /// ID.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> ZoneIdCache = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Holds entries only for names that were resolved by walking up to a parent zone, mapping
        /// for example "a.b.example.com" to "a.b". Whether a key is present here is what DeleteZone
        /// uses to choose between removing records and deleting the whole zone.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> SubdomainPrefixCache = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        // ─── Cache helpers ────────────────────────────────────────────────

        /// <summary>
        /// Resolves a zone name to a (zoneId, subdomainPrefix) tuple.
        /// For direct zones  → prefix is empty string.
        /// For subdomain zones → prefix is the portion left of the parent zone
        ///   e.g. GetZoneId("sub.example.com") → zoneId of "example.com", prefix "sub"
        /// Throws if the zone cannot be found (for use inside try/catch blocks).
        /// </summary>
        private (string zoneId, string subdomainPrefix) ResolveZone(string zoneName)
        {
            // GetZoneId already handles subdomain walk + throws when not found
            string zoneId = GetZoneId(zoneName);
            // SubdomainPrefixCache is populated by GetZoneId when a subdomain is resolved
            SubdomainPrefixCache.TryGetValue(zoneName, out string? prefix);
            // A direct zone has no prefix entry, so the prefix comes back as empty. ToBrilalinRecord
            // and ToCfRecord treat empty as meaning the zone apex.
            return (zoneId, prefix ?? string.Empty);
        }

        /// <summary>
        /// Each read goes to the provider settings indexer, so a change in settings takes effect on
        /// the next client that is created.
        /// </summary>
        protected string ApiToken { get => ProviderSettings["ApiToken"]; }
        protected string AccountId { get => ProviderSettings["AccountId"]; }
        /// <summary>The API's address; empty means Cloudflare's own.</summary>
        protected string ApiUrl { get => ProviderSettings["ApiUrl"]; }

        /// <summary>
        /// Every caller gets a new client built from the current token and URL; no client is kept
        /// between calls.
        /// </summary>
        private CloudflareApiClient CreateClient()
        {
            return new CloudflareApiClient(ApiToken, ApiUrl);
        }

        /// <summary>
        /// Checks if DNS server is installed/configured
        /// </summary>
        public override bool IsInstalled()
        {
            if (string.IsNullOrWhiteSpace(ApiToken))
                return true;

            // A zone listing with no filter doubles as a connectivity and credentials check; any
            // exception it throws, of any kind, is reported as false.
            try
            {
                CreateClient().GetZones(null);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Resolves the Cloudflare Zone ID for a given zone name.
        /// Tries an exact zone match first, then walks up subdomain labels
        /// to find the closest parent zone.
        /// e.g. "sub.example.com" → tries "sub.example.com", then "example.com"
        /// </summary>
        private string GetZoneId(string zoneName)
        {
            // GetOrAdd runs the lookup only when the name is not cached yet. If the factory
            // throws, nothing is stored, so a zone that was not found is looked up again on the
            // next call.
            return ZoneIdCache.GetOrAdd(zoneName, name =>
            {
                var client = CreateClient();

                // 1. Exact match on the full zone name
                var zone = client.GetZone(name);
                // An exact match adds no prefix entry, which is what makes ResolveZone treat the
                // name as a direct zone.
                if (zone != null)
                    return zone.Id;

                // 2. Walk up subdomain labels to find parent zone
                //    e.g. "sub.example.com" → try "example.com"
                var labels = name.Split('.');
                // Candidates are built from index 1 up to the second-to-last label, so the lone
                // top-level label is never tried. For example, "a.b.example.com" has 4 labels and
                // tries "b.example.com" (i=1), then "example.com" (i=2), but not "com".
                for (int i = 1; i < labels.Length - 1; i++) // keep at least 2 labels for the apex check
                {
                    // Joins the labels from index i to the end. In the 4-label example, i=2 gives
                    // "example.com", and the prefix stored just below would be "a.b".
                    var candidate = string.Join(".", labels, i, labels.Length - i);
                    zone = client.GetZone(candidate);
                    if (zone != null)
                    {
                        // Cache the subdomain prefix e.g. "sub" for "sub.example.com"
                        SubdomainPrefixCache.TryAdd(name, string.Join(".", labels, 0, i));
                        // The nearest parent wins, because the walk drops one leading label at a
                        // time and stops at the first zone it finds.
                        return zone.Id;
                    }
                }

                // DeleteZone recognises this message text by the phrase "zone not found", so
                // rewording it changes how DeleteZone treats missing zones.
                throw new Exception($"Cloudflare zone not found: {name}");
            });
        }

        #region Zone Management

        /// <summary>
        /// Checks if a DNS zone exists
        /// Handles both exact zone names and subdomains that fall under a parent zone
        /// e.g. "sub.example.com" -> exists if "example.com" exists in Cloudflare
        /// </summary>
        public bool ZoneExists(string zoneName)
        {
            // Without a token, no API call is made and the zone is reported as absent.
            if (string.IsNullOrWhiteSpace(ApiToken))
                return false;

            try
            {
                var client = CreateClient();

                // Try exact zone match first
                var zone = client.GetZone(zoneName);
                // This repeats GetZoneId's resolution, but it fills the caches itself with TryAdd,
                // so any entry that is already cached for the name is kept and not replaced.
                if (zone != null)
                {
                    ZoneIdCache.TryAdd(zoneName, zone.Id);
                    return true;
                }

                // If no exact match, check if it's a subdomain of an existing zone
                // e.g. "sub.example.com" -> check "example.com"
                var labels = zoneName.Split('.');
                
                // Walk up the subdomain chain
                for (int i = 1; i < labels.Length - 1; i++) // -1 to keep at least 2 labels
                {
                    // Uses the same candidate walk as GetZoneId. For "shop.example.com", only
                    // "example.com" is tried.
                    var candidate = string.Join(".", labels, i, labels.Length - i);
                    zone = client.GetZone(candidate);
                    
                    // A parent match counts as existing, so callers see a subdomain of a managed
                    // zone as a zone of its own.
                    if (zone != null)
                    {
                        // Found a parent zone - the subdomain "exists" because it's under this zone
                        ZoneIdCache.TryAdd(zoneName, zone.Id);
                        // Stores the prefix, for example "shop", so later record reads and writes
                        // for this name are scoped to the subdomain inside the parent zone.
                        SubdomainPrefixCache.TryAdd(zoneName, string.Join(".", labels, 0, i));
                        return true;
                    }
                }

                // Reached when neither the name nor any parent down to two labels is a Cloudflare
                // zone.
                return false;
            }
            catch (Exception ex)
            {
                // Throw error so UI shows a proper failure message
                throw new Exception("Cloudflare DNS check failed. Verify the API token is valid and has at least Zone:Read permission for the target zone.", ex);
            }
        }

        /// <summary>
        /// Gets all DNS zones
        /// </summary>
        public string[] GetZones()
        {
            // Without a token, the method returns an empty list and makes no API call.
            if (string.IsNullOrWhiteSpace(ApiToken))
                return Array.Empty<string>();

            try
            {
                // Each zone that is listed is cached under its name. This spares later GetZoneId
                // calls the lookup, but it never records subdomain prefixes.
                var zones = CreateClient().GetZones(null);
                foreach (var z in zones)
                    ZoneIdCache.TryAdd(z.Name, z.Id);

                // Only the names are returned. The zone IDs stay in the cache, keyed
                // case-insensitively.
                return zones.Select(z => z.Name).ToArray();
            }
            catch (Exception ex)
            {
                // A listing failure is logged and returned as an empty array, so the caller cannot
                // tell it apart from an account that has no zones.
                Log.WriteError(ex);
                return Array.Empty<string>();
            }
        }

        /// <summary>
        /// Adds a primary DNS zone
        /// Uses an existing zone (or parent zone) when found; otherwise creates the zone if an Account ID is configured
        /// </summary>
        public void AddPrimaryZone(string zoneName, string[] secondaryServers, string[] notifyServers)
        {
            // A missing token is an error here, unlike the read methods, which return quietly.
            if (string.IsNullOrWhiteSpace(ApiToken))
                throw new Exception("Cloudflare API token is not configured.");

            var client = CreateClient();

            // Exact zone match
            var zone = client.GetZone(zoneName);
            if (zone != null)
            {
                // This uses the indexer, not TryAdd, so a stale cached ID for the same name is
                // overwritten with the current one.
                ZoneIdCache[zoneName] = zone.Id;
                return;
            }

            // Subdomain — walk up to find parent zone
            var labels = zoneName.Split('.');
            // A two-label name such as "example.com" has no parent to try, so it goes straight to
            // zone creation.
            if (labels.Length > 2)
            {
                for (int i = 1; i < labels.Length - 1; i++)
                {
                    var candidate = string.Join(".", labels, i, labels.Length - i);
                    zone = client.GetZone(candidate);
                    if (zone != null)
                    {
                        // Both caches are overwritten, so a name that was earlier cached as a
                        // direct zone becomes a subdomain of the parent that was found.
                        ZoneIdCache[zoneName] = zone.Id;
                        // For "shop.example.com" under "example.com", i=1, so the prefix becomes
                        // "shop".
                        SubdomainPrefixCache[zoneName] = string.Join(".", labels, 0, i);
                        return;
                    }
                }
            }

            // Neither an exact zone nor a subdomain of an existing zone was found.
            // If an Account ID is configured, create the zone on the fly.
            if (string.IsNullOrWhiteSpace(AccountId))
                throw new Exception(
                    $"Cloudflare zone '{zoneName}' was not found. " +
                    "Create the zone in Cloudflare first, or set Account ID in the service settings to allow TalleRex to create zones.");

            // Creation happens only after both lookups miss and an Account ID is set. The new zone
            // is cached as a direct zone with no prefix.
            zone = client.CreateZone(zoneName, AccountId);
            ZoneIdCache[zoneName] = zone.Id;
        }

        /// <summary>
        /// Adds a secondary DNS zone — not supported by Cloudflare
        /// </summary>
        public void AddSecondaryZone(string zoneName, string[] masterServers)
        {
            // Throws on every call; no setting changes this.
            throw new NotSupportedException("Cloudflare DNS does not support secondary zones.");
        }

        /// <summary>
        /// Updates a primary DNS zone — no-op for Cloudflare (settings are managed in dashboard)
        /// </summary>
        public void UpdatePrimaryZone(string zoneName, string[] secondaryServers, string[] notifyServers)
        {
            // Cloudflare does not support configuring secondary DNS servers via API
        }

        /// <summary>
        /// Updates a secondary DNS zone — not supported by Cloudflare
        /// </summary>
        public void UpdateSecondaryZone(string zoneName, string[] masterServers)
        {
            // Throws on every call, matching AddSecondaryZone.
            throw new NotSupportedException("Cloudflare DNS does not support secondary zones.");
        }

        /// <summary>
        /// Deletes a DNS zone.
        /// If the zone was resolved via subdomain walk (e.g. "sub.example.com" is a subdomain
        /// of "example.com"), only the subdomain's records are removed — the parent zone is
        /// never deleted.  For exact-match zones the zone itself is deleted.
        /// </summary>
        public void DeleteZone(string zoneName)
        {
            // Every failure path below, apart from the handled not-found cases, is logged once by
            // the outer catch and then rethrown to the caller.
            try
            {
                // Resolve zone ID — GetZoneId caches it and never throws "not found" for real zones
                string zoneId;
                // The lookup failure is handled separately so that a zone that no longer exists
                // counts as already deleted, not as an error.
                try
                {
                    // This may hit the cache. If the ID is stale, the zone deletion below meets
                    // Cloudflare's not-found error instead, and that case is handled by the 1001
                    // filter.
                    zoneId = GetZoneId(zoneName);
                }
                catch (Exception ex) when (ex.Message.Contains("zone not found", StringComparison.OrdinalIgnoreCase))
                {
                    // Zone doesn't exist — treat as already deleted
                    ZoneIdCache.TryRemove(zoneName, out _);
                    SubdomainPrefixCache.TryRemove(zoneName, out _);
                    return;
                }

                // Subdomain zone (populated by GetZoneId's subdomain walk) →
                // delete only the DNS records for this FQDN, never the parent zone.
                if (SubdomainPrefixCache.ContainsKey(zoneName))
                {
                    // The prefix entry shows the name was resolved through a parent zone, so only
                    // this name's records inside the parent are removed.
                    var client2 = CreateClient();
                    // Fetches every record in the parent zone; the records to delete are chosen
                    // from this list one by one.
                    var records = client2.GetDnsRecords(zoneId);

                    foreach (var record in records)
                    {
                        // Delete any record whose name equals zoneName or ends with "." + zoneName.
                        var recName = record.Name ?? string.Empty;
                        if (recName.Equals(zoneName, StringComparison.OrdinalIgnoreCase) ||
                            recName.EndsWith("." + zoneName, StringComparison.OrdinalIgnoreCase))
                        {
                            // A failure on one record is logged and skipped so that the remaining
                            // matching records are still deleted.
                            try { client2.DeleteDnsRecord(zoneId, record.Id); }
                            catch (Exception ex) { Log.WriteError(ex); }
                        }
                    }

                    // Both cache entries are dropped after the sweep, so a later call for this
                    // name resolves afresh against Cloudflare.
                    ZoneIdCache.TryRemove(zoneName, out _);
                    SubdomainPrefixCache.TryRemove(zoneName, out _);
                    return;
                }

                // Exact-match zone → delete the whole zone
                try
                {
                    var client1 = CreateClient();
                    // An exact-match zone is deleted as a whole, together with all of its records.
                    client1.DeleteZone(zoneId);
                }
                catch (CloudflareApiException cfex) when (cfex.Errors.Any(e => e.Code == 1001))
                {
                    // Cloudflare error 1001 = "DNS zone not found" — the zone is already gone.
                    // Treat as success.
                    ZoneIdCache.TryRemove(zoneName, out _);
                    return;
                }

                // The cached ID is removed only after a successful delete. If the delete throws
                // anything other than error 1001, the entry stays cached.
                ZoneIdCache.TryRemove(zoneName, out _);
            }
            catch (Exception ex)
            {
                // Logs the error before rethrowing it, so the caller still sees the original
                // exception.
                Log.WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// Starts a zone transfer — not applicable for Cloudflare
        /// </summary>
        public void StartDnsServerZoneTransfer(string zoneName)
        {
            // No-op — Cloudflare manages zone transfers automatically
        }

        /// <summary>
        /// Suspends a DNS zone — not supported by Cloudflare API
        /// </summary>
        public void SuspendZone(string zoneName)
        {
            // Throws on every call; no zone state is changed.
            throw new NotSupportedException("Cloudflare DNS does not support suspending a zone.");
        }

        /// <summary>
        /// Resumes a DNS zone — not supported by Cloudflare API
        /// </summary>
        public void ResumeZone(string zoneName)
        {
            // Throws on every call; no zone state is changed.
            throw new NotSupportedException("Cloudflare DNS does not support resuming a zone.");
        }

        /// <summary>
        /// Gets the state of a DNS zone — Cloudflare zones are always active when they exist
        /// </summary>
        public DnsZoneState GetZoneState(string zoneName)
        {
            // Makes no API call and does not check that the zone exists; any name is reported as
            // Primary.
            return DnsZoneState.Primary;
        }

        /// <summary>
        /// Gets the states of multiple DNS zones
        /// </summary>
        public DnsZoneStateEntry[] GetZoneStates(string[] zoneNames)
        {
            // Maps each name to Primary without any API call. The output keeps the input order and
            // any duplicates.
            return zoneNames.Select(name => new DnsZoneStateEntry
            {
                ZoneName = name,
                State = DnsZoneState.Primary
            }).ToArray();
        }

        #endregion

        #region Server Settings
        /// <summary>
        /// No-op for Cloudflare DNS - SOA is managed automatically
        /// </summary>
        public void UpdateSoaRecord(string zoneName, string host, string primaryNsServer, string primaryPerson)
        {
            // Cloudflare does not support manual SOA configuration
        }
        #endregion

        #region SOA Record

        /// <summary>
        /// Gets the SOA record for a DNS zone (synthesised — Cloudflare manages SOA automatically)
        /// </summary>
        public DnsSOARecord GetDnsSOARecord(string zoneName)
        {
            // Every field is built locally and none is read from Cloudflare. The serial is the
            // current UTC date as yyyyMMdd followed by "01", so it changes once a day.
            return new DnsSOARecord
            {
                RecordName = zoneName,
                RecordType = DnsRecordType.SOA,
                PrimaryNsServer = "ns1.cloudflare.com",
                PrimaryPerson = $"admin.{zoneName}",
                SerialNumber = DateTime.UtcNow.ToString("yyyyMMdd01"),
                RefreshInterval = "3600",
                RetryInterval = "600",
                ExpireLimit = "604800",
                MinimumTimeToLive = "300",
                SoaTimeToLive = "3600"
            };
        }

        /// <summary>
        /// SOA is managed automatically by Cloudflare — SetDnsSOARecord is a no-op
        /// </summary>
        public void SetDnsSOARecord(string zoneName, DnsSOARecord soaRec)
        {
            // Cloudflare manages SOA records — silently ignored
        }

        #endregion

        #region Resource Records

        /// <summary>
        /// Gets all DNS records for a zone
        /// </summary>
        public DnsRecord[] GetZoneRecords(string zoneName)
        {
            try
            {
                // Resolving first means an unknown zone throws here and is logged and rethrown by
                // this method's catch.
                var (zoneId, prefix) = ResolveZone(zoneName);
                // For a subdomain zone, this fetches the whole parent zone; the mapping below
                // keeps only this name's records.
                var cfRecords = CreateClient().GetDnsRecords(zoneId);
                // For a subdomain zone, ToBrilalinRecord returns null for parent-zone records and for
                // unmapped types; those are dropped here.
                return cfRecords
                    .Select(r => ToBrilalinRecord(r, zoneName, prefix))
                    .Where(r => r != null)
                    .ToArray()!;
            }
            catch (Exception ex)
            {
                Log.WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// Exports DNS records for a zone
        /// </summary>
        public ExportDnsRecord[] ExportZoneRecords(string zoneName)
        {
            // The result inherits GetZoneRecords' filtering. Only name, type, data and TTL are
            // copied, so proxy status and structured data in RecordText are not exported.
            return GetZoneRecords(zoneName).Select(r => new ExportDnsRecord
            {
                ZoneName = zoneName,
                HostName = r.RecordName,
                RecordType = r.RecordType,
                RecordData = r.RecordData,
                TimeToLive = r.TimeToLive
            }).ToArray();
        }

        /// <summary>
        /// Adds a record to a DNS zone
        /// </summary>
        public void AddZoneRecord(string zoneName, DnsRecord record)
        {
            try
            {
                // NS records are refused before any API call, so delegation records in Cloudflare
                // cannot be changed through this provider.
                if (record != null && record.RecordType == DnsRecordType.NS)
                    throw new NotSupportedException("Cloudflare DNS: NS records must not be created or modified via TalleRex.");

                var (zoneId, prefix) = ResolveZone(zoneName);
                // Conversion runs before any write. It can throw NotSupportedException when proxy
                // status is set on a type that cannot be proxied.
                var cfRecord = ToCfRecord(record, zoneName, prefix);
                // A null result means the record type has no mapping; the record is skipped
                // quietly and nothing is written.
                if (cfRecord == null)
                    return; // skipped via unsupported type mapping — not an error

                // Each call creates a new record; no existing record is looked up or replaced
                // first.
                CreateClient().CreateDnsRecord(zoneId, cfRecord);
            }
            catch (Exception ex)
            {
                Log.WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// Adds multiple records to a DNS zone — no native batch API, so records are added sequentially
        /// </summary>
        public void AddZoneRecords(string zoneName, DnsRecord[] records)
        {
            // Stops at the first record that fails, because AddZoneRecord rethrows. Records added
            // before the failure stay in Cloudflare.
            foreach (var record in records)
                AddZoneRecord(zoneName, record);
        }

        /// <summary>
        /// Deletes a DNS record from a zone
        /// </summary>
        public void DeleteZoneRecord(string zoneName, DnsRecord record)
        {
            try
            {
                // The same NS refusal as in AddZoneRecord applies to deletion.
                if (record != null && record.RecordType == DnsRecordType.NS)
                    throw new NotSupportedException("Cloudflare DNS: NS records must not be created or modified via TalleRex.");

                var client = CreateClient();
                // The prefix is not needed here, because FindMatchingRecord builds the fully
                // qualified name from zoneName directly.
                var (zoneId, _) = ResolveZone(zoneName);

                var cfRecords = client.GetDnsRecords(zoneId);
                // Only the first record that matches on type, name and data is returned, so
                // deleting one of two identical records removes only one.
                var match = FindMatchingRecord(cfRecords, record, zoneName);

                // When no record matches, nothing is deleted and no error is raised.
                if (match != null)
                    client.DeleteDnsRecord(zoneId, match.Id);
            }
            catch (Exception ex)
            {
                Log.WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes multiple DNS records from a zone
        /// </summary>
        public void DeleteZoneRecords(string zoneName, DnsRecord[] records)
        {
            // Deletes one record at a time, and each deletion fetches the zone's record list
            // again. The first failure stops the loop.
            foreach (var record in records)
                DeleteZoneRecord(zoneName, record);
        }

        #endregion

        #region Mapping Helpers

        /// <summary>
        /// Converts a Cloudflare DNS record to the TalleRex DnsRecord.
        /// subdomainPrefix is the label portion of zoneName when it is a subdomain zone
        /// (e.g. "sub" for "sub.example.com"), or empty string for a direct zone.
        /// Records whose name does not belong to the subdomain are returned as null.
        /// </summary>
        private static DnsRecord? ToBrilalinRecord(CloudflareDnsRecord cf, string zoneName, string subdomainPrefix = "")
        {
            // Fills Data from Content for the types that use space-separated fields, so that
            // BuildCloudflareRecordText can carry those fields in RecordText.
            cf = EnsureStructuredDataFromContent(cf);

            // Strip zone suffix from record name so hostnames are relative
            var name = (cf.Name ?? string.Empty);

            // For subdomain zones, only include records that belong to this subdomain
            // i.e. records whose name is zoneName or ends with "." + zoneName
            if (!string.IsNullOrEmpty(subdomainPrefix))
            {
                // With a prefix set, a record that is neither the subdomain itself nor below it is
                // dropped. In zone "shop.example.com", "mail.example.com" returns null.
                if (!name.Equals(zoneName, StringComparison.OrdinalIgnoreCase) &&
                    !name.EndsWith("." + zoneName, StringComparison.OrdinalIgnoreCase))
                    return null; // belongs to a different subdomain or the parent zone
            }

            if (name.Equals(zoneName, StringComparison.OrdinalIgnoreCase))
                name = string.Empty;
            else if (name.EndsWith("." + zoneName, StringComparison.OrdinalIgnoreCase))
                name = name.Substring(0, name.Length - zoneName.Length - 1);

            // The type is compared in upper case, so "a" and "A" map alike. A null type falls
            // through to the final return null.
            switch (cf.Type?.ToUpperInvariant())
            {
                case "A":
                    // Cloudflare's Ttl of 1 passes through as 1 here. Negative values are clamped
                    // to 0 before the cast to uint, so they cannot wrap around.
                    return new DnsRecord
                    {
                        RecordName = name,
                        RecordType = DnsRecordType.A,
                        RecordData = cf.Content,
                        TimeToLive = (uint)Math.Max(cf.Ttl, 0),
                        RecordText = BuildCloudflareRecordText(cf)
                    };

                case "AAAA":
                    return new DnsRecord
                    {
                        RecordName = name,
                        RecordType = DnsRecordType.AAAA,
                        RecordData = cf.Content,
                        TimeToLive = (uint)Math.Max(cf.Ttl, 0),
                        RecordText = BuildCloudflareRecordText(cf)
                    };

                case "CNAME":
                    return new DnsRecord
                    {
                        RecordName = name,
                        RecordType = DnsRecordType.CNAME,
                        RecordData = cf.Content,
                        TimeToLive = (uint)Math.Max(cf.Ttl, 0),
                        RecordText = BuildCloudflareRecordText(cf)
                    };

                // NS records get no RecordText, so proxy status and structured data are not
                // carried for them.
                case "NS":
                    return new DnsRecord
                    {
                        RecordName = name,
                        RecordType = DnsRecordType.NS,
                        RecordData = cf.Content,
                        TimeToLive = (uint)Math.Max(cf.Ttl, 0)
                    };

                case "TXT":
                    return new DnsRecord
                    {
                        RecordName = name,
                        RecordType = DnsRecordType.TXT,
                        RecordData = cf.Content,
                        TimeToLive = (uint)Math.Max(cf.Ttl, 0),
                        RecordText = BuildCloudflareRecordText(cf)
                    };

                case "MX":
                    // When Cloudflare sends no priority, the record reports 10.
                    return new DnsRecord
                    {
                        RecordName = name,
                        RecordType = DnsRecordType.MX,
                        RecordData = cf.Content,
                        MxPriority = cf.Priority ?? 10,
                        TimeToLive = (uint)Math.Max(cf.Ttl, 0),
                        RecordText = BuildCloudflareRecordText(cf)
                    };

                // SRV values come from Data only. The target becomes RecordData, a missing
                // priority reads as 10, and a missing weight or port reads as 0.
                case "SRV":
                    // Surface structured fields from cf.Data; records without Data are skipped
                    if (cf.Data is { } srvData)
                    {
                        return new DnsRecord
                        {
                            RecordName = name,
                            RecordType = DnsRecordType.SRV,
                            RecordData = srvData.Target,
                            SrvPriority = srvData.Priority ?? 10,
                            SrvWeight = srvData.Weight ?? 0,
                            SrvPort = srvData.Port ?? 0,
                            TimeToLive = (uint)Math.Max(cf.Ttl, 0),
                            RecordText = BuildCloudflareRecordText(cf)
                        };
                    }
                    break;

                case "CAA":
                    // CAA also needs Data. Flags arrive as a JSON element and are read only when
                    // numeric; any other kind becomes 0.
                    if (cf.Data is { } caaData)
                    {
                        var caaRec = new DnsRecord
                        {
                            RecordName = name,
                            RecordType = DnsRecordType.CAA,
                            RecordData = caaData.Value,
                            CaaFlags = caaData.Flags.HasValue && caaData.Flags.Value.ValueKind == JsonValueKind.Number
                                ? caaData.Flags.Value.GetInt32()
                                : 0,
                            CaaTag = caaData.Tag,
                            TimeToLive = (uint)Math.Max(cf.Ttl, 0),
                            RecordText = BuildCloudflareRecordText(cf)
                        };
                        return caaRec;
                    }
                    // A CAA record without Data leaves the switch and is returned as null, so the
                    // caller drops it.
                    break;

                case "CERT":
                    return new DnsRecord
                    {
                        RecordName = name,
                        RecordType = DnsRecordType.CERT,
                        RecordData = cf.Content,
                        TimeToLive = (uint)Math.Max(cf.Ttl, 0),
                        RecordText = BuildCloudflareRecordText(cf)
                    };
                case "DNSKEY":
                    return new DnsRecord
                    {
                        RecordName = name,
                        RecordType = DnsRecordType.DNSKEY,
                        RecordData = cf.Content,
                        TimeToLive = (uint)Math.Max(cf.Ttl, 0),
                        RecordText = BuildCloudflareRecordText(cf)
                    };
                case "DS":
                    return new DnsRecord
                    {
                        RecordName = name,
                        RecordType = DnsRecordType.DS,
                        RecordData = cf.Content,
                        TimeToLive = (uint)Math.Max(cf.Ttl, 0),
                        RecordText = BuildCloudflareRecordText(cf)
                    };
                case "HTTP":
                    return new DnsRecord
                    {
                        RecordName = name,
                        RecordType = DnsRecordType.HTTP,
                        RecordData = cf.Content,
                        TimeToLive = (uint)Math.Max(cf.Ttl, 0),
                        RecordText = BuildCloudflareRecordText(cf)
                    };
                case "LOC":
                    return new DnsRecord
                    {
                        RecordName = name,
                        RecordType = DnsRecordType.LOC,
                        RecordData = cf.Content,
                        TimeToLive = (uint)Math.Max(cf.Ttl, 0),
                        RecordText = BuildCloudflareRecordText(cf)
                    };
                case "NAPTR":
                    return new DnsRecord
                    {
                        RecordName = name,
                        RecordType = DnsRecordType.NAPTR,
                        RecordData = cf.Content,
                        TimeToLive = (uint)Math.Max(cf.Ttl, 0),
                        RecordText = BuildCloudflareRecordText(cf)
                    };
                case "OPENPGPKEY":
                    return new DnsRecord
                    {
                        RecordName = name,
                        RecordType = DnsRecordType.OPENPGPKEY,
                        RecordData = cf.Content,
                        TimeToLive = (uint)Math.Max(cf.Ttl, 0),
                        RecordText = BuildCloudflareRecordText(cf)
                    };
                case "SMIMEA":
                    return new DnsRecord
                    {
                        RecordName = name,
                        RecordType = DnsRecordType.SMIMEA,
                        RecordData = cf.Content,
                        TimeToLive = (uint)Math.Max(cf.Ttl, 0),
                        RecordText = BuildCloudflareRecordText(cf)
                    };
                case "SSHFP":
                    return new DnsRecord
                    {
                        RecordName = name,
                        RecordType = DnsRecordType.SSHFP,
                        RecordData = cf.Content,
                        TimeToLive = (uint)Math.Max(cf.Ttl, 0),
                        RecordText = BuildCloudflareRecordText(cf)
                    };
                case "SVCB":
                    return new DnsRecord
                    {
                        RecordName = name,
                        RecordType = DnsRecordType.SVCB,
                        RecordData = cf.Content,
                        TimeToLive = (uint)Math.Max(cf.Ttl, 0),
                        RecordText = BuildCloudflareRecordText(cf)
                    };
                case "HTTPS":
                    return new DnsRecord
                    {
                        RecordName = name,
                        RecordType = DnsRecordType.HTTPS,
                        RecordData = cf.Content,
                        TimeToLive = (uint)Math.Max(cf.Ttl, 0),
                        RecordText = BuildCloudflareRecordText(cf)
                    };
                case "TLSA":
                    return new DnsRecord
                    {
                        RecordName = name,
                        RecordType = DnsRecordType.TLSA,
                        RecordData = cf.Content,
                        TimeToLive = (uint)Math.Max(cf.Ttl, 0),
                        RecordText = BuildCloudflareRecordText(cf)
                    };
                case "URI":
                    return new DnsRecord
                    {
                        RecordName = name,
                        RecordType = DnsRecordType.URI,
                        RecordData = cf.Content,
                        TimeToLive = (uint)Math.Max(cf.Ttl, 0),
                        RecordText = BuildCloudflareRecordText(cf)
                    };
            }

            // Reached for any type with no case above, and for SRV or CAA without Data; the caller
            // filters these out.
            return null;
        }

        /// <summary>
        /// Converts a TalleRex DnsRecord to a Cloudflare CloudflareDnsRecord.
        /// subdomainPrefix is the label portion of zoneName (e.g. "sub"), or empty for direct zones.
        /// </summary>
        private static CloudflareDnsRecord? ToCfRecord(DnsRecord record, string zoneName, string subdomainPrefix = "")
        {
            string cfName;
            // An empty name or "@" is the apex. A direct zone sends "@", while a subdomain zone
            // sends its prefix, so zone "shop.example.com" sends "shop".
            if (string.IsNullOrEmpty(record.RecordName) || record.RecordName == "@")
            {
                // Root/apex record
                cfName = string.IsNullOrEmpty(subdomainPrefix) ? "@" : subdomainPrefix;
            }
            else
            {
                // Hostname-only record — append subdomain prefix so it lands in the right zone
                cfName = string.IsNullOrEmpty(subdomainPrefix)
                    ? record.RecordName
                    : record.RecordName + "." + subdomainPrefix;
            }

            // A TTL of 0 is sent as 1, the value Cloudflare treats as automatic. Any positive TTL
            // is passed through as it is.
            int ttl = record.TimeToLive > 0 ? (int)record.TimeToLive : 1;

            // RecordText is the JSON that BuildCloudflareRecordText produced on read. Text that is
            // empty or malformed gives neither proxy status nor data.
            var recordMeta = ParseCloudflareRecordText(record.RecordText);
            bool? proxied = recordMeta.Proxied;
            JsonElement? recordData = recordMeta.Data;

            // Proxy status is checked before the switch, so an unsupported combination throws
            // instead of being sent to Cloudflare.
            if (proxied == true &&
                record.RecordType != DnsRecordType.A &&
                record.RecordType != DnsRecordType.AAAA &&
                record.RecordType != DnsRecordType.CNAME)
                throw new NotSupportedException("Cloudflare DNS: Proxy Status is only supported for A, AAAA, and CNAME records.");

            switch (record.RecordType)
            {
                case DnsRecordType.A:
                    // A proxied record always goes out with Ttl 1, whatever TTL the caller asked
                    // for. When proxied is null or false, the computed TTL is used.
                    return new CloudflareDnsRecord { Type = "A", Name = cfName, Content = record.RecordData, Ttl = proxied == true ? 1 : ttl, Proxied = proxied };
                case DnsRecordType.AAAA:
                    return new CloudflareDnsRecord { Type = "AAAA", Name = cfName, Content = record.RecordData, Ttl = proxied == true ? 1 : ttl, Proxied = proxied };
                case DnsRecordType.CNAME:
                    return new CloudflareDnsRecord { Type = "CNAME", Name = cfName, Content = record.RecordData, Ttl = proxied == true ? 1 : ttl, Proxied = proxied };
                // NS is still mapped here, although the public add and delete methods refuse NS
                // records before reaching this point.
                case DnsRecordType.NS:
                    return new CloudflareDnsRecord { Type = "NS", Name = cfName, Content = record.RecordData, Ttl = ttl };
                case DnsRecordType.TXT:
                    return new CloudflareDnsRecord { Type = "TXT", Name = cfName, Content = record.RecordData, Ttl = ttl };
                case DnsRecordType.MX:
                    return new CloudflareDnsRecord { Type = "MX", Name = cfName, Content = record.RecordData, Ttl = ttl, Priority = record.MxPriority };
                case DnsRecordType.SRV:
                {
                    // The service, protocol and target name are taken from the host name's labels.
                    // "_sip._tcp" gives "_sip", "_tcp" and zoneName, while "_sip._tcp.host" gives
                    // the name "host".
                    var parts = (string.IsNullOrEmpty(record.RecordName) || record.RecordName == "@"
                        ? string.Empty : record.RecordName).Split('.');
                    // An empty or apex name splits into one empty label, so the service becomes an
                    // empty string and the protocol falls back to "_tcp".
                    var srvService = parts.Length > 0 ? parts[0] : "_srv";
                    var srvProto = parts.Length > 1 ? parts[1] : "_tcp";
                    var srvName = parts.Length > 2 ? string.Join(".", parts.Skip(2)) : zoneName;
                    if (string.IsNullOrEmpty(srvName)) srvName = zoneName;
                    return new CloudflareDnsRecord
                    {
                        Type = "SRV",
                        Name = cfName,
                        Ttl = ttl,
                        Data = new CloudflareDnsRecordData
                        {
                            Service = srvService,
                            Proto = srvProto,
                            Name = srvName,
                            Priority = record.SrvPriority,
                            Weight = record.SrvWeight,
                            Port = record.SrvPort,
                            Target = record.RecordData
                        }
                    };
                }
                case DnsRecordType.CAA:
                    // CAA values are built from the record's own fields; RecordText is not read.
                    // The integer flags are parsed into a JSON number element so they serialise as
                    // a number.
                    return new CloudflareDnsRecord
                    {
                        Type = "CAA",
                        Name = cfName,
                        Ttl = ttl,
                        Data = new CloudflareDnsRecordData
                        {
                            Flags = JsonDocument.Parse(record.CaaFlags.ToString()).RootElement,
                            Tag = record.CaaTag,
                            Value = record.RecordData
                        }
                    };
                case DnsRecordType.CERT:
                    return new CloudflareDnsRecord { Type = "CERT", Name = cfName, Content = record.RecordData, Ttl = ttl };
                case DnsRecordType.DNSKEY:
                    return new CloudflareDnsRecord { Type = "DNSKEY", Name = cfName, Content = record.RecordData, Ttl = ttl };
                case DnsRecordType.DS:
                    return new CloudflareDnsRecord { Type = "DS", Name = cfName, Content = record.RecordData, Ttl = ttl };
                case DnsRecordType.HTTP:
                    return new CloudflareDnsRecord { Type = "HTTP", Name = cfName, Content = record.RecordData, Ttl = ttl };
                case DnsRecordType.LOC:
                    return new CloudflareDnsRecord { Type = "LOC", Name = cfName, Content = record.RecordData, Ttl = ttl };
                case DnsRecordType.NAPTR:
                    return new CloudflareDnsRecord { Type = "NAPTR", Name = cfName, Content = record.RecordData, Ttl = ttl };
                case DnsRecordType.OPENPGPKEY:
                    return new CloudflareDnsRecord { Type = "OPENPGPKEY", Name = cfName, Content = record.RecordData, Ttl = ttl };
                case DnsRecordType.SMIMEA:
                    return new CloudflareDnsRecord { Type = "SMIMEA", Name = cfName, Content = record.RecordData, Ttl = ttl };
                case DnsRecordType.SSHFP:
                    return new CloudflareDnsRecord { Type = "SSHFP", Name = cfName, Content = record.RecordData, Ttl = ttl };
                case DnsRecordType.SVCB:
                    // For these four types, data from RecordText, if present, replaces Data, and
                    // Content is then rebuilt from it. Without data, Content stays as RecordData.
                    return BuildContentFromData(ApplyData(new CloudflareDnsRecord { Type = "SVCB", Name = cfName, Content = record.RecordData, Ttl = ttl }, recordData));
                case DnsRecordType.HTTPS:
                    return BuildContentFromData(ApplyData(new CloudflareDnsRecord { Type = "HTTPS", Name = cfName, Content = record.RecordData, Ttl = ttl }, recordData));
                case DnsRecordType.TLSA:
                    return BuildContentFromData(ApplyData(new CloudflareDnsRecord { Type = "TLSA", Name = cfName, Content = record.RecordData, Ttl = ttl }, recordData));
                case DnsRecordType.URI:
                    return BuildContentFromData(ApplyData(new CloudflareDnsRecord { Type = "URI", Name = cfName, Content = record.RecordData, Ttl = ttl }, recordData));
                default:
                    // Any type without a case, for example SOA, yields null; AddZoneRecord treats
                    // this as a skip and does not throw.
                    return null; // Unsupported type — skip rather than create bad record
            }
        }

        /// <summary>
        /// When a Cloudflare record contains structured content in Content but not in Data,
        /// synthesize the Data property from the Content so callers get typed fields.
        /// </summary>
        private static CloudflareDnsRecord? EnsureStructuredDataFromContent(CloudflareDnsRecord? cf)
        {
            // The record is returned unchanged when it is null, already carries Data, or lacks
            // content or type. The method mutates and returns the instance it was given.
            if (cf == null || cf.Data != null || string.IsNullOrWhiteSpace(cf.Content) || string.IsNullOrWhiteSpace(cf.Type))
                return cf;

            // The type is upper-cased so the match is case-insensitive. The content is trimmed so
            // that leading or trailing spaces do not break the numeric parse.
            var type = cf.Type!.ToUpperInvariant();
            var content = cf.Content!.Trim();
            var data = new CloudflareDnsRecordData();

            switch (type)
            {
                case "TLSA":
                case "SMIMEA":
                    // Reads three integers and a remainder. "3 1 1 abcd" gives usage 3, selector
                    // 1, matching type 1 and certificate "abcd". If the parse fails, the record is
                    // left without Data.
                    if (!TryParseIntThree(content, out var usage, out var selector, out var matching, out var cert))
                        return cf;
                    data.Usage = usage;
                    data.Selector = selector;
                    data.MatchingType = matching;
                    data.Certificate = cert;
                    break;

                // Reads two integers and a remainder. "1 2 ffee" gives algorithm 1, type 2 and
                // fingerprint "ffee".
                case "SSHFP":
                    if (!TryParseIntTwo(content, out var alg, out var sshType, out var fingerprint))
                        return cf;
                    data.Algorithm = alg;
                    data.Type = sshType;
                    data.Fingerprint = fingerprint;
                    break;

                case "URI":
                    if (!TryParseIntTwo(content, out var uriPriority, out var uriWeight, out var uriTarget))
                        return cf;
                    data.Priority = uriPriority;
                    data.Weight = uriWeight;
                    data.Target = uriTarget;
                    break;

                case "SVCB":
                case "HTTPS":
                {
                    // Splits into at most 3 parts, so every parameter after the target stays
                    // together in Value. "1 . alpn=h2 port=443" gives priority 1, target "." and
                    // Value "alpn=h2 port=443".
                    var parts = content.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length < 3) return cf;
                    // Only the priority has to be numeric. A non-numeric first field leaves the
                    // record without Data.
                    if (!int.TryParse(parts[0], out var pri)) return cf;
                    data.Priority = pri;
                    data.Target = parts[1];
                    data.Value = parts[2];
                    break;
                }

                // CERT content is ordered as type, key tag and algorithm, then the certificate.
                // The out variables are named in that order and assigned to the matching fields.
                case "CERT":
                    if (!TryParseIntThree(content, out var certType, out var certKeyTag, out var certAlg, out var certCert))
                        return cf;
                    data.Algorithm = certAlg;
                    data.KeyTag = certKeyTag;
                    data.Type = certType;
                    data.Certificate = certCert;
                    break;

                case "DS":
                    // DS content is ordered as key tag, algorithm and digest type, then the
                    // digest.
                    if (!TryParseIntThree(content, out var keyTag, out var dsAlg, out var digestType, out var digest))
                        return cf;
                    data.KeyTag = keyTag;
                    data.Algorithm = dsAlg;
                    data.DigestType = digestType;
                    data.Digest = digest;
                    break;

                case "DNSKEY":
                {
                    // DNSKEY content is ordered as flags, protocol and algorithm, then the public
                    // key.
                    if (!TryParseIntThree(content, out var flags, out var protocol, out var alg2, out var publicKey))
                        return cf;
                    // Flags are stored as a JSON number element, the same form that Cloudflare's
                    // data field and the CAA mapping use.
                    data.Flags = JsonDocument.Parse(flags.ToString()).RootElement;
                    data.Protocol = protocol;
                    data.Algorithm = alg2;
                    data.PublicKey = publicKey;
                    break;
                }

                default:
                    return cf;
            }

            // Data is set only when a case parsed fully; every failure path above returns before
            // reaching this line.
            cf.Data = data;
            return cf;
        }

        /// <summary>
        /// Builds a Content string for complex record types from their structured Data fields.
        /// This makes outgoing requests valid even when the caller only populated DnsRecord.RecordText.
        /// </summary>
        private static CloudflareDnsRecord? BuildContentFromData(CloudflareDnsRecord? record)
        {
            // Without Data or a type there is nothing to rebuild, so the record is returned as it
            // came, with its Content untouched.
            if (record?.Data == null || string.IsNullOrWhiteSpace(record.Type))
                return record;

            var type = record.Type!.ToUpperInvariant();
            var data = record.Data;

            switch (type)
            {
                case "TLSA":
                case "SMIMEA":
                    // A field that is missing leaves the existing Content in place instead of
                    // writing a partial string.
                    if (data.Usage is null || data.Selector is null || data.MatchingType is null || string.IsNullOrWhiteSpace(data.Certificate))
                        return record;
                    // Writes the inverse of EnsureStructuredDataFromContent's parse. Usage 3,
                    // selector 1, matching type 1 and certificate "abcd" produce "3 1 1 abcd".
                    record.Content = $"{data.Usage} {data.Selector} {data.MatchingType} {data.Certificate}";
                    break;

                case "SSHFP":
                    if (data.Algorithm is null || data.Type is null || string.IsNullOrWhiteSpace(data.Fingerprint))
                        return record;
                    record.Content = $"{data.Algorithm} {data.Type} {data.Fingerprint}";
                    break;

                case "URI":
                    if (data.Priority is null || data.Weight is null || string.IsNullOrWhiteSpace(data.Target))
                        return record;
                    record.Content = $"{data.Priority} {data.Weight} {data.Target}";
                    break;

                case "SVCB":
                case "HTTPS":
                    if (data.Priority is null || string.IsNullOrWhiteSpace(data.Target) || string.IsNullOrWhiteSpace(data.Value))
                        return record;
                    record.Content = $"{data.Priority} {data.Target} {data.Value}";
                    break;

                case "CERT":
                    if (data.Algorithm is null || data.KeyTag is null || data.Type is null || string.IsNullOrWhiteSpace(data.Certificate))
                        return record;
                    // Writes the same order that the CERT parse reads: type, key tag, algorithm,
                    // certificate.
                    record.Content = $"{data.Type} {data.KeyTag} {data.Algorithm} {data.Certificate}";
                    break;

                case "DS":
                    if (data.KeyTag is null || data.Algorithm is null || data.DigestType is null || string.IsNullOrWhiteSpace(data.Digest))
                        return record;
                    record.Content = $"{data.KeyTag} {data.Algorithm} {data.DigestType} {data.Digest}";
                    break;

                case "DNSKEY":
                    if (data.Flags is null || data.Protocol is null || data.Algorithm is null || string.IsNullOrWhiteSpace(data.PublicKey))
                        return record;
                    // A flags element that is not numeric is written as 0. Unlike the other
                    // required fields, the flags only need to be present.
                    var flagsValue = data.Flags.Value.ValueKind == JsonValueKind.Number
                        ? data.Flags.Value.GetInt32()
                        : 0;
                    record.Content = $"{flagsValue} {data.Protocol} {data.Algorithm} {data.PublicKey}";
                    break;
            }

            return record;
        }

        /// <summary>
        /// Applies structured Data fields from the structured record text payload.
        /// </summary>
        private static CloudflareDnsRecord? ApplyData(CloudflareDnsRecord record, JsonElement? data)
        {
            // Only a JSON object is applied. A null or any other kind leaves the record unchanged,
            // including any Data it already holds.
            if (data == null || data.Value.ValueKind != JsonValueKind.Object)
                return record;

            try
            {
                var structured = new CloudflareDnsRecordData();
                var e = data.Value;

                // Each key is copied only when its JSON kind matches the field's type. A key of
                // the wrong kind is skipped, not converted.
                if (e.TryGetProperty("algorithm", out var alg) && alg.ValueKind == JsonValueKind.Number) structured.Algorithm = alg.GetInt32();
                if (e.TryGetProperty("certificate", out var cert) && cert.ValueKind == JsonValueKind.String) structured.Certificate = cert.GetString();
                if (e.TryGetProperty("key_tag", out var kt) && kt.ValueKind == JsonValueKind.Number) structured.KeyTag = kt.GetInt32();
                if (e.TryGetProperty("type", out var td) && td.ValueKind == JsonValueKind.Number) structured.Type = td.GetInt32();
                // Flags are copied whatever their JSON kind; BuildContentFromData later reads them
                // as a number only when they are numeric.
                if (e.TryGetProperty("flags", out var flags)) structured.Flags = flags;
                if (e.TryGetProperty("protocol", out var proto) && proto.ValueKind == JsonValueKind.Number) structured.Protocol = proto.GetInt32();
                if (e.TryGetProperty("public_key", out var pub) && pub.ValueKind == JsonValueKind.String) structured.PublicKey = pub.GetString();
                if (e.TryGetProperty("digest", out var dig) && dig.ValueKind == JsonValueKind.String) structured.Digest = dig.GetString();
                if (e.TryGetProperty("digest_type", out var dt) && dt.ValueKind == JsonValueKind.Number) structured.DigestType = dt.GetInt32();
                if (e.TryGetProperty("priority", out var pri) && pri.ValueKind == JsonValueKind.Number) structured.Priority = pri.GetInt32();
                if (e.TryGetProperty("target", out var target) && target.ValueKind == JsonValueKind.String) structured.Target = target.GetString();
                if (e.TryGetProperty("value", out var val) && val.ValueKind == JsonValueKind.String) structured.Value = val.GetString();
                if (e.TryGetProperty("altitude", out var alt) && alt.ValueKind == JsonValueKind.Number) structured.Altitude = alt.GetDecimal();
                if (e.TryGetProperty("lat_degrees", out var ld) && ld.ValueKind == JsonValueKind.Number) structured.LatDegrees = ld.GetInt32();
                if (e.TryGetProperty("lat_direction", out var ldir) && ldir.ValueKind == JsonValueKind.String) structured.LatDirection = ldir.GetString();
                if (e.TryGetProperty("lat_minutes", out var lm) && lm.ValueKind == JsonValueKind.Number) structured.LatMinutes = lm.GetInt32();
                if (e.TryGetProperty("lat_seconds", out var ls) && ls.ValueKind == JsonValueKind.Number) structured.LatSeconds = ls.GetDecimal();
                if (e.TryGetProperty("long_degrees", out var lgdeg) && lgdeg.ValueKind == JsonValueKind.Number) structured.LongDegrees = lgdeg.GetInt32();
                if (e.TryGetProperty("long_direction", out var lgdir) && lgdir.ValueKind == JsonValueKind.String) structured.LongDirection = lgdir.GetString();
                if (e.TryGetProperty("long_minutes", out var lgm) && lgm.ValueKind == JsonValueKind.Number) structured.LongMinutes = lgm.GetInt32();
                if (e.TryGetProperty("long_seconds", out var lgs) && lgs.ValueKind == JsonValueKind.Number) structured.LongSeconds = lgs.GetDecimal();
                if (e.TryGetProperty("precision_horz", out var ph) && ph.ValueKind == JsonValueKind.Number) structured.PrecisionHorz = ph.GetDecimal();
                if (e.TryGetProperty("precision_vert", out var pv) && pv.ValueKind == JsonValueKind.Number) structured.PrecisionVert = pv.GetDecimal();
                if (e.TryGetProperty("size", out var size) && size.ValueKind == JsonValueKind.Number) structured.Size = size.GetDecimal();
                if (e.TryGetProperty("order", out var ord) && ord.ValueKind == JsonValueKind.Number) structured.Order = ord.GetInt32();
                if (e.TryGetProperty("preference", out var pref) && pref.ValueKind == JsonValueKind.Number) structured.Preference = pref.GetInt32();
                if (e.TryGetProperty("regex", out var regx) && regx.ValueKind == JsonValueKind.String) structured.Regex = regx.GetString();
                if (e.TryGetProperty("replacement", out var repl) && repl.ValueKind == JsonValueKind.String) structured.Replacement = repl.GetString();
                if (e.TryGetProperty("service", out var svc) && svc.ValueKind == JsonValueKind.String) structured.Service = svc.GetString();
                if (e.TryGetProperty("matching_type", out var mt) && mt.ValueKind == JsonValueKind.Number) structured.MatchingType = mt.GetInt32();
                if (e.TryGetProperty("selector", out var sel) && sel.ValueKind == JsonValueKind.Number) structured.Selector = sel.GetInt32();
                if (e.TryGetProperty("usage", out var usage) && usage.ValueKind == JsonValueKind.Number) structured.Usage = usage.GetInt32();
                if (e.TryGetProperty("fingerprint", out var fp) && fp.ValueKind == JsonValueKind.String) structured.Fingerprint = fp.GetString();
                if (e.TryGetProperty("tag", out var tag) && tag.ValueKind == JsonValueKind.String) structured.Tag = tag.GetString();

                // The new object replaces any Data the record already had, so fields that are
                // absent from the JSON end up null.
                record.Data = structured;
                return record;
            }
            catch
            {
                // A numeric value that does not fit the target type, such as 1.5 for an int field,
                // throws in GetInt32. In that case the record is returned with its previous Data.
                return record;
            }
        }

        /// <summary>
        /// Builds the RecordText that ToCfRecord later reads back through
        /// ParseCloudflareRecordText, so proxy status and structured data survive a read followed
        /// by a write.
        /// </summary>
        private static string? BuildCloudflareRecordText(CloudflareDnsRecord? cf)
        {
            // A record that is neither proxied nor carries Data gets null RecordText. An unproxied
            // A record with no Data therefore has no RecordText.
            if (cf?.Proxied != true && cf?.Data == null)
                return null;

            // This key set is the same one ApplyData reads. Weight, port, proto and name appear in
            // neither.
            var dataDict = new Dictionary<string, object?>();
            if (cf.Data is { } data)
            {
                if (data.Algorithm.HasValue) dataDict["algorithm"] = data.Algorithm.Value;
                if (data.KeyTag.HasValue) dataDict["key_tag"] = data.KeyTag.Value;
                if (data.Type.HasValue) dataDict["type"] = data.Type.Value;
                if (!string.IsNullOrWhiteSpace(data.Certificate)) dataDict["certificate"] = data.Certificate;
                if (data.Flags.HasValue) dataDict["flags"] = data.Flags.Value;
                if (data.Protocol.HasValue) dataDict["protocol"] = data.Protocol.Value;
                if (!string.IsNullOrWhiteSpace(data.PublicKey)) dataDict["public_key"] = data.PublicKey;
                if (!string.IsNullOrWhiteSpace(data.Digest)) dataDict["digest"] = data.Digest;
                if (data.DigestType.HasValue) dataDict["digest_type"] = data.DigestType.Value;
                if (data.Priority.HasValue) dataDict["priority"] = data.Priority.Value;
                if (!string.IsNullOrWhiteSpace(data.Target)) dataDict["target"] = data.Target;
                if (!string.IsNullOrWhiteSpace(data.Value)) dataDict["value"] = data.Value;
                if (data.Altitude.HasValue) dataDict["altitude"] = data.Altitude.Value;
                if (data.LatDegrees.HasValue) dataDict["lat_degrees"] = data.LatDegrees.Value;
                if (!string.IsNullOrWhiteSpace(data.LatDirection)) dataDict["lat_direction"] = data.LatDirection;
                if (data.LatMinutes.HasValue) dataDict["lat_minutes"] = data.LatMinutes.Value;
                if (data.LatSeconds.HasValue) dataDict["lat_seconds"] = data.LatSeconds.Value;
                if (data.LongDegrees.HasValue) dataDict["long_degrees"] = data.LongDegrees.Value;
                if (!string.IsNullOrWhiteSpace(data.LongDirection)) dataDict["long_direction"] = data.LongDirection;
                if (data.LongMinutes.HasValue) dataDict["long_minutes"] = data.LongMinutes.Value;
                if (data.LongSeconds.HasValue) dataDict["long_seconds"] = data.LongSeconds.Value;
                if (data.PrecisionHorz.HasValue) dataDict["precision_horz"] = data.PrecisionHorz.Value;
                if (data.PrecisionVert.HasValue) dataDict["precision_vert"] = data.PrecisionVert.Value;
                if (data.Size.HasValue) dataDict["size"] = data.Size.Value;
                if (data.Order.HasValue) dataDict["order"] = data.Order.Value;
                if (data.Preference.HasValue) dataDict["preference"] = data.Preference.Value;
                if (!string.IsNullOrWhiteSpace(data.Regex)) dataDict["regex"] = data.Regex;
                if (!string.IsNullOrWhiteSpace(data.Replacement)) dataDict["replacement"] = data.Replacement;
                if (!string.IsNullOrWhiteSpace(data.Service)) dataDict["service"] = data.Service;
                if (data.MatchingType.HasValue) dataDict["matching_type"] = data.MatchingType.Value;
                if (data.Selector.HasValue) dataDict["selector"] = data.Selector.Value;
                if (data.Usage.HasValue) dataDict["usage"] = data.Usage.Value;
                if (!string.IsNullOrWhiteSpace(data.Fingerprint)) dataDict["fingerprint"] = data.Fingerprint;
                if (!string.IsNullOrWhiteSpace(data.Tag)) dataDict["tag"] = data.Tag;
            }

            // For a proxied A record with no data, Proxied is true and Data is null; for a TLSA
            // record, Proxied is null and Data holds usage, selector, matching_type and
            // certificate.
            var metadata = new Dictionary<string, object?>
            {
                ["Version"] = 1,
                ["Cloudflare"] = new Dictionary<string, object?>
                {
                    ["Proxied"] = cf.Proxied == true ? true : null,
                    ["Data"] = dataDict.Count > 0 ? dataDict : null
                }
            };

            // The options ask for null values to be skipped. Either way, ParseCloudflareRecordText
            // accepts Proxied only as a boolean and Data only as an object, so a null reads back
            // the same as an absent key.
            return JsonSerializer.Serialize(metadata, new JsonSerializerOptions
            {
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
            });
        }

        /// <summary>
        /// Reads the JSON written by BuildCloudflareRecordText; the Version key is not checked.
        /// </summary>
        private static (bool? Proxied, JsonElement? Data) ParseCloudflareRecordText(string? recordText)
        {
            // Empty or whitespace text means no proxy status and no data, so a plain record gets
            // its default TTL handling.
            if (string.IsNullOrWhiteSpace(recordText))
                return (null, null);

            try
            {
                // The returned Data element is a copy that outlives this document. When a record
                // is written, it is read again in ApplyData.
                using var doc = JsonDocument.Parse(recordText);
                // JSON without a Cloudflare property gives nothing, even if it parses without
                // error.
                if (!doc.RootElement.TryGetProperty("Cloudflare", out var cfElement))
                    return (null, null);

                bool? proxied = null;
                // Only a true or false JSON value sets proxied. Any other kind, such as a string
                // or null, leaves it null, meaning not proxied.
                if (cfElement.TryGetProperty("Proxied", out var proxiedEl))
                {
                    if (proxiedEl.ValueKind == JsonValueKind.True || proxiedEl.ValueKind == JsonValueKind.False)
                        proxied = proxiedEl.ValueKind == JsonValueKind.True;
                }

                JsonElement? data = null;
                // Only an object counts as data, matching the check at the top of ApplyData.
                if (cfElement.TryGetProperty("Data", out var dataEl) && dataEl.ValueKind == JsonValueKind.Object)
                    data = dataEl.Clone();

                return (proxied, data);
            }
            catch
            {
                // Malformed JSON is treated the same as having no RecordText, so a bad value never
                // stops a write.
                return (null, null);
            }
        }

        /// <summary>
        /// Expects three integers and then a remainder. On any failure it returns false, and the
        /// out values may be partly set.
        /// </summary>
        internal static bool TryParseIntThree(string s, out int a, out int b, out int c, out string rest)
        {
            a = b = c = 0;
            rest = null;
            // A limit of 4 keeps every space after the third integer inside the remainder. "3 1 1
            // ab cd" gives the remainder "ab cd".
            var parts = s.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 4) return false;
            if (!int.TryParse(parts[0], out a)) return false;
            if (!int.TryParse(parts[1], out b)) return false;
            if (!int.TryParse(parts[2], out c)) return false;
            // At least four parts are needed, so a content with three integers and nothing after
            // them fails.
            rest = parts[3];
            return true;
        }

        /// <summary>
        /// Works like TryParseIntThree, but with two integers and then a remainder.
        /// </summary>
        internal static bool TryParseIntTwo(string s, out int a, out int b, out string rest)
        {
            a = b = 0;
            rest = null;
            // A limit of 3 keeps the target whole, even when it contains spaces.
            var parts = s.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 3) return false;
            if (!int.TryParse(parts[0], out a)) return false;
            if (!int.TryParse(parts[1], out b)) return false;
            rest = parts[2];
            return true;
        }

        /// <summary>
        /// Finds a matching Cloudflare DNS record by type, name, and content
        /// </summary>
        private static CloudflareDnsRecord? FindMatchingRecord(
            List<CloudflareDnsRecord> cfRecords,
            DnsRecord record,
            string zoneName)
        {
            // The Cloudflare type is the enum name in upper case, so DnsRecordType.AAAA matches
            // "AAAA". This works only for types whose enum names equal Cloudflare's type names.
            var cfType = record.RecordType.ToString().ToUpperInvariant();
            // Cloudflare names are fully-qualified: "sub.example.com"
            var fqdn = string.IsNullOrEmpty(record.RecordName) || record.RecordName == "@"
                ? zoneName
                : $"{record.RecordName}.{zoneName}";

            // The name may match either the fully qualified name or the raw RecordName. The data
            // may match Content, Data.Target or Data.Value, so SRV targets and CAA values are
            // found as well as plain content.
            return cfRecords.FirstOrDefault(r =>
                string.Equals(r.Type, cfType, StringComparison.OrdinalIgnoreCase) &&
                (string.Equals(r.Name, fqdn, StringComparison.OrdinalIgnoreCase) ||
                 string.Equals(r.Name, record.RecordName, StringComparison.OrdinalIgnoreCase)) &&
                (string.Equals(r.Content, record.RecordData, StringComparison.Ordinal)
                || string.Equals(r.Data?.Target, record.RecordData, StringComparison.Ordinal)
                || string.Equals(r.Data?.Value, record.RecordData, StringComparison.Ordinal)));
        }

        #endregion
    }
}

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base.DNS;

namespace TalleRex.Core.Server.Controllers.Providers
{
    /// <summary>
    /// DNS server controller.
    /// </summary>
    [Authorize]
    [Route("[controller]/[action]")]
    public class DNSServerController : ApiControllerBase
    {
        /// <summary>
        /// Holds the resolved DNS provider; it stays null until Provider is first read.
        /// </summary>
        private IDnsServer _provider;
        /// <summary>
        /// No provider lookup happens at construction; it is deferred to the first action that uses
        /// one.
        /// </summary>
        public DNSServerController(IServiceProvider serviceProvider) : base(serviceProvider)
        {
        }

        /// <summary>
        /// Gets the provider.
        /// </summary>
        /// <value>
        /// The provider.
        /// </value>
        private IDnsServer Provider
        {
            get
            {
                // Resolves once per controller instance and reuses the result. A null result is
                // not cached, so the next read resolves again.
                return _provider ?? (_provider = GetProvider<IDnsServer>());
            }
        }

        /// <summary>
        /// Zones the exists.
        /// </summary>
        /// <param name="zoneName">Name of the zone.</param>
        /// <returns>True if the zone exists</returns>
        [HttpPost]
        public bool ZoneExists(string zoneName)
        {
            // The provider's answer is returned unchanged, with no validation of the zone name
            // here.
            return Provider.ZoneExists(zoneName);
        }

        /// <summary>
        /// Gets the list of DNS zones.
        /// </summary>
        /// <returns>DNS zones</returns>
        [HttpPost]
        public string[] GetZones()
        {
            return Provider.GetZones();
        }

        /// <summary>
        /// Adds the new primary zone.
        /// </summary>
        /// <param name="zoneName">Name of the zone.</param>
        /// <param name="secondaryServers">Secondary servers.</param>
        /// <param name="notifyServers">Notify servers.</param>
        [HttpPost]
        public void AddPrimaryZone(string zoneName, string[] secondaryServers, string[] notifyServers)
        {
            // Both server arrays are forwarded as received. Null is not replaced with an empty
            // array, so the provider sees the difference.
            Provider.AddPrimaryZone(zoneName, secondaryServers, notifyServers);
        }

        /// <summary>
        /// Adds the new secondary zone.
        /// </summary>
        /// <param name="zoneName">Name of the zone.</param>
        /// <param name="masterServers">Master servers.</param>
        [HttpPost]
        public void AddSecondaryZone(string zoneName, string[] masterServers)
        {
            // Master servers are forwarded as received; an empty array is not rejected here.
            Provider.AddSecondaryZone(zoneName, masterServers);
        }

        /// <summary>
        /// Updates the primary zone.
        /// </summary>
        /// <param name="zoneName">Name of the zone.</param>
        /// <param name="secondaryServers">Secondary servers.</param>
        /// <param name="notifyServers">Notify servers.</param>
        [HttpPost]
        public void UpdatePrimaryZone(string zoneName, string[] secondaryServers, string[] notifyServers)
        {
            // Same pass-through as AddPrimaryZone, but applied to an existing zone.
            Provider.UpdatePrimaryZone(zoneName, secondaryServers, notifyServers);
        }

        /// <summary>
        /// Updates the secondary zone.
        /// </summary>
        /// <param name="zoneName">Name of the zone.</param>
        /// <param name="masterServers">Master servers.</param>
        [HttpPost]
        public void UpdateSecondaryZone(string zoneName, string[] masterServers)
        {
            Provider.UpdateSecondaryZone(zoneName, masterServers);
        }

        /// <summary>
        /// Deletes the zone.
        /// </summary>
        /// <param name="zoneName">Name of the zone.</param>
        [HttpPost]
        public void DeleteZone(string zoneName)
        {
            // No existence check is made before deletion; the outcome depends on the provider.
            Provider.DeleteZone(zoneName);
        }

        /// <summary>
        /// Suspends the DNS zone.
        /// </summary>
        /// <param name="zoneName">Name of the zone.</param>
        [HttpPost]
        public void SuspendZone(string zoneName)
        {
            // Pairs with ResumeZone; unlike the database suspend, no state string is returned to
            // carry between the calls.
            Provider.SuspendZone(zoneName);
        }

        /// <summary>
        /// Resumes a suspended DNS zone.
        /// </summary>
        [HttpPost]
        public void ResumeZone(string zoneName)
        {
            Provider.ResumeZone(zoneName);
        }

        /// <summary>
        /// Gets the current state of a DNS zone (primary or secondary).
        /// </summary>
        [HttpPost]
        public DnsZoneState GetZoneState(string zoneName)
        {
            // The single-zone form; GetZoneStates covers many zones in one call.
            return Provider.GetZoneState(zoneName);
        }

        /// <summary>
        /// Gets the states of multiple DNS zones for sync.
        /// </summary>
        [HttpPost]
        public DnsZoneStateEntry[] GetZoneStates(string[] zoneNames)
        {
            return Provider.GetZoneStates(zoneNames);
        }

        /// <summary>
        /// Updates the SOA record.
        /// </summary>
        /// <param name="zoneName">Name of the zone.</param>
        /// <param name="host">Host.</param>
        /// <param name="primaryNsServer">Primary name server.</param>
        /// <param name="primaryPerson">Primary person</param>
        [HttpPost]
        public void UpdateSoaRecord(string zoneName, string host, string primaryNsServer, string primaryPerson)
        {
            // Sets only the host, name server and person fields. SetDnsSOARecord sends a full SOA
            // record object instead.
            Provider.UpdateSoaRecord(zoneName, host, primaryNsServer, primaryPerson);
        }

        /// <summary>
        /// Gets the DNS zone SOA record.
        /// </summary>
        /// <param name="zoneName">Name of the zone.</param>
        /// <returns>DNS zone SOA record</returns>
        [HttpPost]
        public DnsSOARecord GetDnsSOARecord(string zoneName)
        {
            return Provider.GetDnsSOARecord(zoneName);
        }

        /// <summary>
        /// Sets the DNS zone SOA record.
        /// </summary>
        /// <param name="zoneName">Name of the zone.</param>
        /// <param name="soaRec">The SOA record.</param>
        [HttpPost]
        public void SetDnsSOARecord(string zoneName, DnsSOARecord soaRec)
        {
            // The whole record object is forwarded, so any field left unset by the caller reaches
            // the provider as is.
            Provider.SetDnsSOARecord(zoneName, soaRec);
        }

        /// <summary>
        /// Gets the DNS zone records.
        /// </summary>
        /// <param name="zoneName">Name of the zone.</param>
        /// <returns>DNS Zone records.</returns>
        [HttpPost]
        public DnsRecord[] GetZoneRecords(string zoneName)
        {
            return Provider.GetZoneRecords(zoneName);
        }

        /// <summary>
        /// Starts a DNS zone transfer.
        /// </summary>
        /// <param name="zoneName">Name of the zone.</param>
        [HttpPost]
        public void StartDnsServerZoneTransfer(string zoneName)
        {
            // Only asks the provider to start the transfer; no result or completion status is
            // returned.
            Provider.StartDnsServerZoneTransfer(zoneName);
        }

        /// <summary>
        /// Add record to zone.
        /// </summary>
        /// <param name="zoneName">Name of the zone.</param>
        /// <param name="record">Record to add.</param>
        [HttpPost]
        public void AddZoneRecord(string zoneName, DnsRecord record)
        {
            // Sends one record per call. AddZoneRecords sends a batch in a single call to the
            // provider.
            Provider.AddZoneRecord(zoneName, record);
        }

        /// <summary>
        /// Delete record from zone.
        /// </summary>
        /// <param name="zoneName">Name of the zone.</param>
        /// <param name="record">Record to deleting.</param>
        [HttpPost]
        public void DeleteZoneRecord(string zoneName, DnsRecord record)
        {
            Provider.DeleteZoneRecord(zoneName, record);
        }

        /// <summary>
        /// Add records to zone.
        /// </summary>
        /// <param name="zoneName">Name of the zone.</param>
        /// <param name="records">Records to add.</param>
        [HttpPost]
        public void AddZoneRecords(string zoneName, DnsRecord[] records)
        {
            // The records array is forwarded as received; null and empty arrays are not filtered
            // here.
            Provider.AddZoneRecords(zoneName, records);
        }

        /// <summary>
        /// Delete records from zone.
        /// </summary>
        /// <param name="zoneName">Name of the zone.</param>
        /// <param name="records">Records to deleting.</param>
        [HttpPost]
        public void DeleteZoneRecords(string zoneName, DnsRecord[] records)
        {
            // The batch counterpart of DeleteZoneRecord, forwarding the array as received.
            Provider.DeleteZoneRecords(zoneName, records);
        }

        /// <summary>
        /// Export all DNS zone records, excluding SOA and NS
        /// </summary>
        /// <param name="zoneName"></param>
        [HttpPost]
        public ExportDnsRecord[] ExportZoneRecords(string zoneName)
        {
            // Per the summary, SOA and NS records are left out of the export, so the result is not
            // a full copy of the zone.
            return Provider.ExportZoneRecords(zoneName);
        }
    }
}

namespace TalleRex.Providers.Base.DNS
{
    /// <summary>
    /// Interface for DNS server providers.
    /// </summary>
    public interface IDnsServer
    {
        /// <summary>
        /// Checks if a DNS zone exists.
        /// </summary>
        /// <param name="zoneName">The name of the DNS zone.</param>
        bool ZoneExists(string zoneName);

        /// <summary>
        /// Gets all DNS zones.
        /// </summary>
        string[] GetZones();

        /// <summary>
        /// Adds a primary DNS zone.
        /// </summary>
        /// <param name="zoneName">The name of the DNS zone.</param>
        /// <param name="secondaryServers">The secondary DNS servers.</param>
        /// <param name="notifyServers">The notification DNS servers.</param>
        void AddPrimaryZone(string zoneName, string[] secondaryServers, string[] notifyServers);

        /// <summary>
        /// Adds a secondary DNS zone.
        /// </summary>
        /// <param name="zoneName">The name of the DNS zone.</param>
        /// <param name="masterServers">The master DNS servers.</param>
        void AddSecondaryZone(string zoneName, string[] masterServers);

        /// <summary>
        /// Updates a primary DNS zone.
        /// </summary>
        /// <param name="zoneName">The name of the DNS zone.</param>
        /// <param name="secondaryServers">The secondary DNS servers.</param>
        /// <param name="notifyServers">The notification DNS servers.</param>
        void UpdatePrimaryZone(string zoneName, string[] secondaryServers, string[] notifyServers);

        /// <summary>
        /// Updates a secondary DNS zone.
        /// </summary>
        /// <param name="zoneName">The name of the DNS zone.</param>
        /// <param name="masterServers">The master DNS servers.</param>
        void UpdateSecondaryZone(string zoneName, string[] masterServers);

        /// <summary>
        /// Deletes a DNS zone.
        /// </summary>
        /// <param name="zoneName">The name of the DNS zone.</param>
        void DeleteZone(string zoneName);

        /// <summary>
        /// Starts a zone transfer between DNS servers.
        /// </summary>
        /// <param name="zoneName">The name of the DNS zone.</param>
        void StartDnsServerZoneTransfer(string zoneName);

        /// <summary>
        /// Suspends a DNS zone.
        /// </summary>
        /// <param name="zoneName">The name of the DNS zone.</param>
        void SuspendZone(string zoneName);

        /// <summary>
        /// Resumes a suspended DNS zone.
        /// </summary>
        /// <param name="zoneName">The name of the DNS zone.</param>
        void ResumeZone(string zoneName);

        /// <summary>
        /// Gets the state of a DNS zone.
        /// </summary>
        /// <param name="zoneName">The name of the DNS zone.</param>
        /// <returns>The state of the DNS zone.</returns>
        DnsZoneState GetZoneState(string zoneName);

        /// <summary>
        /// Gets the states of multiple DNS zones.
        /// </summary>
        /// <param name="zoneNames">The names of the DNS zones.</param>
        /// <returns>An array of DNS zone states.</returns>
        DnsZoneStateEntry[] GetZoneStates(string[] zoneNames);

        /// <summary>
        /// Rewrites the zone's SOA fields from a host, primary name server and responsible-person
        /// value; a provider that manages SOA itself may accept the call and do nothing, so callers
        /// cannot assume the values were stored.
        /// </summary>
        void UpdateSoaRecord(string zoneName, string host, string primaryNsServer, string primaryPerson);

        /// <summary>
        /// Gets the SOA record of a DNS zone.
        /// </summary>
        /// <param name="zoneName">The name of the DNS zone.</param>
        /// <returns>The SOA record of the DNS zone.</returns>
        DnsSOARecord GetDnsSOARecord(string zoneName);

        /// <summary>
        /// Sets the SOA record of a DNS zone.
        /// </summary>
        /// <param name="zoneName">The name of the DNS zone.</param>
        /// <param name="soaRec">The SOA record of the DNS zone.</param>
        void SetDnsSOARecord(string zoneName, DnsSOARecord soaRec);

        /// <summary>
        /// Gets the records of a DNS zone.
        /// </summary>
        /// <param name="zoneName">The name of the DNS zone.</param>
        /// <returns>An array of DNS records.</returns>
        DnsRecord[] GetZoneRecords(string zoneName);

        /// <summary>
        /// Exports the records of a DNS zone.
        /// </summary>
        /// <param name="zoneName">The name of the DNS zone.</param>
        /// <returns>An array of DNS records.</returns>
        ExportDnsRecord[] ExportZoneRecords(string zoneName);

        /// <summary>
        /// Adds a record to a DNS zone.
        /// </summary>
        /// <param name="zoneName">The name of the DNS zone.</param>
        /// <param name="record">The DNS record to add.</param>
        void AddZoneRecord(string zoneName, DnsRecord record);

        /// <summary>
        /// Adds multiple records to a DNS zone.
        /// </summary>
        /// <param name="zoneName">The name of the DNS zone.</param>
        /// <param name="records">An array of DNS records to add.</param>
        void AddZoneRecords(string zoneName, DnsRecord[] records);

        /// <summary>
        /// Deletes a record from a DNS zone.
        /// </summary>
        /// <param name="zoneName">The name of the DNS zone.</param>
        /// <param name="record">The DNS record to delete.</param>
        void DeleteZoneRecord(string zoneName, DnsRecord record);

        /// <summary>
        /// Deletes multiple records from a DNS zone.
        /// </summary>
        /// <param name="zoneName">The name of the DNS zone.</param>
        /// <param name="records">An array of DNS records to delete.</param>
        void DeleteZoneRecords(string zoneName, DnsRecord[] records);
    }
}

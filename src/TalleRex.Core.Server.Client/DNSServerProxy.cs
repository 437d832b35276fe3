/*
 * Exposes DNS server operations as remote calls: each public method posts a payload to a fixed
 * "DNSServer/..." path, resolved through EnviromentHelper.GetUri, using SendPostRequestAsync, then
 * unwraps the ApiResponse it gets back. Operations come in pairs that share the same endpoint and
 * payload. The synchronous member routes the call through AsyncHelpers.RunSync, and the Async
 * member awaits it. Every method checks IsSuccess first and throws the exception from GetException
 * on failure, so a caller gets either the result or an exception. The class declares no fields,
 * and each method builds its request from its own arguments alone.
 */
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Providers.Base.DNS;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;

namespace TalleRex.Core.Server.Client
{
    /// <summary>
    /// SendPostRequestAsync is not declared here, so it comes from ServiceProxy or one of its
    /// ancestors. The generic overload yields ApiResponse&lt;T&gt;, which carries Data. The
    /// non-generic overload yields a plain ApiResponse, and the commands that return nothing use
    /// it.
    /// </summary>
    public class DNSServerProxy : ServiceProxy
    {
        /// <summary>
        /// Posts the bare zone name string as the request body, not wrapped in an object. The
        /// request type argument is object, so the string is passed as an object. DeleteZone,
        /// SuspendZone, ResumeZone and the other single-name calls use the same body shape.
        /// </summary>
        public bool ZoneExists(string zoneName)
        {
            // RunSync is handed a lambda that starts the POST. This lets the synchronous method
            // produce its bool from the same request that ZoneExistsAsync awaits.
            ApiResponse<bool> result = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("DNSServer/ZoneExists"), zoneName));
            // The check comes before Data is read, so a failed call never returns a default value.
            // Without it, a server error would come back as false and look the same as "zone does
            // not exist".
            if (result.IsSuccess == false)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends the same endpoint and the same bare string as ZoneExists. If either one changes,
        /// both members of the pair must change together, or the sync and async forms will
        /// disagree.
        /// </summary>
        public async Task<bool> ZoneExistsAsync(string zoneName)
        {
            ApiResponse<bool> result =  await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("DNSServer/ZoneExists"), zoneName);
            if (result.IsSuccess == false)
                throw result.GetException();
            return result.Data;
        }

        public string[] GetZones()
        {
            // GetZones takes no input, so an empty anonymous object is posted as the body. It
            // still goes out as a POST, like every other call here.
            ApiResponse<string[]> result =  AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("DNSServer/GetZones"), new { }));
            if (result.IsSuccess == false)
                throw result.GetException();
            return result.Data;
        }

        public async Task<string[]> GetZonesAsync()
        {
            ApiResponse<string[]> result =  await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("DNSServer/GetZones"), new { });
            if (result.IsSuccess == false)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends zoneName, secondaryServers and notifyServers in one anonymous object. Its property
        /// names are taken from the parameter names, so renaming a parameter renames that property
        /// in the posted object.
        /// </summary>
        public void AddPrimaryZone(string zoneName, string[] secondaryServers, string[] notifyServers)
        {
            // Uses the non-generic overload because there is no result to return. Success is
            // judged only by IsSuccess, and the method completes silently when it is true.
            ApiResponse result =  AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/AddPrimaryZone"), new { zoneName, secondaryServers, notifyServers }));
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        public async Task AddPrimaryZoneAsync(string zoneName, string[] secondaryServers, string[] notifyServers)
        {
            ApiResponse result =  await SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/AddPrimaryZone"), new { zoneName, secondaryServers, notifyServers });
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        /// <summary>
        /// A secondary zone carries only a masterServers list, posted together with the zone name
        /// in a two-property object. UpdateSecondaryZone uses the same shape.
        /// </summary>
        public void AddSecondaryZone(string zoneName, string[] masterServers)
        {
            ApiResponse result =  AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/AddSecondaryZone"), new { zoneName, masterServers }));
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        public async Task AddSecondaryZoneAsync(string zoneName, string[] masterServers)
        {
            ApiResponse result =  await SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/AddSecondaryZone"), new { zoneName, masterServers });
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        /// <summary>
        /// Posts the same three-property shape as AddPrimaryZone, but to a different endpoint.
        /// Keeping the parameter names aligned between the add and update calls keeps the two
        /// payloads identical in shape.
        /// </summary>
        public void UpdatePrimaryZone(string zoneName, string[] secondaryServers, string[] notifyServers)
        {
            ApiResponse result =  AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/UpdatePrimaryZone"), new { zoneName, secondaryServers, notifyServers }));
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        public async Task UpdatePrimaryZoneAsync(string zoneName, string[] secondaryServers, string[] notifyServers)
        {
            ApiResponse result =  await SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/UpdatePrimaryZone"), new { zoneName, secondaryServers, notifyServers });
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        /// <summary>
        /// Mirrors AddSecondaryZone's zoneName/masterServers object and differs only in the
        /// endpoint path.
        /// </summary>
        public void UpdateSecondaryZone(string zoneName, string[] masterServers)
        {
            ApiResponse result =  AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/UpdateSecondaryZone"), new { zoneName, masterServers }));
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        public async Task UpdateSecondaryZoneAsync(string zoneName, string[] masterServers)
        {
            ApiResponse result =  await SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/UpdateSecondaryZone"), new { zoneName, masterServers });
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        /// <summary>
        /// DeleteZone, SuspendZone and ResumeZone each post only the zone name string and return
        /// nothing. A normal return means only that IsSuccess was true, not any particular outcome
        /// on the server.
        /// </summary>
        public void DeleteZone(string zoneName)
        {
            ApiResponse result =  AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/DeleteZone"), zoneName));
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        public async Task DeleteZoneAsync(string zoneName)
        {
            ApiResponse result =  await SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/DeleteZone"), zoneName);
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        public void SuspendZone(string zoneName)
        {
            ApiResponse result =  AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/SuspendZone"), zoneName));
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        public async Task SuspendZoneAsync(string zoneName)
        {
            ApiResponse result =  await SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/SuspendZone"), zoneName);
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        public void ResumeZone(string zoneName)
        {
            ApiResponse result =  AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/ResumeZone"), zoneName));
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        public async Task ResumeZoneAsync(string zoneName)
        {
            ApiResponse result =  await SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/ResumeZone"), zoneName);
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        /// <summary>
        /// Single-zone form of GetZoneStates. It posts the bare name and returns the DnsZoneState
        /// from Data unchanged.
        /// </summary>
        public DnsZoneState GetZoneState(string zoneName)
        {
            ApiResponse<DnsZoneState> result =  AsyncHelpers.RunSync(() => SendPostRequestAsync<DnsZoneState, object>(EnviromentHelper.GetUri("DNSServer/GetZoneState"), zoneName));
            if (result.IsSuccess == false)
                throw result.GetException();
            return result.Data;
        }

        public async Task<DnsZoneState> GetZoneStateAsync(string zoneName)
        {
            ApiResponse<DnsZoneState> result =  await SendPostRequestAsync<DnsZoneState, object>(EnviromentHelper.GetUri("DNSServer/GetZoneState"), zoneName);
            if (result.IsSuccess == false)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Posts the whole zoneNames array as the body, not wrapped in an object. It returns
        /// whatever DnsZoneStateEntry array comes back; this code does not match entries to names
        /// or check that the counts agree.
        /// </summary>
        public DnsZoneStateEntry[] GetZoneStates(string[] zoneNames)
        {
            ApiResponse<DnsZoneStateEntry[]> result =  AsyncHelpers.RunSync(() => SendPostRequestAsync<DnsZoneStateEntry[], object>(EnviromentHelper.GetUri("DNSServer/GetZoneStates"), zoneNames));
            if (result.IsSuccess == false)
                throw result.GetException();
            return result.Data;
        }

        public async Task<DnsZoneStateEntry[]> GetZoneStatesAsync(string[] zoneNames)
        {
            ApiResponse<DnsZoneStateEntry[]> result =  await SendPostRequestAsync<DnsZoneStateEntry[], object>(EnviromentHelper.GetUri("DNSServer/GetZoneStates"), zoneNames);
            if (result.IsSuccess == false)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends host, primaryNsServer and primaryPerson as separate properties beside zoneName.
        /// SetDnsSOARecord instead sends a whole DnsSOARecord under soaRec, so the two endpoints
        /// take different payload shapes.
        /// </summary>
        public void UpdateSoaRecord(string zoneName, string host, string primaryNsServer, string primaryPerson)
        {
            ApiResponse result =  AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/UpdateSoaRecord"), new { zoneName, host, primaryNsServer, primaryPerson }));
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        public async Task UpdateSoaRecordAsync(string zoneName, string host, string primaryNsServer, string primaryPerson)
        {
            ApiResponse result =  await SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/UpdateSoaRecord"), new { zoneName, host, primaryNsServer, primaryPerson });
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        /// <summary>
        /// Its result type is the same DnsSOARecord that SetDnsSOARecord accepts as soaRec. A
        /// record read here can therefore be changed and posted back through that method.
        /// </summary>
        public DnsSOARecord GetDnsSOARecord(string zoneName)
        {
            ApiResponse<DnsSOARecord> result =  AsyncHelpers.RunSync(() => SendPostRequestAsync<DnsSOARecord, object>(EnviromentHelper.GetUri("DNSServer/GetDnsSOARecord"), zoneName));
            if (result.IsSuccess == false)
                throw result.GetException();
            return result.Data;
        }

        public async Task<DnsSOARecord> GetDnsSOARecordAsync(string zoneName)
        {
            ApiResponse<DnsSOARecord> result =  await SendPostRequestAsync<DnsSOARecord, object>(EnviromentHelper.GetUri("DNSServer/GetDnsSOARecord"), zoneName);
            if (result.IsSuccess == false)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Wraps the record with the zone name as properties zoneName and soaRec. Renaming the
        /// soaRec parameter would rename the property in the posted object.
        /// </summary>
        public void SetDnsSOARecord(string zoneName, DnsSOARecord soaRec)
        {
            ApiResponse result =  AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/SetDnsSOARecord"), new { zoneName, soaRec }));
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        public async Task SetDnsSOARecordAsync(string zoneName, DnsSOARecord soaRec)
        {
            ApiResponse result =  await SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/SetDnsSOARecord"), new { zoneName, soaRec });
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        /// <summary>
        /// Returns DnsRecord values. ExportZoneRecords uses a different endpoint and returns
        /// ExportDnsRecord values instead, so the two results are distinct types.
        /// </summary>
        public DnsRecord[] GetZoneRecords(string zoneName)
        {
            ApiResponse<DnsRecord[]> result =  AsyncHelpers.RunSync(() => SendPostRequestAsync<DnsRecord[], object>(EnviromentHelper.GetUri("DNSServer/GetZoneRecords"), zoneName));
            if (result.IsSuccess == false)
                throw result.GetException();
            return result.Data;
        }

        public async Task<DnsRecord[]> GetZoneRecordsAsync(string zoneName)
        {
            ApiResponse<DnsRecord[]> result =  await SendPostRequestAsync<DnsRecord[], object>(EnviromentHelper.GetUri("DNSServer/GetZoneRecords"), zoneName);
            if (result.IsSuccess == false)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Posts only the zone name and returns nothing. Beyond IsSuccess, the caller gets no data
        /// about the transfer from this call.
        /// </summary>
        public void StartDnsServerZoneTransfer(string zoneName)
        {
            ApiResponse result =  AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/StartDnsServerZoneTransfer"), zoneName));
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        public async Task StartDnsServerZoneTransferAsync(string zoneName)
        {
            ApiResponse result =  await SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/StartDnsServerZoneTransfer"), zoneName);
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        /// <summary>
        /// AddZoneRecord and DeleteZoneRecord post one DnsRecord under the property name record.
        /// The plural forms post an array under records, because each property name follows its
        /// parameter name.
        /// </summary>
        public void AddZoneRecord(string zoneName, DnsRecord record)
        {
            ApiResponse result =  AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/AddZoneRecord"), new { zoneName, record }));
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        public async Task AddZoneRecordAsync(string zoneName, DnsRecord record)
        {
            ApiResponse result =  await SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/AddZoneRecord"), new { zoneName, record });
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        public void DeleteZoneRecord(string zoneName, DnsRecord record)
        {
            ApiResponse result =  AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/DeleteZoneRecord"), new { zoneName, record }));
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        public async Task DeleteZoneRecordAsync(string zoneName, DnsRecord record)
        {
            ApiResponse result =  await SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/DeleteZoneRecord"), new { zoneName, record });
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        /// <summary>
        /// Sends the whole records array in one request, so a single ApiResponse covers the batch.
        /// On failure, one exception is thrown; this code does not split the array or say which
        /// record failed.
        /// </summary>
        public void AddZoneRecords(string zoneName, DnsRecord[] records)
        {
            ApiResponse result =  AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/AddZoneRecords"), new { zoneName, records }));
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        public async Task AddZoneRecordsAsync(string zoneName, DnsRecord[] records)
        {
            ApiResponse result =  await SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/AddZoneRecords"), new { zoneName, records });
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        /// <summary>
        /// Same batch shape as AddZoneRecords, posted to the delete endpoint. An empty or null
        /// array is passed through as given, with no check here.
        /// </summary>
        public void DeleteZoneRecords(string zoneName, DnsRecord[] records)
        {
            ApiResponse result =  AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/DeleteZoneRecords"), new { zoneName, records }));
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        public async Task DeleteZoneRecordsAsync(string zoneName, DnsRecord[] records)
        {
            ApiResponse result =  await SendPostRequestAsync(EnviromentHelper.GetUri("DNSServer/DeleteZoneRecords"), new { zoneName, records });
            if (result.IsSuccess == false)
                throw result.GetException();
        }

        /// <summary>
        /// Returns Data as ExportDnsRecord[] after the IsSuccess check.
        /// </summary>
        public ExportDnsRecord[] ExportZoneRecords(string zoneName)
        {
            ApiResponse<ExportDnsRecord[]> result =  AsyncHelpers.RunSync(() => SendPostRequestAsync<ExportDnsRecord[], object>(EnviromentHelper.GetUri("DNSServer/ExportZoneRecords"), zoneName));
            if (result.IsSuccess == false)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaits the same endpoint and bare zone name body as ExportZoneRecords.
        /// </summary>
        public async Task<ExportDnsRecord[]> ExportZoneRecordsAsync(string zoneName)
        {
            ApiResponse<ExportDnsRecord[]> result =  await SendPostRequestAsync<ExportDnsRecord[], object>(EnviromentHelper.GetUri("DNSServer/ExportZoneRecords"), zoneName);
            if (result.IsSuccess == false)
                throw result.GetException();
            return result.Data;
        }
    }
}

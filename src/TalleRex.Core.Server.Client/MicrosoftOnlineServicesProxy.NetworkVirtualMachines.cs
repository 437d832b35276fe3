/*
 * Forwards requests about Azure diagnostic settings, network resources and virtual machines to a
 * remote service, one endpoint under the MicrosoftOnlineServices route per operation, and hands
 * the result back to the caller. Every operation comes as a pair: an async method that awaits
 * SendPostRequestAsync, and a blocking one that runs the same call through AsyncHelpers.RunSync.
 * Both check the response's IsSuccess flag and throw the exception the response builds when it is
 * false, so callers see a failed call only as a thrown exception. The methods hold no state of
 * their own and can be called in any order.
 */
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Base.BaseProxy;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using AzureAD = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using Compute = TalleRex.Providers.Base.MicrosoftOnlineServices.Compute;
using Network = TalleRex.Providers.Base.MicrosoftOnlineServices.Network;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        /// <summary>
        /// Fetches one diagnostic setting, picked by workspace id and setting name, by blocking on
        /// the same POST that GetDiagnosticSettingsByNameAsync makes; the endpoint path is written
        /// out in both methods, so a rename must change both strings.
        /// </summary>
        public AzureAD.DiagnosticSettingsModel GetDiagnosticSettingsByName(OrganizationO365Settings o365Settings, string workspaceId, string name)
        {
            // The three arguments travel together as one anonymous object, so the endpoint
            // receives a single body with the properties o365Settings, workspaceId and name rather
            // than separate parameters.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<AzureAD.DiagnosticSettingsModel, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDiagnosticSettingsByName"),
                new { o365Settings = o365Settings, workspaceId = workspaceId, name = name }));
            // A failed call never returns a partial model here: the caller either gets
            // response.Data or an exception.
            if (!response.IsSuccess)
            {
                // The exception comes from the response itself, so the thrown type and message
                // depend on what GetException builds from the failed reply.
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Awaitable form of GetDiagnosticSettingsByName, sending the same body to the same
        /// endpoint; prefer it in async code over wrapping the blocking one.
        /// </summary>
        public async Task<AzureAD.DiagnosticSettingsModel> GetDiagnosticSettingsByNameAsync(OrganizationO365Settings o365Settings, string workspaceId, string name)
        {
            // The second type argument is object because the body is an anonymous type, which has
            // no name that can be written as a type argument.
            var response = await SendPostRequestAsync<AzureAD.DiagnosticSettingsModel, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDiagnosticSettingsByName"),
                new { o365Settings = o365Settings, workspaceId = workspaceId, name = name });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Sends a create-or-update request and returns the diagnostic setting model that the
        /// endpoint sends back, waiting synchronously for the reply.
        /// </summary>
        public AzureAD.DiagnosticSettingsModel CreateOrUpdateDiagnosticSettings(OrganizationO365Settings o365Settings, AzureAD.CreateOrUpdateDiagnosticSettingsRequest request)
        {
            // The request object is nested under the property request next to o365Settings, not
            // sent at the top level of the body.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<AzureAD.DiagnosticSettingsModel, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateOrUpdateDiagnosticSettings"),
                new { o365Settings = o365Settings, request = request }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Awaitable form of CreateOrUpdateDiagnosticSettings with the same body shape and the same
        /// throw-on-failure rule.
        /// </summary>
        public async Task<AzureAD.DiagnosticSettingsModel> CreateOrUpdateDiagnosticSettingsAsync(OrganizationO365Settings o365Settings, AzureAD.CreateOrUpdateDiagnosticSettingsRequest request)
        {
            var response = await SendPostRequestAsync<AzureAD.DiagnosticSettingsModel, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateOrUpdateDiagnosticSettings"),
                new { o365Settings = o365Settings, request = request });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Removes a diagnostic setting and returns nothing; success is only signalled by the
        /// absence of an exception.
        /// </summary>
        public void DeleteDiagnosticSettings(OrganizationO365Settings o365Settings, string workspaceId, string name)
        {
            // Uses the non-generic SendPostRequestAsync because no data is read from the reply,
            // only its IsSuccess flag.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteDiagnosticSettings"),
                new { o365Settings = o365Settings, workspaceId = workspaceId, name = name }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        /// <summary>
        /// Awaitable form of DeleteDiagnosticSettings; the returned task faults with the response's
        /// exception when the call fails.
        /// </summary>
        public async Task DeleteDiagnosticSettingsAsync(OrganizationO365Settings o365Settings, string workspaceId, string name)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteDiagnosticSettings"),
                new { o365Settings = o365Settings, workspaceId = workspaceId, name = name });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        /// <summary>
        /// Lists network security groups for the tenant described by the settings, blocking until
        /// the POST finishes.
        /// </summary>
        public Network.AzureNetworkSecurityGroupItem[] GetNetworkSecurityGroups(OrganizationO365Settings o365Settings)
        {
            // Unlike the calls that take extra arguments, the settings object itself is the whole
            // body here, not wrapped in an object with an o365Settings property; the list
            // endpoints therefore expect a different body shape from the diagnostic and record-set
            // endpoints.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<Network.AzureNetworkSecurityGroupItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetNetworkSecurityGroups"),
                o365Settings));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Awaitable form of GetNetworkSecurityGroups; response.Data is returned as received, with
        /// no copying or filtering of the array.
        /// </summary>
        public async Task<Network.AzureNetworkSecurityGroupItem[]> GetNetworkSecurityGroupsAsync(OrganizationO365Settings o365Settings)
        {
            var response = await SendPostRequestAsync<Network.AzureNetworkSecurityGroupItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetNetworkSecurityGroups"),
                o365Settings);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Lists public IP addresses, sending the bare settings object as the body in the same way
        /// as the other list calls.
        /// </summary>
        public Network.AzurePublicIpAddressItem[] GetPublicIpAddresses(OrganizationO365Settings o365Settings)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<Network.AzurePublicIpAddressItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPublicIpAddresses"),
                o365Settings));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Awaitable form of GetPublicIpAddresses with identical endpoint and error handling.
        /// </summary>
        public async Task<Network.AzurePublicIpAddressItem[]> GetPublicIpAddressesAsync(OrganizationO365Settings o365Settings)
        {
            var response = await SendPostRequestAsync<Network.AzurePublicIpAddressItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPublicIpAddresses"),
                o365Settings);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Lists network interfaces through a blocking call on the shared POST helper.
        /// </summary>
        public Network.AzureNetworkInterfaceItem[] GetNetworkInterfaces(OrganizationO365Settings o365Settings)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<Network.AzureNetworkInterfaceItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetNetworkInterfaces"),
                o365Settings));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Awaitable form of GetNetworkInterfaces; keep its endpoint string equal to the blocking
        /// variant's.
        /// </summary>
        public async Task<Network.AzureNetworkInterfaceItem[]> GetNetworkInterfacesAsync(OrganizationO365Settings o365Settings)
        {
            var response = await SendPostRequestAsync<Network.AzureNetworkInterfaceItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetNetworkInterfaces"),
                o365Settings);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Lists application gateways; the pattern is the same as the other list calls, differing
        /// only in endpoint and element type.
        /// </summary>
        public Network.AzureApplicationGatewayItem[] GetApplicationGateways(OrganizationO365Settings o365Settings)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<Network.AzureApplicationGatewayItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetApplicationGateways"),
                o365Settings));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Awaitable form of GetApplicationGateways.
        /// </summary>
        public async Task<Network.AzureApplicationGatewayItem[]> GetApplicationGatewaysAsync(OrganizationO365Settings o365Settings)
        {
            var response = await SendPostRequestAsync<Network.AzureApplicationGatewayItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetApplicationGateways"),
                o365Settings);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Lists VPN gateways, blocking until the reply arrives and throwing if it is unsuccessful.
        /// </summary>
        public Network.AzureVpnGatewayItem[] GetVpnGateways(OrganizationO365Settings o365Settings)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<Network.AzureVpnGatewayItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetVpnGateways"),
                o365Settings));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Awaitable form of GetVpnGateways.
        /// </summary>
        public async Task<Network.AzureVpnGatewayItem[]> GetVpnGatewaysAsync(OrganizationO365Settings o365Settings)
        {
            var response = await SendPostRequestAsync<Network.AzureVpnGatewayItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetVpnGateways"),
                o365Settings);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Lists bastion hosts using the bare settings object as the body.
        /// </summary>
        public Network.AzureBastionHostItem[] GetBastionHosts(OrganizationO365Settings o365Settings)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<Network.AzureBastionHostItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetBastionHosts"),
                o365Settings));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Awaitable form of GetBastionHosts.
        /// </summary>
        public async Task<Network.AzureBastionHostItem[]> GetBastionHostsAsync(OrganizationO365Settings o365Settings)
        {
            var response = await SendPostRequestAsync<Network.AzureBastionHostItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetBastionHosts"),
                o365Settings);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Lists DNS zones; the record sets inside a zone are fetched separately through
        /// GetDnsZoneRecordSets.
        /// </summary>
        public Network.AzureDnsZoneItem[] GetDnsZones(OrganizationO365Settings o365Settings)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<Network.AzureDnsZoneItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDnsZones"),
                o365Settings));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Awaitable form of GetDnsZones.
        /// </summary>
        public async Task<Network.AzureDnsZoneItem[]> GetDnsZonesAsync(OrganizationO365Settings o365Settings)
        {
            var response = await SendPostRequestAsync<Network.AzureDnsZoneItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDnsZones"),
                o365Settings);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Fetches the record sets of one DNS zone, named by its resource group and zone name, so a
        /// caller would typically take both values from a zone returned by GetDnsZones.
        /// </summary>
        public Network.AzureDnsRecordSetItem[] GetDnsZoneRecordSets(OrganizationO365Settings o365Settings, string resourceGroupName, string zoneName)
        {
            // Here the settings go back inside an anonymous object because the resource group and
            // zone name must be sent alongside them.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<Network.AzureDnsRecordSetItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDnsZoneRecordSets"),
                new { o365Settings = o365Settings, resourceGroupName = resourceGroupName, zoneName = zoneName }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Awaitable form of GetDnsZoneRecordSets with the same three-property body.
        /// </summary>
        public async Task<Network.AzureDnsRecordSetItem[]> GetDnsZoneRecordSetsAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string zoneName)
        {
            var response = await SendPostRequestAsync<Network.AzureDnsRecordSetItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDnsZoneRecordSets"),
                new { o365Settings = o365Settings, resourceGroupName = resourceGroupName, zoneName = zoneName });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Lists virtual machines; the element type comes from the Compute namespace rather than
        /// Network, but the request follows the same list pattern.
        /// </summary>
        public Compute.AzureVirtualMachineItem[] GetVirtualMachines(OrganizationO365Settings o365Settings)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<Compute.AzureVirtualMachineItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetVirtualMachines"),
                o365Settings));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Awaitable form of GetVirtualMachines.
        /// </summary>
        public async Task<Compute.AzureVirtualMachineItem[]> GetVirtualMachinesAsync(OrganizationO365Settings o365Settings)
        {
            var response = await SendPostRequestAsync<Compute.AzureVirtualMachineItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetVirtualMachines"),
                o365Settings);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Fetches the extensions of one virtual machine, identified by resource group and VM name;
        /// no awaitable counterpart appears alongside it, so async callers must use this blocking
        /// call.
        /// </summary>
        public Compute.AzureVmExtensionItem[] GetVirtualMachineExtensions(OrganizationO365Settings o365Settings, string resourceGroupName, string vmName)
        {
            // The body carries o365Settings, resourceGroupName and vmName as one anonymous object,
            // mirroring the shape used for DNS record sets.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<Compute.AzureVmExtensionItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetVirtualMachineExtensions"),
                new { o365Settings = o365Settings, resourceGroupName = resourceGroupName, vmName = vmName }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            // Reached only when IsSuccess is true; the array in response.Data is handed to the
            // caller unchanged.
            return response.Data;
        }
    }
}

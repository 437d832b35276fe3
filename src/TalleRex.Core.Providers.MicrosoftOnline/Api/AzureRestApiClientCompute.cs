using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using Microsoft.Extensions.Http;
using Newtonsoft.Json;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Compute;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

/// <summary>
/// Azure Resource Manager client slice for 'TalleRex.Providers.Azure.Compute' (VMs, managed disks).
/// </summary>
public class AzureRestApiClientCompute(
    string tenantId,
    string subscriptionId,
    string tenantApplicationId,
    string tenantApplicationSecret,
    IHttpClientFactory httpClientFactory)
    : AzureRestApiClientBase(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
{
    /// <summary>
    /// Each resource provider pins its own api-version, so the VM and disk calls can move
    /// independently; changing one alters the JSON shape the matching model types must deserialize.
    /// </summary>
    private const string ApiVersionCompute = "2023-09-01";
    private const string ApiVersionDisks = "2023-04-02";

    /// <summary>
    /// Retrieves all virtual machines in the subscription.
    /// </summary>
    /// <returns>Array of <see cref="AzureVirtualMachineItem"/>.</returns>
    public AzureVirtualMachineItem[] GetVirtualMachines()
    {
        // Headers are fetched per call rather than cached on the instance, so each request picks
        // up whatever the base class currently returns.
        var headerParameters = GetRequiredHeaders();
        // The async request is wrapped in Task.Run and blocked on with .Result, keeping this
        // method synchronous; a failed request surfaces as an AggregateException here.
        var result = Task.Run(async () => await RequestManager.Get<AzureVirtualMachines>(
            $"/subscriptions/{SubscriptionId}/providers/Microsoft.Compute/virtualMachines?api-version={ApiVersionCompute}",
            "application/json", headerParameters)).Result;
        // A null response yields null despite the non-nullable array return type, so callers must
        // handle null as well as empty.
        return result?.Items;
    }

    /// <summary>
    /// Retrieves the current power state of a virtual machine from its instance view
    /// (the first status whose code starts with 'PowerState/').
    /// </summary>
    /// <param name="vmId">Full ARM resource ID of the virtual machine.</param>
    /// <returns>The power state's display status, else its code, or <see langword="null"/> when unavailable.</returns>
    public string? GetVirtualMachinePowerState(string vmId)
    {
        var headerParameters = GetRequiredHeaders();
        // vmId is used as the path prefix as given, so it must be a full ARM resource ID beginning
        // with a slash, not a bare name.
        var view = Task.Run(async () => await RequestManager.Get<VmInstanceView>(
            $"{vmId}/instanceView?api-version={ApiVersionCompute}",
            "application/json", headerParameters)).Result;
        // Only the first PowerState status is taken; statuses with a null code are skipped rather
        // than throwing in StartsWith.
        var status = view?.Statuses?.FirstOrDefault(s => s.Code != null && s.Code.StartsWith("PowerState/"));
        // Example: code "PowerState/running" with displayStatus "VM running" returns "VM running";
        // with no displayStatus it returns the raw code.
        return status?.DisplayStatus ?? status?.Code;
    }

    /// <summary>
    /// Retrieves the extensions installed on a specific virtual machine.
    /// </summary>
    /// <param name="resourceGroupName">Resource group name.</param>
    /// <param name="vmName">Virtual machine name.</param>
    /// <returns>Array of <see cref="AzureVmExtensionItem"/>.</returns>
    public AzureVmExtensionItem[] GetVirtualMachineExtensions(string resourceGroupName, string vmName)
    {
        var headerParameters = GetRequiredHeaders();
        var result = Task.Run(async () => await RequestManager.Get<AzureVirtualMachineExtensions>(
            $"/subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.Compute/virtualMachines/{vmName}/extensions?api-version={ApiVersionCompute}",
            "application/json", headerParameters)).Result;
        return result?.Items;
    }

    /// <summary>
    /// Retrieves all managed disks in the subscription.
    /// </summary>
    /// <returns>Array of <see cref="AzureManagedDiskItem"/>.</returns>
    public AzureManagedDiskItem[] GetManagedDisks()
    {
        var headerParameters = GetRequiredHeaders();
        var result = Task.Run(async () => await RequestManager.Get<AzureManagedDisks>(
            $"/subscriptions/{SubscriptionId}/providers/Microsoft.Compute/disks?api-version={ApiVersionDisks}",
            "application/json", headerParameters)).Result;
        return result?.Items;
    }

    // Minimal ARM virtual machine instance-view shape — only the fields the power-state lookup consumes.

    private class VmInstanceView
    {
        [JsonProperty("statuses")]
        public System.Collections.Generic.List<VmInstanceViewStatus>? Statuses { get; set; }
    }

    private class VmInstanceViewStatus
    {
        [JsonProperty("code")]
        public string? Code { get; set; }

        [JsonProperty("displayStatus")]
        public string? DisplayStatus { get; set; }
    }
}

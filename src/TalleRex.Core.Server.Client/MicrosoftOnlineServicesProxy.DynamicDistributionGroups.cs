/*
 * Forwards reads and updates of dynamic distribution group delegation, message approval and email
 * options, plus Azure AD, managed and Intune device queries and removals, to server endpoints
 * under MicrosoftOnlineServices. Every method builds its URI with EnviromentHelper.GetUri, posts a
 * body through the inherited SendPostRequestAsync, and throws the exception from GetException when
 * IsSuccess is false; methods with a result then return Data. Most operations come as an awaitable
 * form and a blocking form that wraps the same call in AsyncHelpers.RunSync, and both forms of a
 * pair post to the same path with the same body. These methods hold no state of their own, so they
 * can be called in any order.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.Server.Client;

/// <summary>
/// Microsoft OnlineServices proxy class
/// </summary>
public partial class MicrosoftOnlineServicesProxy : ServiceProxy
{

    #region Exchange DynamicDistributionGroup

    /// <summary>
    /// Get Exchange DynamicDistributionGroup 
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="identity"></param>
    /// <returns></returns>
    public async Task<ExchangeOnlineDynamicDistributionGroupDelegation> GetDynamicDistributionGroupDelegationAsync(ExchangeOnlineCredentials credentials, string identity)
    {
        // The anonymous object takes its property names from the variable names, so the body
        // carries fields named credentials and identity; renaming either parameter changes the
        // request shape the server must accept.
        var response = await SendPostRequestAsync<ExchangeOnlineDynamicDistributionGroupDelegation, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDynamicDistributionGroupDelegation"), new { credentials, identity });
        // A failed response is never handed back: the exception from GetException is thrown
        // instead, so callers only ever see Data from a successful call.
        if (!response.IsSuccess) throw response.GetException();
        // Data is returned as received, with no further checks on its content.
        return response.Data;
    }

    /// <summary>
    /// Get Exchange DynamicDistributionGroup recipients
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="identity"></param>
    /// <returns></returns>
    public async Task<DynamicDistributionGroupRecipient[]> GetDynamicDistributionGroupRecipientsAsync(ExchangeOnlineCredentials credentials, string identity)
    {
        // This async form and GetDynamicDistributionGroupRecipients below share the endpoint path
        // and body, so a change to one has to be mirrored in the other.
        var response = await SendPostRequestAsync<DynamicDistributionGroupRecipient[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDynamicDistributionGroupRecipients"), new { credentials, identity });
        if (!response.IsSuccess) throw response.GetException();
        // The recipient array from a successful response is passed straight through.
        return response.Data;
    }

    /// <summary>
    /// Get Exchange DynamicDistributionGroup recipients synchronous
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="identity"></param>
    /// <returns></returns>
    public DynamicDistributionGroupRecipient[] GetDynamicDistributionGroupRecipients(ExchangeOnlineCredentials credentials, string identity)
    {
        // AsyncHelpers.RunSync runs the same POST as the async method and hands back its response,
        // so the caller waits for the request instead of receiving a task.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<DynamicDistributionGroupRecipient[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDynamicDistributionGroupRecipients"), new { credentials, identity }));
        // The failure check is the same as in the async form, so both forms throw the exception
        // from GetException in the same case.
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    /// <summary>
    /// Update Exchange DynamicDistributionGroup
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="group"></param>
    /// <returns></returns>
    public async Task<bool> UpdateDynamicDistributionGroupDelegationAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupDelegation group)
    {
        // The delegation object is posted under the key group, taken from the parameter name, next
        // to credentials.
        var response = await SendPostRequestAsync<bool, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateDynamicDistributionGroupDelegation"), new { credentials, group });
        if (!response.IsSuccess) throw response.GetException();
        // Data is the server's bool: a successful response carrying false is returned as false
        // rather than thrown, so callers must check the value as well as handle exceptions.
        return response.Data;
    }

    /// <summary>
    /// Update Exchange DynamicDistributionGroup synchronous
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="group"></param>
    /// <returns></returns>
    public bool UpdateDynamicDistributionGroupDelegation(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupDelegation group)
    {
        // Blocking twin of UpdateDynamicDistributionGroupDelegationAsync; path and body keys must
        // stay identical to it.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateDynamicDistributionGroupDelegation"), new { credentials, group }));
        if (!response.IsSuccess) throw response.GetException();
        // Returns the same bool the async form would, including false on a successful response.
        return response.Data;
    }

    #endregion

    #region Approval

    /// <summary>
    /// Get Exchange DynamicDistributionGroup  Message Approval
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="identity"></param>
    /// <returns></returns>
    public async Task<ExchangeOnlineDynamicDistributionGroupMessageApproval> GetDynamicDistributionGroupMessageApprovalAsync(ExchangeOnlineCredentials credentials, string identity)
    {
        // Reads the message approval settings for one group, addressed by identity, from its own
        // endpoint.
        var response = await SendPostRequestAsync<ExchangeOnlineDynamicDistributionGroupMessageApproval, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDynamicDistributionGroupMessageApproval"), new { credentials, identity });
        if (!response.IsSuccess) throw response.GetException();
        // The approval object from a successful response is passed straight through.
        return response.Data;
    }

    /// <summary>
    /// Get Exchange DynamicDistributionGroup  Message Approval synchronous
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="identity"></param>
    /// <returns></returns>
    public ExchangeOnlineDynamicDistributionGroupMessageApproval GetDynamicDistributionGroupMessageApproval(ExchangeOnlineCredentials credentials, string identity)
    {
        // Same request as the async approval read, run through AsyncHelpers.RunSync so the result
        // comes back on the calling thread.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineDynamicDistributionGroupMessageApproval, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDynamicDistributionGroupMessageApproval"), new { credentials, identity }));
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    /// <summary>
    /// Update Exchange DynamicDistributionGroup Message Approval
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="group"></param>
    /// <returns></returns>
    public async Task<bool> UpdateDynamicDistributionGroupMessageApprovalAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupMessageApproval group)
    {
        // The approval object travels under the key group, so the server reads it from the same
        // field name as in the delegation update.
        var response = await SendPostRequestAsync<bool, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateDynamicDistributionGroupMessageApproval"), new { credentials, group });
        if (!response.IsSuccess) throw response.GetException();
        // A false Data on a successful response is returned, not raised, so a false result and an
        // exception are separate outcomes.
        return response.Data;
    }

    /// <summary>
    /// Update Exchange DynamicDistributionGroup Message Approval synchronous
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="group"></param>
    /// <returns></returns>
    public bool UpdateDynamicDistributionGroupMessageApproval(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupMessageApproval group)
    {
        // Blocking form of the approval update; path and body keys must match
        // UpdateDynamicDistributionGroupMessageApprovalAsync.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateDynamicDistributionGroupMessageApproval"), new { credentials, group }));
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    #endregion

    #region Email Options

    /// <summary>
    /// Get Exchange DynamicDistributionGroup Email options
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="identity"></param>
    /// <returns></returns>
    public async Task<ExchangeOnlineDynamicDistributionGroupEmailOptions> GetDynamicDistributionGroupEmailOptionsAsync(ExchangeOnlineCredentials credentials, string identity)
    {
        // Reads the email options for the group named by identity, posted with credentials in one
        // body.
        var response = await SendPostRequestAsync<ExchangeOnlineDynamicDistributionGroupEmailOptions, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDynamicDistributionGroupEmailOptions"), new { credentials, identity });
        if (!response.IsSuccess) throw response.GetException();
        // The options object from a successful response is passed straight through.
        return response.Data;
    }

    /// <summary>
    /// Get Exchange DynamicDistributionGroup Email options synchronous
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="identity"></param>
    /// <returns></returns>
    public ExchangeOnlineDynamicDistributionGroupEmailOptions GetDynamicDistributionGroupEmailOptions(ExchangeOnlineCredentials credentials, string identity)
    {
        // Runs the email options read through AsyncHelpers.RunSync with the same path and body as
        // the async form.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineDynamicDistributionGroupEmailOptions, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDynamicDistributionGroupEmailOptions"), new { credentials, identity }));
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    /// <summary>
    /// Update Exchange DynamicDistributionGroup Email Options
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="group"></param>
    /// <returns></returns>
    public async Task<bool> UpdateDynamicDistributionGroupEmailOptionsAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupEmailOptions group)
    {
        // The options object is posted under the key group, matching the other update calls in
        // this file.
        var response = await SendPostRequestAsync<bool, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateDynamicDistributionGroupEmailOptions"), new { credentials, group });
        if (!response.IsSuccess) throw response.GetException();
        // Returns the server's bool, which may be false even though no exception was thrown.
        return response.Data;
    }

    /// <summary>
    /// Update Exchange DynamicDistributionGroup Email Options synchronous
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="group"></param>
    /// <returns></returns>
    public bool UpdateDynamicDistributionGroupEmailOptions(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupEmailOptions group)
    {
        // Blocking form of the email options update; keep it in step with
        // UpdateDynamicDistributionGroupEmailOptionsAsync.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateDynamicDistributionGroupEmailOptions"), new { credentials, group }));
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    #endregion

    #region AzureAD Devices


    /// <summary>
    /// Get a list of all devices in Azure AD tenant.
    /// </summary>
    /// <param name="o365Setting"></param>
    /// <returns></returns>
    public AadDevice[] GetAllDevices(OrganizationO365Settings o365Setting)
    {
        // Unlike the Exchange calls, the settings object itself is the body rather than being
        // wrapped in an anonymous object, so its own properties become the top-level fields the
        // endpoint reads.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<AadDevice[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllDevices"), o365Setting));
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    /// <summary>
    /// Get a list of all devices in Azure AD tenant.
    /// </summary>
    /// <param name="o365Setting"></param>
    /// <returns></returns>
    public async Task<AadDevice[]> GetAllDevicesAsync(OrganizationO365Settings o365Setting)
    {
        // Posts the settings object unwrapped, exactly as GetAllDevices does, so both forms send
        // the same body.
        var response = await SendPostRequestAsync<AadDevice[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllDevices"), o365Setting);
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    /// <summary>
    /// Update the managed device owner type.
    /// </summary>
    /// <param name="settings"></param>
    /// <param name="id"></param>
    /// <param name="ownerType"></param>
    /// <returns></returns>
    public void UpdateManagedDeviceOwnerType(OrganizationO365Settings settings, string id, AadManagedDeviceOwnerType ownerType)
    {
        // No result type is named for the request and RunSync is given ApiResponse as its type
        // argument; only IsSuccess is read, so returning normally is the only sign of success.
        var response = AsyncHelpers.RunSync<ApiResponse>(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateManagedDeviceOwnerType"), new { settings, id, ownerType }));
        // With no Data to return, this check is all that tells a failed update apart from a
        // successful one.
        if (!response.IsSuccess) throw response.GetException();
    }

    /// <summary>
    /// Update the managed device owner type.
    /// </summary>
    /// <param name="settings"></param>
    /// <param name="id"></param>
    /// <param name="ownerType"></param>
    /// <returns></returns>
    public async Task UpdateManagedDeviceOwnerTypeAsync(OrganizationO365Settings settings, string id, AadManagedDeviceOwnerType ownerType)
    {
        // The body carries three fields named settings, id and ownerType, taken from the parameter
        // names.
        var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateManagedDeviceOwnerType"), new { settings, id, ownerType });
        if (!response.IsSuccess) throw response.GetException();
    }

    /// <summary>
    /// Get list of all AzureAdManagedDevice
    /// </summary>
    /// <param name="settings"></param>
    /// <returns></returns>
    public AadManagedDevice[] GetAllManagedDevices(OrganizationO365Settings settings)
    {
        // The settings object is again the whole body, and the result is typed as AadManagedDevice
        // elements.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<AadManagedDevice[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllManagedDevices"), settings));
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    /// <summary>
    /// Get list of all AzureAdManagedDevice
    /// </summary>
    /// <param name="settings"></param>
    /// <returns></returns>
    public async Task<AadManagedDevice[]> GetAllManagedDevicesAsync(OrganizationO365Settings settings)
    {
        // Same path and unwrapped body as GetAllManagedDevices.
        var response = await SendPostRequestAsync<AadManagedDevice[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllManagedDevices"), settings);
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    /// <summary>
    /// Posts the settings object as the whole body, like GetAllManagedDevices, but calls the
    /// GetManagedDevices endpoint and returns ManagedDeviceInfo elements instead of
    /// AadManagedDevice.
    /// </summary>
    public ManagedDeviceInfo[] GetManagedDevices(OrganizationO365Settings settings)
    {
        // Runs the request through AsyncHelpers.RunSync so the array comes back on the calling
        // thread.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ManagedDeviceInfo[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetManagedDevices"), settings));
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    /// <summary>
    /// Awaitable form of GetManagedDevices with the same path and body.
    /// </summary>
    public async Task<ManagedDeviceInfo[]> GetManagedDevicesAsync(OrganizationO365Settings settings)
    {
        var response = await SendPostRequestAsync<ManagedDeviceInfo[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetManagedDevices"), settings);
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    /// <summary>
    /// Sends deviceId and objectId together in one body; with no result, a normal return means the
    /// server reported success.
    /// </summary>
    public void DeleteManagedDevice(OrganizationO365Settings settings, string deviceId, string objectId)
    {
        // ApiResponse is named as the RunSync type argument because the request itself names no
        // result type.
        var response = AsyncHelpers.RunSync<ApiResponse>(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteManagedDevice"), new { settings, deviceId, objectId }));
        if (!response.IsSuccess) throw response.GetException();
    }

    /// <summary>
    /// Awaitable form of DeleteManagedDevice; the task completes without a value once the success
    /// check passes.
    /// </summary>
    public async Task DeleteManagedDeviceAsync(OrganizationO365Settings settings, string deviceId, string objectId)
    {
        var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteManagedDevice"), new { settings, deviceId, objectId });
        if (!response.IsSuccess) throw response.GetException();
    }

    /// <summary>
    /// Takes a single identifier posted under the key azureAdDeviceId, unlike the deviceId and
    /// objectId pair that DeleteManagedDevice sends.
    /// </summary>
    public void DeleteIntuneManagedDevice(OrganizationO365Settings settings, string azureAdDeviceId)
    {
        // Blocking request against the DeleteIntuneManagedDevice endpoint; only the success flag
        // is inspected.
        var response = AsyncHelpers.RunSync<ApiResponse>(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteIntuneManagedDevice"), new { settings, azureAdDeviceId }));
        if (!response.IsSuccess) throw response.GetException();
    }

    /// <summary>
    /// Awaitable form of DeleteIntuneManagedDevice with the same path and body.
    /// </summary>
    public async Task DeleteIntuneManagedDeviceAsync(OrganizationO365Settings settings, string azureAdDeviceId)
    {
        var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteIntuneManagedDevice"), new { settings, azureAdDeviceId });
        if (!response.IsSuccess) throw response.GetException();
    }

    /// <summary>
    /// The settings travel under the key o365Settings rather than settings as in the device calls
    /// above, because the key comes from the parameter name; the server answers with a bool.
    /// </summary>
    public bool OffboardMdeDevice(OrganizationO365Settings o365Settings, string aadDeviceId)
    {
        // The request type argument is dynamic, so the anonymous body is accepted as is.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/OffboardMdeDevice"), new { o365Settings, aadDeviceId }));
        if (!response.IsSuccess) throw response.GetException();
        // A successful response may still carry false, which is returned rather than thrown.
        return response.Data;
    }

    /// <summary>
    /// Awaitable form of OffboardMdeDevice; body keys o365Settings and aadDeviceId must match it.
    /// </summary>
    public async Task<bool> OffboardMdeDeviceAsync(OrganizationO365Settings o365Settings, string aadDeviceId)
    {
        var response = await SendPostRequestAsync<bool, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/OffboardMdeDevice"), new { o365Settings, aadDeviceId });
        if (!response.IsSuccess) throw response.GetException();
        // Returns the server's bool from the successful response unchanged.
        return response.Data;
    }
    #endregion
}

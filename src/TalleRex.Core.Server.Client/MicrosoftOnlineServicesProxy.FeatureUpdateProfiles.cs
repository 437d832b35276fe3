/*
 * Sends Windows update ring, feature update profile, Exchange Online, device registration and
 * directory role operations to a remote service as HTTP POST requests, each to its own path under
 * "MicrosoftOnlineServices/". Every operation comes as a pair: a blocking method that runs the
 * request through AsyncHelpers.RunSync, and an awaitable method that posts the same URI and body.
 * The body is either an anonymous object wrapping several arguments or a single credentials or
 * settings object posted as is. A response whose IsSuccess is false is turned into the exception
 * from GetException; otherwise Data is returned, or nothing for operations without a result. No
 * state is held between calls.
 */
namespace TalleRex.Core.Server.Client;

using System;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;

public partial class MicrosoftOnlineServicesProxy : ServiceProxy
{
  /// <summary>
  /// Blocks the calling thread until the POST completes. The anonymous object's property names,
  /// settings and azureAdDeviceId, give the request body its shape, so they must match the
  /// asynchronous twin below and the endpoint.
  /// </summary>
  public DeviceUpdateRingState[] GetDeviceUpdateRingStates(OrganizationO365Settings settings, string azureAdDeviceId)
  {
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<DeviceUpdateRingState[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDeviceUpdateRingStates"), new
    {
	settings = settings,
	azureAdDeviceId = azureAdDeviceId,
    }));
    // Data is read only after this check, so a failed call reaches the caller as an exception
    // rather than as a null or empty array.
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  /// <summary>
  /// Awaitable form of the call above with the same path and body; a change to either must be made
  /// in both methods. A failure is thrown inside the task and surfaces where the caller awaits it.
  /// </summary>
  public async Task<DeviceUpdateRingState[]> GetDeviceUpdateRingStatesAsync(OrganizationO365Settings settings, string azureAdDeviceId)
  {
    var apiResponse = await SendPostRequestAsync<DeviceUpdateRingState[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDeviceUpdateRingStates"), new
    {
	settings = settings,
	azureAdDeviceId = azureAdDeviceId,
    });
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  /// <summary>
  /// Posts the whole profile object nested under "profile" and passes back the string from Data
  /// unchanged; its meaning is decided by the endpoint.
  /// </summary>
  public string SetWindowsFeatureUpdateProfile(OrganizationO365Settings settings, WindowsFeatureUpdateProfile profile)
  {
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetWindowsFeatureUpdateProfile"), new
    {
	settings = settings,
	profile = profile,
    }));
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  /// <summary>
  /// Asynchronous twin of SetWindowsFeatureUpdateProfile; the body keys settings and profile must
  /// stay the same in both.
  /// </summary>
  public async Task<string> SetWindowsFeatureUpdateProfileAsync(OrganizationO365Settings settings, WindowsFeatureUpdateProfile profile)
  {
    var apiResponse = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetWindowsFeatureUpdateProfile"), new
    {
	settings = settings,
	profile = profile,
    });
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  /// <summary>
  /// Uses the non-generic SendPostRequestAsync, so there is no Data to return and only IsSuccess is
  /// checked. The profile and group ids are sent as given, with no empty or null check here.
  /// </summary>
  public void AssignWindowsFeatureUpdateProfile(OrganizationO365Settings settings, string profileId, string groupId)
  {
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/AssignWindowsFeatureUpdateProfile"), new
    {
	settings = settings,
	profileId = profileId,
	groupId = groupId,
    }));
    // Without this throw a failed assignment would return normally and look like a success.
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
  }

  /// <summary>
  /// Awaitable form of AssignWindowsFeatureUpdateProfile; completion of the task without an
  /// exception is the only sign of success.
  /// </summary>
  public async Task AssignWindowsFeatureUpdateProfileAsync(OrganizationO365Settings settings, string profileId, string groupId)
  {
    var apiResponse = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/AssignWindowsFeatureUpdateProfile"), new
    {
	settings = settings,
	profileId = profileId,
	groupId = groupId,
    });
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
  }

  /// <summary>
  /// Same pattern as the assignment call: the outcome is signalled only by returning or throwing.
  /// </summary>
  public void DeleteWindowsFeatureUpdateProfile(OrganizationO365Settings settings, string profileId)
  {
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteWindowsFeatureUpdateProfile"), new
    {
	settings = settings,
	profileId = profileId,
    }));
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
  }

  public async Task DeleteWindowsFeatureUpdateProfileAsync(OrganizationO365Settings settings, string profileId)
  {
    var apiResponse = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteWindowsFeatureUpdateProfile"), new
    {
	settings = settings,
	profileId = profileId,
    });
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
  }

  /// <summary>
  /// Authenticates with Exchange Online credentials rather than the organization settings used by
  /// the device and role calls, and nests them under "credentials" beside mailboxName.
  /// </summary>
  public ExchangeOnlineMailboxUsageLimitOnly GetExchangeOnlineMailboxUsageAndLimitOnly(ExchangeOnlineCredentials credentials, string mailboxName)
  {
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineMailboxUsageLimitOnly, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetExchangeOnlineMailboxUsageAndLimitOnly"), new
    {
	credentials = credentials,
	mailboxName = mailboxName,
    }));
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  public async Task<ExchangeOnlineMailboxUsageLimitOnly> GetExchangeOnlineMailboxUsageAndLimitOnlyAsync(ExchangeOnlineCredentials credentials, string mailboxName)
  {
    var apiResponse = await SendPostRequestAsync<ExchangeOnlineMailboxUsageLimitOnly, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetExchangeOnlineMailboxUsageAndLimitOnly"), new
    {
	credentials = credentials,
	mailboxName = mailboxName,
    });
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  /// <summary>
  /// Here the credentials object itself is the request body, not wrapped in an anonymous object, so
  /// the endpoint receives the credentials' own fields at the top level instead of a "credentials"
  /// key.
  /// </summary>
  public ExchangeOnlineRMSTemplate[] GetRMSTemplate(ExchangeOnlineCredentials credentials)
  {
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineRMSTemplate[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRMSTemplate"), credentials));
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  /// <summary>
  /// Asynchronous twin of GetRMSTemplate, posting the same bare credentials body.
  /// </summary>
  public async Task<ExchangeOnlineRMSTemplate[]> GetRMSTemplateAsync(ExchangeOnlineCredentials credentials)
  {
    var apiResponse = await SendPostRequestAsync<ExchangeOnlineRMSTemplate[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRMSTemplate"), credentials);
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  /// <summary>
  /// Follows the same bare-credentials body as GetRMSTemplate; only the path and the element type
  /// of the returned array differ.
  /// </summary>
  public ExchangeOnlineOMEConfiguration[] GetOMEConfiguration(ExchangeOnlineCredentials credentials)
  {
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineOMEConfiguration[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetOMEConfiguration"), credentials));
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  public async Task<ExchangeOnlineOMEConfiguration[]> GetOMEConfigurationAsync(ExchangeOnlineCredentials credentials)
  {
    var apiResponse = await SendPostRequestAsync<ExchangeOnlineOMEConfiguration[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetOMEConfiguration"), credentials);
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  /// <summary>
  /// Same shape again: credentials as the whole body, an array from Data on success.
  /// </summary>
  public ExchangeOnlineDataClassification[] GetDataClassification(ExchangeOnlineCredentials credentials)
  {
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineDataClassification[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDataClassification"), credentials));
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  public async Task<ExchangeOnlineDataClassification[]> GetDataClassificationAsync(ExchangeOnlineCredentials credentials)
  {
    var apiResponse = await SendPostRequestAsync<ExchangeOnlineDataClassification[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDataClassification"), credentials);
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  /// <summary>
  /// The settings object is posted bare as the body, unlike SetDeviceRegistrationQuota below, which
  /// nests the same kind of settings under a "settings" key next to its argument.
  /// </summary>
  public DeviceRegistrationServicePolicy GetADDDeviceRegistrationServicePolicy(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings o365Setting)
  {
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<DeviceRegistrationServicePolicy, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetADDDeviceRegistrationServicePolicy"), o365Setting));
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  /// <summary>
  /// Awaitable form with the same path and bare settings body.
  /// </summary>
  public async Task<DeviceRegistrationServicePolicy> GetADDDeviceRegistrationServicePolicyAsync(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings o365Setting)
  {
    var apiResponse = await SendPostRequestAsync<DeviceRegistrationServicePolicy, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetADDDeviceRegistrationServicePolicy"), o365Setting);
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  /// <summary>
  /// The quota is passed through without any range check, so zero or a negative number is sent
  /// exactly as given and only the endpoint decides whether to accept it.
  /// </summary>
  public void SetDeviceRegistrationQuota(OrganizationO365Settings settings, int quota)
  {
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetDeviceRegistrationQuota"), new
    {
	settings = settings,
	quota = quota,
    }));
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
  }

  /// <summary>
  /// Asynchronous twin; returns a plain Task because the call yields no data beyond success or
  /// failure.
  /// </summary>
  public async Task SetDeviceRegistrationQuotaAsync(OrganizationO365Settings settings, int quota)
  {
    var apiResponse = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetDeviceRegistrationQuota"), new
    {
	settings = settings,
	quota = quota,
    });
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
  }

  /// <summary>
  /// The role is identified by a Guid that goes into the body under "roleObjectId" next to the
  /// settings.
  /// </summary>
  public MsolRoleMember[] GetAADRoleMembersById(OrganizationO365Settings settings, Guid roleObjectId)
  {
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<MsolRoleMember[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAADRoleMembersById"), new
    {
	settings = settings,
	roleObjectId = roleObjectId,
    }));
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  public async Task<MsolRoleMember[]> GetAADRoleMembersByIdAsync(OrganizationO365Settings settings, Guid roleObjectId)
  {
    var apiResponse = await SendPostRequestAsync<MsolRoleMember[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAADRoleMembersById"), new
    {
	settings = settings,
	roleObjectId = roleObjectId,
    });
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  /// <summary>
  /// GetRoleAssignmentInstances and GetRoleAssignmentInstancesSimple take the same arguments and
  /// return the same type; only the endpoint path differs, so the path chosen here decides which
  /// server-side operation runs.
  /// </summary>
  public EntraRoleAssignment[] GetRoleAssignmentInstances(OrganizationO365Settings settings, string userPrincipalId)
  {
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<EntraRoleAssignment[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRoleAssignmentInstances"), new
    {
	settings = settings,
	userPrincipalId = userPrincipalId,
    }));
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  /// <summary>
  /// Awaitable form posting the same settings and userPrincipalId body to the same path.
  /// </summary>
  public async Task<EntraRoleAssignment[]> GetRoleAssignmentInstancesAsync(OrganizationO365Settings settings, string userPrincipalId)
  {
    var apiResponse = await SendPostRequestAsync<EntraRoleAssignment[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRoleAssignmentInstances"), new
    {
	settings = settings,
	userPrincipalId = userPrincipalId,
    });
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  /// <summary>
  /// Same body as GetRoleAssignmentInstances but a different path, so the two methods must not be
  /// merged without checking both endpoints.
  /// </summary>
  public EntraRoleAssignment[] GetRoleAssignmentInstancesSimple(OrganizationO365Settings settings, string userPrincipalId)
  {
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<EntraRoleAssignment[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRoleAssignmentInstancesSimple"), new
    {
	settings = settings,
	userPrincipalId = userPrincipalId,
    }));
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  /// <summary>
  /// Asynchronous twin of GetRoleAssignmentInstancesSimple; like every other method here, it throws
  /// on failure and returns Data otherwise.
  /// </summary>
  public async Task<EntraRoleAssignment[]> GetRoleAssignmentInstancesSimpleAsync(OrganizationO365Settings settings, string userPrincipalId)
  {
    var apiResponse = await SendPostRequestAsync<EntraRoleAssignment[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRoleAssignmentInstancesSimple"), new
    {
	settings = settings,
	userPrincipalId = userPrincipalId,
    });
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }
}

/*
 * Forwards Microsoft 365 backup operations to server endpoints under the MicrosoftOnlineServices
 * route, covering backup packages, service app status, billing, policy reactivation, policy and
 * unit changes, bulk jobs, inclusion rules and deactivation. Each one is an HTTP POST through the
 * inherited SendPostRequestAsync. Apart from the lone GetAzureBackupPackageAsync, each operation
 * comes as a blocking and an asynchronous pair that share the same endpoint and body. Every method
 * throws the exception built from an unsuccessful response and otherwise returns the response
 * Data, and no state is kept here beyond what ServiceProxy supplies.
 */
namespace TalleRex.Core.Server.Client;

using System.Net.Http;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Base.BaseProxy.Helpers;

public partial class MicrosoftOnlineServicesProxy : ServiceProxy
{
    /// <summary>
    /// The settings object itself is the request body, with no wrapper around it, unlike the
    /// methods further down that bundle several arguments into one anonymous object.
    /// </summary>
    public async Task<AzureBackupPackage> GetAzureBackupPackageAsync(OrganizationO365Settings o365Settings)
    { 
        // The first type argument is the type the response Data is read as; the second is object,
        // so both the plain settings and the anonymous bodies used below fit the same call.
        var response = await SendPostRequestAsync<AzureBackupPackage, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureBackupPackage"), o365Settings, autoLog: true);

        // A failed response is never handed back to the caller; the exception from
        // response.GetException is thrown instead, so callers must catch rather than inspect a
        // status.
        if (!response.IsSuccess)
            throw response.GetException();

        // The null-forgiving operator only silences the nullable warning; if a successful response
        // carries no Data, null still reaches the caller.
        return response.Data!;
    }

	/// <summary>
	/// Calls the GetMicrosoft365BackupPackage route but reads the answer into the same
	/// AzureBackupPackage type as GetAzureBackupPackageAsync, so both routes must answer in a shape
	/// that type can hold.
	/// </summary>
	public AzureBackupPackage GetMicrosoft365BackupPackage(OrganizationO365Settings o365Settings)
	{
        // Blocking form: the same asynchronous send is run through AsyncHelpers.RunSync and its
        // result is used directly, so the calling thread waits for the whole HTTP round trip.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<AzureBackupPackage, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMicrosoft365BackupPackage"), o365Settings, autoLog: true));

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }

	/// <summary>
	/// Asynchronous twin of GetMicrosoft365BackupPackage with the same route, body and error
	/// handling, so a change to one should be mirrored in the other.
	/// </summary>
	public async Task<AzureBackupPackage> GetMicrosoft365BackupPackageAsync(OrganizationO365Settings o365Settings)
	{
        var response = await SendPostRequestAsync<AzureBackupPackage, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMicrosoft365BackupPackage"), o365Settings, autoLog: true);

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }

	/// <summary>
	/// Reads the result of the GetM365BackupServiceAppStatus route into M365BackupServiceAppStatus,
	/// sending only the settings object as the body.
	/// </summary>
	public M365BackupServiceAppStatus GetM365BackupServiceAppStatus(OrganizationO365Settings o365Settings)
	{
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<M365BackupServiceAppStatus, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetM365BackupServiceAppStatus"), o365Settings, autoLog: true));

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }

	/// <summary>
	/// Awaitable form of GetM365BackupServiceAppStatus that does not block the caller while the
	/// request runs.
	/// </summary>
	public async Task<M365BackupServiceAppStatus> GetM365BackupServiceAppStatusAsync(OrganizationO365Settings o365Settings)
	{
        var response = await SendPostRequestAsync<M365BackupServiceAppStatus, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetM365BackupServiceAppStatus"), o365Settings, autoLog: true);

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }

	/// <summary>
	/// Posts the settings to the EnableM365BackupBilling route; the reactivation methods below read
	/// their answer into the same M365BackupOnboardingResult type.
	/// </summary>
	public M365BackupOnboardingResult EnableM365BackupBilling(OrganizationO365Settings o365Settings)
	{
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<M365BackupOnboardingResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/EnableM365BackupBilling"), o365Settings, autoLog: true));

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }

	/// <summary>
	/// Asynchronous form of EnableM365BackupBilling with the same route and body.
	/// </summary>
	public async Task<M365BackupOnboardingResult> EnableM365BackupBillingAsync(OrganizationO365Settings o365Settings)
	{
        var response = await SendPostRequestAsync<M365BackupOnboardingResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/EnableM365BackupBilling"), o365Settings, autoLog: true);

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }

	/// <summary>
	/// Same body and result type as EnableM365BackupBilling; only the route differs, here
	/// ReactivateM365BackupPolicies.
	/// </summary>
	public M365BackupOnboardingResult ReactivateM365BackupPolicies(OrganizationO365Settings o365Settings)
	{
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<M365BackupOnboardingResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/ReactivateM365BackupPolicies"), o365Settings, autoLog: true));

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }

	/// <summary>
	/// Awaitable form of ReactivateM365BackupPolicies.
	/// </summary>
	public async Task<M365BackupOnboardingResult> ReactivateM365BackupPoliciesAsync(OrganizationO365Settings o365Settings)
	{
        var response = await SendPostRequestAsync<M365BackupOnboardingResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/ReactivateM365BackupPolicies"), o365Settings, autoLog: true);

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }

	/// <summary>
	/// The anonymous body takes its member names from the variable names, so renaming a parameter
	/// renames the field the server receives and can break binding on the server side.
	/// </summary>
	public M365BackupPolicyChangeResult CreateM365BackupPolicy(OrganizationO365Settings o365Settings, string workloadName, string displayName, string[] resourceIds)
	{
        // No argument is checked before sending; null or empty strings and arrays go to the server
        // as they are.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<M365BackupPolicyChangeResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateM365BackupPolicy"), new { o365Settings, workloadName, displayName, resourceIds }, autoLog: true));

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }

	/// <summary>
	/// Asynchronous form of CreateM365BackupPolicy, sending the same four named members.
	/// </summary>
	public async Task<M365BackupPolicyChangeResult> CreateM365BackupPolicyAsync(OrganizationO365Settings o365Settings, string workloadName, string displayName, string[] resourceIds)
	{
        var response = await SendPostRequestAsync<M365BackupPolicyChangeResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateM365BackupPolicy"), new { o365Settings, workloadName, displayName, resourceIds }, autoLog: true);

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }

	/// <summary>
	/// Resources to add and units to remove travel together in one request, as two separate fields,
	/// addResourceIds and removeUnitIds, alongside the workload and policy id.
	/// </summary>
	public M365BackupPolicyChangeResult UpdateM365BackupPolicyUnits(OrganizationO365Settings o365Settings, string workloadName, string policyId, string[] addResourceIds, string[] removeUnitIds)
	{
        // Both arrays are passed on unchecked, so an empty or null list on either side is left for
        // the server to interpret.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<M365BackupPolicyChangeResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateM365BackupPolicyUnits"), new { o365Settings, workloadName, policyId, addResourceIds, removeUnitIds }, autoLog: true));

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }

	/// <summary>
	/// Awaitable form of UpdateM365BackupPolicyUnits with the same five-member body.
	/// </summary>
	public async Task<M365BackupPolicyChangeResult> UpdateM365BackupPolicyUnitsAsync(OrganizationO365Settings o365Settings, string workloadName, string policyId, string[] addResourceIds, string[] removeUnitIds)
	{
        var response = await SendPostRequestAsync<M365BackupPolicyChangeResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateM365BackupPolicyUnits"), new { o365Settings, workloadName, policyId, addResourceIds, removeUnitIds }, autoLog: true);

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }

	/// <summary>
	/// Unlike CreateM365BackupPolicy, this body carries both a policyId and a displayName next to
	/// the resource ids, while the result type stays M365BackupPolicyChangeResult.
	/// </summary>
	public M365BackupPolicyChangeResult BulkProtectM365BackupUnits(OrganizationO365Settings o365Settings, string workloadName, string policyId, string displayName, string[] resourceIds)
	{
        // Blocks the caller through AsyncHelpers.RunSync for the duration of the bulk request.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<M365BackupPolicyChangeResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/BulkProtectM365BackupUnits"), new { o365Settings, workloadName, policyId, displayName, resourceIds }, autoLog: true));

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }

	/// <summary>
	/// Asynchronous form of BulkProtectM365BackupUnits.
	/// </summary>
	public async Task<M365BackupPolicyChangeResult> BulkProtectM365BackupUnitsAsync(OrganizationO365Settings o365Settings, string workloadName, string policyId, string displayName, string[] resourceIds)
	{
        var response = await SendPostRequestAsync<M365BackupPolicyChangeResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/BulkProtectM365BackupUnits"), new { o365Settings, workloadName, policyId, displayName, resourceIds }, autoLog: true);

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }

	/// <summary>
	/// Asks about a bulk job by jobId within a workload and policy; although it only reads, it
	/// still goes out as a POST with the settings inside the body, like every other call here.
	/// </summary>
	public M365BackupPolicyChangeResult GetM365BackupBulkJobStatus(OrganizationO365Settings o365Settings, string workloadName, string policyId, string jobId)
	{
        // The answer is read as M365BackupPolicyChangeResult, the same type the bulk and
        // unit-change methods return.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<M365BackupPolicyChangeResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetM365BackupBulkJobStatus"), new { o365Settings, workloadName, policyId, jobId }, autoLog: true));

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }

	/// <summary>
	/// Awaitable form of GetM365BackupBulkJobStatus.
	/// </summary>
	public async Task<M365BackupPolicyChangeResult> GetM365BackupBulkJobStatusAsync(OrganizationO365Settings o365Settings, string workloadName, string policyId, string jobId)
	{
        var response = await SendPostRequestAsync<M365BackupPolicyChangeResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetM365BackupBulkJobStatus"), new { o365Settings, workloadName, policyId, jobId }, autoLog: true);

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }

	/// <summary>
	/// The expression string is forwarded untouched; nothing here parses or checks it before it
	/// reaches the CreateM365BackupInclusionRule route.
	/// </summary>
	public M365BackupRuleResult CreateM365BackupInclusionRule(OrganizationO365Settings o365Settings, string workloadName, string policyId, string expression)
	{
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<M365BackupRuleResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateM365BackupInclusionRule"), new { o365Settings, workloadName, policyId, expression }, autoLog: true));

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }

	/// <summary>
	/// Asynchronous form of CreateM365BackupInclusionRule.
	/// </summary>
	public async Task<M365BackupRuleResult> CreateM365BackupInclusionRuleAsync(OrganizationO365Settings o365Settings, string workloadName, string policyId, string expression)
	{
        var response = await SendPostRequestAsync<M365BackupRuleResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateM365BackupInclusionRule"), new { o365Settings, workloadName, policyId, expression }, autoLog: true);

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }

	/// <summary>
	/// The body holds only the settings, workload and policy id, and the answer comes back as
	/// M365BackupPolicyChangeResult.
	/// </summary>
	public M365BackupPolicyChangeResult DeactivateM365BackupPolicy(OrganizationO365Settings o365Settings, string workloadName, string policyId)
	{
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<M365BackupPolicyChangeResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeactivateM365BackupPolicy"), new { o365Settings, workloadName, policyId }, autoLog: true));

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }

	/// <summary>
	/// Awaitable form of DeactivateM365BackupPolicy.
	/// </summary>
	public async Task<M365BackupPolicyChangeResult> DeactivateM365BackupPolicyAsync(OrganizationO365Settings o365Settings, string workloadName, string policyId)
	{
        var response = await SendPostRequestAsync<M365BackupPolicyChangeResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeactivateM365BackupPolicy"), new { o365Settings, workloadName, policyId }, autoLog: true);

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }

	/// <summary>
	/// Adds ruleId to the members sent by CreateM365BackupInclusionRule, and both rule methods read
	/// their answer into M365BackupRuleResult.
	/// </summary>
	public M365BackupRuleResult UpdateM365BackupInclusionRule(OrganizationO365Settings o365Settings, string workloadName, string policyId, string ruleId, string expression)
	{
        // Like the other blocking methods, the thread waits here until the POST completes or its
        // failure is thrown.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<M365BackupRuleResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateM365BackupInclusionRule"), new { o365Settings, workloadName, policyId, ruleId, expression }, autoLog: true));

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }

	/// <summary>
	/// Asynchronous form of UpdateM365BackupInclusionRule with the same route and five-member body.
	/// </summary>
	public async Task<M365BackupRuleResult> UpdateM365BackupInclusionRuleAsync(OrganizationO365Settings o365Settings, string workloadName, string policyId, string ruleId, string expression)
	{
        var response = await SendPostRequestAsync<M365BackupRuleResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateM365BackupInclusionRule"), new { o365Settings, workloadName, policyId, ruleId, expression }, autoLog: true);

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }
}

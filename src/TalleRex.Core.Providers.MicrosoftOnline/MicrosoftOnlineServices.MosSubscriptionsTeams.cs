/*
 * Connects organization settings to a Partner Center subscription client and to a Teams PowerShell
 * runspace helper. The subscription methods check the tenant id, delegate to
 * PartnerCenterApiClientSubscriptions.Value, log any failure, and rethrow it through Throw or as a
 * BusinessErrorException. The Teams methods open a TeamsRunspaceHelper inside a using block and
 * run Get-CsOnlineUser. Each returned PSObject goes through ConvertWithPolicies, and users whose
 * SIP address contains their own id without dashes are filtered out. GetTeamsRunspaceHelper copies
 * UseDedicatedProcessesForPowerShell into the shared _teamsRunspaceCache before it creates each
 * helper.
 */
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Core.Providers.MicrosoftOnline.TeamsRunspacesHelpers;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;
using System.Management.Automation;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using System.Management.Automation.Runspaces;
using System.Text.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline;

public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices
{
    /// <summary>
    /// Returns an empty list without calling Partner Center when the settings carry no tenant id.
    /// Failures are logged and rethrown through Throw, including a FormatException from new
    /// Guid(AccountId) when AccountId is not a GUID string.
    /// </summary>
    public async Task<List<MosSubscription>> GetMosSubscriptionsSimplify(OrganizationO365Settings settings, bool activeSubscriptionsOnly)
    {
        try
        {
            var result = new List<MosSubscription>();
            if (!settings.TenantId.HasValue)
                return result;

            // The client's objects are changed in place: any subscription with an empty Payer is
            // given the account's own id as payer before it is added.
            foreach (var f in await PartnerCenterApiClientSubscriptions.Value.GetMosSubscriptionsSimplify(settings.TenantId.Value, activeSubscriptionsOnly))
            {
                if (f.Payer == Guid.Empty)
                    f.Payer = new Guid(AccountId);
                result.Add(f);
            }
            return result;
        }
        catch (Exception e)
        {
            Log.WriteError("GetMosSubscriptionsSimplify", e);
            throw Throw(e);
        }
    }

    /// <summary>
    /// Each subscription is wrapped in a MosSubscriptionExtra. Subscriptions with ProductType
    /// "Software" skip the SKU lookup. Every other subscription makes one synchronous request to
    /// its SkuUri inside the Select. For a missing tenant id the method returns an empty list.
    /// </summary>
    public async Task<List<MosSubscriptionExtra>> GetMosSubscriptionsExtra(OrganizationO365Settings settings)
    {
        var result = new List<MosSubscriptionExtra>();
        try
        {
            if (settings.TenantId.HasValue)
            {
                var subs = await GetMosSubscriptions(settings, null);
                result = subs.Select(s =>
                {
                    var r = new MosSubscriptionExtra(s);
                    // This is an ordinal, case-sensitive comparison, so any other casing of
                    // "Software" still gets the SKU lookup.
                    if (s.ProductType == "Software")
                        return r;
                    try
                    {
                        // Any failure in this lookup is swallowed by the empty catch, so that
                        // subscription is still returned and its SkuId is left unchanged. A
                        // missing dynamicAttributes object also throws here and is swallowed the
                        // same way.
                        var msi = PartnerCenterRestApiClientNewCommerce.Value
                            .GetObjectByUri<Newtonsoft.Json.Linq.JObject>(r.SkuUri);

                        // Only new-commerce offer ids take provisioningId from dynamicAttributes;
                        // every other offer gets an empty SkuId.
                        r.SkuId = O365Offer.OfferIdIsNewCommerce(r.OfferId)
                            ? msi.Value<Newtonsoft.Json.Linq.JObject>("dynamicAttributes").Value<string>("provisioningId")
                            : string.Empty;
                    }
                    catch
                    {
                        // ignored
                    }

                    return r;
                }).ToList();
            }
            return result;
        }
        catch (Exception e)
        {
            Log.WriteError("GetMosSubscriptionsExtra", e);
            throw Throw(e);
        }
    }

    /// <summary>
    /// A missing tenant id logs a warning and returns normally, so the caller sees no difference
    /// from a placed order. Errors are not passed through Throw. They are wrapped in a
    /// BusinessErrorException with code "CreateOrder" and the original message.
    /// </summary>
    public async Task CreatMosOrder(OrganizationO365Settings settings, O365Offer offer, int quantity)
    {
        try
        {
            var tenantId = settings.TenantId;
            if (tenantId == null)
            {
                Log.WriteWarning("Tenant Id is NULL");
                return;
            }

            Log.WriteInfo("OfferUri: " + offer.OfferUrl + "\r\nFriendlyName: " + offer.DisplayName);

            await PartnerCenterApiClientSubscriptions.Value.CreateOrder(tenantId.Value, offer, quantity);
        }
        catch (Exception e)
        {
            Log.WriteError("CreatMosSubscription", e);
            throw new BusinessErrorException(
                new BusinessError
                {
                    Message = e.Message,
                    Code = "CreateOrder"
                });
        }
    }

    public async Task CancelPendingOrders(string tenantId)
    {
        try
        {
            // A null tenant id makes this a silent no-op; an empty string is still forwarded.
            if (tenantId != null)
                await PartnerCenterApiClientSubscriptions.Value.CancelPendingOrders(tenantId);
        }
        catch (Exception e)
        {
            Log.WriteError("CancelPendingOrders. tenantId=" + tenantId, e);
            throw Throw(e);
        }
    }

    public async Task CancelOrder(string tenantId, string orderId)
    {
        try
        {
            // Only tenantId is checked here; orderId is passed through as given, even when null.
            if (tenantId != null)
                await PartnerCenterApiClientSubscriptions.Value.CancelOrder(tenantId, orderId);
        }
        catch (Exception e)
        {
            Log.WriteError("CancelOrder. tenantId=" + tenantId + ", orderId=" + orderId, e);
            throw Throw(e);
        }
    }

    public async Task SuspendSubscription(Guid tenantId, string subscriptionId)
    {
        try
        {
            // There is no tenant guard here because a Guid cannot be null, so Guid.Empty is
            // forwarded unchanged.
            await PartnerCenterApiClientSubscriptions.Value.SuspendSubscription(tenantId, subscriptionId);
        }
        catch (Exception e)
        {
            Log.WriteError($"SuspendSubscription. tenantId={tenantId}, subscriptionId={subscriptionId}", e);
            throw Throw(e);
        }
    }

    public async Task UnsuspendSubscription(Guid tenantId, string subscriptionId)
    {
        try
        {
            await PartnerCenterApiClientSubscriptions.Value.UnsuspendSubscription(tenantId, subscriptionId);
        }
        catch (Exception e)
        {
            Log.WriteError($"UnsuspendSubscription. tenantId={tenantId}, subscriptionId={subscriptionId}", e);
            throw Throw(e);
        }
    }

    /// <summary>
    /// Without a tenant id nothing happens apart from the start and end log lines.
    /// </summary>
    public async Task UpdateSubscriptionQuantity(OrganizationO365Settings settings, string subscriptionId,
        int quantity, SubscriptionStateAction subscriptionAction, int maxAllowedValue)
    {
        Log.WriteStart("UpdateSubscriptionQuantity");
        try
        {
            if (settings.TenantId != null)
            {
                // A negative maxAllowedValue turns the limit off. For example, max 10 with
                // quantity 11 throws, while max -1 with quantity 500 proceeds. The exception
                // thrown here is caught by the catch below and wrapped again there.
                if (maxAllowedValue >= 0 && quantity > maxAllowedValue)
                    throw new BusinessErrorException(new BusinessError
                    {
                        Message = $"Quantity {quantity} is greater than max allowed value {maxAllowedValue}",
                        Code = "UpdateSubscriptionQuantity"
                    });

                await PartnerCenterApiClientSubscriptions.Value.UpdateSubscriptionById(settings.TenantId.Value,
                    subscriptionId, quantity, subscriptionAction);

                Log.WriteWarning("UpdateSubscriptionQuantity finished");
            }
        }
        catch (Exception exception)
        {
            Log.WriteError("UpdateSubscriptionQuantity", exception);

            // A numeric Partner Center code found anywhere in the exception chain is mapped to a
            // business error code. Otherwise the generic "UpdateSubscriptionQuantity" code is
            // used, and the message is kept in both cases.
            var partnerCenterErrorCode = FindPartnerCenterErrorCode(exception);
            throw new BusinessErrorException(new BusinessError
            {
                Code = partnerCenterErrorCode != null
                    ? PartnerCenterErrorCodes.ToBusinessErrorCode(partnerCenterErrorCode.Value)
                    : "UpdateSubscriptionQuantity",
                Message = exception.Message
            });
        }
        finally
        {
            Log.WriteEnd("UpdateSubscriptionQuantity");
        }
    }

    /// <summary>
    /// Walks the InnerException chain outward-first. At each level it returns the code of an
    /// HttpRequestExceptionExt that has one. For an AggregateException it searches each
    /// InnerExceptions entry recursively and returns the first code found. For example, an
    /// AggregateException wrapping an IOException and an HttpRequestExceptionExt with code 42
    /// yields 42. Returns null when no level carries a code.
    /// </summary>
    private static int? FindPartnerCenterErrorCode(Exception exception)
    {
        for (var ex = exception; ex != null; ex = ex.InnerException)
        {
            if (ex is HttpRequestExceptionExt httpRequestExceptionExt && httpRequestExceptionExt.PartnerCenterErrorCode != null)
                return httpRequestExceptionExt.PartnerCenterErrorCode.Value;

            if (ex is AggregateException aggregateException)
            {
                foreach (var e in aggregateException.InnerExceptions)
                {
                    var errorCode = FindPartnerCenterErrorCode(e);
                    if (errorCode != null)
                        return errorCode;
                }
            }
        }

        return null;
    }

    private MicrosoftGraphApiClientTeams GetGraphClientTeams(string tenantId)
    {
        // A new Graph client is built on every call from the tenant application id and secret;
        // nothing is cached here.
        return new MicrosoftGraphApiClientTeams(TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, tenantId);
    }

    /// <summary>
    /// Failures do not escape this method. Errors in the inner call's result are merged into result
    /// by AddErrors. Exceptions from opening or using the runspace are added to result instead of
    /// being thrown.
    /// </summary>
    public BoolResult CreateOrUpdateTeamsPolicies(string tenantId, TeamsUserPlan plan)
    {
        var result = new BoolResult { IsSuccess = true };
        Log.WriteStart("CreateOrUpdateTeamsPolicies");
        try
        {
            // The helper is disposed before the end of the operation is logged, even when the
            // inner call fails.
            using (var helper = GetTeamsRunspaceHelper(tenantId))
            {
                AddErrors(CreateOrUpdateTeamsPolicies(helper, plan), result);
            }
        }
        catch (Exception e)
        {
            result.AddError(e.Message, e);
            Log.WriteInfo("CreateOrUpdateTeamsPolicies", e);
        }
        Log.WriteEnd("CreateOrUpdateTeamsPolicies");
        return result;
    }

    /// <summary>
    /// Without an Identity parameter, Get-CsOnlineUser lists users across the tenant. There is no
    /// catch here, so runspace failures reach the caller.
    /// </summary>
    public TeamsUser[] GetTeamsUsers(string tenantId)
    {
        using (var helper = GetTeamsRunspaceHelper(tenantId))
        {
            var cmd = new Command("Get-CsOnlineUser");

            return helper.ExecuteShellCommandWithException(cmd)
                .Select(ConvertWithPolicies)
                .Where(user => !string.IsNullOrEmpty(user.SipAddress) &&
                               !user.SipAddress.Contains(
                                   user.Identity.Replace("-", "", StringComparison.InvariantCultureIgnoreCase),
                                   StringComparison.InvariantCultureIgnoreCase))
                .ToArray();
        }
    }

    /// <summary>
    /// ConvertTo maps the plain properties first. Each of the five policy properties, when
    /// non-null, is then serialized to JSON and read back as a UserPolicyDefinition to keep only
    /// its Name. IgnoreCycles stops System.Text.Json from failing on reference loops inside
    /// PowerShell objects. Default deserialization matches property names case-sensitively, so Name
    /// must match the JSON key's casing or it stays null.
    /// </summary>
    private static TeamsUser ConvertWithPolicies(PSObject o)
    {
        var user = o.ConvertTo<TeamsUser>();

        #region UserPolicyDefinition

        if (o.Properties["TeamsCallingPolicy"].Value != null)
        {
            var policyJson = JsonSerializer.Serialize(o.Properties["TeamsCallingPolicy"].Value,
              new JsonSerializerOptions
              {
                  ReferenceHandler = System.Text.Json.Serialization.ReferenceHandler.IgnoreCycles
              });

            var policy = JsonSerializer.Deserialize<UserPolicyDefinition>(policyJson);
            user.TeamsCallingPolicy = policy.Name;
        }
        if (o.Properties["TeamsEmergencyCallingPolicy"].Value != null)
        {
            var policyJson = JsonSerializer.Serialize(o.Properties["TeamsEmergencyCallingPolicy"].Value,
              new JsonSerializerOptions
              {
                  ReferenceHandler = System.Text.Json.Serialization.ReferenceHandler.IgnoreCycles
              });

            var policy = JsonSerializer.Deserialize<UserPolicyDefinition>(policyJson);
            user.TeamsEmergencyCallingPolicy = policy.Name;
        }
        if (o.Properties["TenantDialPlan"].Value != null)
        {
            var policyJson = JsonSerializer.Serialize(o.Properties["TenantDialPlan"].Value,
              new JsonSerializerOptions
              {
                  ReferenceHandler = System.Text.Json.Serialization.ReferenceHandler.IgnoreCycles
              });

            var policy = JsonSerializer.Deserialize<UserPolicyDefinition>(policyJson);
            user.TenantDialPlan = policy.Name;
        }
        if (o.Properties["OnlineVoiceRoutingPolicy"].Value != null)
        {
            var policyJson = JsonSerializer.Serialize(o.Properties["OnlineVoiceRoutingPolicy"].Value,
              new JsonSerializerOptions
              {
                  ReferenceHandler = System.Text.Json.Serialization.ReferenceHandler.IgnoreCycles
              });

            var policy = JsonSerializer.Deserialize<UserPolicyDefinition>(policyJson);
            user.OnlineVoiceRoutingPolicy = policy.Name;
        }
        if (o.Properties["TeamsEmergencyCallRoutingPolicy"].Value != null)
        {
            var policyJson = JsonSerializer.Serialize(o.Properties["TeamsEmergencyCallRoutingPolicy"].Value,
              new JsonSerializerOptions
              {
                  ReferenceHandler = System.Text.Json.Serialization.ReferenceHandler.IgnoreCycles
              });

            var policy = JsonSerializer.Deserialize<UserPolicyDefinition>(policyJson);
            user.TeamsEmergencyCallRoutingPolicy = policy.Name;
        }
        #endregion

        return user;
    }

    private TeamsRunspaceHelper GetTeamsRunspaceHelper(string tenantId)
    {
        // The shared cache's flag is overwritten before every helper is created, so the current
        // setting governs the runspace the new helper uses.
        _teamsRunspaceCache.UseDedicatedProcessesForPowerShell = UseDedicatedProcessesForPowerShell;

        // Teams runspaces authenticate with the application certificate, whereas the Graph client
        // above uses the client secret.
        return new TeamsRunspaceHelper(tenantId, TalleRexTenantApplicationClientId, MsolTenantApplicationClientCertificate, _teamsRunspaceCache, HttpClientFactory);
    }

    public TeamsUser[] GetTeamsUser(string tenantId, string userPrincipalName, string objectId)
    {
        using (var helper = GetTeamsRunspaceHelper(tenantId))
        {
            var cmd = new Command("Get-CsOnlineUser");

            // A non-empty objectId takes precedence over the user principal name as the identity.
            cmd.Parameters.Add(IdentityControlCategory, string.IsNullOrEmpty(objectId) ? userPrincipalName : objectId);

            // The result is still an array and may be empty when the only match is filtered out by
            // its SIP address.
            return helper.ExecuteShellCommandWithException(cmd)
                .Select(ConvertWithPolicies)
                .Where(user => !string.IsNullOrEmpty(user.SipAddress) &&
                               !user.SipAddress.Contains(user.ObjectId.ToString().Replace("-", "", StringComparison.InvariantCultureIgnoreCase),
                                   StringComparison.InvariantCultureIgnoreCase))
                .ToArray();
        }
    }

    public TeamsUser GetTeamsUserGeneralSettings(string tenantId, string userPrincipalName, string azureObjectId)
    {
        using (var runspaceHelper = GetTeamsRunspaceHelper(tenantId))
        {
            // The same runspace helper serves both the user lookup and the plan fill, and it is
            // disposed only after both have finished.
            return GetTeamsUserGeneralSettingsInternal(userPrincipalName, azureObjectId, runspaceHelper);
        }
    }

    /// <summary>
    /// Runs the same lookup and filter as GetTeamsUser but keeps only the first match, returning
    /// null when nothing survives the filter.
    /// </summary>
    private static TeamsUser GetTeamsUserGeneralSettingsInternal(string userPrincipalName, string azureObjectId, TeamsRunspaceHelper runspaceHelper)
    {
        var cmd = new Command("Get-CsOnlineUser");

        cmd.Parameters.Add(IdentityControlCategory, string.IsNullOrEmpty(azureObjectId) ? userPrincipalName : azureObjectId);

        var user = runspaceHelper.ExecuteShellCommandWithException(cmd)
            .Select(ConvertWithPolicies)
            .Where(u => !string.IsNullOrEmpty(u.SipAddress) && !u.SipAddress.Contains(u.ObjectId.ToString().Replace("-", "", StringComparison.InvariantCultureIgnoreCase),
                               StringComparison.InvariantCultureIgnoreCase))
            .ToArray()
            .FirstOrDefault();

        if (user != null)
        {
            // The plan is filled through the caller's open runspace, so this method must run
            // before that helper is disposed.
            user.TeamsUserPlan = new TeamsUserPlan();
            FillTeamsUserPlan(runspaceHelper, user, user.TeamsUserPlan);
        }

        return user;
    }
}

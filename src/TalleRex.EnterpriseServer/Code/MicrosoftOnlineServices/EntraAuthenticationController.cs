using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// Entra ID sign-in settings of a tenant (security defaults, the system-preferred MFA policy) and its users'
/// authentication methods, through the provider. A help-desk check of a caller's identity (a two-way phone call or the
/// authenticator app) is recorded per account among the organization's settings rows, so the page can show how long
/// ago the user was last verified.
/// </summary>
public class EntraAuthenticationController : MicrosoftOnlineSatelliteBase, IEntraAuthenticationController
{
    internal const string VerificationsSettingsName = "EntraUserVerifications";
    internal const string MfaClientSecretSettingsName = "EntraMfaClientSecret";
    private readonly Tasks.ITaskManager _taskManager;

    public EntraAuthenticationController(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs,
        Tasks.ITaskManager taskManager) : base(db, security, orgs)
    {
        _taskManager = taskManager;
    }

    /// <summary>One account's last verification.</summary>
    public sealed class Verification
    {
        public DateTime At { get; set; }
        public UserVerificationMethod Method { get; set; }
        public string? SessionId { get; set; }
    }

    /// <summary>The secret of the Azure MFA application of the tenant, kept with the organization.</summary>
    public sealed class MfaClientSecret
    {
        public string? Secret { get; set; }
    }

    public bool SecurityDefaultsEnabled(int itemId) =>
        Proxy(itemId).GetSecurityDefaultsPolicy(O365Settings(itemId))?.IsEnabled ?? false;

    public void UpdateSecurityDefaultsEnabled(int itemId, bool isEnabled)
    {
        var settings = O365Settings(itemId);
        var proxy = Proxy(itemId);
        var policy = proxy.GetSecurityDefaultsPolicy(settings) ?? new SecurityDefaultsPolicy();
        policy.IsEnabled = isEnabled;
        proxy.UpdateSecurityDefaultsPolicy(settings, policy);
        _taskManager.WriteInfo(AuditSource, "UPDATE_SECURITY_DEFAULTS", itemId.ToString(global::System.Globalization.CultureInfo.InvariantCulture), $"Enabled: {isEnabled}");
    }

    public SystemPreferredMfaPolicy GetSystemPreferredMfaPolicy(int itemId) =>
        Proxy(itemId).GetSystemPreferredMfaPolicy(O365Settings(itemId));

    public void UpdateSystemPreferredMfaPolicy(int itemId, SystemPreferredMfaPolicy policy)
    {
        ArgumentNullException.ThrowIfNull(policy);
        Proxy(itemId).UpdateSystemPreferredMfaPolicy(O365Settings(itemId), policy);
    }

    /// <summary>The user must be one of the organization's accounts.</summary>
    private void DemandUser(int orgItemId, string userPrincipalName)
    {
        OrgItem(orgItemId);
        if (string.IsNullOrWhiteSpace(userPrincipalName) || !Db.ExchangeAccounts.Any(a => a.ItemID == orgItemId && a.UserPrincipalName == userPrincipalName))
            throw new InvalidOperationException($"{userPrincipalName} is not a user of organization {orgItemId}.");
    }

    private Task Run(int orgItemId, string userPrincipalName, Action<TalleRex.Core.Server.Client.MicrosoftOnlineServicesProxy, TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings> action)
    {
        DemandUser(orgItemId, userPrincipalName);
        action(Proxy(orgItemId), O365Settings(orgItemId));
        return Task.CompletedTask;
    }

    public Task<AuthMethod[]> GetUserAuthMethods(int orgItemId, string userPrincipalName)
    {
        DemandUser(orgItemId, userPrincipalName);
        return Task.FromResult(Proxy(orgItemId).GetUserAuthMethods(O365Settings(orgItemId), userPrincipalName) ?? []);
    }

    public Task<EmailAuthMethod> CreateEmailAuthMethod(int orgItemId, string userPrincipalName, string emailAddress)
    {
        DemandUser(orgItemId, userPrincipalName);
        if (string.IsNullOrWhiteSpace(emailAddress) || !emailAddress.Contains('@'))
            throw new ArgumentException("An email address is required.", nameof(emailAddress));
        return Task.FromResult(Proxy(orgItemId).CreateEmailAuthMethod(O365Settings(orgItemId), userPrincipalName, emailAddress.Trim()));
    }

    public Task DeleteEmailAuthMethod(int orgItemId, string userPrincipalName, string emailMethodId) =>
        Run(orgItemId, userPrincipalName, (p, s) => p.DeleteEmailAuthMethod(s, userPrincipalName, emailMethodId));

    public Task<PhoneAuthMethod> CreatePhoneAuthMethod(int orgItemId, string userPrincipalName, string phoneNumber, AuthPhoneType phoneType)
    {
        DemandUser(orgItemId, userPrincipalName);
        if (string.IsNullOrWhiteSpace(phoneNumber))
            throw new ArgumentException("A phone number is required.", nameof(phoneNumber));
        return Task.FromResult(Proxy(orgItemId).CreatePhoneAuthMethod(O365Settings(orgItemId), userPrincipalName, phoneNumber.Trim(), phoneType));
    }

    public Task DeletePhoneAuthMethod(int orgItemId, string userPrincipalName, string phoneMethodId) =>
        Run(orgItemId, userPrincipalName, (p, s) => p.DeletePhoneAuthMethod(s, userPrincipalName, phoneMethodId));

    public Task PhoneAuthMethodEnableSmsSignIn(int orgItemId, string userPrincipalName, string phoneMethodId) =>
        Run(orgItemId, userPrincipalName, (p, s) => p.PhoneAuthMethodEnableSmsSignIn(s, userPrincipalName, phoneMethodId));

    public Task PhoneAuthMethodDisableSmsSignIn(int orgItemId, string userPrincipalName, string phoneMethodId) =>
        Run(orgItemId, userPrincipalName, (p, s) => p.PhoneAuthMethodDisableSmsSignIn(s, userPrincipalName, phoneMethodId));

    public Task<TemporaryAccessPassAuthMethod> CreateTemporaryAccessPassAuthMethod(int orgItemId, string userPrincipalName, int? lifeTimeMinutes, bool? isUsableOnce, DateTimeOffset? startDateTime)
    {
        DemandUser(orgItemId, userPrincipalName);
        if (lifeTimeMinutes is <= 0)
            throw new ArgumentOutOfRangeException(nameof(lifeTimeMinutes), "A pass lives a positive number of minutes.");
        var pass = Proxy(orgItemId).CreateTemporaryAccessPassAuthMethod(O365Settings(orgItemId), userPrincipalName, lifeTimeMinutes, isUsableOnce, startDateTime);
        _taskManager.WriteInfo(AuditSource, "CREATE_TEMPORARY_ACCESS_PASS", userPrincipalName, $"ItemId: {orgItemId}, Minutes: {lifeTimeMinutes}");
        return Task.FromResult(pass);
    }

    public Task DeleteTemporaryAccessPassAuthMethod(int orgItemId, string userPrincipalName, string temporaryAccessPassMethodId) =>
        Run(orgItemId, userPrincipalName, (p, s) => p.DeleteTemporaryAccessPassAuthMethod(s, userPrincipalName, temporaryAccessPassMethodId));

    public Task DeleteFido2AuthMethod(int orgItemId, string userPrincipalName, string methodId) =>
        Run(orgItemId, userPrincipalName, (p, s) => p.DeleteFido2AuthMethod(s, userPrincipalName, methodId));

    public Task DeleteMicrosoftAuthenticatorAuthMethod(int orgItemId, string userPrincipalName, string methodId) =>
        Run(orgItemId, userPrincipalName, (p, s) => p.DeleteMicrosoftAuthenticatorMethod(s, userPrincipalName, methodId));

    public Task DeleteSoftwareOathAuthMethod(int orgItemId, string userPrincipalName, string methodId) =>
        Run(orgItemId, userPrincipalName, (p, s) => p.DeleteSoftwareOathMethod(s, userPrincipalName, methodId));

    public Task DeleteWindowsHelloForBusinessAuthMethod(int orgItemId, string userPrincipalName, string methodId) =>
        Run(orgItemId, userPrincipalName, (p, s) => p.DeleteWindowsHelloForBusinessMethod(s, userPrincipalName, methodId));

    /// <summary>A phone call that the user answers; a session given back counts as the verification.</summary>
    public Task<bool> BeginTwoWayAuthentication(int orgItemId, int accountId)
    {
        var account = Account(orgItemId, accountId);
        var secret = GetOrgValue<MfaClientSecret>(orgItemId, MfaClientSecretSettingsName)?.Secret;
        var session = Proxy(orgItemId).BeginTwoWayAuthentication(TenantId(orgItemId), secret!, account.UserPrincipalName!);
        if (string.IsNullOrEmpty(session))
            return Task.FromResult(false);
        Record(orgItemId, accountId, UserVerificationMethod.PhoneValidation, session);
        return Task.FromResult(true);
    }

    /// <summary>Whether the user has the authenticator app; having it is recorded as a verification by the app.</summary>
    public async Task<bool> CheckGetUserAuthenticatorMethod(int orgItemId, int accountId)
    {
        var account = Account(orgItemId, accountId);
        var methods = await GetUserAuthMethods(orgItemId, account.UserPrincipalName!);
        var has = methods.Any(m => m is MicrosoftAuthenticatorAuthMethod || m.AuthMethodType.ToString().Contains("Authenticator", StringComparison.OrdinalIgnoreCase));
        if (has)
            Record(orgItemId, accountId, UserVerificationMethod.AuthenticatorApp, null);
        return has;
    }

    public async Task<UserVerificationInfo> LastVerificationSecondsAgo(int orgItemId, int accountId) =>
        (await LastVerificationSecondsAgoBatch(orgItemId, [accountId])).GetValueOrDefault(accountId)!;

    /// <summary>Seconds since each account's last verification; -1 and no method for one never verified.</summary>
    public Task<Dictionary<int, UserVerificationInfo>> LastVerificationSecondsAgoBatch(int orgItemId, int[] accountIds)
    {
        OrgItem(orgItemId);
        var records = Verifications(orgItemId);
        var now = DateTime.UtcNow;
        return Task.FromResult((accountIds ?? []).Distinct().ToDictionary(id => id, id => records.TryGetValue(id, out var v)
            ? new UserVerificationInfo { SecondsAgo = (int)Math.Max(0, (now - v.At).TotalSeconds), Method = v.Method }
            : new UserVerificationInfo { SecondsAgo = -1, Method = null }));
    }

    private Dictionary<int, Verification> Verifications(int itemId) =>
        GetOrgValue<Dictionary<int, Verification>>(itemId, VerificationsSettingsName) ?? new();

    private void Record(int itemId, int accountId, UserVerificationMethod method, string? session)
    {
        var records = Verifications(itemId);
        records[accountId] = new Verification { At = DateTime.UtcNow, Method = method, SessionId = session };
        SetOrgValue(itemId, VerificationsSettingsName, records);
        _taskManager.WriteInfo(AuditSource, "VERIFY_USER", accountId.ToString(global::System.Globalization.CultureInfo.InvariantCulture), $"ItemId: {itemId}, Method: {method}");
    }
}

using System;
using System.Linq;
using System.Security.Cryptography;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.VerifiedId;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// Microsoft Entra Verified ID credentials of organization users. The issuer is set in the customer's
/// "VerifiedIdConfig" settings; a request is made through the provider and kept (VerifiedIdCredentials) with the state
/// and key that Microsoft's callback brings back, so only that callback can move it on. Presentations (a user proving
/// the credential) come back the same way (VerifiedIdPresentations).
/// </summary>
public class VerifiedIdService : MicrosoftOnlineSatelliteBase, IVerifiedIdService
{
    /// <summary>How long an issuance request waits for the user to scan it.</summary>
    internal static readonly TimeSpan RequestLifetime = TimeSpan.FromMinutes(5);

    private const int PresentationVerified = 1;
    private const int PresentationFailed = 2;

    private readonly Users.IUserController _users;

    public VerifiedIdService(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs, Users.IUserController users)
        : base(db, security, orgs)
    {
        _users = users;
    }

    private VerifiedIdIssuerConfig? Config(int itemId)
    {
        var item = OrgItem(itemId);
        var owner = Db.Packages.Where(p => p.PackageID == item.PackageID).Select(p => (int?)p.UserID).FirstOrDefault();
        if (owner == null)
            return null;
        var s = _users.GetUserSettings(owner.Value, UserSettings.VERIFIED_ID_CONFIG);
        if (s == null || !s.GetBool(UserSettings.VERIFIED_ID_ENABLED))
            return null;
        var config = new VerifiedIdIssuerConfig
        {
            TenantId = s[UserSettings.VERIFIED_ID_TENANT_ID],
            ClientId = s[UserSettings.VERIFIED_ID_CLIENT_ID],
            ClientSecret = s[UserSettings.VERIFIED_ID_CLIENT_SECRET],
            IssuerDid = s[UserSettings.VERIFIED_ID_ISSUER_DID],
            CredentialType = s[UserSettings.VERIFIED_ID_CREDENTIAL_TYPE],
            ManifestUrl = s[UserSettings.VERIFIED_ID_MANIFEST_URL],
            DisableFaceCheck = s.GetBool(UserSettings.VERIFIED_ID_DISABLE_FACE_CHECK),
        };
        var callbackBase = (s[UserSettings.VERIFIED_ID_CALLBACK_BASE_URL] ?? "").TrimEnd('/');
        config.CallbackUrl = callbackBase + "/api/Shared/VerifiedIdCallback/Callback";
        config.PresentationCallbackUrl = callbackBase + "/api/Shared/VerifiedIdCallback/PresentationCallback";
        var required = new[] { config.TenantId, config.ClientId, config.ClientSecret, config.IssuerDid, config.ManifestUrl, callbackBase };
        return required.Any(string.IsNullOrWhiteSpace) ? null : config;
    }

    public bool IsVerifiedIdConfigured(int itemId) => Config(itemId) != null;

    public VerifiedIdCredentialInfo CreateVerifiedIdIssuanceRequest(int itemId, int accountId)
    {
        var account = Account(itemId, accountId);
        var config = Config(itemId) ?? throw new InvalidOperationException($"Verified ID is not set up for organization {itemId}.");
        var names = (account.DisplayName ?? account.AccountName ?? "").Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        var state = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
        var apiKey = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
        var pin = RandomNumberGenerator.GetInt32(0, 10000).ToString("D4", global::System.Globalization.CultureInfo.InvariantCulture);
        var result = Proxy(itemId).CreateVerifiedIdIssuanceRequest(config, new VerifiedIdClaims
        {
            GivenName = names.FirstOrDefault() ?? "",
            FamilyName = names.Length > 1 ? names[1] : "",
            DisplayName = account.DisplayName ?? "",
        }, state, apiKey, pin);
        Db.VerifiedIdCredentials.Add(new VerifiedIdCredentialsEntity
        {
            AccountId = accountId,
            CredentialStatus = (int)VerifiedIdCredentialStatus.ScanRequired,
            RequestId = result?.RequestId,
            CallbackState = state,
            CallbackApiKey = apiKey,
            PinCode = pin,
            IssuedOn = DateTimeOffset.UtcNow,
        });
        Db.SaveChanges();
        return new VerifiedIdCredentialInfo { Status = VerifiedIdCredentialStatus.ScanRequired, Url = result?.Url!, PinCode = pin, Expiry = result?.Expiry };
    }

    /// <summary>The latest credential of the account; a request not scanned in time reads as expired.</summary>
    public VerifiedIdCredentialInfo GetVerifiedIdStatus(int itemId, int accountId)
    {
        Account(itemId, accountId);
        OrgItem(itemId);
        var row = Db.VerifiedIdCredentials.AsNoTracking().Where(c => c.AccountId == accountId).OrderByDescending(c => c.Id).FirstOrDefault();
        if (row == null)
            return new VerifiedIdCredentialInfo { Status = VerifiedIdCredentialStatus.NoCredentialData };
        var status = (VerifiedIdCredentialStatus)row.CredentialStatus;
        if (status is VerifiedIdCredentialStatus.ScanRequired or VerifiedIdCredentialStatus.Loading && row.IssuedOn + RequestLifetime < DateTimeOffset.UtcNow)
            status = VerifiedIdCredentialStatus.Expired;
        return new VerifiedIdCredentialInfo
        {
            Status = status,
            IssuedOn = status == VerifiedIdCredentialStatus.Confirmed ? row.ModifiedOn ?? row.IssuedOn : null,
            PinCode = status is VerifiedIdCredentialStatus.ScanRequired or VerifiedIdCredentialStatus.Loading ? row.PinCode! : null!,
        };
    }

    public void ResetVerifiedId(int itemId, int accountId)
    {
        Account(itemId, accountId);
        OrgItem(itemId);
        Db.VerifiedIdCredentials.RemoveRange(Db.VerifiedIdCredentials.Where(c => c.AccountId == accountId));
        Db.VerifiedIdPresentations.RemoveRange(Db.VerifiedIdPresentations.Where(p => p.AccountId == accountId));
        Db.SaveChanges();
    }

    /// <summary>Microsoft's issuance callback: only the request's own state and key move it on.</summary>
    public void VerifiedIdCallback(string state, string apiKey, string requestStatus)
    {
        if (string.IsNullOrEmpty(state) || string.IsNullOrEmpty(apiKey))
            return;
        var row = Db.VerifiedIdCredentials.FirstOrDefault(c => c.CallbackState == state);
        if (row == null || !KeyMatches(row.CallbackApiKey, apiKey))
            throw new UnauthorizedAccessException("The callback does not match a Verified ID request.");
        row.CredentialStatus = (int)((requestStatus ?? "").ToLowerInvariant() switch
        {
            "request_retrieved" => VerifiedIdCredentialStatus.Loading,
            "issuance_successful" => VerifiedIdCredentialStatus.Confirmed,
            "issuance_error" => VerifiedIdCredentialStatus.NotRegistered,
            _ => (VerifiedIdCredentialStatus)row.CredentialStatus,
        });
        row.ModifiedOn = DateTimeOffset.UtcNow;
        Db.SaveChanges();
    }

    /// <summary>Microsoft's presentation callback, with the face-check score when there was one.</summary>
    public void VerifiedIdPresentationCallback(string state, string apiKey, string requestStatus, double? matchConfidenceScore)
    {
        if (string.IsNullOrEmpty(state) || string.IsNullOrEmpty(apiKey))
            return;
        var row = Db.VerifiedIdPresentations.FirstOrDefault(p => p.CallbackState == state);
        if (row == null || !KeyMatches(row.CallbackApiKey, apiKey))
            throw new UnauthorizedAccessException("The callback does not match a Verified ID presentation.");
        switch ((requestStatus ?? "").ToLowerInvariant())
        {
            case "presentation_verified":
                row.Status = PresentationVerified;
                break;
            case "presentation_error":
                row.Status = PresentationFailed;
                break;
        }
        row.MatchConfidenceScore = matchConfidenceScore ?? row.MatchConfidenceScore;
        row.ModifiedOn = DateTimeOffset.UtcNow;
        Db.SaveChanges();
    }

    private static bool KeyMatches(string? kept, string given) =>
        kept != null && CryptographicOperations.FixedTimeEquals(global::System.Text.Encoding.UTF8.GetBytes(kept), global::System.Text.Encoding.UTF8.GetBytes(given));
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Authorization;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.ExchangeServer;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.o365;
using TalleRex.EnterpriseServer.Base.ObjectAuditLog;
using TalleRex.EnterpriseServer.Base.PublicLinks;
using TalleRex.EnterpriseServer.Base.Scheduling.Models;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteAd;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// Access around the organization's users: privileged-access requests, one-time tokens and the messages that carry
/// them, the public links of password lists and domains, user summaries and searches, restore/move/import, mailbox
/// archives and signatures. Mail goes through the system's SMTP settings; SMS has no sender here (the SMS host is an
/// outside service), so its members do their database part and answer that nothing was sent.
/// </summary>
public partial class OrganizationController
{
    public const int ErrorTokenNotFound = -2711;
    public const int ErrorPamRequestNotPending = -2712;
    public const int ErrorMailNotSent = -2713;

    private const string RestoreUserTaskName = "RESTORE_USER";
    private const string DeleteUserTaskName = "DELETE_USER";
    private static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(24);

    #region Mail

    /// <summary>Sends through the System service's SMTP sender; its code (0 sent) is answered.</summary>
    private int SendMail(string? to, string subject, string body)
    {
        if (string.IsNullOrWhiteSpace(to))
            return ErrorInvalidData;
        var result = _system.SendMail(null!, to, subject, body, false, Array.Empty<TalleRex.EnterpriseServer.Base.EmailAttachment>());
        _taskManager.WriteInfo("ORGANIZATION", "SEND_MAIL", to, $"Subject={subject};Result={result}");
        return result;
    }

    /// <summary>
    /// The letter of the mail template (<see cref="MailTemplateLetters"/>, from the owner chain of the organization's
    /// space) with the account's values and those given; where the template is unset, the subject and text given.
    /// </summary>
    private int SendLetter(int itemId, string template, ExchangeAccountsEntity account, string? to, string subject, string body, IDictionary<string, string?>? values = null)
    {
        var all = new Dictionary<string, string?>(StringComparer.OrdinalIgnoreCase)
        {
            ["DisplayName"] = account.DisplayName, ["UserPrincipalName"] = account.UserPrincipalName, ["Email"] = account.PrimaryEmailAddress,
            ["AccountName"] = account.AccountName, ["Organization"] = _db.ServiceItems.Where(i => i.ItemID == itemId).Select(i => i.ItemName).FirstOrDefault(),
        };
        foreach (var (name, value) in values ?? new Dictionary<string, string?>())
            all[name] = value;
        return TemplateLetter(MailTemplateLetters.ItemOwner(_db, itemId), template, to, subject, body, all);
    }

    /// <summary>
    /// The letter of the mail template as the owner chain of the user sets it (<see cref="MailTemplateLetters"/>), else the
    /// subject and text given, logged with its result; no address, no letter.
    /// </summary>
    private int TemplateLetter(int userId, string template, string? to, string subject, string body, IDictionary<string, string?> values)
    {
        if (string.IsNullOrWhiteSpace(to))
            return ErrorInvalidData;
        var result = MailTemplateLetters.Send(_db, _system, userId, template, to, values, subject, body, false);
        _taskManager.WriteInfo("ORGANIZATION", "SEND_MAIL", to, $"Template={template};Result={result}");
        return result;
    }

    private static ResultObject Result(int code, string? message = null) => code >= 0
        ? new ResultObject { IsSuccess = true }
        : new ResultObject { IsSuccess = false, ErrorCodes = new() { message ?? code.ToString(global::System.Globalization.CultureInfo.InvariantCulture) } };

    /// <summary>The user's mail address for a letter: the one given, else the account's alternate address.</summary>
    private static string? MailTo(ExchangeAccountsEntity account, string? mailTo) =>
        !string.IsNullOrWhiteSpace(mailTo) ? mailTo.Trim() : account.AlternateEmailAddress;

    #endregion

    #region Access tokens and password reset

    private AccessTokensEntity NewToken(int itemId, int accountId, AccessTokenTypes type, bool allowVerifiedId = false)
    {
        var token = new AccessTokensEntity
        {
            AccessTokenGuid = Guid.NewGuid(),
            AccountID = accountId,
            ItemID = itemId,
            TokenType = (int)type,
            AllowVerifiedId = allowVerifiedId,
            ExpirationDate = DateTime.UtcNow.Add(TokenLifetime),
        };
        _db.AccessTokens.Add(token);
        _db.SaveChanges();
        return token;
    }

    private static AccessToken ToAccessToken(AccessTokensEntity t) => new()
    {
        AccessTokenGuid = t.AccessTokenGuid, TokenType = (AccessTokenTypes)t.TokenType, ItemId = t.ItemID, AccountId = t.AccountID,
    };

    /// <summary>A token for the account's password-reset link, valid for a day (the link is verified by phone).</summary>
    public AccessToken CreatePasswordResetAccessToken(int itemId, int accountId)
    {
        if (AccountForChange(itemId, accountId, out _) < 0)
            throw new UnauthorizedAccessException($"Account {accountId} of organization {itemId} can't be reached.");
        return ToAccessToken(NewToken(itemId, accountId, AccessTokenTypes.PhoneValidation));
    }

    /// <summary>Read anonymously by the reset page: only an unexpired token of that organization is answered.</summary>
    public AccessToken GetPasswordresetAccessToken(int itemId, Guid token)
    {
        var row = _db.AccessTokens.AsNoTracking().FirstOrDefault(t => t.AccessTokenGuid == token && t.ItemID == itemId);
        return row == null || row.ExpirationDate <= DateTime.UtcNow ? null! : ToAccessToken(row);
    }

    public void DeletePasswordresetAccessToken(int itemId, Guid accessToken) =>
        _db.AccessTokens.Where(t => t.AccessTokenGuid == accessToken && t.ItemID == itemId).ExecuteDelete();

    /// <summary>Keeps the answer (the code sent by SMS) that the token's page checks against.</summary>
    public void SetAccessTokenResponse(int itemId, Guid accessToken, string response)
    {
        var row = _db.AccessTokens.FirstOrDefault(t => t.AccessTokenGuid == accessToken && t.ItemID == itemId)
            ?? throw new InvalidOperationException("The access token is not found.");
        row.SmsResponse = response;
        _db.SaveChanges();
    }

    /// <summary>Records the pending reset (kept until the password is set) and mails the link to the WebDAV portal's reset page of its token.</summary>
    public void SendResetUserPasswordEmail(int itemId, int accountId, string reason, string mailTo)
    {
        var account = AccountOrThrow(itemId, accountId);
        var token = NewToken(itemId, accountId, AccessTokenTypes.PhoneValidation);
        SetResetState(account.AccountID, "Email", MailTo(account, mailTo), reason);
        var link = PasswordResetLink(token.AccessTokenGuid);
        var sent = SendLetter(itemId, "UserPasswordResetLetter", account, MailTo(account, mailTo), "Password reset",
            $"A password reset was requested for {account.UserPrincipalName}.\r\nReason: {reason}\r\nReset it at {link}\r\n" +
            $"The link is valid until {token.ExpirationDate:u}.",
            new Dictionary<string, string?> { ["Reason"] = reason, ["Link"] = link, ["ExpirationDate"] = $"{token.ExpirationDate:u}" });
        if (sent < 0)
            throw new InvalidOperationException($"The password reset letter was not sent ({sent}).");
    }

    /// <summary>The WebDAV portal's page (the portal's address in the system settings) at the path.</summary>
    private string WebDavPortalPage(string path) =>
        $"{GetWebDavSystemSettings().GetValueOrDefault(SystemSettings.WebdavPortalUrl, string.Empty).Trim().TrimEnd('/')}/{path}";

    /// <summary>The WebDAV portal's password reset page for the token: it finds the token's user and leads on to the new password.</summary>
    private string PasswordResetLink(Guid token) => WebDavPortalPage($"account/password-reset/step-2/{token}");

    public void SendUserPasswordRequestEmail(int itemId, int accountId, string reason, string mailTo)
    {
        var account = AccountOrThrow(itemId, accountId);
        SetResetState(account.AccountID, "Email", MailTo(account, mailTo), reason);
        var sent = SendLetter(itemId, "OrganizationUserPasswordRequestLetter", account, MailTo(account, mailTo), "Password change requested",
            $"Please change the password of {account.UserPrincipalName}.\r\nReason: {reason}", new Dictionary<string, string?> { ["Reason"] = reason });
        if (sent < 0)
            throw new InvalidOperationException($"The password request letter was not sent ({sent}).");
    }

    public void SendUserVerificationEmail(int itemId, int accountId, string reason, string mailTo, bool enableSmsVerification, bool allowVerifiedId = false)
    {
        var account = AccountOrThrow(itemId, accountId);
        var token = NewToken(itemId, accountId, enableSmsVerification ? AccessTokenTypes.PhoneValidation : AccessTokenTypes.AuthenticatorAppValidation, allowVerifiedId);
        var link = WebDavPortalPage($"account/user-verification/{token.AccessTokenGuid}");
        var sent = SendLetter(itemId, "UserVerificationLetter", account, MailTo(account, mailTo), "Verify your account",
            $"Please verify the account {account.UserPrincipalName}.\r\nReason: {reason}\r\nVerify it at {link}",
            new Dictionary<string, string?> { ["Reason"] = reason, ["Link"] = link });
        if (sent < 0)
            throw new InvalidOperationException($"The verification letter was not sent ({sent}).");
    }

    /// <summary>The new Microsoft 365 user's welcome letter to its alternate address, with a reset token where asked.</summary>
    public void SendNewO365UserEmail(int itemId, int accountId, bool showPasswordResetLink)
    {
        var account = AccountOrThrow(itemId, accountId);
        var body = new StringBuilder($"Welcome, {account.DisplayName}.\r\nYour sign-in name: {account.UserPrincipalName}\r\n");
        var token = showPasswordResetLink ? NewToken(itemId, accountId, AccessTokenTypes.PhoneValidation).AccessTokenGuid : (Guid?)null;
        if (token != null)
            body.Append($"Set your password with the token {token}.\r\n");
        var sent = SendLetter(itemId, "O365UserNotificationLetter", account, account.AlternateEmailAddress, "Your new account", body.ToString(),
            new Dictionary<string, string?> { ["Link"] = token == null ? "" : PasswordResetLink(token.Value) });
        if (sent < 0)
            throw new InvalidOperationException($"The welcome letter was not sent ({sent}).");
    }

    /// <summary>The SMS members record the reset/verification (state and token); no SMS sender is reachable here.</summary>
    public ResultObject SendResetUserPasswordLinkSms(int itemId, int accountId, string reason, string phoneTo = null!) =>
        SmsRecorded(itemId, accountId, reason, phoneTo, true, AccessTokenTypes.PhoneValidation);

    public ResultObject SendUserPasswordRequestSms(int itemId, int accountId, string reason, string phoneTo) =>
        SmsRecorded(itemId, accountId, reason, phoneTo, true, null);

    public ResultObject SendUserVerificationSms(int itemId, int accountId, string reason, string phoneTo, bool enableSmsVerification, bool allowVerifiedId = false) =>
        SmsRecorded(itemId, accountId, reason, phoneTo, false, enableSmsVerification ? AccessTokenTypes.PhoneValidation : AccessTokenTypes.AuthenticatorAppValidation, allowVerifiedId);

    private ResultObject SmsRecorded(int itemId, int accountId, string reason, string? phoneTo, bool resetState, AccessTokenTypes? tokenType, bool allowVerifiedId = false)
    {
        var check = AccountForChange(itemId, accountId, out var account);
        if (check < 0)
            return Result(check);
        if (string.IsNullOrWhiteSpace(phoneTo))
            return Result(ErrorInvalidData, "No phone number was given.");
        if (resetState)
            SetResetState(accountId, "Sms", phoneTo.Trim(), reason);
        if (tokenType is AccessTokenTypes type)
            NewToken(itemId, accountId, type, allowVerifiedId);
        _taskManager.WriteWarning("ORGANIZATION", "SEND_SMS", account.UserPrincipalName ?? "", "No SMS sender is configured; the message was not sent.", $"Phone={phoneTo}");
        return Result(ErrorMailNotSent, "No SMS sender is configured.");
    }

    private void SetResetState(int accountId, string restoreType, string? address, string? reason)
    {
        var state = _db.ExchangeAccountPasswordResetState.FirstOrDefault(s => s.AccountID == accountId);
        if (state == null)
            _db.ExchangeAccountPasswordResetState.Add(state = new ExchangeAccountPasswordResetStateEntity { AccountID = accountId });
        state.RestoreType = restoreType;
        state.Address = address ?? "";
        state.ResetReason = reason ?? "";
        state.NotifyAfter = DateTime.UtcNow.AddDays(1);
        _db.SaveChanges();
    }

    private ExchangeAccountsEntity AccountOrThrow(int itemId, int accountId)
    {
        var check = AccountForChange(itemId, accountId, out var account);
        return check < 0 ? throw new UnauthorizedAccessException($"Account {accountId} of organization {itemId} can't be reached ({check}).") : account;
    }

    /// <summary>Whether another user of the organization has the number as its mobile phone at the directory.</summary>
    public bool CheckPhoneNumberIsInUse(int itemId, string phoneNumber, string userSamAccountName = null!)
    {
        var item = DemandOrgItem(itemId);
        var number = Digits(phoneNumber);
        if (number.Length == 0)
            return false;
        var proxy = OrgProxy(item);
        var orgId = OrgId(itemId);
        foreach (var account in OrgUsers(itemId).Where(a => !a.IsO365Account && a.AccountName != userSamAccountName).ToList())
        {
            var user = proxy.GetUserGeneralSettings(account.AccountName, orgId);
            if (user != null && Digits(user.MobilePhone) == number)
                return true;
        }
        return false;
    }

    private static string Digits(string? text) => new((text ?? "").Where(char.IsDigit).ToArray());

    /// <summary>Login notifications go to the account's alternate address.</summary>
    public void SendLoginFailEmailNotification(string login, string ip) =>
        LoginNotification(login, ip, "WebDevLoginFailMessage", $"A sign-in to {login} failed from {ip} at {DateTime.UtcNow:u}.");

    public void SendLoginSuccessEmailNotification(string login, string ip) =>
        LoginNotification(login, ip, "WebDevLoginSuccessMessage", $"{login} signed in from {ip} at {DateTime.UtcNow:u}.");

    private void LoginNotification(string login, string ip, string template, string text)
    {
        var account = _db.ExchangeAccounts.AsNoTracking().FirstOrDefault(a => a.UserPrincipalName == login || a.PrimaryEmailAddress == login);
        if (account != null && !string.IsNullOrWhiteSpace(account.AlternateEmailAddress))
            SendLetter(account.ItemID, template, account, account.AlternateEmailAddress, "Sign-in notification", text,
                new Dictionary<string, string?> { ["Login"] = login, ["IPAddress"] = ip, ["Date"] = $"{DateTime.UtcNow:u}" });
    }

    #endregion

    #region Privileged access (PAM)

    /// <summary>
    /// A user authorizes the customer's requests when it is one of the customer's PAM authorizers (the peers that the
    /// request letters go to), or the customer itself, or reaches it from above.
    /// </summary>
    public bool CheckIfUserIsPAMAuthorizer(int customerId, int userId) =>
        userId > 0 && customerId > 0 && (PamAuthorizers(customerId).Contains(userId) || Log.AuditLogController.UserTree(_db, userId).Contains(customerId));

    /// <summary>The peers that the customer's authorizer policy names as PAM authorizers, else its documentation authorizers, else its owner.</summary>
    private List<int> PamAuthorizers(int customerId) =>
        Documentation.Access.AccessItemsController.Authorizers(_db, customerId, UserSettings.PRIVILEGED_ACCESS_MANAGEMENT_AUTHORIZERS, UserSettings.DOCUMENTATION_AUTHORIZER_PEER);

    /// <summary>
    /// Records the request, once the code mailed for its token (or the authenticator app's) is checked, with the access
    /// user's shadow groups of the service; a user that authorizes the customer itself, or that the customer's policy names
    /// among its PAM auto-approved users, gets it approved at once. TimeToLeave is in seconds, as the portal sends it.
    /// </summary>
    public CreatePamRequestResult CreatePrivilegedAccessManagementRequest(CreatePAMRequestData requestData)
    {
        ArgumentNullException.ThrowIfNull(requestData);
        _security.CheckUserAccess(_db, requestData.AccessUserId);
        if (!_services.GetRequiredService<Documentation.Access.IAccessItemsController>().VerifyRequestCode(requestData.ConfirmationRequestToken, requestData.ConfirmationRequestPincode))
            throw new InvalidOperationException("The confirmation code is wrong or expired.");
        var approved = CheckIfUserIsPAMAuthorizer(requestData.CustomerId, requestData.AccessUserId)
            || Documentation.Access.AccessItemsController.PolicyPeers(UserSettingsStore.Load(_db, requestData.CustomerId, UserSettings.AUTHORIZER_POLICY),
                UserSettings.PRIVILEGED_ACCESS_MANAGEMENT_AUTO_APPROVED_USERS).Contains(requestData.AccessUserId);
        var now = DateTime.UtcNow;
        var request = new PrivilegedAccessManagementRequestEntity
        {
            AccessTokenGuid = requestData.ConfirmationRequestToken == Guid.Empty ? Guid.NewGuid() : requestData.ConfirmationRequestToken,
            CustomerId = requestData.CustomerId,
            AccessUserId = requestData.AccessUserId,
            TimeToLeave = requestData.TimeToLeave,
            AccessStatus = (int)(approved ? PrivilegedAccessManagementRequestStatusEnum.Approved : PrivilegedAccessManagementRequestStatusEnum.Pending),
            CurrentAccessStatus = approved ? 1 : 0,
            CreatedDate = now,
            UpdatedDate = approved ? now : null,
            UpdatedBy = approved ? requestData.AccessUserId : null,
            ReasonForElevation = requestData.ReasonForElevation ?? "",
            IPAddress = requestData.UserIPAddress ?? "",
            ExpirationDate = now.AddSeconds(Math.Max(1, requestData.TimeToLeave)),
            Comment = "",
        };
        _db.PrivilegedAccessManagementRequest.Add(request);
        _db.SaveChanges();
        var groups = (from u in _db.UsersPAMShadowGroup
                      join g in _db.ServicePAMShadowGroup on u.ServicePAMShadowGroupId equals g.Id
                      where u.UserId == requestData.AccessUserId && (requestData.ServiceId <= 0 || g.ServiceId == requestData.ServiceId)
                      select g).ToList();
        if (requestData.PrivilegeIdentities?.ShadowGroupsIds is { } chosen)
            groups = groups.Where(g => chosen.Contains(g.Id)).ToList();
        foreach (var g in groups)
            _db.PAMRequestShadowGroup.Add(new PAMRequestShadowGroupEntity
            {
                PAMRequestId = request.Id, GroupId = g.Id, DisplayNameHistory = g.DisplayName, ShadowGroupHistory = g.ShadowGroup,
                RequiredAuthenticationHistory = g.RequiredAuthentication,
            });
        if (requestData.OrgItemIdForPim > 0 && requestData.PrivilegeIdentities is { } chosenEntra)
            AddPamEntraItems(request, requestData.OrgItemIdForPim, chosenEntra);
        _db.SaveChanges();
        if (approved)
        {
            GrantPamAccess(request);
            AddPamHistory(request, 1, requestData.AccessUserId, "Approved on creation");
        }
        else
            PamLetters(request, requestData.ConfirmationPageUrl);
        return approved ? CreatePamRequestResult.RequestCreatedAndApproved : CreatePamRequestResult.RequestCreated;
    }

    private static PrivilegedAccessManagementRequest ToPamRequest(PrivilegedAccessManagementRequestEntity r) => new()
    {
        Id = r.Id, AccessTokenGuid = r.AccessTokenGuid, CustomerId = r.CustomerId, AccessUserId = r.AccessUserId, TimeToLeave = r.TimeToLeave,
        AccessStatus = (PrivilegedAccessManagementRequestStatusEnum)r.AccessStatus, CreatedDate = r.CreatedDate, UpdatedDate = r.UpdatedDate,
        UpdatedBy = r.UpdatedBy, Comment = r.Comment, ReasonForElevation = r.ReasonForElevation, ExpirationDate = r.ExpirationDate,
        IPAddress = r.IPAddress, CurrentAccessStatus = r.CurrentAccessStatus,
    };

    /// <summary>The request behind the confirmation link (read by the approver's page through the token).</summary>
    public PrivilegedAccessManagementRequestData GetPrivilegedAccessManagementRequestData(Guid accessToken)
    {
        var r = _db.PrivilegedAccessManagementRequest.AsNoTracking().FirstOrDefault(x => x.AccessTokenGuid == accessToken);
        if (r == null)
            return null!;
        var names = _db.Users.Where(u => u.UserID == r.CustomerId || u.UserID == r.AccessUserId || u.UserID == r.UpdatedBy)
            .Select(u => new { u.UserID, u.Username, u.Email }).ToList();
        var groups = _db.PAMRequestShadowGroup.Where(g => g.PAMRequestId == r.Id).ToList();
        return new PrivilegedAccessManagementRequestData
        {
            Request = ToPamRequest(r),
            CustomerUsername = names.FirstOrDefault(n => n.UserID == r.CustomerId)?.Username!,
            AccessUserUsername = names.FirstOrDefault(n => n.UserID == r.AccessUserId)?.Username!,
            AccessUserPAMIdentity = string.Join(", ", groups.Select(g => g.ShadowGroupHistory)),
            UpdatedByUsername = names.FirstOrDefault(n => n.UserID == r.UpdatedBy)?.Username!,
            UpdatedByEmail = names.FirstOrDefault(n => n.UserID == r.UpdatedBy)?.Email!,
            Groups = groups.Select(g => g.DisplayNameHistory).ToList(),
            EntraRoles = _db.PamRequestEntraRoles.Where(x => x.PAMRequestId == r.Id).Select(x => x.DisplayNameHistory).ToArray(),
            EntraGroups = _db.PamRequestEntraGroups.Where(x => x.PAMRequestId == r.Id).Select(x => x.DisplayNameHistory).ToArray(),
        };
    }

    /// <summary>The access user's PAM state: its service's shadow groups, its latest request and what is active now.</summary>
    public PrivilegedAccessManagementUserData GetPrivilegedAccessManagementUserData(int accessUserId)
    {
        _security.CheckUserAccess(_db, accessUserId);
        ExpirePamRequests();
        var groups = (from u in _db.UsersPAMShadowGroup
                      join g in _db.ServicePAMShadowGroup on u.ServicePAMShadowGroupId equals g.Id
                      where u.UserId == accessUserId
                      select g).ToList();
        var requests = _db.PrivilegedAccessManagementRequest.AsNoTracking().Where(r => r.AccessUserId == accessUserId)
            .OrderByDescending(r => r.Id).ToList();
        var latest = requests.FirstOrDefault();
        var active = latest != null && latest.AccessStatus == (int)PrivilegedAccessManagementRequestStatusEnum.Approved && latest.CurrentAccessStatus == 1;
        return new PrivilegedAccessManagementUserData
        {
            PAMService = groups.Count == 0 ? null : new PAMServiceModel
            {
                ServiceId = groups[0].ServiceId,
                ShadowGroups = groups.Where(g => g.ServiceId == groups[0].ServiceId).Select(g => new TalleRex.EnterpriseServer.Base.Servers.ServicePAMShadowGroup
                {
                    Id = g.Id, ServiceId = g.ServiceId, DisplayName = g.DisplayName, ShadowGroup = g.ShadowGroup, RequiredAuthentication = g.RequiredAuthentication,
                }).ToList(),
            },
            Request = latest == null ? null! : ToPamRequest(latest),
            GroupsActiveAccess = !active ? new() : PamShadowGroups(latest!.Id)
                .Select(g => (g.Group, Membership: g.Proxy.GetUserShadowGroupMembership(PamIdentity(accessUserId), g.Group.ShadowGroupHistory)))
                .Where(g => g.Membership?.IsMember == true)
                .Select(g => new PrivilegedAccessManagementUserDataGroup { GroupId = g.Group.GroupId, DisplayName = g.Group.DisplayNameHistory, TimeToLeave = (g.Membership.TimeToLeave ?? 0) * 60 }).ToList(),
            UserEligibleRoles = UserService().GetUserPimEligibleRoles(accessUserId),
            UserEligibleGroups = UserService().GetUserPimEligibleGroups(accessUserId),
            RequestEntraRoles = latest == null ? Array.Empty<PamRequestEntraRole>() : _db.PamRequestEntraRoles.Where(x => x.PAMRequestId == latest.Id).ToList()
                .Select(x => new PamRequestEntraRole { Id = x.Id, PamRequestId = x.PAMRequestId, RoleId = x.RoleId, DisplayNameHistory = x.DisplayNameHistory, RequiredAuthenticationHistory = x.RequiredAuthenticationHistory ?? false, EndDateTime = latest.ExpirationDate }).ToArray(),
            RequestEntraGroups = latest == null ? Array.Empty<PamRequestEntraGroup>() : _db.PamRequestEntraGroups.Where(x => x.PAMRequestId == latest.Id).ToList()
                .Select(x => new PamRequestEntraGroup { Id = x.Id, PamRequestId = x.PAMRequestId, GroupId = x.GroupId, DisplayNameHistory = x.DisplayNameHistory, RequiredAuthenticationHistory = x.RequiredAuthenticationHistory ?? false, EndDateTime = latest.ExpirationDate }).ToArray(),
            PendingRequests = requests.Where(r => r.AccessStatus == (int)PrivilegedAccessManagementRequestStatusEnum.Pending).Select(ToPamRequest).ToArray(),
        };
    }

    /// <summary>Approved requests past their time lose their access; pending ones past it expire.</summary>
    private void ExpirePamRequests()
    {
        var now = DateTime.UtcNow;
        _db.PrivilegedAccessManagementRequest.Where(r => r.CurrentAccessStatus == 1 && r.ExpirationDate <= now)
            .ExecuteUpdate(s => s.SetProperty(r => r.CurrentAccessStatus, 0));
        _db.PrivilegedAccessManagementRequest.Where(r => r.AccessStatus == (int)PrivilegedAccessManagementRequestStatusEnum.Pending && r.ExpirationDate <= now)
            .ExecuteUpdate(s => s.SetProperty(r => r.AccessStatus, (int)PrivilegedAccessManagementRequestStatusEnum.Expired));
    }

    /// <summary>The signed-in user's own latest request, and the pending requests it may decide.</summary>
    public PamResponseData GetPamResponseData()
    {
        var userId = _security.EffectiveUserId;
        ExpirePamRequests();
        var own = _db.PrivilegedAccessManagementRequest.AsNoTracking().Where(r => r.AccessUserId == userId).OrderByDescending(r => r.Id).FirstOrDefault();
        var tree = Log.AuditLogController.UserTree(_db, userId).ToList();
        var pending = _db.PrivilegedAccessManagementRequest.Where(r => r.AccessStatus == (int)PrivilegedAccessManagementRequestStatusEnum.Pending);
        return new PamResponseData
        {
            HasUserAccess = own != null && own.AccessStatus == (int)PrivilegedAccessManagementRequestStatusEnum.Approved && own.CurrentAccessStatus == 1,
            AccessStatus = own == null ? default : (PrivilegedAccessManagementRequestStatusEnum)own.AccessStatus,
            Comment = own?.Comment!,
            TotalPendingCount = pending.Count(r => tree.Contains(r.CustomerId)),
            AllPendingCount = _security.IsAdministrator ? pending.Count() : pending.Count(r => tree.Contains(r.CustomerId)),
        };
    }

    /// <summary>The authorizer's decision on a pending request (the user that asked may decline it: its page's cancel); an approval opens access for timeToLeave hours.</summary>
    public int EvaluateUserPermissionsToPAM(Guid accessToken, bool isApproved, string comment, int updatedBy, int timeToLeave, string ipAddress)
    {
        var r = _db.PrivilegedAccessManagementRequest.FirstOrDefault(x => x.AccessTokenGuid == accessToken);
        if (r == null)
            return ErrorTokenNotFound;
        if (!CheckIfUserIsPAMAuthorizer(r.CustomerId, updatedBy) && (isApproved || updatedBy != r.AccessUserId))
            return ErrorAccessDenied;
        if (r.AccessStatus != (int)PrivilegedAccessManagementRequestStatusEnum.Pending)
            return ErrorPamRequestNotPending;
        var now = DateTime.UtcNow;
        r.AccessStatus = (int)(isApproved ? PrivilegedAccessManagementRequestStatusEnum.Approved : PrivilegedAccessManagementRequestStatusEnum.Declined);
        r.CurrentAccessStatus = isApproved ? 1 : 0;
        r.Comment = comment ?? "";
        r.UpdatedBy = updatedBy;
        r.UpdatedDate = now;
        if (isApproved)
        {
            if (timeToLeave > 0)
                r.TimeToLeave = timeToLeave;
            r.ExpirationDate = now.AddSeconds(Math.Max(1, r.TimeToLeave));
        }
        _db.SaveChanges();
        if (isApproved)
            GrantPamAccess(r);
        AddPamHistory(r, isApproved ? 1 : 2, updatedBy, $"{(isApproved ? "Approved" : "Declined")} from {ipAddress}: {comment}");
        PamLetters(r);
        return 0;
    }

    /// <summary>
    /// The letters of a request, each from its template as the owner chain of its addressee's account sets it: a
    /// pending request asks the customer's authorizers to review it at the confirmation page (the portal's address,
    /// {0} the token and {1} the customer); a reviewed one tells the user that asked, and the other authorizers.
    /// </summary>
    private void PamLetters(PrivilegedAccessManagementRequestEntity r, string? confirmationPageUrl = null)
    {
        var users = _db.Users.AsNoTracking().Where(u => u.UserID == r.CustomerId || u.UserID == r.AccessUserId || u.UserID == r.UpdatedBy)
            .Select(u => new { u.UserID, u.Username, u.Email }).ToList();
        string? Name(int? id) => users.FirstOrDefault(u => u.UserID == id)?.Username;
        var access = _db.PAMRequestShadowGroup.Where(g => g.PAMRequestId == r.Id).Select(g => g.DisplayNameHistory)
            .Concat(_db.PamRequestEntraRoles.Where(x => x.PAMRequestId == r.Id).Select(x => x.DisplayNameHistory))
            .Concat(_db.PamRequestEntraGroups.Where(x => x.PAMRequestId == r.Id).Select(x => x.DisplayNameHistory)).ToList();
        var pending = r.AccessStatus == (int)PrivilegedAccessManagementRequestStatusEnum.Pending;
        var result = r.AccessStatus == (int)PrivilegedAccessManagementRequestStatusEnum.Approved ? "approved" : "declined";
        var link = (confirmationPageUrl ?? "").Replace("{0}", r.AccessTokenGuid.ToString()).Replace("{1}", r.CustomerId.ToString(global::System.Globalization.CultureInfo.InvariantCulture));
        var values = new Dictionary<string, string?>
        {
            ["RequestedBy"] = Name(r.AccessUserId), ["Customer"] = Name(r.CustomerId), ["Reason"] = r.ReasonForElevation, ["Access"] = string.Join(", ", access),
            ["Hours"] = $"{r.TimeToLeave / 3600.0:0.##}", ["IPAddress"] = r.IPAddress, ["ExpirationDate"] = $"{r.ExpirationDate:u}", ["Link"] = link,
            ["Result"] = pending ? "pending" : result, ["ReviewedBy"] = pending ? "" : Name(r.UpdatedBy), ["Comment"] = r.Comment,
        };
        var text = $"User: {values["RequestedBy"]}\r\nCustomer: {values["Customer"]}\r\nReason: {r.ReasonForElevation}\r\nAccess: {values["Access"]} for {values["Hours"]} hour(s)";
        var review = $"The request was {result} by {values["ReviewedBy"]}." + (string.IsNullOrWhiteSpace(r.Comment) ? "" : $"\r\nComment: {r.Comment}");
        var authorizers = PamAuthorizers(r.CustomerId)
            .Where(id => id != r.AccessUserId && (pending || id != r.UpdatedBy)).ToList();
        var authorizerMails = string.Join(";", _db.Users.AsNoTracking().Where(u => authorizers.Contains(u.UserID) && u.Email != null && u.Email != "").Select(u => u.Email).Distinct().ToList());
        if (pending)
        {
            TemplateLetter(r.CustomerId, "PrivilegedAccessRequestLetter", authorizerMails, "Privileged access request",
                $"A privileged access request waits for your review.\r\n{text}" + (link.Length == 0 ? "" : $"\r\nReview it at {link}"), values);
            return;
        }
        TemplateLetter(r.AccessUserId, "PrivilegedAccessRequestReplyLetter", users.FirstOrDefault(u => u.UserID == r.AccessUserId)?.Email, $"Privileged access request {result}",
            $"{review}\r\n{text}" + (result == "approved" ? $"\r\nThe access lasts until {values["ExpirationDate"]}." : ""), values);
        TemplateLetter(r.CustomerId, "PAMRequestReviewedAuthorizerLetter", authorizerMails, $"Privileged access request {result}", $"{review}\r\n{text}", values);
    }

    /// <summary>The user's PAM identity: its account in the directory of the shadow groups.</summary>
    private string PamIdentity(int userId) => _db.Users.Where(u => u.UserID == userId).Select(u => u.PAMIdentity).FirstOrDefault() ?? "";

    /// <summary>The request's shadow groups, each with the organizations service (its directory) that keeps it.</summary>
    private List<(PAMRequestShadowGroupEntity Group, OrganizationsProxy Proxy)> PamShadowGroups(int requestId) =>
        (from g in _db.PAMRequestShadowGroup
         join s in _db.ServicePAMShadowGroup on g.GroupId equals s.Id
         where g.PAMRequestId == requestId
         select new { g, s.ServiceId }).ToList()
        .Select(x => (x.g, ServiceProxyFactory.GetServiceProxy<OrganizationsProxy>(_db, x.ServiceId))).ToList();

    /// <summary>An approved request makes its user a member of each of its shadow groups for the request's time (its seconds, in whole minutes).</summary>
    private void GrantPamAccess(PrivilegedAccessManagementRequestEntity r)
    {
        foreach (var (group, proxy) in PamShadowGroups(r.Id))
            proxy.SetPrivilegedAccessManagement(PamIdentity(r.AccessUserId), group.ShadowGroupHistory, Math.Max(1, r.TimeToLeave / 60));
        var roles = _db.PamRequestEntraRoles.Where(x => x.PAMRequestId == r.Id).Select(x => x.RoleId).ToList();
        var groups = _db.PamRequestEntraGroups.Where(x => x.PAMRequestId == r.Id).Select(x => x.GroupId).ToList();
        if ((roles.Count > 0 || groups.Count > 0) && PimTenant(r.AccessUserId) is (var online, var settings, var objectId))
        {
            // An item that an earlier request of the user still holds active is given the new duration.
            var held = _db.PrivilegedAccessManagementRequest.Where(x => x.AccessUserId == r.AccessUserId && x.Id != r.Id && x.CurrentAccessStatus == 1).Select(x => x.Id).ToList();
            var minutes = (int)Math.Ceiling((r.ExpirationDate - DateTime.UtcNow).TotalMinutes);
            foreach (var role in roles)
                if (_db.PamRequestEntraRoles.Any(x => held.Contains(x.PAMRequestId) && x.RoleId == role))
                    online.UpdateRoleAssignmentWithDuration(settings, objectId, role, r.ReasonForElevation, minutes);
                else
                    online.CreateRoleAssignment(settings, objectId, role, r.ReasonForElevation, DateTimeOffset.UtcNow, r.ExpirationDate);
            foreach (var group in groups)
                if (_db.PamRequestEntraGroups.Any(x => held.Contains(x.PAMRequestId) && x.GroupId == group))
                    online.UpdateGroupAssignmentWithDuration(settings, objectId, group, r.ReasonForElevation, minutes);
                else
                    online.CreateGroupAssignment(settings, objectId, group, r.ReasonForElevation, DateTimeOffset.UtcNow, r.ExpirationDate);
        }
    }

    private IUserController UserService() => _services.GetRequiredService<IUserController>();

    /// <summary>The tenant of the user's linked organization account (its object id there); null without one.</summary>
    private (MicrosoftOnlineServicesProxy Proxy, OrganizationO365Settings Settings, string ObjectId)? PimTenant(int accessUserId)
    {
        var account = _db.ExchangeAccounts.AsNoTracking().FirstOrDefault(a => a.PeerId == accessUserId && a.AzureObjectId != null);
        return account != null && O365Tenant(_db, account.ItemID) is (var proxy, var settings) ? (proxy, settings, account.AzureObjectId!) : null;
    }

    /// <summary>
    /// The Entra roles and groups that the request asks for, of those that the user is eligible for, kept with their
    /// names (the roles' from the tenant of the user's organization).
    /// </summary>
    private void AddPamEntraItems(PrivilegedAccessManagementRequestEntity request, int orgItemId, PrivilegeIdentities chosen)
    {
        var roles = UserService().GetUserPimEligibleRoles(request.AccessUserId).Select(x => x.PimEntraRoleId)
            .Where(id => (chosen.PimEntraRoleIds ?? []).Contains(id, StringComparer.OrdinalIgnoreCase)).ToList();
        var names = roles.Count > 0 && O365Tenant(_db, orgItemId) is (var online, var settings)
            ? (online.GetDirectoryRoleTemplates(settings) ?? []).Where(t => t.RoleTemplateId != null).GroupBy(t => t.RoleTemplateId, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.First().DisplayName, StringComparer.OrdinalIgnoreCase)
            : new Dictionary<string, string>();
        foreach (var role in roles)
            _db.PamRequestEntraRoles.Add(new PamRequestEntraRolesEntity { PAMRequestId = request.Id, RoleId = role, DisplayNameHistory = names.GetValueOrDefault(role) ?? role, RequiredAuthenticationHistory = false });
        foreach (var group in UserService().GetUserPimEligibleGroups(request.AccessUserId)
                     .Where(g => (chosen.PimEntraGroupIds ?? []).Contains(g.PimEntraGroupId, StringComparer.OrdinalIgnoreCase)))
            _db.PamRequestEntraGroups.Add(new PamRequestEntraGroupsEntity { PAMRequestId = request.Id, GroupId = group.PimEntraGroupId, DisplayNameHistory = group.PimEntraGroupName ?? group.PimEntraGroupId, RequiredAuthenticationHistory = false });
    }

    private void AddPamHistory(PrivilegedAccessManagementRequestEntity r, int actionId, int by, string comments, int? onlyGroupId = null)
    {
        var byName = _db.Users.Where(u => u.UserID == by).Select(u => (u.FirstName + " " + u.LastName).Trim()).FirstOrDefault() ?? "";
        foreach (var g in _db.PAMRequestShadowGroup.Where(g => g.PAMRequestId == r.Id && (onlyGroupId == null || g.GroupId == onlyGroupId)).ToList())
            _db.PrivilegedAccessManagementRequestHistory.Add(new PrivilegedAccessManagementRequestHistoryEntity
            {
                AccessUserId = r.AccessUserId, GroupId = g.GroupId, ShadowGroup = g.ShadowGroupHistory, ShadowGroupDisplayName = g.DisplayNameHistory,
                Comments = comments, ActionId = actionId, CreatedBy = by, CreatedByFullName = byName, CreatedDate = DateTime.UtcNow,
            });
        _db.SaveChanges();
    }

    /// <summary>Takes one shadow group out of the user's active access (the request keeps its others).</summary>
    public int RemoveUserPermissionsToPAM(int accessUserId, int groupId, int updatedBy)
    {
        var r = _db.PrivilegedAccessManagementRequest.Where(x => x.AccessUserId == accessUserId && x.CurrentAccessStatus == 1).OrderByDescending(x => x.Id).FirstOrDefault();
        if (r == null)
            return ErrorTokenNotFound;
        if (!CheckIfUserIsPAMAuthorizer(r.CustomerId, updatedBy) && updatedBy != accessUserId)
            return ErrorAccessDenied;
        AddPamHistory(r, 3, updatedBy, "Group access removed", groupId);
        foreach (var (group, proxy) in PamShadowGroups(r.Id).Where(g => g.Group.GroupId == groupId))
            proxy.RemovePrivilegedAccessManagement(PamIdentity(r.AccessUserId), group.ShadowGroupHistory);
        _db.PAMRequestShadowGroup.Where(g => g.PAMRequestId == r.Id && g.GroupId == groupId).ExecuteDelete();
        if (!_db.PAMRequestShadowGroup.Any(g => g.PAMRequestId == r.Id))
            SetPamCurrentAccessStatusRevoked(r.Id, updatedBy);
        return 0;
    }

    public int RevokePamAccess(Guid accessToken, int revokedBy)
    {
        var r = _db.PrivilegedAccessManagementRequest.FirstOrDefault(x => x.AccessTokenGuid == accessToken);
        if (r == null)
            return ErrorTokenNotFound;
        if (!CheckIfUserIsPAMAuthorizer(r.CustomerId, revokedBy) && revokedBy != r.AccessUserId)
            return ErrorAccessDenied;
        SetPamCurrentAccessStatusRevoked(r.Id, revokedBy);
        AddPamHistory(r, 3, revokedBy, "Access revoked");
        return 0;
    }

    public void SetPamCurrentAccessStatusRevoked(int requestId, int updatedBy)
    {
        var r = _db.PrivilegedAccessManagementRequest.FirstOrDefault(x => x.Id == requestId)
            ?? throw new InvalidOperationException($"PAM request {requestId} is not found.");
        if (!CheckIfUserIsPAMAuthorizer(r.CustomerId, updatedBy) && updatedBy != r.AccessUserId)
            throw new UnauthorizedAccessException("The user may not change this request.");
        if (r.CurrentAccessStatus == 1)
        {
            foreach (var (group, proxy) in PamShadowGroups(r.Id))
                proxy.RemovePrivilegedAccessManagement(PamIdentity(r.AccessUserId), group.ShadowGroupHistory);
            foreach (var role in _db.PamRequestEntraRoles.Where(x => x.PAMRequestId == r.Id).Select(x => x.RoleId).ToList())
                RemovePamEntraAssignment(r.AccessUserId, role, PimAccessItemType.DirectoryRole);
            foreach (var group in _db.PamRequestEntraGroups.Where(x => x.PAMRequestId == r.Id).Select(x => x.GroupId).ToList())
                RemovePamEntraAssignment(r.AccessUserId, group, PimAccessItemType.Group);
        }
        r.CurrentAccessStatus = 0;
        r.ExpirationDate = DateTime.UtcNow;
        r.UpdatedBy = updatedBy;
        r.UpdatedDate = DateTime.UtcNow;
        _db.SaveChanges();
    }

    /// <summary>The user's active assignment of the Entra role or group, removed at the tenant of its organization.</summary>
    private void RemovePamEntraAssignment(int accessUserId, string accessItemId, PimAccessItemType accessItemType)
    {
        if (PimTenant(accessUserId) is not (var online, var settings, var objectId))
            return;
        if (accessItemType == PimAccessItemType.DirectoryRole)
            online.RemoveRoleAssignment(settings, objectId, accessItemId);
        else
            online.RemoveGroupAssignment(settings, objectId, accessItemId);
    }

    /// <summary>Ends the user's assignment of the Entra role or group at the tenant and drops it from the request.</summary>
    public EntraAccessAssignmentRemovingType RemoveUserEntraAccessAssignment(int accessUserId, string accessItemId, int pamRequestId, int updatedBy, PimAccessItemType accessItemType)
    {
        var r = _db.PrivilegedAccessManagementRequest.FirstOrDefault(x => x.Id == pamRequestId && x.AccessUserId == accessUserId)
            ?? throw new InvalidOperationException($"PAM request {pamRequestId} is not found.");
        if (!CheckIfUserIsPAMAuthorizer(r.CustomerId, updatedBy) && updatedBy != accessUserId)
            throw new UnauthorizedAccessException("The user may not change this request.");
        if (r.CurrentAccessStatus == 1)
            RemovePamEntraAssignment(accessUserId, accessItemId, accessItemType);
        // The tenant keeps one assignment of the item for the user: the user's other active requests no longer hold it.
        var holding = _db.PrivilegedAccessManagementRequest.Where(x => x.AccessUserId == accessUserId && (x.Id == pamRequestId || x.CurrentAccessStatus == 1)).Select(x => x.Id).ToList();
        if (accessItemType == PimAccessItemType.DirectoryRole)
            _db.PamRequestEntraRoles.Where(x => holding.Contains(x.PAMRequestId) && x.RoleId == accessItemId).ExecuteDelete();
        else
            _db.PamRequestEntraGroups.Where(x => holding.Contains(x.PAMRequestId) && x.GroupId == accessItemId).ExecuteDelete();
        _taskManager.WriteInfo("ORGANIZATION", "PAM_REMOVE_ENTRA_ASSIGNMENT", accessItemId ?? "", $"Request={pamRequestId};Type={accessItemType};By={updatedBy}");
        return EntraAccessAssignmentRemovingType.Immediately;
    }

    /// <summary>The code that confirms the signed-in user's request before it is made, mailed to the user for its token.</summary>
    public int SendPrivilegedAccessCreationConfirmEmail(Guid accessTokenGuid, int userId) =>
        Documentation.Access.AccessItemsController.SendRequestCode(_db, _security, _system, accessTokenGuid, "PAMRequestCreationConfirmLetter");

    public int SendPrivilegedAccessCreationConfirmSms(Guid accessTokenGuid, int userId)
    {
        var data = GetPrivilegedAccessManagementRequestData(accessTokenGuid);
        if (data == null)
            return ErrorTokenNotFound;
        if (!CheckIfUserIsPAMAuthorizer(data.Request.CustomerId, userId))
            return ErrorAccessDenied;
        _taskManager.WriteWarning("ORGANIZATION", "PAM_CONFIRM_SMS", accessTokenGuid.ToString(), "No SMS sender is configured; the message was not sent.", $"UserId={userId}");
        return ErrorMailNotSent;
    }

    #endregion

    #region Public links: domains and password lists

    /// <summary>The data a public link of the type keeps (JSON); null when the link is unknown, of another type or expired.</summary>
    private PublicLinksEntity? OpenPublicLink(string publicLink, string ipAddress, PublicLinkType type)
    {
        if (string.IsNullOrWhiteSpace(publicLink))
            return null;
        var code = publicLink.Trim();
        var hash = PublicLinks.PublicLinksController.HashLink(code);
        var link = _db.PublicLinks.Where(l => l.LinkHash == hash && l.LinkType == (int)type).AsEnumerable()
            .OrderByDescending(l => l.CreatedDate)
            .FirstOrDefault(l => l.Link == code || (l.Link ?? "").EndsWith("/" + code, StringComparison.Ordinal));
        if (link == null)
            return null;
        _db.PublicLinksHistory.Add(new PublicLinksHistoryEntity { PublicLinkId = link.Id, VisitTime = DateTime.UtcNow, IpAddress = (ipAddress ?? "").Length > 45 ? ipAddress![..45] : ipAddress ?? "" });
        _db.SaveChanges();
        return link.ExpirationDate <= DateTimeOffset.UtcNow ? null : link;
    }

    /// <summary>What a password-list or domain link keeps in its DataJson.</summary>
    private sealed class LinkData
    {
        public Guid AccessTokenGuid { get; set; }
        public List<int> PasswordIds { get; set; } = new();
        public bool RequiresAuthorization { get; set; }
    }

    private static LinkData ReadLinkData(PublicLinksEntity link)
    {
        try
        {
            return global::System.Text.Json.JsonSerializer.Deserialize<LinkData>(link.DataJson ?? "") ?? new LinkData();
        }
        catch (global::System.Text.Json.JsonException)
        {
            return new LinkData();
        }
    }

    /// <summary>A domain-access link: answers the domain's access token when it is still valid, else null.</summary>
    public string PressDomainAccessLink(string publicLink, string ipAddress)
    {
        var link = OpenPublicLink(publicLink, ipAddress, PublicLinkType.DomainAccess);
        if (link == null)
            return null!;
        var guid = ReadLinkData(link).AccessTokenGuid;
        var token = _db.DomainsAccessTokens.AsNoTracking().FirstOrDefault(t => t.AccessTokenGuid == guid);
        return token == null || token.ExpirationDate <= DateTime.UtcNow ? null! : token.AccessTokenGuid.ToString();
    }

    private List<PasswordsEntity> LinkedPasswords(LinkData data) =>
        _db.Passwords.AsNoTracking().Where(p => data.PasswordIds.Contains(p.ID) && p.DeletedAt == null).OrderBy(p => p.Description).ToList();

    /// <summary>The list's entries as JSON (ID and description) for the page that opens the link.</summary>
    public Task<byte[]> PressPasswordsListAccessTokenLink(string publicLink, string ipAddress)
    {
        var link = OpenPublicLink(publicLink, ipAddress, PublicLinkType.PasswordView);
        if (link == null)
            return Task.FromResult<byte[]>(null!);
        var rows = LinkedPasswords(ReadLinkData(link)).Select(p => new { p.ID, p.Description });
        return Task.FromResult(global::System.Text.Json.JsonSerializer.SerializeToUtf8Bytes(rows));
    }

    /// <summary>
    /// The passwords of the link; the values stay hidden (shown one by one through the show button), and a link that
    /// needs a Microsoft sign-in is refused without its session.
    /// </summary>
    public Task<PasswordsListViewModel> GetPasswordsList(string publicLink, string ipAddress, string microsoftAuthSessionId = null!)
    {
        var link = OpenPublicLink(publicLink, ipAddress, PublicLinkType.PasswordView);
        if (link == null)
            return Task.FromResult(new PasswordsListViewModel { ErrorType = ErrorType.AccessTokenExpired, ErrorMessage = "The link has expired or is not found." });
        var data = ReadLinkData(link);
        if (data.RequiresAuthorization && string.IsNullOrEmpty(microsoftAuthSessionId))
            return Task.FromResult(new PasswordsListViewModel { ErrorType = ErrorType.AccessDenied, ErrorMessage = "The list requires a sign-in." });
        return Task.FromResult(new PasswordsListViewModel
        {
            ErrorType = ErrorType.None,
            Passwords = LinkedPasswords(data).Select(p => new PasswordsAccessTokenViewDbModel { Id = p.ID, PasswordDescription = p.Description, IsVisible = false }).ToList(),
        });
    }

    public bool IsPasswordsListRequiresAuthorization(string publicLink, string ipAddress)
    {
        var link = OpenPublicLink(publicLink, ipAddress, PublicLinkType.PasswordView);
        return link != null && ReadLinkData(link).RequiresAuthorization;
    }

    /// <summary>
    /// The value of one password of the list, read from the documentation's vault; the opening is recorded on the
    /// password's log. Null for a password that isn't on the link, or without the sign-in that the link needs.
    /// </summary>
    public Task<string> PressShowPasswordButtonAccessTokenLink(string publicLink, int passwordAccessTokenId, string ipAddress, string microsoftAuthSessionId = null!)
    {
        var link = OpenPublicLink(publicLink, ipAddress, PublicLinkType.PasswordView);
        if (link == null)
            return Task.FromResult<string>(null!);
        var data = ReadLinkData(link);
        if (!data.PasswordIds.Contains(passwordAccessTokenId) || (data.RequiresAuthorization && string.IsNullOrEmpty(microsoftAuthSessionId)))
            return Task.FromResult<string>(null!);
        var password = LinkedPasswords(data).FirstOrDefault(p => p.ID == passwordAccessTokenId);
        if (password == null)
            return Task.FromResult<string>(null!);
        _taskManager.WriteInfo("ORGANIZATION", "PASSWORD_VIEW", passwordAccessTokenId.ToString(global::System.Globalization.CultureInfo.InvariantCulture), $"Ip={ipAddress}");
        _db.PasswordsLog.Add(new PasswordsLogEntity { PasswordId = password.ID, UserId = _security.UserId, CreatedDate = DateTime.UtcNow, Comment = $"Password value read through its public link (Ip={ipAddress})" });
        _db.SaveChanges();
        return Task.FromResult(Documentation.Passwords.PasswordsController.GetSecret(_db, password.ObjectName, password.Version));
    }

    #endregion

    #region User summaries and searches

    private static OrganizationUserSummary ToSummary(OrganizationUser u) =>
        new() { AccountId = u.AccountId, DisplayName = u.DisplayName, UserPrincipalName = u.UserPrincipalName };

    private static OrganizationUserSummary ToSummary(ExchangeAccountsEntity a) =>
        new() { AccountId = a.AccountID, DisplayName = a.DisplayName, UserPrincipalName = a.UserPrincipalName };

    private static OrganizationUserSummariesPaged Summaries(OrganizationUsersPaged page) =>
        new() { RecordsCount = page.RecordsCount, PageUsers = page.PageUsers.Select(ToSummary).ToArray() };

    public Task<OrganizationUserSummariesPaged> GetOrganizationUserSummariesPaged(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int organizationLocationId, int userStatus, string[] organizationUsers, string userStatusParam) =>
        Task.FromResult(Summaries(UsersPage(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows, organizationLocationId, organizationUsers)));

    /// <summary>The facets model has no members to fill: the organization is checked and an empty model answered.</summary>
    public Task<OrganizationUserFacets> GetUserFacets(int itemId, int organizationLocationId, string[] facets)
    {
        DemandOrgItem(itemId);
        return Task.FromResult(new OrganizationUserFacets());
    }

    public Task<OrganizationUserSummariesPaged> GetOrganizationUserSummariesByIds(int itemId, int[] accountIds)
    {
        DemandOrgItem(itemId);
        var ids = (accountIds ?? Array.Empty<int>()).ToList();
        var rows = OrgUsers(itemId).Where(a => ids.Contains(a.AccountID)).OrderBy(a => a.DisplayName).ToList();
        return Task.FromResult(new OrganizationUserSummariesPaged { RecordsCount = rows.Count, PageUsers = rows.Select(ToSummary).ToArray() });
    }

    /// <summary>The users of the names, among the organizations the caller reaches.</summary>
    public OrganizationUserSummary[] GetOrganizationUserSummariesByUpns(string[] userPrincipalNames)
    {
        var upns = (userPrincipalNames ?? Array.Empty<string>()).Where(u => !string.IsNullOrWhiteSpace(u)).Select(u => u.Trim()).ToList();
        var types = UserAccountTypes.Select(t => (int)t).ToList();
        return _db.ExchangeAccounts.Where(a => upns.Contains(a.UserPrincipalName!) && types.Contains(a.AccountType)).ToList()
            .Where(a => FindOrgItem(a.ItemID) is { } item && CanAccessPackage(item.PackageID))
            .Select(ToSummary).ToArray();
    }

    /// <summary>Each user as a dictionary of the fields asked for (all catalog fields without any); the manager by name where asked.</summary>
    public Task<OrganizationUserProjectionsPaged> GetOrganizationUserProjectionsPaged(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int organizationLocationId, string[] fields, bool expandManager)
    {
        var page = UsersPage(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows, organizationLocationId, null);
        var props = UserFieldProps(fields);
        return Task.FromResult(new OrganizationUserProjectionsPaged
        {
            RecordsCount = page.RecordsCount,
            PageUsers = page.PageUsers.Select(u =>
            {
                var row = props.ToDictionary(p => p.Name, p => p.GetValue(u)!);
                if (expandManager)
                    row["Manager"] = u.Manager?.DisplayName!;
                return row;
            }).ToArray(),
        });
    }

    private static global::System.Reflection.PropertyInfo[] UserFieldProps(string[]? fields)
    {
        var all = typeof(OrganizationUser).GetProperties().Where(p => p.PropertyType.IsPrimitive || p.PropertyType == typeof(string)
            || p.PropertyType.IsEnum || Nullable.GetUnderlyingType(p.PropertyType) != null || p.PropertyType == typeof(DateTime) || p.PropertyType == typeof(DateTimeOffset)).ToArray();
        return fields == null || fields.Length == 0 ? all
            : all.Where(p => fields.Contains(p.Name, StringComparer.OrdinalIgnoreCase)).ToArray();
    }

    /// <summary>The criteria model has no members: the organization's users of the location, paged.</summary>
    public Task<OrganizationUserSummariesPaged> GetOrganizationUserSummariesByCriteria(int itemId, int organizationLocationId, UserAdvancedCriteria criteria, int startRow, int maximumRows) =>
        Task.FromResult(Summaries(UsersPage(itemId, null, null, null, startRow, maximumRows, organizationLocationId, null)));

    public Task<OrganizationUserSummariesPaged> GetOrganizationUserSummariesAcrossOrgs(int[] orgItemIds, UserAdvancedCriteria criteria, int startRow, int maximumRows)
    {
        var rows = AcrossOrgs(orgItemIds).ToList();
        return Task.FromResult(new OrganizationUserSummariesPaged { RecordsCount = rows.Count, PageUsers = Page(rows, startRow, maximumRows).Select(ToSummary).ToArray() });
    }

    private IEnumerable<ExchangeAccountsEntity> AcrossOrgs(int[]? orgItemIds)
    {
        var ids = (orgItemIds ?? Array.Empty<int>()).Distinct().ToList();
        foreach (var id in ids)
            DemandOrgItem(id);
        var types = UserAccountTypes.Select(t => (int)t).ToList();
        return _db.ExchangeAccounts.Where(a => ids.Contains(a.ItemID) && types.Contains(a.AccountType)).OrderBy(a => a.DisplayName).ThenBy(a => a.AccountID).ToList();
    }

    public Task<OrganizationUserIncludesPaged> GetOrganizationUserSummariesWithIncludes(int itemId, int organizationLocationId, string[] include, int startRow, int maximumRows)
    {
        var page = UsersPage(itemId, null, null, null, startRow, maximumRows, organizationLocationId, null);
        return Task.FromResult(new OrganizationUserIncludesPaged { RecordsCount = page.RecordsCount, PageUsers = page.PageUsers.Select(ToSummary).ToArray() });
    }

    /// <summary>Users of the organizations, sorted by a summary field ("-" first for descending); the cursor is the next offset.</summary>
    public Task<UserSearchResult> SearchUsers(int[] orgItemIds, UserAdvancedCriteria criteria, string[] fields, string[] include, string sort, string cursor, int pageSize)
    {
        var rows = AcrossOrgs(orgItemIds).Select(ToSummary);
        if (!string.IsNullOrWhiteSpace(sort))
            rows = SortBy(rows, sort.StartsWith('-') ? sort[1..] + " DESC" : sort);
        var list = rows.ToList();
        var start = int.TryParse(cursor, out var c) && c > 0 ? c : 0;
        var size = pageSize > 0 ? pageSize : 50;
        var page = list.Skip(start).Take(size).ToArray();
        return Task.FromResult(new UserSearchResult { Users = page, NextCursor = start + size < list.Count ? (start + size).ToString(global::System.Globalization.CultureInfo.InvariantCulture) : null! });
    }

    public UserFieldInfo[] GetUserFieldCatalog() => UserFieldProps(null).Select(p => new UserFieldInfo { Name = p.Name }).ToArray();

    public Task<OrganizationUsersPaged> GetOrganizationUsersPagedUnified(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int organizationLocationId, int userStatus, string[] organizationUsers, string userStatusParam, string jobTitle, string department, string[] include) =>
        Task.FromResult(UsersPage(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows, organizationLocationId, organizationUsers));

    /// <summary>The OneDrive figures come from Microsoft 365 (Graph), not reachable here: the panel's users page.</summary>
    public Task<OrganizationUsersPaged> GetOrganizationUsersPagedWithOneDriveInfo(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int organizationLocationId, int userStatus, string[] organizationUsers) =>
        Task.FromResult(UsersPage(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows, organizationLocationId, organizationUsers));

    public Task<OrganizationUsersPaged> GetOrganizationUsersPagedWithOneDriveInfoAndItemsNumber(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int organizationLocationId) =>
        Task.FromResult(UsersPage(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows, organizationLocationId, null));

    /// <summary>The organization's users as a CSV file.</summary>
    public Task<byte[]> GetUsersListFile(int itemId)
    {
        var page = UsersPage(itemId, null, null, null, 0, 0, 0, null);
        var csv = new StringBuilder("DisplayName,UserPrincipalName,PrimaryEmailAddress,AccountType,Location,Disabled\r\n");
        foreach (var u in page.PageUsers)
            csv.Append(string.Join(",", new[] { u.DisplayName, u.UserPrincipalName, u.PrimaryEmailAddress, u.AccountType.ToString(), u.OrganizationLocationName, u.Disabled ? "Yes" : "No" }.Select(Csv))).Append("\r\n");
        return Task.FromResult(Encoding.UTF8.GetBytes(csv.ToString()));
    }

    private static string Csv(string? value) => "\"" + (value ?? "").Replace("\"", "\"\"") + "\"";

    /// <summary>Writes the users' CSV to the file given (a report of the space, in the server's file system).</summary>
    public async Task GenerateUsersListReport(int itemId, int packageId, string directory, string file)
    {
        if (DemandOrgItem(itemId).PackageID != packageId)
            throw new InvalidOperationException($"Organization {itemId} is not of space {packageId}.");
        if (string.IsNullOrWhiteSpace(directory) || string.IsNullOrWhiteSpace(file) || Path.GetFileName(file) != file)
            throw new ArgumentException("A directory and a plain file name are needed.");
        Directory.CreateDirectory(directory);
        await File.WriteAllBytesAsync(Path.Combine(directory, file), await GetUsersListFile(itemId));
    }

    #endregion

    #region Summary letter

    public UserSummaryLetter GetOrganizationUserSummuryLetter(int itemId, int accountId, bool pmm, bool emailMode, bool signup)
    {
        var item = DemandOrgItem(itemId);
        var account = FindAccount(itemId, accountId);
        if (account == null)
            return null!;
        var nl = emailMode ? "\r\n" : "<br/>";
        var letter = new StringBuilder();
        letter.Append(signup ? "Welcome to " : "Account summary for ").Append(item.ItemName).Append(nl);
        letter.Append("Display name: ").Append(account.DisplayName).Append(nl);
        letter.Append("Sign-in name: ").Append(account.UserPrincipalName).Append(nl);
        if (!string.IsNullOrEmpty(account.PrimaryEmailAddress))
            letter.Append("E-mail: ").Append(account.PrimaryEmailAddress).Append(nl);
        if (!string.IsNullOrEmpty(account.SubscriberNumber))
            letter.Append("Subscriber number: ").Append(account.SubscriberNumber).Append(nl);
        var mailbox = account.AccountType is (int)ExchangeAccountType.Mailbox or (int)ExchangeAccountType.SharedMailbox;
        return new UserSummaryLetter
        {
            Letter = letter.ToString(),
            WelcomeUserEmail = account.AlternateEmailAddress!,
            EmailSetupInstructions = mailbox ? $"Set up {account.PrimaryEmailAddress} in your mail program with the sign-in name {account.UserPrincipalName}." : null!,
        };
    }

    public int SendOrganizationUserSummuryLetter(int itemId, int accountId, bool signup, string to, string cc)
    {
        var check = AccountForChange(itemId, accountId, out var account);
        if (check < 0)
            return check;
        var letter = GetOrganizationUserSummuryLetter(itemId, accountId, false, true, signup);
        var recipients = string.Join(";", new[] { to, cc }.Where(s => !string.IsNullOrWhiteSpace(s)));
        var text = letter.Letter + (letter.EmailSetupInstructions is { } i ? "\r\n" + i : "");
        return SendLetter(itemId, "OrganizationUserSummaryLetter", account, recipients.Length > 0 ? recipients : letter.WelcomeUserEmail,
            signup ? "Welcome" : "Account summary", text, new Dictionary<string, string?>
            {
                ["Summary"] = text, ["SubscriberNumber"] = account.SubscriberNumber,
                ["EmailSetupInstructions"] = letter.EmailSetupInstructions, ["Signup"] = signup ? "true" : "false",
            });
    }

    #endregion

    #region Signatures, disclaimers, notes, policy

    public Task<int[]> GetOrganizationAccountsBySignatureId(int orgItemId, int signatureId)
    {
        DemandOrgItem(orgItemId);
        var linked = _db.EmailSignatureAccounts.Where(s => s.EmailSignatureId == signatureId).Select(s => s.AccountId);
        return Task.FromResult(OrgAccounts(orgItemId).Where(a => a.EmailSignatureId == signatureId || linked.Contains(a.AccountID))
            .Select(a => a.AccountID).Distinct().ToArray());
    }

    /// <summary>Replaces the accounts of the organization's signature by those given (accounts of the organization only).</summary>
    public Task UpdateEmailSignatureAccounts(int orgItemId, int signatureId, int[] accountIds)
    {
        if (OrgForChange(orgItemId, out _) < 0)
            throw new UnauthorizedAccessException($"The signed-in user may not change organization {orgItemId}.");
        if (!_db.EmailSignatures.Any(s => s.ID == signatureId && s.ItemID == orgItemId))
            throw new InvalidOperationException($"Signature {signatureId} is not of organization {orgItemId}.");
        var ids = (accountIds ?? Array.Empty<int>()).Distinct().ToList();
        var valid = OrgAccounts(orgItemId).Where(a => ids.Contains(a.AccountID)).Select(a => a.AccountID).ToList();
        var orgAccountIds = OrgAccounts(orgItemId).Select(a => a.AccountID);
        _db.EmailSignatureAccounts.Where(s => s.EmailSignatureId == signatureId && orgAccountIds.Contains(s.AccountId)).ExecuteDelete();
        foreach (var id in valid)
            _db.EmailSignatureAccounts.Add(new EmailSignatureAccountsEntity { EmailSignatureId = signatureId, AccountId = id });
        _db.SaveChanges();
        return Task.CompletedTask;
    }

    public Task<EmailSignatureGroupAccount[]> GetEmailSignatureGroupAccounts(int orgItemId, int signatureId)
    {
        DemandOrgItem(orgItemId);
        var rows = _db.EmailSignatureGroups.Where(g => g.OrgItemId == orgItemId && g.EmailSignature.Any(s => s.ID == signatureId))
            .SelectMany(g => g.Account.Select(a => new EmailSignatureGroupAccount { AccountId = a.AccountID, GroupId = g.Id, GroupName = g.Name }))
            .ToArray();
        return Task.FromResult(rows);
    }

    public Task<int[]> GetOrganizationAccountsByDisclaimerId(int orgItemId, int disclaimerId)
    {
        DemandOrgItem(orgItemId);
        return Task.FromResult(OrgAccounts(orgItemId).Where(a => a.ExchangeDisclaimerId == disclaimerId).Select(a => a.AccountID).ToArray());
    }

    public Task<int[]> GetOrganizationAccountsWithDisclaimer(int orgItemId)
    {
        DemandOrgItem(orgItemId);
        return Task.FromResult(OrgAccounts(orgItemId).Where(a => a.ExchangeDisclaimerId != null).Select(a => a.AccountID).ToArray());
    }

    /// <summary>A change of a note on the user goes to the audit log with the note's content as it was.</summary>
    public void SetUserNoteLogging(int orgItemId, int accountId, int noteId, ObjectAuditLogActionType actionType, string initialContent)
    {
        var account = AccountOrThrow(orgItemId, accountId);
        _taskManager.WriteInfo("ORGANIZATION", "USER_NOTE_" + actionType.ToString().ToUpperInvariant(), account.UserPrincipalName ?? account.AccountName ?? "",
            $"NoteId={noteId};Content={initialContent}");
    }

    /// <summary>The user's hosted organization policy ("ExchangePolicy" settings), inherited from the nearest owner that has them.</summary>
    public UserSettings GetHostedOrganizationPolicy(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        // Mended: read under the name that the hosted organization policy page saves it (it read "HostedOrganizationPolicy",
        // which nothing writes, so the organization password policy page checked against an empty policy and refused every save).
        const string name = UserSettings.EXCHANGE_POLICY;
        for (int? id = userId, hops = 0; id != null && hops < 32; hops++)
        {
            var current = id.Value;
            var rows = _db.UserSettings.AsNoTracking().Where(s => s.UserID == current && s.SettingsName == name).ToList();
            if (rows.Count > 0)
            {
                var settings = new UserSettings { UserId = userId, SettingsName = name };
                foreach (var r in rows)
                    settings[r.PropertyName] = r.PropertyValue;
                return settings;
            }
            id = _db.Users.Where(u => u.UserID == current).Select(u => u.OwnerID).FirstOrDefault();
        }
        return new UserSettings { UserId = userId, SettingsName = name };
    }

    /// <summary>The organization's Microsoft 365 settings forget the tenant admin of that name.</summary>
    public void DeleteTenantAdmin(int itemId, string adminPrincipalName)
    {
        if (OrgForChange(itemId, out _) < 0)
            throw new UnauthorizedAccessException($"The signed-in user may not change organization {itemId}.");
        var name = (adminPrincipalName ?? "").Trim();
        _db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.UserPrincipalName == name && a.IsBotAdmin == true)
            .ExecuteUpdate(s => s.SetProperty(a => a.IsBotAdmin, false));
        _taskManager.WriteInfo("ORGANIZATION", "DELETE_TENANT_ADMIN", name, $"ItemId={itemId}");
    }

    #endregion

    #region Restore, move, import, renew

    /// <summary>
    /// A user removed from the tenant is restorable while it is in the tenant's recycle bin; one left in the tenant for
    /// 30 days after deletion.
    /// </summary>
    public bool IsUserRestorableFromAzureRecycleBin(int itemId, int accountId)
    {
        var user = GetOrganizationDeletedUser(itemId, accountId);
        if (user != null && user.IsAzureADUser && !user.User.IsO365Account && O365Tenant(_db, itemId) is (var proxy, var settings))
            return proxy.IsUserStillInRecycleBin(settings, user.UserPrincipalName, user.User.AzureObjectId);
        return user != null && user.IsAzureADUser && user.DeletedOn > DateTime.UtcNow.AddDays(-30);
    }

    /// <summary>Brings a deleted user back as the account type it had, its deleted-user record removed.</summary>
    public int SetRestoredUser(RestoreUserTaskExecuteDataModel data)
    {
        if (data == null)
            return ErrorInvalidData;
        var check = AccountForChange(data.ItemId, data.AccountId, out var account);
        if (check < 0)
            return check;
        var deleted = _db.ExchangeDeletedAccounts.FirstOrDefault(d => d.AccountID == account.AccountID);
        if (account.AccountType != (int)ExchangeAccountType.DeletedUser || deleted == null)
            return ErrorUserNotFound;
        var item = FindOrgItem(data.ItemId)!;
        if (QuotaExceeded(item.PackageID ?? 0, UsersQuota, OrgUsers(data.ItemId).Count()))
            return ErrorQuotaExceeded;
        var result = InTask(RestoreUserTaskName, account.UserPrincipalName ?? account.AccountName ?? "", () =>
        {
            // A user removed from the tenant comes back from its recycle bin.
            if (deleted.IsAzureADUser == true && !account.IsO365Account && O365Tenant(_db, data.ItemId) is (var proxy, var settings))
            {
                account.AzureObjectId = proxy.RestoreO365UserFromRecycleBin(settings, account.UserPrincipalName!, account.AzureObjectId!).AzureObjectId;
                account.IsO365Account = true;
            }
            account.AccountType = deleted.OriginAT;
            account.LevelID = deleted.ServiceLevelId ?? account.LevelID;
            _db.ExchangeDeletedAccounts.Remove(deleted);
            _db.SaveChanges();
            _taskManager.Write($"Restored as {(ExchangeAccountType)account.AccountType}; licences: {string.Join(", ", data.SelectedLicenseOfferIds ?? Array.Empty<string>())}.");
            return 0;
        });
        // The result goes to the user that restored the account, with the restored account's link that the page gives.
        var restoredBy = _db.Users.Where(u => u.UserID == _security.UserId).Select(u => u.Email).FirstOrDefault();
        if (!string.IsNullOrWhiteSpace(restoredBy))
        {
            var outcome = result < 0 ? $"was not restored ({BusinessErrorCodes.Localize(result)})" : "was restored";
            SendLetter(data.ItemId, "AccountRestoreResultMessage", account, restoredBy, $"Account {account.UserPrincipalName} {outcome}",
                $"The account {account.UserPrincipalName} {outcome}.\r\n{data.RestoredAccountLink}",
                new Dictionary<string, string?> { ["Result"] = outcome, ["Link"] = data.RestoredAccountLink });
        }
        return result;
    }

    public BackgroundTask GetRestoreUserTask(int accountId) => LatestAccountTask(accountId, RestoreUserTaskName);

    public BackgroundTask GetDeletedOrArchivedUserTask(int accountId) => LatestAccountTask(accountId, DeleteUserTaskName);

    private BackgroundTask LatestAccountTask(int accountId, string taskName)
    {
        var account = ReadAccount(accountId);
        if (account == null)
            return null!;
        var names = new[] { account.UserPrincipalName, account.AccountName }.Where(n => !string.IsNullOrEmpty(n)).ToList();
        var userId = _security.EffectiveUserId;
        return _taskManager.GetUserTasks(userId).Concat(_taskManager.GetUserCompletedTasks(userId))
            .Where(t => t.TaskName == taskName && names.Contains(t.ItemName))
            .OrderByDescending(t => t.StartDate).FirstOrDefault()!;
    }

    /// <summary>The licences the deleted user had (its record's KindOfLicenses) against the space's quotas of the same name.</summary>
    public List<LicenseRestoreMatch> MatchLicensesForRestore(int itemId, int accountId)
    {
        var user = GetOrganizationDeletedUser(itemId, accountId);
        if (user == null || string.IsNullOrWhiteSpace(user.KindOfLicenses))
            return new();
        var packageId = DemandOrgItem(itemId).PackageID ?? 0;
        var quotas = _packages.GetPackageQuotas(packageId)?.Tables.Cast<global::System.Data.DataTable>().LastOrDefault();
        var list = new List<LicenseRestoreMatch>();
        foreach (var name in user.KindOfLicenses.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            var row = quotas?.Rows.Cast<global::System.Data.DataRow>().FirstOrDefault(r =>
                string.Equals(r.Table.Columns.Contains("QuotaDescription") ? r["QuotaDescription"]?.ToString() : null, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(r.Table.Columns.Contains("QuotaName") ? r["QuotaName"]?.ToString() : null, name, StringComparison.OrdinalIgnoreCase));
            var allocated = row != null && row.Table.Columns.Contains("QuotaValue") && row["QuotaValue"] is int v ? v : 0;
            var used = row != null && row.Table.Columns.Contains("QuotaUsedValue") && row["QuotaUsedValue"] is int u ? u : 0;
            list.Add(new LicenseRestoreMatch
            {
                CapturedName = name, DisplayName = name, OfferId = row?["QuotaName"]?.ToString()!, Matched = row != null,
                QuotaAllocatedValue = allocated, QuotaUsedValue = used, QuotaExhausted = row != null && allocated != -1 && used >= allocated,
            });
        }
        return list;
    }

    /// <summary>
    /// The licences of the service level that the user holds neither as such nor as one of their service level upgrades,
    /// each with the names of those upgrades.
    /// </summary>
    public ServiceLevelMissingLicense[] GetUserServiceLevelMissingLicenses(int itemId, int accountId, int levelId)
    {
        DemandOrgItem(itemId);
        var held = _db.O365UserLicenses.Where(l => l.ItemID == itemId && l.AccountID == accountId).Select(l => l.OfferId).ToHashSet();
        var required = _db.SupportServiceLevelsLicenses.Where(l => l.LevelId == levelId).Select(l => new { l.OfferId, l.Offer.DisplayName }).ToList();
        var offers = required.Select(r => r.OfferId).ToList();
        var upgrades = _db.Office365ServiceLevelOfferUpgrades.Where(u => offers.Contains(u.ParentOfferId)).Select(u => new { u.ParentOfferId, u.OfferId }).ToList();
        var upgradeIds = upgrades.Select(u => u.OfferId).ToList();
        var names = _db.O365Offers.Where(o => upgradeIds.Contains(o.OfferId)).ToDictionary(o => o.OfferId, o => o.DisplayName);
        return required.Where(r => !held.Contains(r.OfferId) && !upgrades.Any(u => u.ParentOfferId == r.OfferId && held.Contains(u.OfferId)))
            .OrderBy(r => r.DisplayName).Select(r => new ServiceLevelMissingLicense
            {
                DisplayName = r.DisplayName ?? r.OfferId,
                UpgradeDisplayNames = upgrades.Where(u => u.ParentOfferId == r.OfferId).Select(u => names.GetValueOrDefault(u.OfferId) ?? u.OfferId).Order().ToArray(),
            }).ToArray();
    }

    /// <summary>Creates the user in the destination organization, then deletes it in the old one; answers the new account.</summary>
    public int MoveUserAnotherOrganization(int oldItemId, int destinationItemID, int accountId, string displayName, string accountName, string domainName, string password)
    {
        var check = AccountForChange(oldItemId, accountId, out var account);
        if (check < 0)
            return check;
        check = OrgForChange(destinationItemID, out _);
        if (check < 0)
            return check;
        var oldUpn = account.UserPrincipalName;
        var wasO365 = account.IsO365Account;
        var newId = CreateUser(destinationItemID, string.IsNullOrWhiteSpace(displayName) ? account.DisplayName : displayName, accountName, domainName,
            password, account.AlternateEmailAddress, account.SubscriberNumber, true, false, null!, wasO365, account.TwoFactorProvider, account.DeviceProfileOverride);
        if (newId < 0)
            return newId;
        var deleted = SetDeletedUser(new DeleteUserTaskExecuteDataModel { ItemId = oldItemId, AccountId = accountId, LeaveO365User = wasO365 });
        if (deleted < 0)
            return deleted;
        _taskManager.WriteInfo("ORGANIZATION", "MOVE_USER", oldUpn ?? "", $"From={oldItemId};To={destinationItemID};NewAccountId={newId}");
        return newId;
    }

    /// <summary>Takes a user that exists in the organization's directory into the panel (its account record only).</summary>
    public int ImportUser(int itemId, string accountName, string displayName, string name, string domain, string password, string subscriberNumber)
    {
        var check = OrgForChange(itemId, out var item);
        if (check < 0)
            return check;
        accountName = (accountName ?? "").Trim();
        name = (name ?? "").Trim();
        domain = (domain ?? "").Trim().ToLowerInvariant();
        if (accountName.Length == 0 || name.Length == 0 || domain.Length == 0)
            return ErrorInvalidData;
        if (_db.ExchangeAccounts.Any(a => a.AccountName == accountName))
            return ErrorAccountNameExists;
        var upn = $"{name}@{domain}";
        if (AddressTaken(upn))
            return ErrorAccountNameExists;
        if (QuotaExceeded(item.PackageID ?? 0, UsersQuota, OrgUsers(itemId).Count()))
            return ErrorQuotaExceeded;
        var account = new ExchangeAccountsEntity
        {
            ItemID = itemId, AccountType = (int)ExchangeAccountType.User, AccountName = accountName, SamAccountName = accountName,
            DisplayName = string.IsNullOrWhiteSpace(displayName) ? name : displayName.Trim(), UserPrincipalName = upn, PrimaryEmailAddress = upn,
            SubscriberNumber = subscriberNumber, CreatedDate = DateTime.UtcNow, AccountStatus = (int)ExchangeAccountStatus.Active,
        };
        _db.ExchangeAccounts.Add(account);
        _db.SaveChanges();
        if (!string.IsNullOrEmpty(password))
            SetUserPassword(itemId, account.AccountID, password);
        _taskManager.WriteInfo("ORGANIZATION", "IMPORT_USER", upn, $"ItemId={itemId};AccountName={accountName}");
        return account.AccountID;
    }

    /// <summary>Sets a new random password that meets the organization's policy and records the renewal.</summary>
    public void RenewPasswordForUser(int accountId, int itemId)
    {
        var account = AccountOrThrow(itemId, accountId);
        var policy = GetOrganizationPasswordSettings(itemId);
        var length = Math.Max(16, policy?.MinimumLength ?? 0);
        string password;
        do
            password = RandomPassword(length);
        while (!PasswordPolicyValidator.IsValid(PasswordPolicyOf(itemId), password, account.AccountName));
        var result = SetUserPassword(itemId, accountId, password);
        if (result < 0)
            throw new InvalidOperationException($"The password of {account.UserPrincipalName} was not renewed ({result}).");
        SetUserPasswordAutorenewed(itemId, account.UserPrincipalName!, password);
    }

    private static string RandomPassword(int length)
    {
        const string lower = "abcdefghijkmnpqrstuvwxyz", upper = "ABCDEFGHJKLMNPQRSTUVWXYZ", digits = "23456789", symbols = "!#$%*+-=?@_";
        var all = lower + upper + digits + symbols;
        var chars = new char[length];
        chars[0] = lower[RandomNumberGenerator.GetInt32(lower.Length)];
        chars[1] = upper[RandomNumberGenerator.GetInt32(upper.Length)];
        chars[2] = digits[RandomNumberGenerator.GetInt32(digits.Length)];
        chars[3] = symbols[RandomNumberGenerator.GetInt32(symbols.Length)];
        for (var i = 4; i < length; i++)
            chars[i] = all[RandomNumberGenerator.GetInt32(all.Length)];
        RandomNumberGenerator.Shuffle(chars.AsSpan());
        return new string(chars);
    }

    /// <summary>
    /// Records that the password was renewed by the panel, and, for an account that saves its password to the vault,
    /// keeps it as the account's password under the space's owner (a new version of the one kept, else a new password
    /// tagged with the account), where the user's page finds it.
    /// </summary>
    public void SetUserPasswordAutorenewed(int itemId, string upn, string password)
    {
        var account = OrgAccounts(itemId).FirstOrDefault(a => a.UserPrincipalName == upn)
            ?? throw new InvalidOperationException($"{upn} is not an account of organization {itemId}.");
        if (OrgForChange(itemId, out var item) < 0)
            throw new UnauthorizedAccessException($"The signed-in user may not change organization {itemId}.");
        if (account.SavePasswordToVault)
        {
            var passwords = _services.GetRequiredService<Documentation.Passwords.IPasswordsController>();
            var owner = _db.Packages.Where(p => p.PackageID == item.PackageID).Select(p => p.UserID).First();
            var id = passwords.GetPasswordId(itemId, account.AccountID, owner);
            if (id == 0)
                passwords.AddPassword(upn, false, owner, [new() { Id = account.AccountID, TagType = Base.Documentation.Tags.TagType.OrgUser, Text = upn }],
                    Base.Documentation.TaggedItems.LinkedItemType.Password, DateTime.UtcNow, DateTime.UtcNow, 0, 0, password, false);
            else if (passwords.GetPasswordById(id) is var kept)
                passwords.UpdatePasswordWithTags(id, kept.Description, kept.IsPrivate, kept.TagItemModels, 0, password, kept.NotifyOnAccess);
        }
        _taskManager.WriteInfo("ORGANIZATION", "PASSWORD_AUTORENEWED", upn, $"ItemId={itemId};Date={DateTime.UtcNow:u}");
    }

    /// <summary>
    /// Maps the remote users chosen on the user's page (of the organization's Remote AD devices) to the account, and
    /// records it in the task log. A user to be made in a device's directory is not: the agent's directory API only
    /// reports the domain's users, and no command or call takes a user (or its password) to make there.
    /// </summary>
    public void SetupRemoteAdMapping(int? createInRemoteAdDeviceId, int itemId, int accountId, string passwordString, List<RemoteAdUser> newRemoteAdMappedUsers, bool isRemoteAdAllowed)
    {
        var account = AccountOrThrow(itemId, accountId);
        if (!isRemoteAdAllowed || (createInRemoteAdDeviceId == null && (newRemoteAdMappedUsers == null || newRemoteAdMappedUsers.Count == 0)))
            return;
        foreach (var user in newRemoteAdMappedUsers ?? [])
            _services.GetRequiredService<WindowsAgent.IRemoteAdController>().MapRemoteAdUsers(user.DeviceId, user.Id, accountId);
        _taskManager.WriteInfo("ORGANIZATION", "REMOTE_AD_MAPPING", account.UserPrincipalName ?? "",
            $"DeviceId={createInRemoteAdDeviceId};Mapped={newRemoteAdMappedUsers?.Count ?? 0}");
    }

    #endregion

    #region Mailbox archives

    private ExchangeAccountsArchivesEntity ArchiveOf(int itemId, int deleteAccountId, int archiveId, int? packageId = null)
    {
        var item = DemandOrgItem(itemId);
        if (packageId != null && item.PackageID != packageId)
            throw new InvalidOperationException($"Organization {itemId} is not of space {packageId}.");
        return _db.ExchangeAccountsArchives.FirstOrDefault(a => a.ID == archiveId && a.AccountID == deleteAccountId && a.Account.ItemID == itemId)
            ?? throw new InvalidOperationException($"Archive {archiveId} is not found.");
    }

    public byte[] GetArchiveFileBinaryChunkById(int packageId, int itemId, int deleteAccountId, int archiveId, long offset, int length)
    {
        var archive = ArchiveOf(itemId, deleteAccountId, archiveId, packageId);
        using var stream = File.OpenRead(archive.ArchivePath);
        if (offset >= stream.Length)
            return Array.Empty<byte>();
        stream.Seek(offset, SeekOrigin.Begin);
        var buffer = new byte[Math.Min(length, stream.Length - offset)];
        stream.ReadExactly(buffer);
        return buffer;
    }

    /// <summary>
    /// The archive's address: for one kept in the organization's Azure blob store (the storage account's resource id and key in its general
    /// settings), a SAS URI of its blob that Core.Server's Microsoft Online provider signs; else a file URI where it is kept on disk.
    /// </summary>
    public Uri GetArchiveFileSasUri(int itemId, int deleteAccountId, int archiveId)
    {
        var archive = ArchiveOf(itemId, deleteAccountId, archiveId);
        var general = GetOrgSettings<OrganizationGeneralSettings>(itemId, GeneralSettingsName);
        if (!archive.ArchivePath.StartsWith("https://", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(general?.AzureStorageAccountKey))
            return new(Path.GetFullPath(archive.ArchivePath));
        var packageId = _db.ServiceItems.Where(i => i.ItemID == itemId).Select(i => i.PackageID).FirstOrDefault() ?? 0;
        return ServiceProxyFactory.GetPackageServiceProxy<MicrosoftOnlineServicesProxy>(_db, packageId, TalleRex.EnterpriseServer.Base.Servers.ResourceGroups.MicrosoftOnlineServices)
            .GetPstArchiveSasUri(Uri.UnescapeDataString(new Uri(archive.ArchivePath).AbsolutePath.Split('/', 3)[2]), general.AzureStorageAccountResourceId.Split('/')[^1], general.AzureStorageAccountKey);
    }

    public void DeleteMailboxArchive(int packageId, int itemId, int deleteAccountId, int archiveId)
    {
        if (OrgForChange(itemId, out _) < 0)
            throw new UnauthorizedAccessException($"The signed-in user may not change organization {itemId}.");
        var archive = ArchiveOf(itemId, deleteAccountId, archiveId, packageId);
        if (File.Exists(archive.ArchivePath))
            File.Delete(archive.ArchivePath);
        _db.ExchangeAccountsArchives.Remove(archive);
        _db.SaveChanges();
    }

    public SystemFile GetMailboxArchiveFileInfo(int packageId, int itemId, int deleteAccountId, int archiveId)
    {
        var archive = ArchiveOf(itemId, deleteAccountId, archiveId, packageId);
        var info = new FileInfo(archive.ArchivePath);
        var size = info.Exists ? info.Length : archive.Size;
        return new SystemFile
        {
            Id = archive.ID, Name = archive.Name, FullName = archive.ArchivePath, IsEmpty = size == 0, Size = size, SizeInBytes = size,
            Created = archive.Date, Changed = info.Exists ? info.LastWriteTimeUtc : archive.Date,
        };
    }

    #endregion
}

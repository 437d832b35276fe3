using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;
using TalleRex.EnterpriseServer.Base.Scheduling.Models;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteApps;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.AutomationIntegration;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// The remote desktop feed's one-time sign-in token and the user requests that the automation integration queues.
/// </summary>
public partial class OrganizationController
{
    /// <summary>How long a feed sign-in token stays good: one page load of the feed.</summary>
    internal static readonly TimeSpan RdsTokenLifetime = TimeSpan.FromMinutes(5);

    #region Remote apps

    /// <summary>Called in process by the WebDAV portal for its signed-in user; a new token replaces the old.</summary>
    public void SetExchangeAccountsRdsToken(int accountId, string tokenHash)
    {
        var account = _db.ExchangeAccounts.FirstOrDefault(a => a.AccountID == accountId)
            ?? throw new InvalidOperationException($"Account {accountId} is not found.");
        account.RdsToken = string.IsNullOrEmpty(tokenHash) ? null : tokenHash;
        account.RdsTokenExpirationDate = string.IsNullOrEmpty(tokenHash) ? null : DateTime.UtcNow.Add(RdsTokenLifetime);
        _db.SaveChanges();
    }

    /// <summary>A token is good once: a match clears it, so a replayed feed link is refused.</summary>
    public ValidateRdsTokenResult ValidateRdsToken(string login, string tokenHash, int orgItemId)
    {
        var account = AccountByLogin(login);
        if (account == null || account.ItemID != orgItemId || string.IsNullOrEmpty(tokenHash) || account.RdsToken == null
            || account.RdsTokenExpirationDate is not DateTime expires || expires < DateTime.UtcNow
            || !global::System.Security.Cryptography.CryptographicOperations.FixedTimeEquals(
                global::System.Text.Encoding.UTF8.GetBytes(account.RdsToken), global::System.Text.Encoding.UTF8.GetBytes(tokenHash)))
            return new ValidateRdsTokenResult { IsValid = false };
        account.RdsToken = null;
        account.RdsTokenExpirationDate = null;
        _db.SaveChanges();
        return new ValidateRdsTokenResult { IsValid = true };
    }

    #endregion

    #region Automation integration requests

    public Task<Result<int>> AddUpdateUserRequest(UpdateActiveUserRequestData data) =>
        QueueUserRequest(data?.OrganizationId ?? 0, ActiveUserRequestType.ChangeSubscription, data,
            orgId => AutoApprove(orgId, s => s.AutoApproveUpdateUser, UserSettings.USER_AUTOMATION_INTEGRATION_POLICY_AUTO_APPROVE_UPDATE_USER));

    public Task<Result<int>> AddDisableUserRequest(DisableActiveUserRequestData data) =>
        QueueUserRequest(data?.OrganizationId ?? 0, ActiveUserRequestType.DeleteUser, data,
            orgId => AutoApprove(orgId, s => s.AutoApproveDisableUser, UserSettings.USER_AUTOMATION_INTEGRATION_POLICY_AUTO_APPROVE_DISABLE_USER));

    /// <summary>
    /// The request waits (Pending) for an approver of the organization, and the authorizers are told; the data is kept as
    /// its payload, the user it names as its user name and e-mail (<see cref="RequestUser"/>). Where
    /// <paramref name="autoApprove"/> answers true for the organization, it is approved at once instead.
    /// </summary>
    private async Task<Result<int>> QueueUserRequest<T>(int orgId, ActiveUserRequestType type, T? data, Func<int, bool>? autoApprove = null) where T : class
    {
        var result = new Result<int>();
        if (data == null)
        {
            result.Errors.Add(new ResultError { Name = "Data", Description = "The request has no data.", Type = ResultErrorType.Validation });
            return result;
        }
        var check = OrgForChange(orgId, out _);
        if (check < 0)
        {
            result.Errors.Add(check == ErrorOrgNotFound
                ? new ResultError { Name = "OrganizationId", Description = $"Organization {orgId} is not found.", Type = ResultErrorType.NotFound }
                : new ResultError { Name = "OrganizationId", Description = $"Organization {orgId} may not be changed.", Type = ResultErrorType.Forbidden });
            return result;
        }
        if (RequestUser(orgId, data, out var username, out var email) is { } refused)
        {
            result.Errors.Add(refused);
            return result;
        }
        var row = new PendingActiveUserRequestsEntity
        {
            Type = (int)type,
            // Queued through the automation integration.
            Source = (int)ActiveUserRequestSource.Automatically,
            OrganizationId = orgId,
            Username = username,
            Email = email,
            ActivationDate = (data as CreateActiveUserRequestData)?.ActivationDate,
            RejectionReason = "",
            Payload = global::System.Text.Json.JsonSerializer.Serialize(data),
            SubmittedByUserId = _security.IsAuthenticated ? _security.UserId : null,
            CreatedDate = DateTimeOffset.UtcNow,
            Status = (int)ActiveUserRequestStatus.Pending,
        };
        _db.PendingActiveUserRequests.Add(row);
        await _db.SaveChangesAsync();
        if (autoApprove?.Invoke(orgId) == true)
            await ApproveActiveUserRequest(row.Id);
        else
            RequestLetter(row, "AutomationActiveUserRequestNotificationLetter", RequestAuthorizers(orgId), $"User request {row.Id} of {ItemName(orgId)} waits for approval");
        result.IsSuccess = true;
        result.Value = row.Id;
        return result;
    }

    /// <summary>
    /// The login and e-mail of the user that a request names (a create's account name at its domain, else the account of
    /// the organization that it names by id), or why it can't be queued: a create that leaves out its account name,
    /// domain, display name or a field that <see cref="GetCreateUserAutomationIntegrationRequiredFields"/> requires.
    /// </summary>
    private ResultError? RequestUser(int orgId, object data, out string username, out string email)
    {
        username = email = "";
        if (data is CreateActiveUserRequestData create)
        {
            var required = GetCreateUserAutomationIntegrationRequiredFields(orgId);
            var missing = new[] { nameof(create.AccountName), nameof(create.DomainName), nameof(create.DisplayName) }
                .Concat(typeof(CreateUserAutomationIntegrationRequiredFields).GetProperties().Where(p => p.GetValue(required) is true).Select(p => p.Name))
                .Where(name => IsMissing(typeof(CreateActiveUserRequestData).GetProperty(name) ?? typeof(CreateActiveUserRequestData).GetProperty(name + "Id"), create))
                .ToList();
            if (missing.Count > 0)
                return new ResultError { Name = missing[0], Description = $"Required fields are missing: {string.Join(", ", missing)}.", Type = ResultErrorType.Validation };
            username = email = $"{create.AccountName.Trim()}@{create.DomainName.Trim()}".ToLowerInvariant();
            return null;
        }
        var accountId = data switch { UpdateActiveUserRequestData update => update.AccountId, DisableActiveUserRequestData disable => disable.AccountId, _ => 0 };
        if (FindAccount(orgId, accountId) is not { } account)
            return new ResultError { Name = "AccountId", Description = $"Account {accountId} of organization {orgId} is not found.", Type = ResultErrorType.NotFound };
        username = account.UserPrincipalName ?? account.AccountName;
        email = account.PrimaryEmailAddress ?? "";
        return null;
    }

    /// <summary>A field left out: no value, blank text or an empty list (a flag that names no field is never satisfied).</summary>
    private static bool IsMissing(global::System.Reflection.PropertyInfo? property, object data) => property?.GetValue(data) switch
    {
        null => true,
        string text => string.IsNullOrWhiteSpace(text),
        Array list => list.Length == 0,
        _ => false,
    };

    /// <summary>
    /// What an approved request asks, through the members that the users pages call: a create makes the user
    /// (<see cref="CreateUser"/>, with a generated password, then its settings, its groups and the create-user page's second
    /// step, <see cref="SetCreateNewUserTask"/>), an update saves the settings it carries, a disable disables the account
    /// with the organization's template steps (<see cref="DisableOrganizationUserAccountExt"/>). A refusal is thrown.
    /// </summary>
    private async Task CarryOutUserRequest(PendingActiveUserRequestsEntity row)
    {
        var orgId = row.OrganizationId;
        switch ((ActiveUserRequestType)row.Type)
        {
            case ActiveUserRequestType.NewUser:
                var create = JsonSerializer.Deserialize<CreateActiveUserRequestData>(row.Payload)!;
                // As the create-user page sends them: the account and domain names in lower case.
                var accountId = Refused(CreateUser(orgId, create.DisplayName, create.AccountName.ToLowerInvariant(), create.DomainName, Packages.PackageController.GeneratedPassword(),
                    create.AlternateEmail, null!, true, false, null!, false, null!, create.DeviceProfileOverride));
                SetRequestedUserFields(orgId, accountId, create);
                foreach (var group in create.Groups ?? [])
                    Refused(AddObjectToSecurityGroup(orgId, accountId, group));
                Refused(SetCreateNewUserTask(new CreateUserTaskExecuteDataModel
                {
                    ItemId = orgId, AccountId = accountId, IsMailboxUser = create.AccountType != null, AccountType = create.AccountType ?? default,
                    OfferIds = create.OfferIds, DisclaimerId = create.DisclaimerId, EmailSignatureId = create.EmailSignatureId,
                    ReplySignatureId = create.ReplySignatureId, ScheduledActivationDate = create.ActivationDate,
                }));
                break;
            case ActiveUserRequestType.ChangeSubscription:
                var update = JsonSerializer.Deserialize<UpdateActiveUserRequestData>(row.Payload)!;
                SetRequestedUserFields(orgId, update.AccountId, update);
                break;
            case ActiveUserRequestType.DeleteUser:
                var disable = JsonSerializer.Deserialize<DisableActiveUserRequestData>(row.Payload)!;
                await DisableOrganizationUserAccountExt(orgId, disable.AccountId, new DisableUserOptions { DisableUser = true });
                break;
        }
    }

    private static int Refused(int code) => code < 0 ? throw new InvalidOperationException($"The user request is refused (error {code}).") : code;

    /// <summary>
    /// Saves the settings that a request carries over the user's own (as the users pages read and save them), the
    /// country and manager by their ids, the birth and hire dates as the user's dated properties.
    /// </summary>
    private void SetRequestedUserFields(int orgId, int accountId, ActiveUserRequestFields f)
    {
        var u = GetUserGeneralSettings(orgId, accountId) ?? throw new InvalidOperationException($"Account {accountId} of organization {orgId} is not found.");
        var country = f.CountryId is int countryId ? _db.Countries.Where(c => c.ID == countryId).Select(c => c.Code).FirstOrDefault() : u.Country;
        var manager = f.ManagerAccountId is int managerId ? FindAccount(orgId, managerId)?.AccountName : u.Manager?.AccountName;
        Refused(SetUserGeneralSettings(orgId, accountId, f.DisplayName ?? u.DisplayName, string.Empty, f.AlternateEmail ?? u.AlternateEmailAddress, false, u.Disabled, u.Locked,
            u.ExcludedFromIUReport, f.FirstName ?? u.FirstName, f.Initials ?? u.Initials, f.LastName ?? u.LastName, f.Address ?? u.Address, f.City ?? u.City,
            f.State ?? u.State, f.Zip ?? u.Zip, country!, f.JobTitle ?? u.JobTitle, f.Company ?? u.Company, f.Department ?? u.Department, f.Office ?? u.Office,
            manager!, f.BusinessPhone ?? u.BusinessPhone, f.FaxPhone ?? u.Fax, f.HomePhone ?? u.HomePhone, f.MobilePhone ?? u.MobilePhone,
            f.Extension1 ?? u.Extension1, f.DirectPhone ?? u.DirectPhone, f.Extension2 ?? u.Extension2, f.Pager ?? u.Pager, f.WebPage ?? u.WebPage, u.Notes,
            f.ExternalEmail ?? u.ExternalEmail, u.SubscriberNumber, f.LevelId ?? u.LevelId, u.IsVIP, u.UserMustChangePassword, u.PasswordNeverExpires,
            f.OrganizationLocationId ?? u.OrganizationLocationId, u.TwoFactorProvider, u.ExcludeFromMailchimpSync, f.DeviceProfileOverride ?? u.DeviceProfileOverride,
            u.AutoRenewPassword, u.SavePasswordToVault, u.ExcludeFromUsersWithoutManagerReport, u.ExcludeFromMFACompliance, u.ExclusionReasonMFACompliance,
            u.ExclusionReasonMFAComplianceUpdatedBy, u.ExcludeFromMFAEnforcement, u.ExcludeFromBlockLegacyAuthentication, u.IgnoreOversizedMailboxCondition));
        if (f.BirthDate != null)
            AddOrUpdateOrganizationUserDateProperty(accountId, UserProperty.DateOfBirth, f.BirthDate);
        if (f.HireDate != null)
            AddOrUpdateOrganizationUserDateProperty(accountId, UserProperty.DateOfHire, f.HireDate);
    }

    #endregion
}

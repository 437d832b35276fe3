using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteApps;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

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
    /// its payload. Where <paramref name="autoApprove"/> answers true for the organization, it is approved at once instead.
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
        var row = new PendingActiveUserRequestsEntity
        {
            Type = (int)type,
            // Queued through the automation integration.
            Source = (int)ActiveUserRequestSource.Automatically,
            OrganizationId = orgId,
            Username = "",
            Email = "",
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

    #endregion
}

/*
 * Manages one mailbox in an organization through the Exchange server proxy: its email addresses,
 * mail flow, permissions, out-of-office, setup instructions, mobile devices and group memberships.
 * Read methods fetch proxy data and map it into UI DTOs through WebMapper. Most write methods
 * flatten a UI model into the proxy's argument list and pass the returned status code to
 * ApiExceptionHelper, which turns an error into an exception. Package context is used only to
 * address setup instructions and to check the security-group quota. Membership edits rely on the
 * client returning the OldAccounts snapshot from GetMailboxMembers, so the update can work out
 * removals and additions as set differences.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.ExchangeServer;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.Providers.Base.HostedSolution;
using ExchangeAccountUi = TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountUi;
using ExchangeAccountType = TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountType;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;

/// <summary>
/// Keeps no mutable state of its own, so each call stands alone on top of the two injected
/// dependencies.
/// </summary>
public class ExchangeMailboxSettingsService : IScopedService
{
    private readonly PackageContextService _packageContextService;
    private readonly IProxyProvider _proxyProvider;

    public ExchangeMailboxSettingsService(PackageContextService packageContextService, IProxyProvider proxyProvider)
    {
        _packageContextService = packageContextService;
        _proxyProvider = proxyProvider;
    }

    public async Task<ExchangeEmailAddressUi[]> GetMailboxEmailAddresses(int orgItemId, int mailboxId)
    {
        var proxyResponse = await _proxyProvider.ExchangeServer
            .GetMailboxEmailAddressesAsync(orgItemId, mailboxId);
        // Maps each proxy entry one by one into an ExchangeEmailAddressUi through the ToArray
        // extension.
        return proxyResponse.ToArray(WebMapper.ToExchangeEmailAddressUi);
    }

    public async Task AddEmailAddress(int orgItemId, int mailboxId, string address)
    {
        var result = await _proxyProvider.ExchangeServer
            .AddMailboxEmailAddressAsync(orgItemId, mailboxId, address);
        // The proxy reports success or failure as a result code, and this line raises it as an API
        // exception so callers never have to inspect it.
        ApiExceptionHelper.ThrowApiExceptionIfError(result);
    }

    public async Task DeleteEmailAddresses(int orgItemId, int mailboxId, string[] addresses)
    {
        var result = await _proxyProvider.ExchangeServer
            .DeleteMailboxEmailAddressesAsync(orgItemId, mailboxId, addresses);
        ApiExceptionHelper.ThrowApiExceptionIfError(result);
    }

    public async Task DeleteDistributionListEmailAddresses(int orgItemId, int mailboxId, string[] addresses)
    {
        // The mailboxId argument is forwarded as the target id of the distribution-list address
        // deletion.
        var result = await _proxyProvider.ExchangeServer
            .DeleteDistributionListEmailAddressesAsync(orgItemId, mailboxId, addresses);
        ApiExceptionHelper.ThrowApiExceptionIfError(result);
    }

    public async Task SetPrimaryEmailAddress(int orgItemId, int mailboxId, string address)
    {
        var result = await _proxyProvider.ExchangeServer
            .SetMailboxPrimaryEmailAddressAsync(orgItemId, mailboxId, address);
        ApiExceptionHelper.ThrowApiExceptionIfError(result);
    }

    public async Task<MailboxMailFlowUi> GetMailboxMailFlowSettings(int orgItemId, int mailboxId)
    {
        var proxyResponse = await _proxyProvider.ExchangeServer
            .GetMailboxMailFlowSettingsAsync(orgItemId, mailboxId);
        return WebMapper.ToMailboxMailFlowUi(proxyResponse);
    }

    public async Task UpdateMailboxMailFlowSettings(int orgItemId, int mailboxId, MailboxMailFlowUi model)
    {
        // Null collections become empty arrays and a missing forwarding account becomes an empty
        // string, so the proxy always gets non-null arguments. For example, a model whose
        // SendOnBehalfAccounts is null sends an empty name array.
        var result = await _proxyProvider.ExchangeServer
            .SetMailboxMailFlowSettingsAsync(orgItemId, mailboxId,
                model.EnableForwarding, model.ForwardingAccount?.AccountName ?? string.Empty, model.DoNotDeleteOnForward,
                model.SendOnBehalfAccounts?.Select(a => a.AccountName).ToArray() ?? Array.Empty<string>(),
                model.AcceptAccounts?.Select(a => a.AccountName).ToArray() ?? Array.Empty<string>(),
                model.RejectAccounts?.Select(a => a.AccountName).ToArray() ?? Array.Empty<string>(),
                model.RequireSenderAuthentication);

        ApiExceptionHelper.ThrowApiExceptionIfError(result);
    }

    public async Task<MailboxPermissionsUi> GetMailboxPermissions(int orgItemId, int mailboxId)
    {
        var proxyResponse = await _proxyProvider.ExchangeServer
            .GetMailboxPermissionsAsync(orgItemId, mailboxId);
        return WebMapper.ToMailboxPermissionsUi(proxyResponse);
    }

    public async Task UpdateMailboxPermissions(int orgItemId, int mailboxId, MailboxPermissionsUi model)
    {
        // Send-as, full-access and on-behalf lists are reduced to account names. Calendar and
        // contact lists are mapped into full ExchangeAccount objects.
        var result = await _proxyProvider.ExchangeServer
            .SetMailboxPermissionsAsync(orgItemId, mailboxId,
                model.SendAsAccounts?.Select(a => a.AccountName).ToArray() ?? Array.Empty<string>(),
                model.FullAccessAccounts?.Select(a => a.AccountName).ToArray() ?? Array.Empty<string>(),
                model.OnBehalfOfAccounts?.Select(a => a.AccountName).ToArray() ?? Array.Empty<string>(),
                model.CalendarAccounts?.ToArray(WebMapper.ToExchangeAccount) ?? Array.Empty<ExchangeAccount>(),
                model.ContactAccounts?.ToArray(WebMapper.ToExchangeAccount) ?? Array.Empty<ExchangeAccount>());

        ApiExceptionHelper.ThrowApiExceptionIfError(result);
    }

    public async Task<MailboxOutOfOfficeUi> GetMailboxOutOfOfficeSettings(int orgItemId, int mailboxId)
    {
        var proxyResponse = await _proxyProvider.ExchangeServer
            .GetMailboxOutOfOfficeAsync(orgItemId, mailboxId);
        return WebMapper.ToMailboxOutOfOfficeUi(proxyResponse);
    }

    public async Task UpdateMailboxOutOfOfficeSettings(int orgItemId, int mailboxId, MailboxOutOfOfficeUi model)
    {
        // The whole out-of-office model is converted into the proxy's type in one WebMapper call.
        var result = await _proxyProvider.ExchangeServer
            .SetMailboxOutOfOfficeAsync(orgItemId, mailboxId, WebMapper.ToExchangeOOO(model));
        ApiExceptionHelper.ThrowApiExceptionIfError(result);
    }

    public async Task<MailboxSetupInstructionsUi> GetMailboxSetupInstructions(int orgItemId, int packageId, int mailboxId)
    {
        // The three false flags and the empty string are fixed arguments here. The result becomes
        // the email body shown to the user.
        var setupInstructions = await _proxyProvider.ExchangeServer
            .GetMailboxSetupInstructionsAsync(orgItemId, mailboxId, false, false, false, string.Empty);

        // The default recipient is the package owner: the cached package context supplies the user
        // id, and the Users proxy resolves it to an email address.
        var cntx = await _packageContextService.GetCachedPackageContext(packageId);
        var user = await _proxyProvider.Users.GetUserByIdAsync(cntx.Package.UserId);
        return new MailboxSetupInstructionsUi()
        {
            EmailContent = setupInstructions,
            To = user.Email
        };
    }

    public async Task SendMailboxSetupInstructions(int orgItemId, int mailboxId, MailboxSetupInstructionsUi model)
    {
        // The To and Cc addresses come from the model as the user edited them, and the flag stays
        // fixed at false.
        var result = await _proxyProvider.ExchangeServer
            .SendMailboxSetupInstructionsAsync(orgItemId, mailboxId, false, model.To, model.Cc);
        ApiExceptionHelper.ThrowApiExceptionIfError(result);
    }

    public async Task<MobileDeviceUi[]> GetMobileDevices(int orgItemId, int mailboxId)
    {
        var proxyResponse = await _proxyProvider.ExchangeServer
            .GetMobileDevicesAsync(orgItemId, mailboxId);

        return proxyResponse.ToArray(WebMapper.ToMobileDeviceUi);
    }

    public async Task<MobileDeviceUi> GetMobileDevice(int orgItemId, string deviceId)
    {
        var device = await _proxyProvider.ExchangeServer
            .GetMobileDeviceAsync(orgItemId, deviceId);
        return WebMapper.ToMobileDeviceUi(device);
    }

    public async Task RemoveDevice(int orgItemId, string deviceId)
    {
        // This call, like the wipe and cancel calls below, is awaited but its outcome is not
        // passed to ApiExceptionHelper.
        await _proxyProvider.ExchangeServer
            .RemoveDeviceAsync(orgItemId, deviceId);
    }

    public async Task WipeDataFromDevice(int orgItemId, string deviceId)
    {
        await _proxyProvider.ExchangeServer
            .WipeDataFromDeviceAsync(orgItemId, deviceId);
    }

    public async Task CancelRemoteWipeRequest(int orgItemId, string deviceId)
    {
        await _proxyProvider.ExchangeServer
            .CancelRemoteWipeRequestAsync(orgItemId, deviceId);
    }

    // Members
    public async Task<MailboxMembersUi> GetMailboxMembers(int orgItemId, int packageId, int mailboxId)
    {
        // Fetches the distribution lists that already contain this mailbox.
        var distributionLists = await _proxyProvider.ExchangeServer
            .GetDistributionListsByMemberAsync(orgItemId, mailboxId);

        // Copied into a list so that security groups can be appended to it.
        var accounts = distributionLists.ToList();

        var cntx = await _packageContextService.GetCachedPackageContext(packageId);

        var result = new MailboxMembersUi();

        // Security groups are loaded only when the package quota allows them.
        // SecurityGroupsEnabled lets the UI know whether they are present.
        if (PackageContextHelper.CheckQuota(cntx, "HostedSolution.SecurityGroups"))
        {
            result.SecurityGroupsEnabled = true;
            accounts.AddRange(await _proxyProvider.Organizations.GetSecurityGroupsByMemberFastAsync(orgItemId, mailboxId));
        }

        result.Accounts = accounts.ToArray(WebMapper.ToExchangeAccountUi).ToArray();
        // Sets the snapshot of current memberships. The client must send it back unchanged
        // alongside its edited Accounts so that UpdateMailboxMembers can compute the difference.
        result.OldAccounts = result.Accounts;
        
        return result;
    }

    public async Task UpdateMailboxMembers(int orgItemId, int mailboxId, MailboxMembersUi model)
    {
        // The accounts to remove are those in OldAccounts but not in Accounts, compared by
        // ExchangeAccountUi equality. For example, old {A,B} and new {B,C} remove A and add C. A
        // null OldAccounts removes nothing, and a null Accounts removes every old entry.
        var oldAccounts = model.OldAccounts?
            .Except(model.Accounts ?? Array.Empty<ExchangeAccountUi>()) ?? Array.Empty<ExchangeAccountUi>();

        // Removals run to completion before any additions start.
        await RemoveMailboxMembers(orgItemId, mailboxId, oldAccounts);

        var newAccounts = model.Accounts?
            .Except(model.OldAccounts ?? Array.Empty<ExchangeAccountUi>()) ?? Array.Empty<ExchangeAccountUi>();

        await AddMailboxMembers(orgItemId, mailboxId, newAccounts);
    }

    private async Task AddMailboxMembers(int orgItemId, int mailboxId, IEnumerable<ExchangeAccountUi> accounts)
    {
        // Holds the first failing security-group result code, or null while every add has
        // succeeded.
        int? securityGroupError = null;

        foreach (var account in accounts)
        {
            // Accounts typed as distribution lists go through the Exchange proxy. Every other type
            // is treated as a security group and goes through the Organizations proxy.
            if (account.AccountType == ExchangeAccountType.DistributionList)
            {
                await _proxyProvider.ExchangeServer
                    .AddDistributionListMemberAsync(orgItemId, account.AccountName, mailboxId);
                continue;
            }

            //Security Group
            var securityGroupResult = await _proxyProvider.Organizations
                .AddObjectToSecurityGroupAsync(orgItemId, mailboxId, account.AccountName);

            if (ApiExceptionHelper.IsError(securityGroupResult))
            {
                // The ??= operator keeps only the first error, and the loop goes on to the
                // remaining accounts. For example, if the second and fourth adds fail, the second
                // one's code is thrown after the loop.
                securityGroupError ??= securityGroupResult;
            }
        }

        // The error is raised only after every account has been attempted, so one failure does not
        // skip the others.
        if (securityGroupError is not null)
        {
            ApiExceptionHelper.ThrowApiExceptionIfError(securityGroupError.Value);
        }
    }
    
    private async Task RemoveMailboxMembers(int orgItemId, int mailboxId, IEnumerable<ExchangeAccountUi> accounts)
    {
        foreach (var account in accounts)
        {
            // The same split as in AddMailboxMembers: distribution lists first, everything else as
            // security groups.
            if (account.AccountType == ExchangeAccountType.DistributionList)
            {
                await _proxyProvider.ExchangeServer
                    .DeleteDistributionListMemberAsync(orgItemId, account.AccountName, mailboxId);
                continue;
            }
            // The security-group removal result is not checked, so failures here do not stop the
            // following additions.
            await _proxyProvider.Organizations
                .DeleteObjectFromSecurityGroupAsync(orgItemId, mailboxId, account.AccountName);
        }
    }
}

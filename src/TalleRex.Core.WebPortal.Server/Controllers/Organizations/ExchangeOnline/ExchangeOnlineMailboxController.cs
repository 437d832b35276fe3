/*
 * Exposes authenticated POST endpoints for managing online mailboxes: listing, signatures, mailbox
 * types and plans, features, organization, mail flow, out-of-office, delegation, mail tips, group
 * membership, mobile devices, rules and email addresses. Each action either hands its arguments to
 * the injected EOMailboxService or calls a proxy from the base class's Proxies, then maps the
 * result to a UI DTO through mapper extension methods. The only state shared across actions is the
 * injected service and the smtp prefix constant. Some actions chain calls in a set order: mail
 * flow resolves the forwarding account after reading settings, membership saves read the current
 * groups first, and address saves check the principal name, read the existing addresses and merge
 * some back before writing.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using TalleRex.Base.Extensions;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.Core.WebPortal.Server.Common;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeOnline
{
    /// <summary>
    /// The [controller] token resolves to ExchangeOnlineMailbox and [action] to the method name, so
    /// a call is POST api/Organizations/ExchangeOnline/ExchangeOnlineMailbox/GetMailboxUsage;
    /// [Authorize] requires an authenticated user for every action. The primary constructor hands
    /// proxies and authorizedUser to ControllerBaseExt, which supplies Proxies.
    /// </summary>
    [ApiController]
    [Route("api/Organizations/ExchangeOnline/[controller]/[action]")]
    [Authorize]
    public class ExchangeOnlineMailboxController(
        IProxyProvider proxies,
        AuthorizedUserProvider authorizedUser,
        EOMailboxService eoMailboxService) : ControllerBaseExt(proxies, authorizedUser), IExchangeOnlineMailboxController
    {
        /// <summary>
        /// Keeps the service captured from the primary constructor; the paged list, features,
        /// delegation, disclaimer and account-list actions go through it.
        /// </summary>
        private readonly EOMailboxService _eoMailboxService = eoMailboxService;

        /// <summary>
        /// Lowercase prefix, so code that searches for it lowercases first or compares ignoring
        /// case; SaveMailBoxAddresses also uses it to prefix outgoing addresses.
        /// </summary>
        private const string SmtpProtocol = "smtp:";

        [HttpPost]
        public async Task<EOMailboxRow[]> GetExchangeOnlineMailboxesPaged(EOMailboxTablePagedFilter filter, int packageId)
        {
            // The filter and packageId pass through unchanged; paging and filtering are done by
            // the service.
            var result = await _eoMailboxService.GetExchangeOnlineMailboxesPaged(filter, packageId);
            return result;
        }

        [HttpPost]
        public async Task<bool> MailboxEmailSecurityEnabled(int orgItemId, int packageId, string emailAddress)
        {
            // Answered by the EmailSecurity proxy for one address within the given item and
            // package.
            var result = await Proxies.EmailSecurity.MailboxEmailSecurityEnabledAsync(orgItemId, packageId, emailAddress);
            return result;
        }


        [HttpPost]
        public async Task<bool> MailboxDailyJournalEmailEnabled(int orgItemId, int packageId, string emailAddress)
        {
            // Same arguments as MailboxEmailSecurityEnabled, but asks about daily journal email
            // instead.
            var result = await Proxies.EmailSecurity.MailboxDailyJournalEmailEnabledAsync(orgItemId, packageId, emailAddress);
            return result;
        }

        [HttpPost]
        public async Task<EOMailboxActionTypes[]> GetExchangeOnlineMailboxActions(int packageId)
        {
            var result = await _eoMailboxService.GetExchangeOnlineMailboxActions(packageId);
            return result;
        }

        [HttpPost]
        public async Task SetMailBoxSignatureByAccountName(int orgItemId, string userPrincipalName, int emailSignatureId)
        {
            // Any exception from the proxy is replaced by the API error -4800, so the caller sees
            // only that code whatever the cause.
            try
            {
                await Proxies.ExchangeOnline.SetMailBoxSignatureByAccountNameAsync(
                    orgItemId,
                    userPrincipalName,
                    emailSignatureId);
            }
            catch
            {
                throw ApiExceptionHelper.CreateApiException(-4800);
            }
        }

        [HttpPost]
        public async Task SetMailBoxSignaturesByAccountName(
            int orgItemId,
            string userPrincipalName,
            int emailSignatureId,
            int replySignatureId)
        {
            // Sets the new-mail and reply signatures in one call; failures map to the same -4800
            // code as the single-signature action.
            try
            {
                await Proxies.ExchangeOnline.SetMailBoxSignaturesByAccountNameAsync(
                    orgItemId,
                    userPrincipalName,
                    emailSignatureId,
                    replySignatureId);
            }
            catch
            {
                throw ApiExceptionHelper.CreateApiException(-4800);
            }
        }

        [HttpPost]
        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountType[]> GetExchangeOnlineMailboxTypes(int packageId)
        {
            var result = await _eoMailboxService.GetExchangeOnlineMailboxTypes(packageId);
            return result;
        }

        [HttpPost]
        public async Task SetMailboxTypeForMultipleUsers(
            int orgItemId,
            TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountType accountType,
            ConvertMailboxOptions convertOptions)
        {
            // Shares its parameters with SetExtraOptionsForMultipleUsers; the two differ only in
            // the service method they call.
            await _eoMailboxService.SetMailboxTypeForMultipleUsers(orgItemId, accountType, convertOptions);
        }

        [HttpPost]
        public async Task SetExtraOptionsForMultipleUsers(
            int orgItemId,
            TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountType accountType,
            ConvertMailboxOptions convertOptions)
        {
            await _eoMailboxService.SetExtraOptionsForMultipleUsers(orgItemId, accountType, convertOptions);
        }

        [HttpPost]
        public async Task<ExchangeMailboxPlanUi[]> GetExchangeMailboxPlans(int orgItemId, bool archiving)
        {
            var mailboxPlans = await Proxies.ExchangeServer.GetExchangeMailboxPlansAsync(orgItemId, archiving);
            // A null result from the proxy becomes an empty array; otherwise each plan is mapped
            // to its UI form.
            return mailboxPlans == null ? [] : mailboxPlans.ToArray(WebMapper.ToExchangeMailboxPlanUi);
        }

        [HttpPost]
        public async Task<ExchangeMailboxPlanUi> GetExchangeMailboxPlan(int orgItemId, int planId)
        {
            var mailboxPlan = await Proxies.ExchangeServer.GetExchangeMailboxPlanAsync(orgItemId, planId);
            // Here a null plan is passed back as null rather than replaced.
            return mailboxPlan == null ? null : mailboxPlan.ToExchangeMailboxPlanUi();
        }

        [HttpPost]
        public async Task<string> GetMailboxSignatureName(int orgItemId, int accountId)
        {
            return await _eoMailboxService.GetMailboxSignatureName(orgItemId, accountId);
        }

        [HttpPost]
        public async Task<ExchangeOnlineMailBoxFeaturesUi> GetMailboxFeatures(int orgItemId, int packageId,
            int accountId, string mailboxName)
        {
            return await _eoMailboxService.GetMailboxFeatures(orgItemId, packageId, accountId, mailboxName);
        }

        //Account Details
        [HttpPost]
        public async Task<ExchangeAccountUi> GetAccountByIdWithOnlineTypes(int orgItemId, int accountId)
        {
            // Unlike the plan actions, the account is mapped without a null check.
            var acc = await Proxies.ExchangeOnline.GetAccountByIdWithOnlineTypesAsync(orgItemId, accountId);

            return acc.ToExchangeAccountUi();
        }

        [HttpPost]
        public async Task SaveMailboxFeatures(int orgItemId, int packageId, int accountId, string mailboxName,
            ExchangeOnlineMailBoxFeaturesUi model)
        {
            await _eoMailboxService.SaveMailboxFeatures(orgItemId, packageId, accountId, mailboxName, model);
        }

        //Organization
        [HttpPost]
        public async Task<ExchangeOnlineMailboxOrganizationUi> GetMailboxOrganization(int orgItemId, string mailboxName)
        {
            var mailboxOrganization =
                await Proxies.ExchangeOnline.GetMailboxOrganizationAsync(orgItemId, mailboxName);
            // Reading and saving the organization tab use paired mapping methods: this one to the
            // UI model and ToExchangeOnlineMailboxOrganizationUpdate on save.
            return mailboxOrganization.ToExchangeOnlineMailboxOrganizationUi();
        }

        [HttpPost]
        public async Task SaveMailboxOrganization(int orgItemId, string mailboxName,
            ExchangeOnlineMailboxOrganizationUi model)
        {
            await Proxies.ExchangeOnline.SaveMailboxOrganizationAsync(orgItemId, mailboxName, model.ToExchangeOnlineMailboxOrganizationUpdate());
        }

        //Mail Flow
        [HttpPost]
        public async Task<ExchangeOnlineMailboxMailFlowUi> GetMailboxMailFlow(int orgItemId, string mailboxName)
        {
            // The proxy's mail flow settings are mapped first; the forwarding field may then be
            // rewritten below.
            var result =
                (await Proxies.ExchangeOnline.GetMailboxMailFlowAsync(orgItemId, mailboxName)).ToExchangeOnlineMailboxMailFlowUi();

            // When forwarding is set, the stored value is replaced by the PrimaryEmailAddress of
            // the account it identifies, which costs a second proxy call; a null value skips that
            // call.
            if (result.ForwardingAddress != null)
            {
                result.ForwardingAddress =
                    (await Proxies.ExchangeOnline.GetAccountAsync(orgItemId, result.ForwardingAddress)).PrimaryEmailAddress;
            }

            return result;
        }

        [HttpPost]
        public async Task SetMailboxMailFlow(int orgItemId, string mailboxName, bool enableForwarding,
            ExchangeOnlineMailboxMailFlowUi model)
        {
            // General mail flow settings are saved first, then forwarding is set in a separate
            // call that also takes the enableForwarding flag and the forwarding fields from the
            // same model.
            await Proxies.ExchangeOnline.SetMailboxMailFlowAsync(orgItemId, mailboxName, model.ToExchangeOnlineMailboxMailFlow());
            await Proxies.ExchangeOnline.SetForwardingAddressAsync(orgItemId, mailboxName, enableForwarding, model.ForwardingAddress, model.ForwardingSmtpAddress, model.DeliverToMailboxAndForward);
        }

        //Addresses
        [HttpPost]
        public async Task<ExchangeOnlineAccountUi[]> GetAccounts(int orgItemId, ExchangeOnlineAccountOptions options)
        {
            return await _eoMailboxService.GetAccounts(orgItemId, options);
        }

        //Out of Office Settings
        [HttpPost]
        public async Task<ExchangeOnlineOutOfOfficeUi> GetMailboxOofSettings(int orgItemId, string mailboxName)
        {
            // Both out-of-office messages are reduced to the inner HTML of their body elements
            // before reaching the UI.
            var model = (await Proxies.ExchangeOnline.GetMailboxOofSettingsAsync(orgItemId, mailboxName)).ToExchangeOnlineOutOfOfficeUi();
            model.ExternalMessage = ExtractHtmlBodyContent(model.ExternalMessage);
            model.InternalMessage = ExtractHtmlBodyContent(model.InternalMessage);
            return model;
        }

        /// <summary>
        /// Returns the inner content of the first body element. Example: "&lt;html&gt;&lt;BODY
        /// class=a&gt; Hi &lt;/BODY&gt;&lt;/html&gt;" yields "Hi". Null or whitespace input gives
        /// an empty string, and text with no body element is returned unchanged.
        /// </summary>
        private static string ExtractHtmlBodyContent(string html)
        {
            if (string.IsNullOrWhiteSpace(html))
            {
                return string.Empty;
            }

            // IgnoreCase matches upper or lower tag names, Singleline lets the dot span newlines,
            // and the lazy group stops at the first closing body tag.
            var m = System.Text.RegularExpressions.Regex.Match(
                html,
                "<body[^>]*>(.*?)</body>",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);

            if (!m.Success)
            {
                return html;
            }

            return m.Groups[1].Value.Trim();
        }

        [HttpPost]
        public async Task SetMailboxOofSettings(int orgItemId, string mailboxName, ExchangeOnlineOutOfOfficeUi model)
        {
            // The UI model is mapped back and saved as is; no body wrapping is added to the
            // messages here.
            await Proxies.ExchangeOnline.SetMailboxOofSettingsAsync(orgItemId, mailboxName, model.ToExchangeOnlineOutOfOffice());
        }

        //Send on behalf of
        [HttpPost]
        public async Task<ExchangeOnlineMailboxDelegationUi> GetMailboxDelegation(int orgItemId, string mailboxName)
        {
            // Delegation is read through the service; saving it goes through SaveMailboxDelegation
            // on the same service.
            return await _eoMailboxService.GetMailboxDelegation(orgItemId, mailboxName);
        }

        [HttpPost]
        public async Task<ExchangeOnlineAccountUi[]> GetMailboxSendOfBehalfUsers(int itemId, string mailboxName,
            ExchangeOnlineAccountUi[] mailboxes)
        {
            // The caller's mailboxes array is passed to the service together with the mailbox
            // name; the four actions below follow the same pattern for their permissions.
            return await _eoMailboxService.GetMailboxSendOfBehalfUsers(itemId, mailboxName, mailboxes);
        }

        [HttpPost]
        public async Task<ExchangeOnlineAccountUi[]> GetMailboxSendAsUsers(int itemId, string mailboxName,
            ExchangeOnlineAccountUi[] mailboxes)
        {
            return await _eoMailboxService.GetMailboxSendAsUsers(itemId, mailboxName, mailboxes);
        }

        [HttpPost]
        public async Task<ExchangeOnlineAccountUi[]> GetMailboxFullAccessUsers(int itemId, string mailboxName,
            ExchangeOnlineAccountUi[] mailboxes)
        {
            return await _eoMailboxService.GetMailboxFullAccessUsers(itemId, mailboxName, mailboxes);
        }

        [HttpPost]
        public async Task<ExchangeOnlineAccountUi[]> GetMailboxCalendarAccessUsers(int itemId, string mailboxName,
            ExchangeOnlineAccountUi[] mailboxes)
        {
            return await _eoMailboxService.GetMailboxCalendarAccessUsers(itemId, mailboxName, mailboxes);
        }

        [HttpPost]
        public async Task<ExchangeOnlineAccountUi[]> GetMailboxContactsAccessUsers(int itemId, string mailboxName,
            ExchangeOnlineAccountUi[] mailboxes)
        {
            return await _eoMailboxService.GetMailboxContactsAccessUsers(itemId, mailboxName, mailboxes);
        }

        [HttpPost]
        public async Task<ExchangeOnlineAccountUi[]> GetMailboxesByItemId(int itemId)
        {
            // Maps every mailbox of the item to the UI account type.
            return (await Proxies.ExchangeOnline.GetExchangeOnlineMailboxesByItemIdAsync(itemId))
                .ToArray(WebMapper.ToExchangeOnlineAccountUi);
        }

        [HttpPost]
        public async Task SaveMailboxDelegation(int orgItemId, string mailboxName, ExchangeOnlineMailboxDelegationUi model)
        {
            await _eoMailboxService.SaveMailboxDelegation(orgItemId, mailboxName, model);
        }

        [HttpPost]
        public async Task UpdateOrganizationDisclaimerSettings(int orgItemId, ExchangeDisclaimerSettingsUi settings, bool updateAccountsWithoutDisclaimer)
        {
            // updateAccountsWithoutDisclaimer is forwarded to the service as given.
            await _eoMailboxService.UpdateOrganizationDisclaimerSettings(orgItemId, settings, updateAccountsWithoutDisclaimer);
        }

        [HttpPost]
        public async Task UpdateDisclaimerUsers(ExchangeDisclaimerUsersUi model)
        {
            await _eoMailboxService.UpdateDisclaimerUsers(model);
        }

        [HttpPost]
        public Task<EOMailboxRow[]> GetExchangeOnlineMailboxes(int orgItemId)
        {
            // Returns the service task directly without awaiting it.
            return _eoMailboxService.GetExchangeOnlineMailboxes(orgItemId);
        }


        [HttpPost]
        public async Task<ExchangeOnlineMailboxUsageUi> GetMailboxUsageWithUsingOwnRunSpace(int orgItemId,
            string mailboxName)
        {
            // Same mapping as GetMailboxUsage; differs only in the proxy method it calls.
            return (await Proxies.ExchangeOnline.GetMailboxUsageWithUsingOwnRunspaceAsync(orgItemId, mailboxName))
                .ToExchangeOnlineMailboxUsageUi();
        }

        [HttpPost]
        public async Task<ExchangeOnlineMailboxUsageUi> GetMailboxUsage(int orgItemId, string mailboxName)
        {
            return (await Proxies.ExchangeOnline.GetMailboxUsageAsync(orgItemId, mailboxName))
                .ToExchangeOnlineMailboxUsageUi();
        }

        //MailTips
        [HttpPost]
        public async Task<ExchangeOnlineMailboxMailTipsUi> GetExchangeOnlineMailboxMailTip(int orgItemId,
            string mailboxName)
        {
            // Reads the mail tip and maps it; SaveExchangeOnlineMailboxTip writes it back through
            // the reverse mapping.
            return (await Proxies.ExchangeOnline.GetExchangeOnlineMaiboxMailTipAsync(orgItemId, mailboxName))
                .ToExchangeOnlineMailboxMailTipsUi();
        }

        [HttpPost]
        public async Task SaveExchangeOnlineMailboxTip(int orgItemId, string mailboxName,
            ExchangeOnlineMailboxMailTipsUi model)
        {
            await Proxies.ExchangeOnline.SaveExchangeOnlineMailboxTipAsync(orgItemId, mailboxName, model.ToExchangeOnlineMailboxMailTips());
        }

        //MemberOf
        [HttpPost]
        public async Task<ExchangeOnlineMailboxMemberOfUi> GetMailboxMemberOf(int orgItemId, string mailboxName)
        {
            return (await Proxies.ExchangeOnline.GetMailboxMemberOfAsync(orgItemId, mailboxName)).ToExchangeOnlineMailboxMemberOfUi();
        }

        [HttpPost]
        public async Task<ExchangeOnlineDistributionGroupTableItemUi[]> GetExchangeOnlineDistributionGroups(int orgItemId,
            string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            // Filter, sort and paging arguments pass through unchanged; only the Items of the
            // paged result are mapped and returned.
            return
                (await Proxies.ExchangeOnline.GetExchangeOnlineDistributionGroupsAsync(orgItemId, filterColumn, filterValue,
                    sortColumn, startRow, maximumRows)).Items.ToArray(WebMapper.ToExchangeOnlineDistributionGroupTableItemUi);
        }

        [HttpPost]
        public async Task SaveMailboxMemberOf(int orgItemId, string mailboxName,
            ExchangeOnlineMailboxMemberOfUi model)
        {
            // Reads the current membership through this controller's own action, so the update
            // sends both the current and the requested group lists; either list is null when its
            // model has no groups.
            var oldModel = await GetMailboxMemberOf(orgItemId, mailboxName);

            await Proxies.ExchangeOnline.SaveMailboxMemberOfAsync(orgItemId, mailboxName,
                new TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxMemberOfUpdate
                    {
                        DistributionGroups = oldModel.DistributionGroups?.ToList(),
                        NewDistributionGroups = model.DistributionGroups?.ToList()
                    });
        }

        //Mobile Devices
        [HttpPost]
        public async Task<ExchangeOnlineMobileDeviceUi[]> GetMobileDevices(int orgItemId, string mailboxName)
        {
            var result = await Proxies.ExchangeOnline.GetMobileDevicesAsync(orgItemId, mailboxName);
            // Each device is mapped to its UI form.
            return result.ToArray(WebMapper.ToExchangeOnlineMobileDeviceUi);
        }

        [HttpPost]
        public async Task RemoveDevice(int orgItemId, string id)
        {
            // Removes a device by the id given by the caller.
            await Proxies.ExchangeOnline.RemoveDeviceAsync(orgItemId, id);
        }

        [HttpPost]
        public async Task<ExchangeOnlineMobileDeviceUi> GetMobileDevice(int orgItemId, string deviceId)
        {
            // Device lookup, wipe and cancel actions all take the device id and the organization
            // item id.
            return (await Proxies.ExchangeOnline.GetMobileDeviceAsync(orgItemId, deviceId)).ToExchangeOnlineMobileDeviceUi();
        }

        [HttpPost]
        public async Task WipeDataFromDevice(int orgItemId, string deviceId)
        {
            // Starts a remote wipe; CancelRemoteWipeRequest below takes the same arguments.
            await Proxies.ExchangeOnline.WipeDataFromDeviceAsync(orgItemId, deviceId);
        }

        [HttpPost]
        public async Task CancelRemoteWipeRequest(int orgItemId, string deviceId)
        {
            await Proxies.ExchangeOnline.CancelRemoteWipeRequestAsync(orgItemId, deviceId);
        }

        [HttpPost]
        public async Task EnableArchiveForMultipleMailboxes(int orgItemId, int[] accountIds,
            bool enableAutoExpandingArchive)
        {
            // Account ids and the auto-expanding flag are sent in one proxy call for all listed
            // mailboxes.
            await Proxies.ExchangeOnline.EnableArchiveForMultipleMailboxesAsync(orgItemId, accountIds,
                enableAutoExpandingArchive);
        }

        [HttpPost]
        public async Task StartManagedAssistant(int orgItemId, string name)
        {
            // The name argument is passed through as given.
            await Proxies.ExchangeOnline.StartManagedFolderAssistantAsync(orgItemId, name);
        }

        [HttpPost]
        public async Task ExchangeOnlineMailboxRuleApplyToAll(int mailboxRuleId, int orgItemId,
            bool isExchangeGlobalRule)
        {
            // The rule id, item id and global flag pass through unchanged; the remove action below
            // takes the same arguments.
            await Proxies.ExchangeOnline.ExchangeOnlineMailboxRuleApplyToAllAsync(mailboxRuleId, orgItemId,
                isExchangeGlobalRule);
        }

        [HttpPost]
        public async Task ExchangeOnlineMailboxRuleRemoveFromAll(int mailboxRuleId, int orgItemId,
            bool isExchangeGlobalRule)
        {
            await Proxies.ExchangeOnline.ExchangeOnlineMailboxRuleRemoveFromAllAsync(mailboxRuleId, orgItemId,
                isExchangeGlobalRule);
        }

        [HttpPost]
        public Task<int> GetExchangeMailboxGlobalRulesCount()
        {
            // Returns the proxy task directly; no organization or account arguments are involved.
            return Proxies.ExchangeServer.GetExchangeMailboxGlobalRulesCountAsync();
        }

        [HttpPost]
        public async Task<ExchangeOnlineMailboxRuleInstanceUi[]> GetExchangeOnlineMailboxAssociatedRules(int accountId)
        {
            return
                (await Proxies.ExchangeOnline.GetExchangeOnlineMailboxAssociatedRulesAsync(accountId)).ToArray(WebMapper.ToExchangeOnlineMailboxRuleInstanceUi);
        }

        [HttpPost]
        public async Task<ExchangeOnlineEmailAddressUi[]> GetMailboxEmailAddress(int orgItemId, string mailboxName)
        {
            var res = await Proxies.ExchangeOnline.GetMailboxEmailAddressAsync(orgItemId, mailboxName);
            var smtp = res.Where(x => x.EmailAddress.ToLowerInvariant().Contains(SmtpProtocol)).ToList();
            var other = res.Where(x => !x.EmailAddress.Contains(':')).ToArray();
            smtp.ForEach(x => x.EmailAddress = x.EmailAddress.Replace(SmtpProtocol, string.Empty, System.StringComparison.InvariantCultureIgnoreCase));

            //Merge two arrays (SMTP addresses + other addresses)
            smtp.AddRange(other);

            return smtp.ToArray(WebMapper.ToExchangeOnlineEmailAddressUi);
        }

        [HttpPost]
        public async Task<bool> IsOnPremiseSyncEnabled(int orgItemId, int accountId)
        {
            // The proxy reports whether sync is disabled, so the result is inverted to answer
            // whether it is enabled.
            var result = await Proxies.MicrosoftOnline.IsO365AccountWithOnPremiseSyncDisabledAsync(orgItemId, accountId);
            return !result;
        }

        [HttpPost]
        public async Task SaveMailBoxAddresses(
                int orgItemId,
                int accountId,
                string mailboxName,
                ExchangeOnlineEmailAddressUi[] model)
        {
            // The main email address (UserPrincipalName) must remain in the address list.
            var account = await Proxies.ExchangeOnline.GetAccountByIdWithOnlineTypesAsync(orgItemId, accountId);
            var upn = NormalizeEmailAddress(account?.UserPrincipalName);

            // When the account or its principal name is missing, the check is skipped; otherwise
            // the request fails with -5303 before any address is read or written.
            if (!string.IsNullOrEmpty(upn) && !model.Any(a => string.Equals(NormalizeEmailAddress(a.EmailAddress), upn, System.StringComparison.OrdinalIgnoreCase)))
            {
                throw ApiExceptionHelper.CreateApiException(-5303);
            }

            // First, save all SMTP addresses from the model.
            var oldEmails = await Proxies.ExchangeOnline.GetMailboxEmailAddressAsync(orgItemId, mailboxName);

            // Prefixes each address in the incoming array itself, so the model's elements carry
            // "smtp:" from here on.
            Array.ForEach(model, x => x.EmailAddress = SmtpProtocol + x.EmailAddress);

            // New SMTP addresses come only from the model; from the old list only entries with a
            // colon but no smtp prefix (other address types) are kept, and bare or SMTP old
            // entries are dropped. Union removes duplicates under the element type's equality.
            var newEmails = model
                .ToArray(WebMapper.ToExchangeOnlineEmailAddress)
                .Union(
                    oldEmails.Where(x => !x.EmailAddress.Contains(SmtpProtocol, System.StringComparison.InvariantCultureIgnoreCase)
                        && x.EmailAddress.Contains(':'))
                )
                .ToArray();

            // Saves the merged list in a single call, passing accountId along with the mailbox
            // name.
            await Proxies.ExchangeOnline.SaveMailBoxAddressesAsync(orgItemId, mailboxName, newEmails, accountId);
        }

        // Normalize address: strip SMTP: prefix, trim, lowercase
        private static string NormalizeEmailAddress(string address)
        {
            // Null or empty input gives an empty string, which the caller treats as no principal
            // name.
            if (string.IsNullOrEmpty(address))
            {
                return string.Empty;
            }

            var value = address.Trim();

            var colonIndex = value.IndexOf(':');
            if (colonIndex >= 0 && colonIndex < value.Length - 1)
            {
                value = value.Substring(colonIndex + 1);
            }

            return value.Trim().ToLowerInvariant();
        }

        [HttpPost]
        public async Task<bool> CheckEmailAddressesAvailability(int orgItemId, ExchangeOnlineEmailAddressUi model)
        {
            // Checks a single address after mapping it to the proxy type and returns the proxy's
            // answer unchanged.
            var result = await Proxies.ExchangeOnline.CheckEmailAdressesAvailabilityAsync(orgItemId, model.ToExchangeOnlineEmailAddress());
            return result;
        }
    }
}

/*
 * Exposes authenticated POST endpoints for an organization's email signatures. They cover
 * organization-level and account-level signature settings, signature records, which accounts use a
 * signature or disclaimer, default and reply signatures, and signature groups. Most actions
 * forward their arguments to the Organizations or ExchangeServer proxy inherited from
 * ControllerBaseExt. WebMapper converts between UI DTOs and service models in both directions.
 * Listing users, updating signature assignments and listing a signature's group accounts go
 * through the injected OrganizationSignatureService instead.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.Providers.Base.HostedSolution;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Server.Controllers;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization
{
    /// <summary>
    /// The [controller] token resolves to OrganizationSignature and [action] to the method name, so
    /// each action gets its own URL, and [Authorize] applies to every action. Under
    /// [ApiController], the int and bool parameters bind from the query string and the single
    /// complex parameter, where there is one, binds from the request body.
    /// </summary>
    [Route("api/Organizations/Organization/[controller]/[action]")]
    [ApiController]
    [Authorize]
    public class OrganizationSignatureController : ControllerBaseExt, IOrganizationSignatureController
    {
        /// <summary>
        /// Handles the three operations here that are not a direct proxy call: listing organization
        /// users, updating signature assignments and listing group accounts for a signature.
        /// </summary>
        private readonly OrganizationSignatureService _signatureService;

        /// <summary>
        /// Proxies and authorizedUser are handed to ControllerBaseExt, and the actions reach the
        /// proxies through its Proxies member.
        /// </summary>
        public OrganizationSignatureController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, OrganizationSignatureService signatureService) : base(proxies, authorizedUser)
        {
            _signatureService = signatureService;
        }

        // POST api/Organizations/Organization/OrganizationSignature/GetExchangeAccountEmailSignatureSettings
        [HttpPost]
        public async Task<EmailSignatureSettingsUi> GetExchangeAccountEmailSignatureSettings(int accountId, int orgItemId)
        {
            // Account-level settings are looked up by both the account and its organization item,
            // and the proxy result is converted to the UI DTO before returning.
            var mail = await Proxies.ExchangeServer.GetExchangeAccountEmailSignatureSettingsAsync(accountId, orgItemId);
            return WebMapper.ToEmailSignatureSettingsUi(mail);
        }

        // POST api/Organizations/Organization/OrganizationSignature/GetEmailSignatureSettings
        [HttpPost]
        public async Task<EmailSignatureSettingsUi> GetEmailSignatureSettings(int orgItemId)
        {
            var mail = await Proxies.Organizations.GetOrganizationEmailSignatureSettingsAsync(orgItemId);
            return WebMapper.ToEmailSignatureSettingsUi(mail);
        }

        // POST api/Organizations/Organization/OrganizationSignature/UpdateOrganizationSignatureSettings
        [HttpPost]
        public async Task UpdateOrganizationSignatureSettings(int orgItemId, EmailSignatureSettingsUi signatureSettings, bool updateAccountsWithoutSignatures)
        {
            // The UI settings are mapped to the service model before sending, and
            // updateAccountsWithoutSignatures is forwarded unchanged as the proxy's third
            // argument.
            await Proxies.Organizations.UpdateOrganizationEmailSignatureSettingsAsync(orgItemId, WebMapper.ToEmailSignatureSettings(signatureSettings), updateAccountsWithoutSignatures);
        }


        // POST api/Organizations/Organization/OrganizationSignature/GetEmailSignatureById
        [HttpPost]
        public async Task<EmailSignatureUi> GetEmailSignatureById(int signatureId)
        {
            var sig = await Proxies.Organizations.GetEmailSignatureByIdAsync(signatureId);
            return WebMapper.ToEmailSignatureUi(sig);
        }


        // POST api/Organizations/Organization/OrganizationSignature/AddEmailSignature
        [HttpPost]
        // 1. AddEmailSignature
        // Если ID положительный — делает update, иначе — insert
        public async Task AddEmailSignature(EmailSignatureUi signature)
        {
            // Acts as an upsert: a positive ID counts as an existing record, so ID 15 is sent as
            // an update, while ID 0 or any negative value is inserted as a new signature.
            if (signature.ID > 0)
            {
                await Proxies.Organizations.UpdateEmailSignatureAsync(WebMapper.ToEmailSignature(signature));
            }
            else
            {
                await Proxies.Organizations.AddEmailSignatureAsync(WebMapper.ToEmailSignature(signature));
            }
        }

        // POST api/Organizations/Organization/OrganizationSignature/UpdateEmailSignature
        [HttpPost]
        public async Task UpdateEmailSignature(EmailSignatureUi signature)
        {
            // Unlike AddEmailSignature, this always sends an update whatever the ID holds.
            await Proxies.Organizations.UpdateEmailSignatureAsync(WebMapper.ToEmailSignature(signature));
        }

        // POST api/Organizations/Organization/OrganizationSignature/RemoveEmailSignatureById
        [HttpPost]
        public async Task RemoveEmailSignatureById(int signatureId, int orgItemId) {
            // Deletion passes the organization item along with the signature ID, both straight to
            // the proxy.
            await Proxies.Organizations.DeleteEmailSignatureAsync(signatureId, orgItemId);
        }


        // POST api/Organizations/Organization/OrganizationSignature/GetOrganizationUsers
        [HttpPost]
        // 3. Список пользователей для назначения подписи
        public async Task<OrganizationUserUi[]> GetOrganizationUsers(int orgItemId)
        {
            var users = await _signatureService.GetOrganizationUsers(orgItemId);
            // ToArray applies ToOrganizationUserUi to each user returned by the service.
            return WebMapper.ToArray(users, WebMapper.ToOrganizationUserUi);
        }

        // 4. Получить аккаунты, которые используют подпись
        // POST api/Organizations/Organization/OrganizationSignature/GetOrganizationAccountsBySignatureId
        [HttpPost]
        public async Task<int[]> GetOrganizationAccountsBySignatureId(int orgItemId, int signatureId)
        {
            // The account IDs from the proxy are returned as they are, with no mapping step.
            var accounts = await Proxies.Organizations.GetOrganizationAccountsBySignatureIdAsync(orgItemId, signatureId);
            return accounts;
        }

        // 5. Список аккаунтов с дисклеймером (по disclaimerId)
        // POST api/Organizations/Organization/OrganizationSignature/GetOrganizationAccountsByDisclaimerId
        [HttpPost]
        public async Task<int[]> GetOrganizationAccountsByDisclaimerId(int orgItemId, int disclaimerId)
        {
            var accounts = await Proxies.Organizations.GetOrganizationAccountsByDisclaimerIdAsync(orgItemId, disclaimerId);
            return accounts;
        }

        // 6. Список аккаунтов с дисклеймером (только по организации)
        // POST api/Organizations/Organization/OrganizationSignature/GetOrganizationAccountsWithDisclaimer
        [HttpPost]
        public async Task<int[]> GetOrganizationAccountsWithDisclaimer(int orgItemId)
        {
            var accounts = await Proxies.Organizations.GetOrganizationAccountsWithDisclaimerAsync(orgItemId);
            return accounts;
        }

        // 7. Обновление аккаунтов, которым назначена подпись
        // POST api/Organizations/Organization/OrganizationSignature/UpdateUsersWithSignature
        [HttpPost]
        public async Task UpdateUsersWithSignature(EmailSignatureUsersUi model)
        {
            // The whole assignment model goes to the service as received, without a WebMapper
            // conversion.
            await _signatureService.UpdateUsersWithSignature(model);
        }

        // 1. Список аккаунтов для подписи
        // POST api/Organizations/Organization/OrganizationSignature/GetEmailSignatureGroupAccounts
        [HttpPost]
        public async Task<EmailSignatureGroupAccountUi[]> GetEmailSignatureGroupAccounts(int orgItemId, int signatureId)
        {
            // The service result is already the UI array type and is returned directly.
            var accounts = await _signatureService.GetEmailSignatureGroupAccounts(orgItemId, signatureId);
            return accounts;
        }

        // 2. Получить HTML и текст подписи
        // POST api/Organizations/Organization/OrganizationSignature/GetEmailSignatureContentById
        [HttpPost]
        public async Task<EmailSignatureUi> GetEmailSignatureContentById(int orgItemId, int accountId, int signatureId)
        {
            // HTML and plain text are fetched by two awaited proxy calls in sequence, so if either
            // throws, the action fails without returning a partial result.
            var html = await Proxies.ExchangeServer.GetExchangeAccountEmailSignatureHtmlAsync(accountId, orgItemId, signatureId);
            var text = await Proxies.ExchangeServer.GetExchangeAccountEmailSignatureTextAsync(accountId, orgItemId, signatureId);
            // Only Html, Text, ID and OrgItemID are filled in, and every other EmailSignatureUi
            // member keeps whatever default the type gives it.
            return new EmailSignatureUi
            {
                Html = html,
                Text = text,
                ID = signatureId,
                OrgItemID = orgItemId
            };
        }


        // POST api/Organizations/Organization/OrganizationSignature/GetSignaturesPaged
        // TablePagedDataUi<EmailSignatureUi>
        [HttpPost]
        public async Task<TablePagedDataUi<EmailSignatureUi>> GetSignaturesPaged(int orgItemId, int? accountId, bool includeOrganization, TableSearchPagedFilter filter)
        {
            // A null FilterValue or FilterColumn is replaced by an empty string before the call,
            // and accountId may be null. The proxy's page is then copied into a new
            // TablePagedDataUi, with each signature mapped and Total carried over unchanged.
            var signatures = await Proxies.Organizations.GetEmailSignaturesPagedAsync(orgItemId, accountId, includeOrganization, filter.PageSize, filter.PageIndex, filter.FilterValue ?? "", filter.FilterColumn ?? "", filter.OrderBy);
            var signaturesUi = new TablePagedDataUi<EmailSignatureUi>();
            signaturesUi.Data = WebMapper.ToArray(signatures.Data, WebMapper.ToEmailSignatureUi);
            signaturesUi.Total = signatures.Total;
            return signaturesUi;
        }

        // POST api/Organizations/Organization/OrganizationSignature/SetDefaultSignature
        [HttpPost]
        public async Task SetDefaultSignature(int orgItemId, int signatureId, int accountId)
        {
            // The endpoint takes orgItemId first, but the proxy expects accountId, signatureId,
            // orgItemId, so the arguments are reordered here. Keep that mapping if either
            // parameter list changes.
            await Proxies.ExchangeServer.SetExchangeAccountDefaultSignatureAsync(accountId, signatureId, orgItemId);
        }

        // POST api/Organizations/Organization/OrganizationSignature/SetDefaultReplySignature
        [HttpPost]
        public async Task SetDefaultReplySignature(int orgItemId, int signatureId, int accountId)
        {
            // Same argument reordering as SetDefaultSignature, applied to the reply signature.
            await Proxies.ExchangeServer.SetExchangeAccountReplySignatureAsync(accountId, signatureId, orgItemId);
        }

        // POST api/Organizations/Organization/OrganizationSignature/GetSignatureGroupsPaged
        [HttpPost]
        public async Task<TablePagedDataUi<EmailSignatureGroupUi>> GetSignatureGroupsPaged(int orgItemId, TableSearchPagedFilter filter)
        {
            // Filter values are forwarded as given, without the empty-string substitution done in
            // GetSignaturesPaged. The page is then copied into a UI wrapper with mapped groups and
            // the same Total.
            var groups = await Proxies.Organizations.GetSignatureGroupsPagedAsync(orgItemId, filter.PageSize, filter.PageIndex, filter.FilterValue, filter.FilterColumn, filter.OrderBy);
            var groupsUi = new TablePagedDataUi<EmailSignatureGroupUi>();
            groupsUi.Data = WebMapper.ToArray(groups.Data, WebMapper.ToEmailSignatureGroupUi);
            groupsUi.Total = groups.Total;
            return groupsUi;
        }

        // POST api/Organizations/Organization/OrganizationSignature/GetSignatureGroup
        [HttpPost]
        public async Task<EmailSignatureGroupUi> GetSignatureGroup(int groupId)
        {
            var group = await Proxies.Organizations.GetSignatureGroupAsync(groupId);
            return WebMapper.ToEmailSignatureGroupUi(group);
        }

        // POST api/Organizations/Organization/OrganizationSignature/CreateSignatureGroup
        [HttpPost]
        public async Task<int> CreateSignatureGroup(EmailSignatureGroupUi group)
        {
            // The integer returned by the proxy is passed back to the caller unchanged.
            var result = await Proxies.Organizations.CreateSignatureGroupAsync(WebMapper.ToEmailSignatureGroup(group));
            return result;
        }

        // POST api/Organizations/Organization/OrganizationSignature/UpdateSignatureGroup
        [HttpPost]
        public async Task UpdateSignatureGroup(EmailSignatureGroupUi group)
        {
            await Proxies.Organizations.UpdateSignatureGroupAsync(WebMapper.ToEmailSignatureGroup(group));
        }

        // POST api/Organizations/Organization/OrganizationSignature/DeleteSignatureGroup
        [HttpPost]
        public async Task DeleteSignatureGroup(int groupId)
        {
            // Only the group ID is sent; no organization item is passed for group deletion.
            await Proxies.Organizations.DeleteSignatureGroupAsync(groupId);
        }
    }
}

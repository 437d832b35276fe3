/*
 * Provides authorized POST endpoints for Exchange mailboxes at the organization level: paged
 * listing, users, single and bulk creation, deletion, forwarding and usage queries, storage
 * statistics and a disk-space recalculation trigger. Deletion runs through a dedicated
 * MailboxDeleteService. Every other action goes to MailboxesService, and each result is returned
 * unchanged.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeServer
{
    /// <summary>
    /// As in the other controllers, the method name forms the last URL segment, and GET requests
    /// are not accepted.
    /// </summary>
    [Authorize]
    [Route("api/Organizations/ExchangeServer/[controller]/[action]")]
    [ApiController]
    public class MailboxesController : ControllerBaseExt, 
        TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer.IMailboxesController
    {
        /// <summary>
        /// Handles listing, creation, usage and statistics calls.
        /// </summary>
        private readonly MailboxesService _mailboxesService;
        /// <summary>
        /// Kept apart from the other service and used only by the two delete actions, which share
        /// the MailboxDeleteUi model type.
        /// </summary>
        private readonly MailboxDeleteService _deleteService;

        public MailboxesController(
            IProxyProvider proxies,
            AuthorizedUserProvider authorizedUser,
            MailboxesService mailboxesService,
            MailboxDeleteService deleteService)
            : base(proxies, authorizedUser) 
        {
            _mailboxesService = mailboxesService;
            _deleteService = deleteService;
        }

        [HttpPost]
        public async Task<string> GetMailboxSignatureName(int orgItemId, int mailboxId)
            => await _mailboxesService.GetMailboxSignatureName(orgItemId, mailboxId);

        [HttpPost]
        public async Task<bool> ServiceLevelsEnabled(int packageId)
            => await _mailboxesService.ServiceLevelsEnabled(packageId);

        /// <summary>
        /// No separate ids are taken: the organization and paging data must all come in the filter.
        /// </summary>
        [HttpPost]
        public async Task<MailboxRow[]> GetExchangeServerMailboxesPaged(MailboxTablePagedFilter filter)
            => await _mailboxesService.GetExchangeServerMailboxesPaged(filter);

        [HttpPost]
        public async Task<OrganizationUserUi[]> GetUsers(int orgItemId)
            => await _mailboxesService.GetUsers(orgItemId);

        /// <summary>
        /// Bulk creation takes orgItemId and packageId as separate arguments, while single creation
        /// at CreateMailbox relies on the model alone.
        /// </summary>
        [HttpPost]
        public async Task CreateMailboxes(int orgItemId, int packageId, MailboxCreateUi model)
            => await _mailboxesService.CreateMailboxes(orgItemId, packageId, model);

        [HttpPost]
        public async Task CreateMailbox(MailboxCreateUi model)
            => await _mailboxesService.CreateMailbox(model);

        /// <summary>
        /// Builds the MailboxDeleteUi model the client fills in and later sends back to
        /// DeleteMailbox.
        /// </summary>
        [HttpPost]
        public async Task<MailboxDeleteUi> GetMailboxDeleteModel(int orgItemId, int packageId, int mailboxId)
            => await _deleteService.GetMailboxDeleteModel(orgItemId, packageId, mailboxId);

        /// <summary>
        /// The mailbox to delete is named by mailboxId, and the model carries the delete options.
        /// </summary>
        [HttpPost]
        public async Task DeleteMailbox(int orgItemId, int mailboxId, MailboxDeleteUi model)
            => await _deleteService.DeleteMailbox(orgItemId, mailboxId, model);

        [HttpPost]
        public async Task<bool> GetForwardingEnabled(int orgItemId, int accountId)
            => await _mailboxesService.GetForwardingEnabled(orgItemId, accountId);

        /// <summary>
        /// Returns only usage and limit data for one mailbox, not the full statistics that
        /// GetMailboxesStatistics returns for the organization.
        /// </summary>
        [HttpPost]
        public async Task<ExchangeMailboxUsageAndLimitOnlyUi> GetExchangeMailboxUsage(int orgItemId, int mailboxId)
            => await _mailboxesService.GetExchangeMailboxUsage(orgItemId ,mailboxId);

        [HttpPost]
        public async Task<StorageUsageBreakdown> GetMailboxesStatistics(int orgItemId)
            => await _mailboxesService.GetMailboxesStatistics(orgItemId);

        /// <summary>
        /// Returns no data, so a successful response reports only that the service call completed,
        /// not the calculated value.
        /// </summary>
        [HttpPost]
        public async Task CalculateOrganizationDiskspace(int orgItemId)
            => await _mailboxesService.CalculateOrganizationDiskspace(orgItemId);
    }
}

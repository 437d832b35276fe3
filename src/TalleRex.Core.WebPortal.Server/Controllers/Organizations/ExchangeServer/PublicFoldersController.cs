/*
 * Routes public folder operations for an Exchange Server orgItemId to PublicFoldersService, with
 * one authorized POST action per service method. Each action awaits the call and returns its
 * result unchanged; the controller adds no checks or mapping. Under [ApiController], the complex
 * models bind from the request body and the scalar ids from the query string, since the route
 * template has no placeholders. Nullable results pass a service null straight through, which
 * ASP.NET Core by default answers with 204 No Content.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeServer
{
    [Route("api/Organizations/ExchangeServer/[controller]/[action]")]
    [ApiController]
    [Authorize]
    public class PublicFoldersController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, PublicFoldersService publicFoldersService)
        : ControllerBaseExt(proxies, authorizedUser), IPublicFoldersController
    {
        private readonly PublicFoldersService _publicFoldersService = publicFoldersService;

        [HttpPost]
        public async Task<PublicFolderListUi?> GetPublicFolders(int orgItemId)
        {
            var result = await _publicFoldersService.GetPublicFolders(orgItemId);
            return result;
        }

        /// <summary>
        /// accountIds names the folders to delete in a single call and is handed to the service
        /// without any checks here.
        /// </summary>
        [HttpPost]
        public async Task DeletePublicFolders(int orgItemId, int[] accountIds)
        {
            await _publicFoldersService.DeletePublicFolders(orgItemId, accountIds);
        }

        /// <summary>
        /// Needs packageId as well as orgItemId, and produces a PublicFolderCreateUi, the same type
        /// that CreatePublicFolder accepts.
        /// </summary>
        [HttpPost]
        public async Task<PublicFolderCreateUi?> InitializeCreateModel(int packageId, int orgItemId)
        {
            var result = await _publicFoldersService.InitializeCreateModel(packageId, orgItemId);
            return result;
        }

        /// <summary>
        /// Returns the int the service produces for the new folder as the response body.
        /// </summary>
        [HttpPost]
        public async Task<int> CreatePublicFolder(int orgItemId, PublicFolderCreateUi model)
        {
            var result = await _publicFoldersService.CreatePublicFolder(orgItemId, model);
            return result;
        }

        /// <summary>
        /// Depends on packageId alone, with no orgItemId or folder involved.
        /// </summary>
        [HttpPost]
        public async Task<bool> MailEnabledVisible(int packageId)
        {
            var result = await _publicFoldersService.MailEnabledVisible(packageId);
            return result;
        }

        /// <summary>
        /// General and mail-flow settings are both read and written as a whole PublicFolderUi;
        /// which fields each pair touches is up to the service.
        /// </summary>
        [HttpPost]
        public async Task<PublicFolderUi?> GetGeneralSettings(int orgItemId, int publicFolderId)
        {
            var result = await _publicFoldersService.GetGeneralSettings(orgItemId, publicFolderId);
            return result;
        }

        [HttpPost]
        public async Task UpdateGeneralSettings(int orgItemId, int publicFolderId, PublicFolderUi model)
        {
            await _publicFoldersService.UpdateGeneralSettings(orgItemId, publicFolderId, model);
        }

        /// <summary>
        /// Email address calls are per folder, identified by orgItemId plus publicFolderId.
        /// </summary>
        [HttpPost]
        public async Task<ExchangeEmailAddressUi[]?> GetEmailAddresses(int orgItemId, int publicFolderId)
        {
            var result = await _publicFoldersService.GetEmailAddresses(orgItemId, publicFolderId);
            return result;
        }

        [HttpPost]
        public async Task DisableMailPublicFolder(int orgItemId, int publicFolderId)
        {
            await _publicFoldersService.DisableMailPublicFolder(orgItemId, publicFolderId);
        }

        /// <summary>
        /// The mail-enable settings arrive in a PublicFolderMailEnableUi body, while
        /// DisableMailPublicFolder needs only the ids.
        /// </summary>
        [HttpPost]
        public async Task MailEnable(int orgItemId, int publicFolderId, PublicFolderMailEnableUi model)
        {
            await _publicFoldersService.MailEnable(orgItemId, publicFolderId, model);
        }

        /// <summary>
        /// Setting the primary address and adding an address each take one address string, while
        /// DeleteEmailAddresses removes a batch given as an array.
        /// </summary>
        [HttpPost]
        public async Task SetPrimaryEmailAddress(int orgItemId, int publicFolderId, string address)
        {
            await _publicFoldersService.SetPrimaryEmailAddress(orgItemId, publicFolderId, address);
        }

        [HttpPost]
        public async Task AddEmailAddress(int orgItemId, int publicFolderId, string address)
        {
            await _publicFoldersService.AddEmailAddress(orgItemId, publicFolderId, address);
        }

        [HttpPost]
        public async Task DeleteEmailAddresses(int orgItemId, int publicFolderId, string[] addresses)
        {
            await _publicFoldersService.DeleteEmailAddresses(orgItemId, publicFolderId, addresses);
        }

        [HttpPost]
        public async Task<PublicFolderUi?> GetMailFlowSettings(int orgItemId, int publicFolderId)
        {
            var result = await _publicFoldersService.GetMailFlowSettings(orgItemId, publicFolderId);
            return result;
        }

        [HttpPost]
        public async Task UpdateMailFlowSettings(int orgItemId, int publicFolderId, PublicFolderUi model)
        {
            await _publicFoldersService.UpdateMailFlowSettings(orgItemId, publicFolderId, model);
        }
    }
}

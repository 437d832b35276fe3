/*
 * Exposes user role template operations as POST endpoints. Every action first calls DemandAsync,
 * which checks the caller's roles and peer permission and works out which user id the call acts
 * on. The action then forwards to the Organizations proxy and maps the result to UI types. Read
 * actions demand Get, changes, applies and pushes demand Add, and removal demands Administer. List
 * actions return empty arrays instead of null, while single-item reads can return null.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;
using TalleRex.EnterpriseServer.Base.Users;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings
{
    [Authorize]
    [ApiController]
    [Route("api/Settings/[controller]/[action]")]
    public class UserRoleTemplatesController : ControllerBaseExt, IUserRoleTemplatesController
    {
        /// <summary>
        /// Supplies the peer permission check used by DemandAsync; it is set once in the
        /// constructor.
        /// </summary>
        private PeerRoleService peerRoleService;

        public UserRoleTemplatesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, PeerRoleService peerRoleService)
            : base(proxies, authorizedUser)
        {
            this.peerRoleService = peerRoleService;
        }

        [HttpPost]
        public async Task<UserRoleTemplateUi[]> GetTemplates(int userId)
        {
            // userId is replaced by the id that DemandAsync resolves, so passing 0 or the caller's
            // own id targets the caller's effective user.
            userId = await DemandAsync(userId, RoleAccessTypeUi.Get);

            var templates = await this.Proxies.Organizations.GetUserRoleTemplatesAsync(userId);

            // A null proxy result becomes an empty array, so the endpoint returns [] rather than
            // null when there are no templates.
            return (templates ?? System.Array.Empty<UserRoleTemplate>()).ToArray(WebMapper.ToUserRoleTemplateUi);
        }

        [HttpPost]
        public async Task<UserRoleTemplateUi> GetTemplate(int userId, int templateId)
        {
            userId = await DemandAsync(userId, RoleAccessTypeUi.Get);

            // Because of the null-conditional mapping, this returns null when the proxy finds no
            // template.
            return (await this.Proxies.Organizations.GetUserRoleTemplateAsync(userId, templateId))?.ToUserRoleTemplateUi();
        }

        [HttpPost]
        public async Task<int> AddOrUpdateTemplate(int userId, UserRoleDefinitionUi template)
        {
            userId = await DemandAsync(userId, RoleAccessTypeUi.Add);
            // Normalize runs after the permission check and before mapping, so the proxy receives
            // the normalized definition; the proxy's integer result is returned unchanged.
            UserRoleDefinitionUiGuard.Normalize(template);

            var result = await this.Proxies.Organizations.AddOrUpdateUserRoleTemplateAsync(userId, template.ToUserRoleDefinition());

            return result;
        }

        [HttpPost]
        public async Task RemoveTemplate(int userId, int templateId)
        {
            // Removal demands Administer, unlike creating or applying, which demand Add.
            userId = await DemandAsync(userId, RoleAccessTypeUi.Administer);

            await this.Proxies.Organizations.RemoveUserRoleTemplateAsync(userId, templateId);
        }

        [HttpPost]
        public async Task<UserRoleTemplateApplyResultUi> ApplyTemplate(
            int userId,
            int templateId,
            [FromQuery] int[] serviceLevelIds,
            [FromQuery] int[] orgItemIds,
            bool allOrganizations = false,
            bool overwriteLocalChanges = false)
        {
            userId = await DemandAsync(userId, RoleAccessTypeUi.Add);

            // A missing serviceLevelIds or orgItemIds array is passed as an empty array, so the
            // proxy never receives null. allOrganizations and overwriteLocalChanges default to
            // false when they are omitted.
            var result = await this.Proxies.Organizations.ApplyUserRoleTemplateAsync(
                userId,
                templateId,
                serviceLevelIds ?? System.Array.Empty<int>(),
                orgItemIds ?? System.Array.Empty<int>(),
                allOrganizations,
                overwriteLocalChanges);

            return WebMapper.ToUserRoleTemplateApplyResultUi(result);
        }

        [HttpPost]
        public async Task<UserRoleTemplatePushStatusUi> StartTemplatePush(
            int userId,
            int templateId,
            [FromQuery] int[] serviceLevelIds,
            [FromQuery] int[] orgItemIds,
            bool allOrganizations = false,
            bool overwriteLocalChanges = false,
            bool preview = false)
        {
            userId = await DemandAsync(userId, RoleAccessTypeUi.Add);

            // Takes the same arguments as ApplyTemplate, plus preview. A started push is later
            // queried through GetTemplatePushStatus by its string pushId.
            var result = await this.Proxies.Organizations.StartUserRoleTemplatePushAsync(
                userId,
                templateId,
                serviceLevelIds ?? System.Array.Empty<int>(),
                orgItemIds ?? System.Array.Empty<int>(),
                allOrganizations,
                overwriteLocalChanges,
                preview);

            return WebMapper.ToUserRoleTemplatePushStatusUi(result);
        }

        [HttpPost]
        public async Task<UserRoleTemplatePushStatusUi> GetTemplatePushStatus(int userId, string pushId)
        {
            userId = await DemandAsync(userId, RoleAccessTypeUi.Get);

            // A null status from the proxy yields a null response.
            return (await this.Proxies.Organizations.GetUserRoleTemplatePushStatusAsync(userId, pushId))?.ToUserRoleTemplatePushStatusUi();
        }

        [HttpPost]
        public async Task<UserRoleTemplateApplyResultUi> PreviewTemplatePush(
            int userId,
            int templateId,
            [FromQuery] int[] serviceLevelIds,
            [FromQuery] int[] orgItemIds,
            bool allOrganizations = false)
        {
            userId = await DemandAsync(userId, RoleAccessTypeUi.Add);

            // Works like ApplyTemplate without overwriteLocalChanges, and maps to the same
            // apply-result type.
            var result = await this.Proxies.Organizations.PreviewUserRoleTemplatePushAsync(
                userId,
                templateId,
                serviceLevelIds ?? System.Array.Empty<int>(),
                orgItemIds ?? System.Array.Empty<int>(),
                allOrganizations);

            return WebMapper.ToUserRoleTemplateApplyResultUi(result);
        }

        [HttpPost]
        public async Task<UserRoleTemplateOrganizationUi[]> GetTemplateOrganizations(int userId, int templateId)
        {
            userId = await DemandAsync(userId, RoleAccessTypeUi.Get);

            var organizations = await this.Proxies.Organizations.GetUserRoleTemplateOrganizationsAsync(userId, templateId);

            // A null proxy result is returned as an empty array.
            return (organizations ?? System.Array.Empty<UserRoleTemplateOrganization>()).ToArray(WebMapper.ToUserRoleTemplateOrganizationUi);
        }

        [HttpPost]
        public async Task<UserRoleTemplateTargetOrganizationUi[]> GetTargetOrganizations(int userId)
        {
            userId = await DemandAsync(userId, RoleAccessTypeUi.Get);

            var organizations = await this.Proxies.Organizations.GetUserRoleTemplateTargetOrganizationsAsync(userId);

            // A null proxy result is returned as an empty array.
            return (organizations ?? System.Array.Empty<UserRoleTemplateTargetOrganization>()).ToArray(WebMapper.ToUserRoleTemplateTargetOrganizationUi);
        }

        /// <summary>
        /// Guards every action and decides which user id it acts on. The caller must pass
        /// UserInfoHelper.HasRole for "Administrator,Reseller", or a business error with code -5327
        /// is thrown. Then PeerRoleService.HasPerm must grant OrganizationUserRoleTemplate at the
        /// requested access level, or ForbiddenAccessException is thrown.
        /// </summary>
        private async Task<int> DemandAsync(int userId, RoleAccessTypeUi access)
        {
            var user = await this.AuthorizedUser.GetUser();

            if (!UserInfoHelper.HasRole(user, "Administrator,Reseller"))
            {
                throw BusinessErrorCodes.Exception(-5327);
            }

            bool hasPerm = await this.peerRoleService.HasPerm(user, PeerPerm.OrganizationUserRoleTemplate, access, false);
            if (!hasPerm)
            {
                throw new ForbiddenAccessException(PeerPerm.OrganizationUserRoleTemplate);
            }

            // For example, a caller with UserId 7 who passes 0 or 7 gets EffectiveUserId(user),
            // while passing 42 returns 42 unchanged.
            return (userId <= 0 || userId == user.UserId) ? UserInfoHelper.EffectiveUserId(user) : userId;
        }
    }
}

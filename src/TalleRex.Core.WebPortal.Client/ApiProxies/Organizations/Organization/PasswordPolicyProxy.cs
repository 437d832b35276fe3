/*
 * Implements the password policy controller interface on the client by forwarding its two
 * operations, which read and update an organization's password settings, to ProxyBase's Post under
 * the Organizations/Organization/PasswordPolicy/ route prefix. Each operation has a plain overload
 * and one that also passes an optional cancellation token and timeout.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.PasswordPolicy;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization
{
    public class PasswordPolicyProxy : ProxyBase<IPasswordPolicyController>, IPasswordPolicyController
    {
        public PasswordPolicyProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }
        public async Task<OrganizationPasswordSettingsUi> GetOrganizationPasswordSettings(int orgItemId)
        {
            return await Post<OrganizationPasswordSettingsUi>("Organizations/Organization/PasswordPolicy/GetOrganizationPasswordSettings", orgItemId);
        }
        /// <summary>
        /// The id is cast to object before the token and timeout are passed on, so Post is chosen
        /// by the static type object.
        /// </summary>
        public async Task<OrganizationPasswordSettingsUi> GetOrganizationPasswordSettings(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<OrganizationPasswordSettingsUi>("Organizations/Organization/PasswordPolicy/GetOrganizationPasswordSettings", (object)orgItemId, cancellationToken, timeout);
        }

        /// <summary>
        /// orgItemId and passwordPolicySettings go in one anonymous object under those member
        /// names, so renaming either parameter changes the payload; no result is read back.
        /// </summary>
        public async Task UpdateOrganizationPasswordSettings(int orgItemId, OrganizationPasswordSettingsUi passwordPolicySettings)
        {
            await Post("Organizations/Organization/PasswordPolicy/UpdateOrganizationPasswordSettings", new { orgItemId, passwordPolicySettings });
        }
        public async Task UpdateOrganizationPasswordSettings(int orgItemId, OrganizationPasswordSettingsUi passwordPolicySettings, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/Organization/PasswordPolicy/UpdateOrganizationPasswordSettings", new { orgItemId, passwordPolicySettings }, cancellationToken, timeout);
        }
    }
}

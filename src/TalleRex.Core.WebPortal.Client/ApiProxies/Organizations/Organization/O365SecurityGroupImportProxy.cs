/*
 * Client-side proxy for IO365SecurityGroupImportController. One call fetches the security groups
 * offered for import for an organization item, and the other posts the chosen groups back with a
 * location id. Both go through the inherited Post under the
 * Organizations/Organization/O365SecurityGroupImport route, and each also has an overload that
 * forwards an optional cancellation token and timeout.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization
{
	public class O365SecurityGroupImportProxy : ProxyBase<IO365SecurityGroupImportController>, IO365SecurityGroupImportController
	{
		public O365SecurityGroupImportProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
		{
		}

		/// <summary>
		/// Posts the bare organization item id and reads the reply as an array of group rows.
		/// </summary>
		public async Task<OrganizationSecurityGroupUi[]> GetO365GroupsForImport(int orgItemId)
		{
			return await Post<OrganizationSecurityGroupUi[]>("Organizations/Organization/O365SecurityGroupImport/GetO365GroupsForImport", orgItemId);
		}

		public async Task<OrganizationSecurityGroupUi[]> GetO365GroupsForImport(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<OrganizationSecurityGroupUi[]>("Organizations/Organization/O365SecurityGroupImport/GetO365GroupsForImport", orgItemId, cancellationToken, timeout);
		}

		/// <summary>
		/// The three arguments travel as one anonymous object whose member names orgItemId,
		/// importedGroups and locationId come from the parameter names, so renaming a parameter
		/// renames its payload member.
		/// </summary>
		public async Task ImportO365Groups(int orgItemId, ExchangeAccountUi[] importedGroups, int locationId)
		{
			await Post("Organizations/Organization/O365SecurityGroupImport/ImportO365Groups", new { orgItemId, importedGroups, locationId });
		}

		public async Task ImportO365Groups(int orgItemId, ExchangeAccountUi[] importedGroups, int locationId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			await Post("Organizations/Organization/O365SecurityGroupImport/ImportO365Groups", new { orgItemId, importedGroups, locationId }, cancellationToken, timeout);
		}
	}
}

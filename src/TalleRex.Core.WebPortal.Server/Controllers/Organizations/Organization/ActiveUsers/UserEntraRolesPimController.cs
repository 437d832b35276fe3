/*
 * Exposes endpoints for Entra privileged identity management of one user's directory roles. They
 * read active, eligible and expired role assignments and directory role templates, and they
 * create, update, extend, activate or remove assignments and eligibilities. Each action passes its
 * arguments straight to a single Proxies.MicrosoftOnline call, and users are addressed by the
 * userPrincipalId string the client sends, with no account lookup. List results are mapped through
 * WebMapper into Ui arrays.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers;

[ApiController]
[Authorize]
[Route("api/Organizations/Organization/ActiveUsers/[controller]/[action]")]
public class UserEntraRolesPimController : ControllerBaseExt, IUserEntraRolesPimController
{
	public UserEntraRolesPimController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
	{
	}

	/// <summary>
	/// Active assignments and eligibilities (next action) both map through ToEntraRoleAssignmentUi,
	/// so the client receives both lists as the same Ui type.
	/// </summary>
	[HttpPost]
	public async Task<EntraRoleAssignmentUi[]> GetRoleAssignmentInstances(int orgItemId, string userPrincipalId)
	{
		var roleAssignments = await Proxies.MicrosoftOnline.GetRoleAssignmentInstancesAsync(orgItemId, userPrincipalId);
		return roleAssignments.ToArray(WebMapper.ToEntraRoleAssignmentUi);
	}

	[HttpPost]
	public async Task<EntraRoleAssignmentUi[]> GetRoleEligibilityInstances(int orgItemId, string userPrincipalId)
	{
		var roleAssignments = await Proxies.MicrosoftOnline.GetRoleEligibilityInstancesAsync(orgItemId, userPrincipalId);
		return roleAssignments.ToArray(WebMapper.ToEntraRoleAssignmentUi);
	}

	[HttpPost]
	public async Task RemoveRoleEligibility(int orgItemId, string userPrincipalId, string roleDefinitionId)
	{
		await Proxies.MicrosoftOnline.RemoveRoleEligibilityAsync(orgItemId, userPrincipalId, roleDefinitionId);
	}

	/// <summary>
	/// The justification, start time and optional end time are forwarded as given, so a null
	/// endDateTime reaches the provider as null and its meaning is left to the provider.
	/// </summary>
	[HttpPost]
	public async Task CreateRoleEligibility(int orgItemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
	{
		await Proxies.MicrosoftOnline.CreateRoleEligibilityAsync(orgItemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime);
	}

	[HttpPost]
	public async Task RemoveRoleAssignment(int orgItemId, string userPrincipalId, string roleDefinitionId)
	{
		await Proxies.MicrosoftOnline.RemoveRoleAssignmentAsync(orgItemId, userPrincipalId, roleDefinitionId);
	}

	/// <summary>
	/// This takes the same set of arguments as CreateRoleEligibility, and on this side the only
	/// difference is the proxy method that receives them.
	/// </summary>
	[HttpPost]
	public async Task ActivateEligibleRoleAssignment(int orgItemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
	{
		await Proxies.MicrosoftOnline.ActivateEligibleRoleAssignmentAsync(orgItemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime);
	}

	[HttpPost]
	public async Task<DirectoryRoleUi[]> GetDirectoryRoleTemplates(int orgItemId)
	{
		var roles = await Proxies.MicrosoftOnline.GetDirectoryRoleTemplatesAsync(orgItemId);
		// Templates use a separate mapper, ToEntraRolesPimDirectoryRoleUi, which produces
		// DirectoryRoleUi items rather than assignment entries.
		return roles.ToArray(WebMapper.ToEntraRolesPimDirectoryRoleUi);
	}

	/// <summary>
	/// From here on the first parameter is named itemId, but it fills the same position in the
	/// proxy calls that orgItemId takes above.
	/// </summary>
	public async Task<EntraRoleAssignmentUi[]> GetExpiredRoleAssignments(int itemId, string userPrincipalId)
	{
		var roleAssignments = await Proxies.MicrosoftOnline.GetExpiredRoleAssignmentsAsync(itemId, userPrincipalId);
		return roleAssignments.ToArray(WebMapper.ToEntraRoleAssignmentUi);
	}

	public async Task CreateRoleAssignment(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
	{
		await Proxies.MicrosoftOnline.CreateRoleAssignmentAsync(itemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime);
	}

	public async Task UpdateRoleAssignment(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
	{
		await Proxies.MicrosoftOnline.UpdateRoleAssignmentAsync(itemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime);
	}

	public async Task UpdateRoleEligibility(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
	{
		await Proxies.MicrosoftOnline.UpdateRoleEligibilityAsync(itemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime);
	}

	/// <summary>
	/// Extending takes no start time, so only the justification and an optional new end time are
	/// sent for the assignment.
	/// </summary>
	public async Task ExtendRoleAssignment(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset? endDateTime)
	{
		await Proxies.MicrosoftOnline.ExtendRoleAssignmentAsync(itemId, userPrincipalId, roleDefinitionId, justification, endDateTime);
	}
}

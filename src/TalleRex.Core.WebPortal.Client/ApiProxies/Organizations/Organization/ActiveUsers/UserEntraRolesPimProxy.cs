/*
 * Implements the user Entra role PIM controller interface on the client by posting each call,
 * through the inherited Post helpers, to a route named after the method under the
 * Organizations/Organization/ActiveUsers/UserEntraRolesPim prefix. Every operation has two
 * overloads: one without options, and one that forwards a nullable cancellation token and timeout.
 * Arguments are packed into an anonymous object whose member names come from the parameter names.
 * The directory role template lookup is the exception and sends the bare organization item id. The
 * class keeps no state of its own, and all request handling is inherited from ProxyBase.
 */
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers;

/// <summary>
/// Because the class implements IUserEntraRolesPimController directly, any member added to that
/// interface needs matching methods here or the build fails.
/// </summary>
public class UserEntraRolesPimProxy
    : ProxyBase<IUserEntraRolesPimController>, IUserEntraRolesPimController
{
    /// <summary>
    /// Both dependencies go straight to the base constructor; this class adds no setup of its own.
    /// </summary>
    public UserEntraRolesPimProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager) { }

    /// <summary>
    /// Sends orgItemId and userPrincipalId as named members of one body object and returns whatever
    /// array Post yields, which the signature allows to be null.
    /// </summary>
    public async Task<EntraRoleAssignmentUi[]?> GetRoleAssignmentInstances(int orgItemId, string userPrincipalId)
    {
        return await Post<EntraRoleAssignmentUi[]>("Organizations/Organization/ActiveUsers/UserEntraRolesPim/GetRoleAssignmentInstances", new { orgItemId, userPrincipalId });
    }

    /// <summary>
    /// Builds the same request as the plain overload and passes the nullable token and timeout
    /// through unchanged, so what null means for either is decided in ProxyBase.
    /// </summary>
    public async Task<EntraRoleAssignmentUi[]?> GetRoleAssignmentInstances(int orgItemId, string userPrincipalId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<EntraRoleAssignmentUi[]>("Organizations/Organization/ActiveUsers/UserEntraRolesPim/GetRoleAssignmentInstances", new { orgItemId, userPrincipalId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Eligibility instances come back in the same EntraRoleAssignmentUi shape used for
    /// assignments, so callers cannot tell the two apart by type alone.
    /// </summary>
    public async Task<EntraRoleAssignmentUi[]?> GetRoleEligibilityInstances(int orgItemId, string userPrincipalId)
    {
        return await Post<EntraRoleAssignmentUi[]>("Organizations/Organization/ActiveUsers/UserEntraRolesPim/GetRoleEligibilityInstances", new { orgItemId, userPrincipalId });
    }

    public async Task<EntraRoleAssignmentUi[]?> GetRoleEligibilityInstances(int orgItemId, string userPrincipalId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<EntraRoleAssignmentUi[]>("Organizations/Organization/ActiveUsers/UserEntraRolesPim/GetRoleEligibilityInstances", new { orgItemId, userPrincipalId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Removal is addressed by organization item, user principal and role definition id; the call
    /// returns no data, so there is no result to inspect once the task completes.
    /// </summary>
    public async Task RemoveRoleEligibility(int orgItemId, string userPrincipalId, string roleDefinitionId)
    {
        await Post("Organizations/Organization/ActiveUsers/UserEntraRolesPim/RemoveRoleEligibility", new { orgItemId, userPrincipalId, roleDefinitionId });
    }

    public async Task RemoveRoleEligibility(int orgItemId, string userPrincipalId, string roleDefinitionId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/ActiveUsers/UserEntraRolesPim/RemoveRoleEligibility", new { orgItemId, userPrincipalId, roleDefinitionId }, cancellationToken, timeout);
    }

    /// <summary>
    /// The body carries the justification and a required start time, while a null endDateTime is
    /// placed into the body unchanged, leaving its meaning to the receiving side.
    /// </summary>
    public async Task CreateRoleEligibility(int orgItemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
    {
        await Post("Organizations/Organization/ActiveUsers/UserEntraRolesPim/CreateRoleEligibility", new { orgItemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime });
    }

    public async Task CreateRoleEligibility(int orgItemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/ActiveUsers/UserEntraRolesPim/CreateRoleEligibility", new { orgItemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime }, cancellationToken, timeout);
    }

    /// <summary>
    /// Uses the same three identifying members as RemoveRoleEligibility but posts them to the
    /// RemoveRoleAssignment route.
    /// </summary>
    public async Task RemoveRoleAssignment(int orgItemId, string userPrincipalId, string roleDefinitionId)
    {
        await Post("Organizations/Organization/ActiveUsers/UserEntraRolesPim/RemoveRoleAssignment", new { orgItemId, userPrincipalId, roleDefinitionId });
    }

    public async Task RemoveRoleAssignment(int orgItemId, string userPrincipalId, string roleDefinitionId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/ActiveUsers/UserEntraRolesPim/RemoveRoleAssignment", new { orgItemId, userPrincipalId, roleDefinitionId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Takes the same arguments as CreateRoleEligibility and builds an identical body; only the
    /// route distinguishes activating an eligible role from creating an eligibility.
    /// </summary>
    public async Task ActivateEligibleRoleAssignment(int orgItemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
    {
        await Post("Organizations/Organization/ActiveUsers/UserEntraRolesPim/ActivateEligibleRoleAssignment", new { orgItemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime });
    }

    public async Task ActivateEligibleRoleAssignment(int orgItemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/ActiveUsers/UserEntraRolesPim/ActivateEligibleRoleAssignment", new { orgItemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime }, cancellationToken, timeout);
    }

    /// <summary>
    /// Unlike the other calls, the body here is the bare orgItemId rather than an object with a
    /// named member, and the request goes through PostNullable instead of Post.
    /// </summary>
    public async Task<DirectoryRoleUi[]?> GetDirectoryRoleTemplates(int orgItemId)
    {
        return await PostNullable<DirectoryRoleUi[]>("Organizations/Organization/ActiveUsers/UserEntraRolesPim/GetDirectoryRoleTemplates", orgItemId);
    }

    public async Task<DirectoryRoleUi[]?> GetDirectoryRoleTemplates(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<DirectoryRoleUi[]>("Organizations/Organization/ActiveUsers/UserEntraRolesPim/GetDirectoryRoleTemplates", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// From here on the first parameter is named itemId, and because anonymous type members take
    /// their names from the variables, the body carries an itemId member instead of orgItemId;
    /// renaming the parameter changes the request body.
    /// </summary>
    public async Task<EntraRoleAssignmentUi[]?> GetExpiredRoleAssignments(int itemId, string userPrincipalId)
    {
        return await Post<EntraRoleAssignmentUi[]>("Organizations/Organization/ActiveUsers/UserEntraRolesPim/GetExpiredRoleAssignments", new { itemId, userPrincipalId });
    }

    public async Task<EntraRoleAssignmentUi[]?> GetExpiredRoleAssignments(int itemId, string userPrincipalId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<EntraRoleAssignmentUi[]>("Organizations/Organization/ActiveUsers/UserEntraRolesPim/GetExpiredRoleAssignments", new { itemId, userPrincipalId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Builds the same six-member body as CreateRoleEligibility, apart from the itemId member name,
    /// and posts it to the CreateRoleAssignment route.
    /// </summary>
    public async Task CreateRoleAssignment(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
    {
        await Post("Organizations/Organization/ActiveUsers/UserEntraRolesPim/CreateRoleAssignment", new { itemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime });
    }

    public async Task CreateRoleAssignment(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/ActiveUsers/UserEntraRolesPim/CreateRoleAssignment", new { itemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime }, cancellationToken, timeout);
    }

    /// <summary>
    /// An update sends the whole time window again, a required start and an optional end, together
    /// with a justification, so callers must supply both times rather than only the one that
    /// changed.
    /// </summary>
    public async Task UpdateRoleAssignment(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
    {
        await Post("Organizations/Organization/ActiveUsers/UserEntraRolesPim/UpdateRoleAssignment", new { itemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime });
    }

    public async Task UpdateRoleAssignment(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/ActiveUsers/UserEntraRolesPim/UpdateRoleAssignment", new { itemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime }, cancellationToken, timeout);
    }

    /// <summary>
    /// Builds the same body as UpdateRoleAssignment; only the route differs.
    /// </summary>
    public async Task UpdateRoleEligibility(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
    {
        await Post("Organizations/Organization/ActiveUsers/UserEntraRolesPim/UpdateRoleEligibility", new { itemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime });
    }

    public async Task UpdateRoleEligibility(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/ActiveUsers/UserEntraRolesPim/UpdateRoleEligibility", new { itemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime }, cancellationToken, timeout);
    }

    /// <summary>
    /// An extension carries no start time, only the justification and an optional new end, so this
    /// body has five members instead of the six used by create and update.
    /// </summary>
    public async Task ExtendRoleAssignment(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset? endDateTime)
    {
        await Post("Organizations/Organization/ActiveUsers/UserEntraRolesPim/ExtendRoleAssignment", new { itemId, userPrincipalId, roleDefinitionId, justification, endDateTime });
    }

    public async Task ExtendRoleAssignment(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset? endDateTime, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/ActiveUsers/UserEntraRolesPim/ExtendRoleAssignment", new { itemId, userPrincipalId, roleDefinitionId, justification, endDateTime }, cancellationToken, timeout);
    }
}

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings;

/// <summary>
/// API controller for managing policies.
/// </summary>
[ApiController]
[Route("api/Settings/[controller]/[action]")]
[Authorize]
public class PoliciesController : ControllerBaseExt, IPoliciesController
{
    private readonly PoliciesService _policiesService;

    /// <summary>
    /// Initializes a new instance of the <see cref="PoliciesController"/> class.
    /// </summary>
    /// <param name="proxies">The proxy provider.</param>
    /// <param name="authorizedUser">The authorized user provider.</param>
    /// <param name="policiesService">The policies service.</param>
    public PoliciesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser,
        PoliciesService policiesService) : base(proxies, authorizedUser)
    {
        _policiesService = policiesService;
    }

    /// <summary>
    /// Gets all policies for the selected user.
    /// </summary>
    /// <param name="selectedUserId">The optional ID of the user.</param>
    /// <returns>A collection of grouped setting policies.</returns>
    [HttpPost]
    public async Task<IEnumerable<SettingPolicyGoupUi>> GetPoliciesAll(int? selectedUserId)
    {
        // When no user id is supplied, the policies are read for the caller's own account. When an
        // id is supplied, the caller must have access to that user.
        if (selectedUserId.HasValue && !await Proxies.Users.HasAccessToUserAsync(selectedUserId.Value))
            throw new ForbiddenAccessException($"The user does not have access to the policies of user {selectedUserId.Value}.");

        var user = selectedUserId.HasValue
            ? await Proxies.Users.GetUserByIdAsync(selectedUserId.Value)
            : await AuthorizedUser.GetUser();

        // Only the resolved user's id is passed on, so both branches above end in the same policy
        // lookup.
        var res = await _policiesService.GetPolicies(user.UserId);

        return res;
    }
}

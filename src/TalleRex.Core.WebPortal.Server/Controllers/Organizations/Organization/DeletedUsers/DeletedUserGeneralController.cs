/*
 * Returns the general details of a deleted organization user by passing the package, item and
 * account ids straight to DeletedUserGeneralService and returning the model it builds.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.DeletedUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.DeletedUsers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.DeletedUsers;

[Authorize]
[ApiController]
[Route("api/Organizations/Organization/DeletedUsers/[controller]/[action]")]
public class DeletedUserGeneralController : ControllerBaseExt, IDeletedUserGeneralController
{
    private readonly DeletedUserGeneralService _deletedUserGeneralService;

    public DeletedUserGeneralController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, DeletedUserGeneralService deletedUserGeneralService)
        : base(proxies, authorizedUser)
    {
        _deletedUserGeneralService = deletedUserGeneralService;
    }

    /// <summary>
    /// This action has no HTTP verb attribute, so ASP.NET Core routes any method to it under the
    /// class route. The model is returned as awaited, and a null or an exception passes through
    /// from the service.
    /// </summary>
    public async Task<DeletedUserGeneralModel> GetDeletedUserGeneralModel(int packageId, int itemId, int accountId)
    {
        var deletedUserGeneralModel = await _deletedUserGeneralService.GetDeletedUserGeneralModel(packageId, itemId, accountId);

        return deletedUserGeneralModel;
    }
}

/*
 * Declares two-way Mapperly mappings between pending active-user requests and their UI DTOs, and a
 * one-way mapping of request details to the UI. Mapperly supplies every method body.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.ActiveUsersRequests;
using TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    public static partial PendingActiveUserRequestUi ToPendingActiveUserRequestUi(PendingActiveUserRequest source);

    public static partial PendingActiveUserRequest ToPendingActiveUserRequest(PendingActiveUserRequestUi source);

    /// <summary>
    /// Details have no reverse mapping, so UI data never becomes a details record here.
    /// </summary>
    public static partial ActiveUserRequestDetailsUi ToActiveUserRequestDetailsUi(ActiveUserRequestDetails source);
}

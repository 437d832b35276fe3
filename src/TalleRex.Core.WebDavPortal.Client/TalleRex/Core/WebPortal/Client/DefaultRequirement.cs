/*
 * Marker requirement carrying no data, which AuthorizationHandler succeeds for any authenticated
 * user.
 */
using Microsoft.AspNetCore.Authorization;

namespace TalleRex.Core.WebPortal.Client;

public class DefaultRequirement : IAuthorizationRequirement
{
}

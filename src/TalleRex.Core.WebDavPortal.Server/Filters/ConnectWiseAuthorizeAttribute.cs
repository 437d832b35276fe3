using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebDavPortal.Server.Services;

namespace TalleRex.Core.WebDavPortal.Server.Filters;

/// <summary>
/// Guards the ConnectWise ticket actions: they read the CwCompanyId/CwContactId claims (set at login when the user's
/// organization has a ConnectWise company and contact), so the request is refused with 403 unless the tickets feature
/// is on and both claims are positive integers (the same rule as ConnectWiseTicketsController.GetTicketsEnabled).
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
public class ConnectWiseAuthorizeAttribute : Attribute, IAsyncAuthorizationFilter
{
    public async Task OnAuthorizationAsync(AuthorizationFilterContext context)
    {
        var user = context.HttpContext.User;
        if (!(user?.Identity?.IsAuthenticated ?? false))
        {
            context.Result = new UnauthorizedResult();
            return;
        }

        bool hasCwLink = int.TryParse(user.FindFirst("CwCompanyId")?.Value, out int companyId) && companyId > 0
                      && int.TryParse(user.FindFirst("CwContactId")?.Value, out int contactId) && contactId > 0
                      && !string.IsNullOrEmpty(user.FindFirst("CwCompanyIdentifier")?.Value);
        if (!hasCwLink)
        {
            context.Result = new ForbidResult();
            return;
        }

        var feature = context.HttpContext.RequestServices.GetRequiredService<ITicketsFeature>();
        if (!await feature.IsEnabledAsync())
        {
            context.Result = new ForbidResult();
        }
    }
}

/*
 * Renders the edit page for one email route: an Authorize wrapper with View access around an
 * EmailRouteEditor that receives the route, package, org item and user ids from the query string.
 * After the first render it checks whether Exchange Online exists for the package in the menu
 * defaults. Only once that check has finished does it fill the editor's connectors section with a
 * MailConnectors component. MailConnectors reports the connector hosts it loads through a
 * callback, which this page forwards to the editor through a captured component reference.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.EmailRoutes;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.EmailRoutes;

[Authorize]
[Route("/account/email-routes/edit")]
[Layout(typeof(MainLayout))]
public class Edit : ComponentBase
{
    [Parameter, SupplyParameterFromQuery(Name = "id")]
    public int RouteId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int? UserId { get; set; }

    /// <summary>
    /// Non-nullable, so a missing orgItemId arrives as 0; the same holds for id and packageId.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }
    [Inject] private MenuSingleton Menu { get; set; } = null!;
    [Inject] private IExchangeOnlineSharedController ExchangeOnlineSharedController { get; set; } = null!;

    [Inject] private IJSRuntime JS { get; set; } = null!;

    /// <summary>
    /// Stays false until the Exchange Online check ends, whether it succeeded or threw, which keeps
    /// MailConnectors out of the first render.
    /// </summary>
    private bool _connectorsChecked;
    private bool IsExchangeOnlineExists { get; set; }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            try
            {
                // The package id comes from the menu defaults, not the packageId query parameter.
                // With no default package the check is skipped and connectors are shown. If the
                // call throws, the flag keeps false and connectors stay hidden.
                IsExchangeOnlineExists = (await Menu.Defaults.Value)?.PackageId is { } packageId
                    ? await ExchangeOnlineSharedController.IsExchangeOnlineExists(packageId)
                    : true;
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                _connectorsChecked = true;
                // The check runs after rendering, so an explicit re-render is needed for the
                // connectors section to pick up the new flag values.
                StateHasChanged();
            }
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Replaced by the rendered editor through the reference capture in BuildRenderTree;
    /// OnConnectorsLoaded calls whichever instance the field holds at that moment.
    /// </summary>
    private EmailRouteEditor _emailRouterEditor = new();

    private async Task OnConnectorsLoaded(List<string> connectorHosts)
    {
        await _emailRouterEditor.ConnectorsLoaded(connectorHosts);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Authorize>(0);
        builder.AddComponentParameter(1, "Control", Control.CustomerEmailSecurityRoutes_Index);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => contentBuilder =>
        {
            contentBuilder.OpenComponent<EmailRouteEditor>(4);
            contentBuilder.AddComponentParameter(5, "RouteId", RouteId);
            contentBuilder.AddComponentParameter(6, "PackageId", (int?)PackageId);
            contentBuilder.AddComponentParameter(7, "OrgItemId", OrgItemId);
            contentBuilder.AddComponentParameter(8, "UserId", UserId);
            contentBuilder.AddAttribute(9, "ConnectorsSection", (RenderFragment)(sectionBuilder =>
            {
                if (_connectorsChecked && IsExchangeOnlineExists)
                {
                    sectionBuilder.OpenComponent<MailConnectors>(10);
                    sectionBuilder.AddComponentParameter(11, "OrgItemId", OrgItemId);
                    sectionBuilder.AddComponentParameter(12, "EmailRouteId", RouteId);
                    sectionBuilder.AddComponentParameter(13, "ConnectorsLoaded", EventCallback.Factory.Create<List<string>>(this, OnConnectorsLoaded));
                    sectionBuilder.CloseComponent();
                }
            }));
            contentBuilder.AddComponentReferenceCapture(14, value => _emailRouterEditor = (EmailRouteEditor)value);
            contentBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}

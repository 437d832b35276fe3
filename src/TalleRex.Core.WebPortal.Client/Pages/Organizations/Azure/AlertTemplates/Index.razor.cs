/*
 * A routed page, open only to authorized users, works out which user owns the data, using either a
 * package id or an organization item id from the query string. Until that user id is known it
 * shows only a spinner, and then it shows the Azure alert templates editor inside a Read
 * permission check. OnInitializedAsync sets the user id field, and BuildRenderTree reads it to
 * choose what to draw.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Auth;
using AlertTemplatesEditor = TalleRex.Core.WebPortal.Client.Shared.AzureAlertTemplates.AlertTemplates;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AlertTemplates;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/azure/alert-templates")]
public class Index : ComponentBase
{
    /// <summary>
    /// Null means the owner has not been found yet or could not be found, and in both cases only
    /// the spinner is drawn.
    /// </summary>
    private int? _userId;

    [Inject] private IOrganizationSharedController OrganizationController { get; set; }
    [Inject] private IPackageController PackageController { get; set; }
    
    [Parameter] [SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
    [Parameter] [SupplyParameterFromQuery(Name = "orgItemId")] public int OrganizationItemId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!_userId.HasValue)
        {
            builder.OpenComponent<Spinner>(0);
            builder.AddComponentParameter(1, "DisplayLabel", true);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<Authorize>(2);
        builder.AddComponentParameter(3, "Control", Control.SpaceExchangeServer_EditSettingsAzureAlerts);
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Read);
        // The fragment ignores the permission value it is given and renders the editor with the
        // same control that the permission check uses.
        RenderFragment<RoleAccessTypeUi> childContent = perm => childBuilder =>
        {
            childBuilder.OpenComponent<AlertTemplatesEditor>(6);
            childBuilder.AddComponentParameter(7, "UserId", _userId.Value);
            childBuilder.AddComponentParameter(8, "OrganizationItemId", OrganizationItemId);
            childBuilder.AddComponentParameter(9, "Control", Control.SpaceExchangeServer_EditSettingsAzureAlerts);
            childBuilder.CloseComponent();
        };
        builder.AddAttribute(5, "ChildContent", childContent);
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        _userId = await GetUserId();
        
        await base.OnInitializedAsync();
    }

    private async Task<int?> GetUserId()
    {
        // A positive package id wins over the organization id, and a missing packageId query value
        // leaves it at 0, so the organization lookup runs instead.
        if (PackageId > 0)
        {
            var pkg = await PackageController.GetPackage(PackageId);
            return pkg.UserId;
        }
        
        var org = await OrganizationController.GetOrgByItemId(OrganizationItemId);
        if (org != null)
        {
            var pkg = await PackageController.GetPackage(org.PackageId);
            return pkg.UserId;
        }

        // No organization matched, so the page stays on the spinner.
        return null;
    }
}

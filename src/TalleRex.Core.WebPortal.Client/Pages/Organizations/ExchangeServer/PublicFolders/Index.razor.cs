/*
 * Backs the public folders list page for one organization. Initialization loads the organization's
 * Exchange statistics, then the folder tree nodes and folder accounts. Links to the create and
 * settings pages are built from the package and organization ids taken from the query string.
 * Selection changes are filtered against the loaded folder accounts, and the delete button
 * reflects whether any non-root node is selected. Deleting asks for confirmation, removes the
 * selected non-root ids, clears the selection and reloads by running initialization again.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.PublicFolders;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/public-folders/index")]
public partial class Index : ComponentBase
{
    /// <summary>
    /// Bound from the orgItemId query value. Every controller call here and every generated page
    /// link uses it.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Inject]
    public required NavigationManager NavigationManager { get; set; }

    [Inject]
    private IOrganizationSharedController SharedController { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    private TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer.IPublicFoldersController Controller { get; set; } = null!;

    /// <summary>
    /// True while initialization loads data. It is cleared after the try/catch, so a failed load
    /// also ends the loading state.
    /// </summary>
    private bool _isLoading;
    private PublicFolderNode[] _publicFolderNodes = null!;
    private PublicFolderNode[] _selectedFolders = null!;
    private TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountUi[] _publicFolders = null!;
    private TalleRex.Core.WebPortal.Dto.Organizations.Organization.OrganizationStatisticsUi _statistics = null!;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isLoading = true;

            _statistics = await SharedController.GetExchangeStatisticsByOrganization(OrgItemId);

            // Nodes feed the tree and Folders feeds the selection filter. Both are taken as
            // non-null without a check.
            var result = await Controller.GetPublicFolders(OrgItemId);

            _publicFolderNodes = result.Nodes!;
            _publicFolders = result.Folders!;
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        _isLoading = false;

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Returns the settings page URL with the node Id as the id query value, formatted in invariant
    /// culture so the number carries no culture-specific separators. A null node yields an empty
    /// string.
    /// </summary>
    public string GetEditPage(PublicFolderNode context)
    {
        if (context == null)
        {
            return string.Empty;
        }

        return UrlInfo.BuildUrl(Control.SpaceExchangeServer_PublicFolderSettings, null, PackageId, OrgItemId,
            new()
            {
                { QueryParam.Id, context.Id.ToString(System.Globalization.CultureInfo.InvariantCulture) }
            });
    }

    /// <summary>
    /// Enabled only when at least one selected node is not the root. For example, a null selection,
    /// an empty one or one holding only the root node all return true, which disables the button.
    /// </summary>
    private bool DeletedButtonDisabled()
    {
        if (_selectedFolders != null)
        {
            return !Array.Exists(_selectedFolders, s => !s.IsRootNode);
        }

        return true;
    }

    private async Task DeletePublicFolders()
    {
        if (!await JsHelper.Confirm(Js, LocalizationHelper.Localize<Index>(this, "Confirm.Delete")))
        {
            return;
        }

        try
        {
            await using var spinner = await JsHelper.ShowSpinner(Js, modal: true);

            // Root nodes are excluded again here, so only non-root ids reach the controller. A
            // null selection sends an empty array.
            await Controller.DeletePublicFolders(OrgItemId, _selectedFolders?.Where(s => !s.IsRootNode).Select(f => f.Id).ToArray() ?? []);

            // Clearing the selection and running initialization again reloads the statistics and
            // tree, so the page shows the state after deletion.
            _selectedFolders = [];

            await OnInitializedAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private string GetCreatePublicFolderPage() =>
        UrlInfo.BuildUrl(Control.SpaceExchangeServer_CreatePublicFolder, null, PackageId, OrgItemId);

    private void OnSelectionChanged(IEnumerable<PublicFolderNode> selection)
    {
        // Keeps only the nodes whose Id matches the AccountId of a loaded folder account. If no
        // folders are loaded yet, the empty fallback drops every node.
        _selectedFolders = selection.Where(s => Array.Find(_publicFolders ?? [], p => p.AccountId == s.Id) != null).ToArray();
    }
}

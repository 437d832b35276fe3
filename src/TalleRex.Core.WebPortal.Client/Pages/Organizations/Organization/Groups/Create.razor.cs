/*
 * Blazor page for creating a security group within an organization, identified by the package and
 * organization item IDs taken from the query string. On initialization it asks the security groups
 * controller for a prefilled model and tracks loading and failure flags for the markup. Submitting
 * validates the form, runs the create call through the cascaded background actions with localized
 * progress, success and error messages, and then returns to the group list. A false result from
 * the create call still counts as created but also shows a warning toast before navigating.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.SecurityGroups;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Groups;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/groups/create")]
public partial class Create : ComponentBase
{
    private bool _loadFailed;
    private bool _isUpdating;
    private EditForm _editForm = default!;
    /// <summary>
    /// Starts as an empty instance so the form can bind before loading finishes; a successful load
    /// replaces it.
    /// </summary>
    private SecurityGroupAzureUi _model = new SecurityGroupAzureUi();
    private bool _isLoading = true;

    /// <summary>
    /// Read from the query string; if the parameter is missing it stays 0.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [CascadingParameter]
    private BackgroundActions BackgroundActions { get; set; } = default!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;

    [Inject]
    private IJSRuntime Js { get; set; } = default!;

    [Inject]
    private ISecurityGroupsController Controller { get; set; } = default!;

    [Inject]
    private IconsService Icons { get; set; } = default!;

    protected override async Task OnInitializedAsync()
    {
        await LoadAsync();

        await base.OnInitializedAsync();
    }

    private async Task LoadAsync()
    {
        _isLoading = true;
        _loadFailed = false;

        // Forces a render so the loading state shows before the controller call is awaited.
        StateHasChanged();

        try
        {
            _model = await Controller.InitializeO365(OrgItemId, PackageId);
        }
        catch (Exception)
        {
            // The model keeps its previous value, and the finally block still clears the loading
            // flag.
            _loadFailed = true;

            return;
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task CreateSecurityGroup()
    {
        // Invalid input returns here before the updating flag is set or the controller is called.
        if (!await _editForm.Validate())
        {
            return;
        }

        _isUpdating = true;

        try
        {
            // The lambda overwrites this with the controller's result.
            var azureSyncSucceeded = true;

            await BackgroundActions.RunActionAsync(
                async () => azureSyncSucceeded = await Controller.CreateSecurityGroup(OrgItemId, _model),
                this.Localize("Init.Create"),
                this.Localize("Success.Create"),
                this.Localize("Error.Create"));

            if (!azureSyncSucceeded)
            {
                await JsHelper.ToastWarning(
                    Js,
                    this.Localize("Warning.AzureSyncFailed"));
            }

            BackToList();
        }
        catch (Exception)
        {
            // An exception skips the navigation, so the page stays open with the entered data.
            return;
        }
        finally
        {
            _isUpdating = false;
        }
    }

    private void BackToList()
    {
        // The list URL reuses the same package and organization item IDs.
        NavigationManager.NavigateTo(
            UrlInfo.BuildUrl(
                control: Control.SpaceExchangeServer_SecurGroups,
                packageId: PackageId,
                orgItemId: OrgItemId));
    }
}

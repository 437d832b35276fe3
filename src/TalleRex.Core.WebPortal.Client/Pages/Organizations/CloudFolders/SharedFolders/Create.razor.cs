/*
 * Blazor page that creates a shared enterprise storage folder for the organization item and
 * package given in the query string. On start it copies OrgItemId into the model, sends the user
 * to the folder list if the users domain check returns false, and may disable adding a default
 * group based on the organization's group counts. LoadData and UpdateAccess let a permissions
 * editor read and replace Model.Permissions. SaveFolder submits the model through
 * BackgroundActions and goes back to the folder list after the create call completes.
 */
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/cloud-folders/shared-folders/create")]
public partial class Create : ComponentBase
{
    #region Public members

    [Inject] public IJSRuntime Js { get; set; } = null!;
    [Inject] public IEnterpriseStorageFoldersController EnterpriseStorageFoldersController { get; set; } = null!;
    [Inject] public IOrganizationSharedController OrganizationSharedController { get; set; } = null!;
    [Inject] public NavigationManager NavigationManager { get; set; } = null!;

    [CascadingParameter] public BackgroundActions? BackgroundActions { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }
    #endregion

    #region Protected members

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        
        Model.OrgItemId = OrgItemId;

        var isUsersDomainExists = await EnterpriseStorageFoldersController.CheckUsersDomainExists(OrgItemId);
        if (!isUsersDomainExists)
        {
            NavigationManager.NavigateTo(
                UrlInfo.BuildUrl(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_EnterpriseStorageFolders,
                    packageId: PackageId, orgItemId: OrgItemId)
            );
        }

        var orgStats = await OrganizationSharedController.GetOrganizationStatisticsByOrganization(OrgItemId);

        // When AllocatedGroups is -1 the flag keeps its default of false. Otherwise, 5 allocated
        // and 5 created gives 0, which disables the option, while 5 and 3 gives 2, which leaves it
        // enabled.
        if (orgStats.AllocatedGroups != -1)
        {
            _addDefaultGroupDisabled = (orgStats.AllocatedGroups - orgStats.CreatedGroups) <= 0;
        }
    }

    #endregion

    #region Private members

    /// <summary>
    /// A single instance is filled in by initialization and the permission callbacks, then sent as
    /// is by SaveFolder.
    /// </summary>
    private SharedFolderAdd Model { get; } = new SharedFolderAdd();

    private bool _addDefaultGroupDisabled;
    private bool _saveLoading;

    private Task<PermissionWithHashUi> LoadData()
    {
        // Creates an empty permission set on first load so the editor never gets null; later loads
        // return whatever UpdateAccess stored.
        Model.Permissions ??= new PermissionWithHashUi {Permissions = Array.Empty<PermissionUi>()};

        return Task.FromResult(Model.Permissions);
    }

    private Task UpdateAccess(PermissionWithHashUi permissionWithHashUi)
    {
        Model.Permissions = permissionWithHashUi;
        
        return Task.FromResult(0);
    }

    private async Task SaveFolder()
    {
        // Without a cascaded BackgroundActions, saving does nothing and the loading flag is never
        // set.
        if (BackgroundActions is null)
            return;
        
        _saveLoading = true;

        await BackgroundActions.RunActionAsync(
            async () =>
            {
                await EnterpriseStorageFoldersController.CreateEnterpriseFolder(Model);

                NavigationManager.NavigateTo(
                    UrlInfo.BuildUrl(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_EnterpriseStorageFolders,
                        packageId: PackageId, orgItemId: OrgItemId)
                );
            },
            LocalizationHelper.Localize(this, "CreateEnterpriseFolderTask"),
            LocalizationHelper.Localize(this, "CreateEnterpriseFolderTaskSuccessResult"),
            LocalizationHelper.Localize(this, "CreateEnterpriseFolderTaskErrorResult")
        );

        // Cleared only once RunActionAsync returns.
        _saveLoading = false;
    }

    #endregion
}

/*
 * Blazor page that shows the RDS collections assigned to one account and saves an edited list
 * back. On first render it awaits the menu defaults, then loads the account's collections into
 * Model through the injected controller. Submitting sends the ids in Model, shows a toast, and can
 * navigate to the users page. It then reloads Model and asks the list component to redraw. Model
 * and _isUpdating are the state the methods share.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs;

[Authorize]
[Route("/organizations/organization/active-users/edit-tabs/user-rds-collections")]
[Layout(typeof(MainLayout))]
public partial class RdsCollections
{
    /// <summary>
    /// Comes from the accountId query value and is used for both loading and saving the
    /// collections.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// Set for the whole save and cleared in finally, so it resets even when the save throws.
    /// </summary>
    private bool _isUpdating;
    private SubmitButtonsPanel? _buttonsPanel;
    private MenuDefaults? _menuDefaults;

    /// <summary>
    /// Reference to the list component, which is refreshed once a save has reloaded Model.
    /// </summary>
    private RdsList? _rdsList;

    [Inject]
    protected IRdsController Controller { get; set; } = default!;

    [Inject]
    protected IJSRuntime Js { get; set; } = default!;

    [Inject]
    protected NavigationManager NavigationManager { get; set; } = default!;

    [Inject]
    protected MenuSingleton Menu { get; set; } = default!;

    private List<RdsCollectionUi>? Model { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // Awaited before loading, so _menuDefaults is ready when Save and Exit builds its URL from
        // its UserId.
        _menuDefaults = await Menu.Defaults.Value;
        await LoadData();

        await base.OnInitializedAsync();
    }

    private async Task HandleSubmit()
    {
        try
        {
            _isUpdating = true;

            await using (await JsHelper.ShowSpinner(Js))
            {
                // Model! relies on LoadData having filled Model, and only the Id of each item now
                // in Model is sent.
                await Controller.SetAccountRdsCollections(OrgItemId, AccountId,
                    Model!.Select(x => x.Id).ToArray());

                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<RdsCollections>(this, "Success.ADD_USER_TO_RDS_COLLECTION"));

                // Only the Save and Exit button leads away. If _menuDefaults is null, the UserId
                // query value is empty.
                if (_buttonsPanel!.IsSaveAndExitSubmit)
                {
                    var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_Users, packageId: PackageId,
                        orgItemId: OrgItemId,
                        queryParams: new QueryParams
                        {
                            { QueryParam.UserId, $"{_menuDefaults?.UserId}" }
                        });

                    NavigationManager.NavigateTo(url);
                }

                // The reload still runs after NavigateTo, so that Model matches the server before
                // the table redraws.
                await LoadData();
                
                _rdsList?.RefreshTable();
            }
        }
        catch (Exception ex)
        {
            // A failed save or a failed success toast ends up here. The spinner has already closed
            // through await using.
            await ErrorHelper.ToastError(Js, ex,
                LocalizationHelper.Localize<RdsCollections>(this, "Error.ADD_USER_TO_RDS_COLLECTION"));
        }
        finally
        {
            _isUpdating = false;
        }
    }

    private async Task LoadData()
    {
        try
        {
            // If this fetch fails, the error toast is shown and Model keeps its earlier value,
            // which is null on the first load.
            var rdsCollections = await Controller.GetAccountRdsCollections(AccountId);

            Model = rdsCollections.ToList();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex,
                LocalizationHelper.Localize<RdsCollections>(this, "Error.GET_USER_RDS_COLLECTION"));
        }
    }
}

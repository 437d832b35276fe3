/*
 * Code-behind for a Blazor page that creates or edits an application group and its member apps.
 * Both routes share this page, and a positive "id" query value switches it to edit mode, which
 * loads the group and copies its members into a local list. Removing or adding apps changes only
 * that list and refreshes the two tables. The available-apps query excludes the current members.
 * Membership is sent to the server only by Save, along with the model. After a create, the page
 * redirects to the edit route with the new ID.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.AzureApplicationGroups;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/azure-application-groups/add")]
[Route("/settings/azure-application-groups/edit")]
public partial class Edit
{
    /// <summary>
    /// Starts true so the page shows loading until initialization finishes; the finally block
    /// clears it even when loading fails.
    /// </summary>
    private bool _isLoading = true;
    private bool _isSaveLoading;
    private bool _isSaveAndExitLoading;

    private AzureApplicationGroupUi _model = new();
    /// <summary>
    /// Working copy of the membership. Its IDs are what Save sends and what the available-apps
    /// query excludes.
    /// </summary>
    private List<AzureApplicationCatalogUi> _memberApps = [];
    private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm _form = null!;
    private TalleRex.Core.WebPortal.Components.FormControls.SubmitButtonsPanel _submitButtons = null!;
    /// <summary>
    /// Nullable: ReloadMemberTable sets the member table to null once the list becomes empty, and
    /// the add table is checked for null before each reload.
    /// </summary>
    private SimpleTable<AzureApplicationCatalogUi>? _memberTable;
    private SimpleTable<AzureApplicationCatalogUi>? _addTable;

    [Inject] protected IJSRuntime Js { get; set; } = null!;
    [Inject] protected NavigationManager Nav { get; set; } = null!;

    [Inject] protected IAzureApplicationGroupsController Controller { get; set; } = null!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }

    /// <summary>
    /// Id 0 (the add route or no query value) means add mode. A successful create assigns the new
    /// ID, which flips this to true.
    /// </summary>
    protected bool IsEditMode => Id > 0;

    protected Control CurrentControl =>
        IsEditMode ? Control.AzureApplicationGroups_Edit : Control.AzureApplicationGroups_Add;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // In add mode the default empty model is kept and nothing is fetched.
            if (IsEditMode)
            {
                await LoadGroup();
            }
        }
        catch (Exception exc)
        {
            await ErrorHelper.ToastError(Js, exc);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task LoadGroup()
    {
        _model = await Controller.GetApplicationGroup(Id);
        // Copies into a new list so local edits do not change _model.Members; a null member list
        // becomes empty.
        _memberApps = new List<AzureApplicationCatalogUi>(_model.Members ?? []);
    }

    private void NavigateToIndex()
    {
        NavigationManagerHelper.RedirectTo(Nav, UrlInfo.BuildUrl(Control.AzureApplicationGroups_Index));
    }

    private async Task Save()
    {
        try
        {
            GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
            try
            {
                // Records which button submitted so only that button shows as busy; both flags are
                // reset in the outer finally.
                _isSaveLoading = _submitButtons.IsSaveSubmit;
                _isSaveAndExitLoading = _submitButtons.IsSaveAndExitSubmit;
                if (await _form.Validate())
                {
                    List<int> appIds = _memberApps.Select(a => a.Id).ToList();
                    // Captured before the create branch assigns Id, because IsEditMode would then
                    // read true and send a new group down the reload branch below instead of the
                    // redirect.
                    bool wasEditMode = IsEditMode;
                    if (wasEditMode)
                    {
                        await Controller.UpdateApplicationGroup(_model, appIds);
                    }
                    else
                    {
                        int groupId = await Controller.CreateApplicationGroup(_model, appIds);
                        // For example, if create returns 42, Id and _model.Id become 42 and the
                        // redirect below goes to the edit route with id=42.
                        Id = groupId;
                        _model.Id = Id;
                    }

                    await JsHelper.ToastSuccess(Js,
                        LocalizationHelper.Localize<Edit>(this, "Message_SaveSuccess"));

                    if (_submitButtons.IsSaveAndExitSubmit)
                    {
                        NavigateToIndex();
                    }
                    else if (wasEditMode)
                    {
                        // Reloads from the server so the form and member list match what was
                        // saved, then refreshes both tables.
                        await LoadGroup();
                        await ReloadMemberTable();
                        if (_addTable is not null)
                        {
                            await _addTable.Reload();
                        }
                    }
                    else
                    {
                        NavigationManagerHelper.RedirectTo(Nav, UrlInfo.BuildUrl(Control.AzureApplicationGroups_Edit, queryParams: new QueryParams
                        {
                            [QueryParam.Id] = Id.ToString(System.Globalization.CultureInfo.InvariantCulture)
                        }));
                    }
                }
            }
            finally
            {
                if (spinner is not null)
                {
                    await spinner.DisposeAsync();
                }
            }
        }
        catch (Exception exc)
        {
            await ErrorHelper.ToastError(Js, exc,
                LocalizationHelper.Localize<Edit>(this, "Message_SaveFailed"));
        }
        finally
        {
            _isSaveLoading = false;
            _isSaveAndExitLoading = false;
        }
    }

    private async Task RemoveApp(AzureApplicationCatalogUi app)
    {
        if (!await JsHelper.Confirm(Js,
                LocalizationHelper.LocalizeFormat<Edit>(this, "Message_ConfirmRemoveApp", app.DisplayName ?? app.AppId ?? string.Empty)))
        {
            return;
        }

        // Matches by Id, so every entry with that Id is removed. Reloading the add table
        // afterwards makes the app available again, since the exclusion list is rebuilt from
        // _memberApps.
        _memberApps.RemoveAll(m => m.Id == app.Id);
        await ReloadMemberTable();
        if (_addTable is not null)
        {
            await _addTable.Reload(true);
        }

        StateHasChanged();
    }

    private async Task AddSelectedApps()
    {
        if (_addTable is null)
        {
            return;
        }

        // Takes a snapshot of the selection before the tables are reloaded below.
        List<AzureApplicationCatalogUi> selected = _addTable.Selected.ToList();
        if (selected.Count == 0)
        {
            return;
        }

        foreach (AzureApplicationCatalogUi app in selected)
        {
            // Skips apps that are already members (compared by Id), so adding the same app again
            // creates no duplicate.
            if (_memberApps.All(m => m.Id != app.Id))
            {
                _memberApps.Add(app);
            }
        }

        await ReloadMemberTable();
        await _addTable.Reload(true);
        StateHasChanged();
    }

    private async Task ReloadMemberTable()
    {
        // An empty list drops the member table reference instead of reloading it.
        if (_memberApps.Count == 0)
        {
            _memberTable = null;
            return;
        }

        if (_memberTable is not null)
        {
            await _memberTable.Reload();
        }
    }

    private async Task<SimpleTablePagedData<AzureApplicationCatalogUi>> LoadAvailableApps(SimpleTablePagedFilter filter)
    {
        // Merges the table's paging filter into the DTO and recomputes the excluded IDs from the
        // current members on every load, so apps added locally but not yet saved do not appear as
        // available.
        AzureApplicationCatalogPagedFilter dtoFilter = TableDataHelper.ToDto<AzureApplicationCatalogPagedFilter>(filter, new AzureApplicationCatalogPagedFilter
        {
            ExcludeApplicationIds = _memberApps.Select(a => a.Id).ToList()
        });

        return await TableDataHelper.ForSimpleTable(Controller.GetApplicationCatalogPaged(dtoFilter));
    }

    private static string GetRiskLabel(RiskLevelUi level)
    {
        // Values outside the listed levels fall back to the enum's own ToString text.
        return level switch
        {
            RiskLevelUi.None => "None",
            RiskLevelUi.Low => "Low",
            RiskLevelUi.Medium => "Medium",
            RiskLevelUi.High => "High",
            RiskLevelUi.Critical => "Critical",
            _ => level.ToString()
        };
    }

    private static string GetRiskBadgeClass(RiskLevelUi level)
    {
        // Unknown levels get the plain "badge" class with no colour modifier.
        return level switch
        {
            RiskLevelUi.None => "badge badge-secondary",
            RiskLevelUi.Low => "badge badge-info",
            RiskLevelUi.Medium => "badge badge-warning",
            RiskLevelUi.High => "badge badge-danger",
            RiskLevelUi.Critical => "badge badge-dark",
            _ => "badge"
        };
    }
}

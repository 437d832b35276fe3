/*
 * Code-behind for a page that lists an organization's email disclaimers and edits its default
 * disclaimer settings through the injected mailbox controller. LoadDisclaimers fetches the
 * settings and the list together and keeps both in fields. The settings it stores are later sent
 * by SubmitDefaultDisclaimerAsync, and a delete reloads the table through the _table reference.
 * Create and edit links are built from the page's control, user, package and organization
 * parameters.
 */
using System.Globalization;
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Consts = TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.DisclaimerManagement;

[Authorize]
[Layout(typeof(MainLayout))]
public partial class DisclaimersList
{
    /// <summary>
    /// Latest list from GetDisclaimers; the same array is returned to the caller of
    /// LoadDisclaimers.
    /// </summary>
    private ExchangeDisclaimerUi[] _disclaimers;
    private bool _isLoading;
    private bool _isUpdating;
    private SimpleTable<ExchangeDisclaimerUi> _table;
    /// <summary>
    /// Passed as the last argument of UpdateOrganizationDisclaimerSettings when the default
    /// settings are saved.
    /// </summary>
    private bool _updateAccountsWithoutDisclaimer;
    private SubmitButtonsPanel _submitButtons;
    /// <summary>
    /// Set by LoadDisclaimers; while it is still null, a submit sends a newly constructed settings
    /// object instead.
    /// </summary>
    private ExchangeDisclaimerSettingsUi _settings;
    [Parameter]
    public int OrgItemId { get; set; }
    [Parameter]
    public int PackageId { get; set; }
    [Parameter]
    public Control AddControl { get; set; }
    [Parameter]
    public Control EditControl { get; set; }
    [Parameter]
    public Control Control { get; set; }
    [Parameter]
    public int UserId { get; set; }
    [Parameter]
    public bool ExchangeOnline { get; set; }
    [CascadingParameter]
    private BackgroundActions BackgroundActions { get; set; }
    [Inject]
    private IExchangeServerMailboxController Controller { get; set; }
    [Inject]
    private IJSRuntime Js { get; set; }
    [Inject]
    protected NavigationManager NavigationManager { get; set; }

    #region UI actions

    /// <summary>
    /// Settings are fetched before the list, so a failure in either call leaves the list unset for
    /// this call; the error is toasted, the loading flag cleared and an empty array returned.
    /// </summary>
    private async Task<ExchangeDisclaimerUi[]> LoadDisclaimers()
    {
        try
        {
            _isLoading = true;
            _settings = await Controller.GetOrganizationEmailDisclaimerSettings(OrgItemId);
            _disclaimers = await Controller.GetDisclaimers(OrgItemId);
            _isLoading = false;
            StateHasChanged();
            return _disclaimers;
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception);
        }

        _isLoading = false;
        return [];
    }

    private string GetCreatePage() => UrlInfo.BuildUrl(AddControl, UserId, PackageId, OrgItemId);

    /// <summary>
    /// A disclaimer with no id yields an Id query value of "0".
    /// </summary>
    private string GetEditPage(ExchangeDisclaimerUi context) => UrlInfo.BuildUrl(EditControl,
        UserId,
        PackageId,
        OrgItemId,
        new QueryParams { { QueryParam.Id, context.ExchangeDisclaimerId?.ToString(CultureInfo.InvariantCulture) ?? "0" } });

    private async Task DeleteRuleActionAsync(ExchangeDisclaimerUi context)
    {
        // Nothing is deleted unless the user accepts the localized confirmation prompt.
        if (await JsHelper.Confirm(Js, LocalizationHelper.Localize<DisclaimersList>(this, "Confirm.DeleteDisclaimer")))
        {
            try
            {
                // A null disclaimer id is sent as 0 by GetValueOrDefault; the ExchangeOnline flag
                // is forwarded unchanged.
                await BackgroundActions.RunActionAsync(() => Controller.DeleteDisclaimer(OrgItemId,
                        context.ExchangeDisclaimerId.GetValueOrDefault(), ExchangeOnline),
                    LocalizationHelper.Localize<DisclaimersList>(this, "Init.DeleteDisclaimer"),
                    LocalizationHelper.Localize<DisclaimersList>(this, "Success.DeleteDisclaimer"),
                    LocalizationHelper.Localize<DisclaimersList>(this, "Error.DeleteDisclaimer"));

                // Reloads only when the table reference has been set, refreshing the rows after
                // the delete.
                if (_table != null)
                    await _table.Reload();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
    }

    private async Task SubmitDefaultDisclaimerAsync()
    {
        _isUpdating = true;
        // The error message argument here is an empty string, unlike the delete action.
        await BackgroundActions.RunActionAsync(
            async () => { await Controller.UpdateOrganizationDisclaimerSettings(OrgItemId, _settings ?? new ExchangeDisclaimerSettingsUi(), _updateAccountsWithoutDisclaimer); },
            LocalizationHelper.Localize<DisclaimersList>(this, "Init.UpdateDefaultDisclaimer"),
            LocalizationHelper.Localize<DisclaimersList>(this, "Success.UpdateDefaultDisclaimer"),
            "");

        _isUpdating = false;

        // Only the save-and-exit button leads away, to the home page URL built from the user and
        // package alone.
        if (_submitButtons.IsSaveAndExitSubmit)
        {
            var url = UrlInfo.BuildUrl(Consts.Control.Home_Index, UserId, PackageId);
            NavigationManager.NavigateTo(url);
        }
    }

    #endregion
}

/*
 * Edits the general settings of one source. OnInitializedAsync loads the source by Id and turns
 * its status into the _isActiveStatus bool. SaveChocoSource writes that bool back into the status
 * and sends the whole _chocoSource object to the update call. Failures in both steps are shown as
 * toasts. A separate helper navigates back to the source grid.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Threading.Tasks;
using static System.Boolean;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.ChocoFeeds.Components;

public partial class GeneralTab : ComponentBase
{
    #region Services
    [Inject]
    protected IJSRuntime Js { get; set; }

    [Inject]
    protected NavigationManager NavigationManager { get; set; }

    [Inject]
    public IChocoSourceController ChocoSourceController { get; set; }
    #endregion Services

    #region Parameters
    [Parameter, EditorRequired]
    public int Id { get; set; }
    #endregion Parameters

    #region Fields
    private bool _isLoading = false;
    /// <summary>
    /// True only when the loaded status is Active; on save, false becomes Inactive, so any other
    /// loaded status is replaced.
    /// </summary>
    private bool _isActiveStatus;
    private bool _isSaveProcessing = false;
    /// <summary>
    /// Starts as an empty instance so bindings have an object before loading ends, or if loading
    /// throws.
    /// </summary>
    private ChocoSourceUi _chocoSource = new();
    #endregion Fields

    #region Events
    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isLoading = true;

            // If this throws, _chocoSource keeps the empty instance and _isActiveStatus stays
            // false.
            _chocoSource = await ChocoSourceController.GetChocoSourceById(Id);

            _isActiveStatus = _chocoSource.Status == ChocoSourceStatusUi.Active;

            await base.OnInitializedAsync();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _isLoading = false;
        }
    }
    #endregion Events

    #region Private methods
    private async Task SaveChocoSource()
    {
        try
        {
            _isSaveProcessing = true;

            // Status comes only from the toggle, so it overwrites whatever the status field held
            // before saving.
            _chocoSource.Status = _isActiveStatus ? ChocoSourceStatusUi.Active : ChocoSourceStatusUi.Inactive;

            await ChocoSourceController.UpdateChocoSource(_chocoSource);

            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<GeneralTab>(this, "SuccessfullyUpdated"));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<GeneralTab>(this, "UpdateError"));
        }
        finally
        {
            _isSaveProcessing = false;
        }
    }

    /// <summary>
    /// forceLoad false navigates inside the app without a full page reload.
    /// </summary>
    private void NavigateToChocoFeedsGrid() => NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.ChocoSources_Index), false);
    #endregion Private methods
}

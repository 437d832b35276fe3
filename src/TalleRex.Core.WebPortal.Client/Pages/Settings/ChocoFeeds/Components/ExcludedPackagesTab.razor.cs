/*
 * Shows the excluded packages of the source given by Id as a paged, selectable table and lets the
 * user move selected rows back to included. LoadExcludedPackages turns the table's paging filter
 * into a request that is always narrowed to this source and the Excluded status. On failure it
 * shows a toast and returns an empty page. IncludePackage sends the selected ids with the Included
 * status and then reloads the table. Both methods toggle busy flags and clear them in finally
 * blocks.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.ChocoFeeds.Components;

public partial class ExcludedPackagesTab : ComponentBase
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
    private bool _isIncluding = false;

    /// <summary>
    /// Reused across loads; Id and Status are overwritten on every call, so each page request
    /// targets this source's excluded packages.
    /// </summary>
    private readonly ChocoPackagesTableFilter _filter = new();

    private SimpleTable<ChocoPackageUi> _table;
    #endregion Fields

    #region Private methods
    private async Task<SimpleTablePagedData<ChocoPackageUi>> LoadExcludedPackages(SimpleTablePagedFilter filter)
    {
        try
        {
            _isLoading = true;

            // Set on each load rather than once, so a changed Id parameter is picked up by the
            // next page request.
            _filter.Id = Id;
            _filter.Status = ChocoPackageStatusUi.Excluded;

            // A null page is turned into an exception, so it takes the same toast-and-empty-page
            // path as a failed request.
            return (await ChocoSourceController.GetChocoPackagesPaged(filter.ToDto(_filter)).ForSimpleTable())
                                                                        ?? throw new InvalidOperationException("EmptyCollectionMessage");

        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
            // An empty page leaves the table usable after an error, instead of rethrowing into the
            // component.
            return new();
        }
        finally
        {
            _isLoading = false;
            // Re-renders so that markup bound to _isLoading sees the flag cleared, on success and
            // on failure.
            StateHasChanged();
        }
    }

    private async Task IncludePackage()
    {
        try
        {
            _isIncluding = true;

            // An empty selection gives a warning toast and no request; the finally block still
            // clears _isIncluding.
            if (!_table.Selected.Any())
            {
                await JsHelper.ToastError(Js, LocalizationHelper.Localize<ExcludedPackagesTab>(this, "SelectedPackagesEmpty"));
                return;
            }

            int[] selectedArray = _table.Selected.Select(x => x.Id).ToArray();

            await ChocoSourceController.UpdateChocoPackages(selectedArray, ChocoPackageStatusUi.Included);

            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<ExcludedPackagesTab>(this, "IncludePackagesSuccess"));

            // Reloads so the included packages, which no longer match the Excluded filter, leave
            // the list.
            await _table.Reload(true);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<ExcludedPackagesTab>(this, "IncludePackagesError"));
        }
        finally
        {
            _isIncluding = false;
        }
    }
    #endregion Private methods
}

/*
 * Lists every package of the feed given by Id in a paged, selectable table and lets the user set
 * the selected packages to the Exclude status. The table gets its rows through LoadAllPackages,
 * which writes Id into the shared _filter, fetches a page through ChocoSourceController and sets
 * _isLoading for the length of the request. The button in the table's actions bar runs
 * ExcludePackage, which sends the selected package ids with ChocoPackageStatusUi.Exclude and then
 * reloads the table. _isLoading, _isExcluding and the table's selection together decide whether
 * that button is enabled.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Shared.Helpers;


namespace TalleRex.Core.WebPortal.Client.Pages.Settings.ChocoFeeds.Components;

public class AllPackagesTab : ComponentBase
{
    [Inject] protected IJSRuntime Js { get; set; } = default!;
    [Inject] protected NavigationManager NavigationManager { get; set; } = default!;
    [Inject] public IChocoSourceController ChocoSourceController { get; set; } = default!;

    /// <summary>
    /// Identifies the feed whose packages are listed; it is copied into _filter on every page
    /// request, so a changed value takes effect at the next load.
    /// </summary>
    [Parameter, EditorRequired] public int Id { get; set; }

    /// <summary>
    /// Set by the reference capture when the table renders and holds null until then; used to read
    /// the selection and to reload after excluding.
    /// </summary>
    private SimpleTable<ChocoPackageUi> _table = default!;
    /// <summary>
    /// Holds the feed-specific part of each request; it lives as long as the component and is
    /// rewritten at the start of every LoadAllPackages call.
    /// </summary>
    private readonly ChocoPackagesTableFilter _filter = new();
    /// <summary>
    /// True while a page request runs; it adds the spinner and disables the Exclude button.
    /// </summary>
    private bool _isLoading;
    private bool _isExcluding;

    /// <summary>
    /// The sequence numbers given to the builder are fixed literals so the renderer can match
    /// frames between renders; keep them constant when editing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "mt-3");

        // While a page load is in progress a spinner is shown above the table, which stays
        // rendered so its state and reference are kept.
        if (_isLoading)
        {
            // Spinner
            __builder.OpenComponent<Spinner>(2);
            __builder.CloseComponent();
        }

        {
            // SimpleTable
            __builder.OpenComponent<SimpleTable<ChocoPackageUi>>(3);
            __builder.AddComponentParameter(4, "Selectable", true);
            __builder.AddComponentParameter(5, "ShowInPanel", false);
            __builder.AddComponentParameter(6, "IconClass", IconsHelper.Class(Control.StorageSpaceVolumes_Index.Icon));
            // The table gets its rows only through this delegate; failures inside it end as an
            // error toast and an empty page rather than an exception.
            __builder.AddComponentParameter(7, "PagedData", new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<ChocoPackageUi>>>(LoadAllPackages));
            __builder.AddAttribute(8, "ActionsBar", (RenderFragment)((__builder2) => {
                // LinkButton
                __builder2.OpenComponent<LinkButton>(9);
                __builder2.AddComponentParameter(10, "IsLoading", _isExcluding);
                // The button is disabled during a page load, during an exclusion and when no row
                // is selected, so a second click can't start an overlapping update.
                __builder2.AddComponentParameter(11, "Disabled", _isLoading || _isExcluding || _table.Selected.Count == 0);
                __builder2.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(ExcludePackage)));
                __builder2.AddComponentParameter(13, "Class", "btn btn-md btn-primary waves-effect waves-themed");
                __builder2.AddAttribute(14, "ChildContent", (RenderFragment)((__builder3) => {
                    __builder3.AddContent(15, LocalizationHelper.Localize<AllPackagesTab>(this, "ExcludePackageBtn", null));
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.AddAttribute(16, "Columns", (RenderFragment)((__builder2) => {
                // SimpleColumn
                __builder2.OpenComponent<SimpleColumn<ChocoPackageUi>>(17);
                // Name is marked sortable and filterable and Status filterable; Title and Version
                // set neither parameter.
                __builder2.AddComponentParameter(18, "Field", (Expression<Func<ChocoPackageUi, object>>)((x) => x.Name));
                __builder2.AddComponentParameter(19, "Sortable", true);
                __builder2.AddComponentParameter(20, "Filterable", true);
                __builder2.CloseComponent();
                // SimpleColumn
                __builder2.OpenComponent<SimpleColumn<ChocoPackageUi>>(22);
                __builder2.AddComponentParameter(23, "Field", (Expression<Func<ChocoPackageUi, object>>)((x) => x.Title));
                __builder2.CloseComponent();
                // SimpleColumn
                __builder2.OpenComponent<SimpleColumn<ChocoPackageUi>>(25);
                __builder2.AddComponentParameter(26, "Field", (Expression<Func<ChocoPackageUi, object>>)((x) => x.Version));
                __builder2.CloseComponent();
                // SimpleColumn
                __builder2.OpenComponent<SimpleColumn<ChocoPackageUi>>(28);
                __builder2.AddComponentParameter(29, "Field", (Expression<Func<ChocoPackageUi, object>>)((x) => x.Status));
                __builder2.AddComponentParameter(30, "Filterable", true);
                __builder2.CloseComponent();
            }
            ));
            // This is the only place _table is assigned.
            __builder.AddComponentReferenceCapture(31, (__value) => {
                _table = (SimpleTable<ChocoPackageUi>)__value;
            }
            );
            __builder.CloseComponent();
        }

        __builder.CloseElement();
    }

    private async Task<SimpleTablePagedData<ChocoPackageUi>> LoadAllPackages(SimpleTablePagedFilter filter)
    {
        try
        {
            _isLoading = true;
            // Id and Status are rewritten before every request, so each page is scoped to the
            // current feed and any earlier Status value is cleared to null.
            _filter.Id = Id;
            _filter.Status = null;
            var pagedData = await TableDataHelper.ForSimpleTable(ChocoSourceController.GetChocoPackagesPaged(TableDataHelper.ToDto<ChocoPackagesTableFilter>(filter, _filter)));

            // A null result is thrown into the catch block below, so the user sees an error toast
            // and the table receives an empty page.
            if (pagedData is null)
            {
                throw new InvalidOperationException("EmptyCollectionMessage");
            }

            return pagedData;
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, timeoutMs: 5000);

            // Returning an empty page keeps the table usable after a failed load instead of
            // passing the exception on to it.
            return new SimpleTablePagedData<ChocoPackageUi>();
        }
        finally
        {
            // Clearing the flag and re-rendering in finally runs on success and failure alike,
            // removing the spinner and re-evaluating the button's Disabled state.
            _isLoading = false;
            StateHasChanged();
        }
    }
    
    private async Task ExcludePackage()
    {
        try
        {
            _isExcluding = true;
            
            // With no selection the button is already disabled, but this check still stops an
            // empty update; the early return passes through finally, which resets _isExcluding.
            if (!_table.Selected.Any())
            {
                await JsHelper.ToastError(Js, LocalizationHelper.Localize<AllPackagesTab>(this, "SelectedPackagesEmpty"), timeout: 5000);
                
                return;
            }
            
            // The ids are copied into an array before the awaited call, so the request uses the
            // selection as it was at the click.
            var selectedIds = _table.Selected.Select(x => x.Id).ToArray();
            await ChocoSourceController.UpdateChocoPackages(selectedIds, ChocoPackageStatusUi.Exclude);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<AllPackagesTab>(this, "ExcludePackagesSuccess"), timeout: 5000);
            // Reload runs after the success toast, so a reload failure shows the error toast after
            // the success one.
            await _table.Reload(true);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<AllPackagesTab>(this, "ExcludePackagesError"), timeoutMs: 5000);
        }
        finally
        {
            // No StateHasChanged is needed here: the callback was created with this component as
            // receiver, so Blazor re-renders it once the handler completes.
            _isExcluding = false;
        }
    }
}

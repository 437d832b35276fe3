/*
 * Lists the PBX tenants of the package named by the packageId query value, with add, import, edit
 * and delete actions and a quota display. On first load it fetches the import permission and the
 * tenant quota while a spinner is shown, then renders the page inside an Authorize component that
 * requires View access. The tenant table pulls its rows through LoadTenantsAsync, and the page
 * keeps references to the table and the import modal as they render. After a delete, or when the
 * import modal reports an import, ReloadData refreshes both the rows and the quota, so the add and
 * import buttons follow the new quota state.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Voice.PbxTenants.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormControls;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Voice;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Voice;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Voice.PbxTenants;

/// <summary>
/// Routed page that builds its markup by hand in BuildRenderTree rather than from a Razor template,
/// so all layout and sequence numbers live in this class.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route( "/voice/pbx-tenants/index" )]
public class Index : ComponentBase
{
    /// <summary>
    /// Bound from the packageId query string value and left at 0 when the value is absent. It is
    /// passed to every controller call and every URL built on this page.
    /// </summary>
    [Parameter, SupplyParameterFromQuery( Name = "packageId" )]
    public int PackageId { get; set; }

    [Inject] protected IVoicePbxController VoicePbxController { get; set; } = default!;
    [Inject] protected IPackageQuotasController PackageQuotasController { get; set; } = default!;
    [Inject] protected NavigationManager NavigationManager { get; set; } = default!;
    [Inject] protected IJSRuntime JS { get; set; } = default!;
    [Inject] private IconsService Icons { get; set; } = default!;

    /// <summary>
    /// Set by the reference capture while the page renders, so it stays null during loading and
    /// whenever the Authorize content is not shown; callers check for null before use.
    /// </summary>
    private SimpleTable<PbxTenantUi> _table = default!;
    /// <summary>
    /// Captured the same way as the table reference and null until the modal has rendered once.
    /// </summary>
    private VoiceImportPbxTenantModalDialog _importModal = default!;

    /// <summary>
    /// Decides whether the import button is rendered at all, and stays false if the permission call
    /// throws.
    /// </summary>
    private bool _canImport;
    /// <summary>
    /// Starts true so the very first render, before OnInitializedAsync finishes, shows only the
    /// spinner.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// Null until loaded or after a failed fetch; null hides the quota viewer and leaves both
    /// action buttons enabled through the "?? false" fallback.
    /// </summary>
    private QuotaValueInfoUi? _pbxTenantsQuota;

    protected override async Task OnInitializedAsync()
    {
        // Blazor renders again once this task completes, and that render swaps the spinner for the
        // page.
        await LoadInitialData();
    }

    private async Task LoadInitialData()
    {
        _isLoading = true;
        try
        {
            // Runs before the quota call in the same try block, so if it throws the quota is never
            // requested and stays null.
            _canImport = await VoicePbxController.CanImport();
            _pbxTenantsQuota = await PackageQuotasController.GetQuota(PackageId, QuotaUi.SpaceVoicePbxTenants);
        }
        catch (Exception exception)
        {
            // The error is shown as a toast instead of being rethrown, so the page still leaves
            // the loading state and renders.
            await ErrorHelper.ToastError(JS, exception);
        }
        finally
        {
            // In finally so that a failed load cannot leave the spinner on screen for good.
            _isLoading = false;
        }
    }

    /// <summary>
    /// The filter is not passed on. Each call fetches the package's full tenant list and reports
    /// its length as the total, so 7 returned tenants give Total = 7. Exceptions from the
    /// controller are not caught here.
    /// </summary>
    private async Task<SimpleTablePagedData<PbxTenantUi>> LoadTenantsAsync( SimpleTablePagedFilter filter )
    {
        PbxTenantUi[] tenants = await VoicePbxController.GetPbxTenants( PackageId );
        return new SimpleTablePagedData<PbxTenantUi>
        {
            Data  = tenants,
            Total = tenants.Length,
        };
    }

    /// <summary>
    /// Refreshes the rows first, then the quota. Only the quota fetch sits inside the try, so a
    /// failure there is toasted while the table reload has already run.
    /// </summary>
    private async Task ReloadData()
    {
        if ( _table is not null )
            await _table.Reload( true );

        try
        {
            // A new quota value is fetched so that the quota viewer and the disabled state of the
            // add and import buttons reflect the changed tenant count.
            _pbxTenantsQuota = await PackageQuotasController.GetQuota( PackageId, QuotaUi.SpaceVoicePbxTenants );
        }
        catch ( Exception exception )
        {
            await ErrorHelper.ToastError( JS, exception );
        }
    }

    private void NavigateToAdd()
    {
        // Opens the same edit page as GetEditUrl, but without an ItemId query parameter.
        NavigationManager.NavigateTo( UrlInfo.BuildUrl( Control.SpaceVoicePbxTenants_Edit, packageId: PackageId ) );
    }

    /// <summary>
    /// Builds the edit link with the tenant id as ItemId next to the package id. For example,
    /// tenant Id 42 gives ItemId "42". Both the cell links and the edit action button use this
    /// method.
    /// </summary>
    private string GetEditUrl( PbxTenantUi tenant )
    {
        QueryParams queryParams = new()
        {
            { QueryParam.ItemId, tenant.Id.ToString() },
        };
        return UrlInfo.BuildUrl( Control.SpaceVoicePbxTenants_Edit, packageId: PackageId, queryParams: queryParams );
    }

    private void NavigateToEdit( PbxTenantUi tenant )
    {
        NavigationManager.NavigateTo( GetEditUrl( tenant ) );
    }

    private async Task OpenImportModal()
    {
        // Does nothing if the modal has not rendered yet, for example while the page is still
        // loading.
        if ( _importModal is not null )
            await _importModal.OpenDialog();
    }

    private async Task ConfirmDeleteAsync( PbxTenantUi tenant )
    {
        // The prompt includes the tenant name. If the user cancels, the method returns before any
        // spinner or server call.
        bool confirmed = await JsHelper.Confirm(
            JS,
            LocalizationHelper.Localize<Index>( this, "Confirm_Delete", tenant.TenantName ) );

        if ( !confirmed )
            return;

        try
        {
            // "await using" disposes the spinner when the try block is left, including on an
            // exception, so it is gone before the error toast in the catch appears.
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner( JS );

            await VoicePbxController.DeletePbxTenant( PackageId, tenant.Id );
            await JsHelper.ToastSuccess(
                JS,
                LocalizationHelper.Localize<Index>( this, "Success_Deleted", tenant.TenantName ) );
            // Runs while the spinner is still showing, so the user waits for the table and the
            // quota to refresh.
            await ReloadData();
        }
        catch ( Exception exception )
        {
            await ErrorHelper.ToastError( JS, exception );
        }
    }

    protected override void BuildRenderTree( RenderTreeBuilder builder )
    {
        // While loading, only the spinner is emitted and the Authorize wrapper with its page is
        // skipped entirely.
        if ( _isLoading )
        {
            builder.OpenComponent<Spinner>( 0 );
            builder.AddComponentParameter( 1, "DisplayLabel", true );
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<Authorize>( 2 );
        builder.AddComponentParameter( 3, "Control", Control.SpaceVoicePbxTenants_Index );
        builder.AddComponentParameter( 4, "Access", (AuthAccessType?)AuthAccessType.View );
        // The child content ignores the permission argument it is given and renders the same page
        // for any access level that passes the View check.
        builder.AddComponentParameter( 5, "ChildContent", (RenderFragment<RoleAccessTypeUi>)( perm => RenderPage ) );
        builder.CloseComponent();

        // Each local render function writes to its own builder, so its sequence numbers start
        // again at 0 without clashing with the outer numbers.
        void RenderPage( RenderTreeBuilder page )
        {
            page.OpenComponent<SimpleTable<PbxTenantUi>>( 0 );
            page.AddComponentParameter( 1, "Title", Control.SpaceVoicePbxTenants_Index.Title );
            page.AddComponentParameter( 2, "IconClass", IconsHelper.Class( Control.SpaceVoicePbxTenants_Index.Icon ) );
            // The table calls this delegate whenever it needs data, including when ReloadData asks
            // it to reload.
            page.AddComponentParameter( 3, "PagedData",
                new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<PbxTenantUi>>>( LoadTenantsAsync ) );
            page.AddComponentParameter( 4, "ActionsBar", (RenderFragment)RenderActionsBar );
            page.AddComponentParameter( 5, "Columns", (RenderFragment)RenderColumns );
            page.AddComponentReferenceCapture( 6, value => _table = (SimpleTable<PbxTenantUi>)value );
            page.CloseComponent();

            // Copied into a local so that the null check and the property reads below use one
            // value during this render.
            QuotaValueInfoUi? quota = _pbxTenantsQuota;
            if ( quota is not null )
            {
                page.OpenElement( 7, "div" );
                page.AddAttribute( 8, "class", "mt-3" );
                page.OpenComponent<QuotaViewer>( 9 );
                page.AddComponentParameter( 10, "PackageId", PackageId );
                page.AddComponentParameter( 11, "ProgressPlacement", QuotaProgressPlacement.RightHidden );
                page.AddComponentParameter( 12, "QuotaValue", quota.QuotaAllocatedValue );
                page.AddComponentParameter( 13, "QuotaUsedValue", quota.QuotaUsedValue );
                page.AddComponentParameter( 14, "QuotaTypeId", quota.QuotaTypeId );
                page.AddComponentParameter( 15, "QuotaName", quota.QuotaName );
                page.CloseComponent();
                page.CloseElement();
            }

            // Rendered on every page render regardless of _canImport, so OpenImportModal can find
            // it. Its OnImported callback runs ReloadData.
            page.OpenComponent<VoiceImportPbxTenantModalDialog>( 16 );
            page.AddComponentParameter( 17, "PackageId", PackageId );
            page.AddComponentParameter( 18, "OnImported", EventCallback.Factory.Create( this, ReloadData ) );
            page.AddComponentReferenceCapture( 19, value => _importModal = (VoiceImportPbxTenantModalDialog)value );
            page.CloseComponent();
        }

        // The add button requires Write access and is disabled only when a loaded quota reports
        // that it is exhausted.
        void RenderActionsBar( RenderTreeBuilder bar )
        {
            bar.OpenComponent<Button>( 0 );
            bar.AddComponentParameter( 1, "Class", "mr-1" );
            bar.AddComponentParameter( 2, "IconClass", Icons.Class( IconUi.VoicePbx, IconSize.Button ) );
            bar.AddComponentParameter( 3, "Style", ButtonStyle.Primary );
            bar.AddComponentParameter( 4, "OnClick", EventCallback.Factory.Create( this, NavigateToAdd ) );
            bar.AddComponentParameter( 5, "Access", (AuthAccessType?)AuthAccessType.Write );
            bar.AddComponentParameter( 6, "Disabled", _pbxTenantsQuota?.QuotaExhausted ?? false );
            bar.AddComponentParameter( 7, "ChildContent", (RenderFragment)( content =>
                content.AddContent( 0, LocalizationHelper.Localize<Index>( this, "Button_Add", null ) ) ) );
            bar.CloseComponent();

            // The import button is added only when the initial CanImport call returned true.
            // Unlike the add button, it is given no Access parameter.
            if ( _canImport )
            {
                bar.OpenComponent<Button>( 8 );
                bar.AddComponentParameter( 9, "Class", "mr-1" );
                bar.AddComponentParameter( 10, "IconClass", Icons.Class( IconUi.FileImport, IconSize.Button ) );
                bar.AddComponentParameter( 11, "Style", ButtonStyle.Primary );
                bar.AddComponentParameter( 12, "OnClick", EventCallback.Factory.Create( this, OpenImportModal ) );
                bar.AddComponentParameter( 13, "Disabled", _pbxTenantsQuota?.QuotaExhausted ?? false );
                bar.AddComponentParameter( 14, "ChildContent", (RenderFragment)( content =>
                    content.AddContent( 0, LocalizationHelper.Localize<Index>( this, "Button_Import", null ) ) ) );
                bar.CloseComponent();
            }
        }

        // Only the code and name columns are bound with a For expression and marked sortable and
        // searchable. The other columns have no For expression and render custom content.
        void RenderColumns( RenderTreeBuilder columns )
        {
            columns.OpenComponent<SimpleColumn<PbxTenantUi>>( 0 );
            columns.AddComponentParameter( 1, "For", (Expression<Func<PbxTenantUi, object>>)( x => x.TenantCode ) );
            columns.AddComponentParameter( 2, "Title", LocalizationHelper.Localize<Index>( this, "Column_TenantCode", null ) );
            columns.AddComponentParameter( 3, "Sortable", true );
            columns.AddComponentParameter( 4, "Searchable", true );
            // Each code cell links to the same edit URL that the edit action button uses.
            columns.AddComponentParameter( 5, "ChildContent", (RenderFragment<PbxTenantUi>)( tenant => cell =>
            {
                cell.OpenElement( 0, "a" );
                cell.AddAttribute( 1, "href", GetEditUrl( tenant ) );
                cell.AddContent( 2, tenant.TenantCode );
                cell.CloseElement();
            } ) );
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<PbxTenantUi>>( 6 );
            columns.AddComponentParameter( 7, "For", (Expression<Func<PbxTenantUi, object>>)( x => x.TenantName ) );
            columns.AddComponentParameter( 8, "Title", LocalizationHelper.Localize<Index>( this, "Column_TenantName", null ) );
            columns.AddComponentParameter( 9, "Sortable", true );
            columns.AddComponentParameter( 10, "Searchable", true );
            columns.AddComponentParameter( 11, "ChildContent", (RenderFragment<PbxTenantUi>)( tenant => cell =>
            {
                cell.OpenElement( 0, "a" );
                cell.AddAttribute( 1, "href", GetEditUrl( tenant ) );
                cell.AddContent( 2, tenant.TenantName );
                cell.CloseElement();
            } ) );
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<PbxTenantUi>>( 12 );
            columns.AddComponentParameter( 13, "Title", LocalizationHelper.Localize<Index>( this, "Column_Organisation", null ) );
            columns.AddComponentParameter( 14, "ChildContent", (RenderFragment<PbxTenantUi>)( tenant => cell =>
            {
                // A null or empty organisation name falls through to a muted dash placeholder.
                if ( !string.IsNullOrEmpty( tenant.OrgName ) )
                {
                    cell.OpenElement( 0, "span" );
                    cell.AddContent( 1, tenant.OrgName );
                    cell.CloseElement();
                    return;
                }
                cell.AddMarkupContent( 2, "<span class=\"text-muted\">—</span>" );
            } ) );
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<PbxTenantUi>>( 15 );
            columns.AddComponentParameter( 16, "Title", LocalizationHelper.Localize<Index>( this, "Column_Status", null ) );
            columns.AddComponentParameter( 17, "ChildContent", (RenderFragment<PbxTenantUi>)( tenant => cell =>
            {
                // Disabled tenants get a red badge and every other tenant gets a green "active"
                // badge.
                if ( tenant.IsDisabled )
                {
                    cell.OpenElement( 0, "span" );
                    cell.AddAttribute( 1, "class", "badge badge-danger" );
                    cell.AddContent( 2, LocalizationHelper.Localize<Index>( this, "Status_Disabled", null ) );
                    cell.CloseElement();
                    return;
                }
                cell.OpenElement( 3, "span" );
                cell.AddAttribute( 4, "class", "badge badge-success" );
                cell.AddContent( 5, LocalizationHelper.Localize<Index>( this, "Status_Active", null ) );
                cell.CloseElement();
            } ) );
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<PbxTenantUi>>( 18 );
            columns.AddComponentParameter( 19, "Title", LocalizationHelper.Localize<Index>( this, "Column_TeamsIntegration", null ) );
            columns.AddComponentParameter( 20, "ChildContent", (RenderFragment<PbxTenantUi>)( tenant => cell =>
            {
                // The badge depends only on the TeamsAppLinked flag on the row.
                if ( tenant.TeamsAppLinked )
                {
                    cell.OpenElement( 0, "span" );
                    cell.AddAttribute( 1, "class", "badge badge-success" );
                    cell.AddContent( 2, LocalizationHelper.Localize<Index>( this, "TeamsStatus_Linked", null ) );
                    cell.CloseElement();
                    return;
                }
                cell.OpenElement( 3, "span" );
                cell.AddAttribute( 4, "class", "badge badge-secondary" );
                cell.AddContent( 5, LocalizationHelper.Localize<Index>( this, "TeamsStatus_NotLinked", null ) );
                cell.CloseElement();
            } ) );
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<PbxTenantUi>>( 21 );
            columns.AddComponentParameter( 22, "Title", LocalizationHelper.Localize<Index>( this, "Column_Actions", null ) );
            columns.AddComponentParameter( 23, "Align", (ColumnAlign?)ColumnAlign.Center );
            columns.AddComponentParameter( 24, "ChildContent", (RenderFragment<PbxTenantUi>)( tenant => cell =>
            {
                // Edit requires Read access, while delete below requires Delete access, so a user
                // with read-only rights sees only the edit action.
                cell.OpenComponent<IconButton>( 0 );
                cell.AddComponentParameter( 1, "Icon", (IconUi?)IconUi.Edit );
                cell.AddComponentParameter( 2, "Access", (AuthAccessType?)AuthAccessType.Read );
                cell.AddComponentParameter( 3, "OnClick", EventCallback.Factory.Create( this, () => NavigateToEdit( tenant ) ) );
                cell.AddComponentParameter( 4, "Title", LocalizationHelper.Localize<Index>( this, "Action_Edit", null ) );
                cell.CloseComponent();

                cell.OpenComponent<IconButton>( 5 );
                cell.AddComponentParameter( 6, "Icon", (IconUi?)IconUi.Delete );
                cell.AddComponentParameter( 7, "Access", (AuthAccessType?)AuthAccessType.Delete );
                // Each lambda captures its own row's tenant, so clicking a button acts on that
                // row.
                cell.AddComponentParameter( 8, "OnClick", EventCallback.Factory.Create( this, async () => await ConfirmDeleteAsync( tenant ) ) );
                cell.AddComponentParameter( 9, "Title", LocalizationHelper.Localize<Index>( this, "Action_Delete", null ) );
                cell.CloseComponent();
            } ) );
            columns.CloseComponent();
        }
    }
}

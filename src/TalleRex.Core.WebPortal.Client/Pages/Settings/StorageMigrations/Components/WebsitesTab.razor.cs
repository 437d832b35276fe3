/*
 * Renders a tab that lists the websites of one package with their migration status and runs
 * migration actions on them. The package, destination web service and destination storage space
 * dropdowns write into the shared _filter. LoadWebsites sends that filter with every table page
 * request, and the action methods read their ids from it. Initialization must load packages and
 * web services before storage spaces, because the spaces are fetched for the chosen service; until
 * then a spinner stands in for the table. Each action sets a busy flag, calls the controller,
 * shows a toast, and reloads the table in its finally block. The FTP switch instead goes through a
 * modal whose service list is fetched each time it opens.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Globalization;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.StorageMigrations.Components;

/// <summary>
/// The UI is built in BuildRenderTree with explicit sequence numbers instead of markup, so every
/// rendered element and callback is wired up there.
/// </summary>
public class WebsitesTab : ComponentBase
{
    /// <summary>
    /// Single source of truth for the selected package, destination service and destination space.
    /// The dropdown SelectedKeyChanged callbacks update it, and ToDto merges it into each paged
    /// request.
    /// </summary>
    private readonly StorageSpaceWebsitesTableFilter _filter = new();
    /// <summary>
    /// Stays false until all three dropdown lists are loaded. While false, BuildRenderTree shows a
    /// Spinner instead of the table, so _table is not yet assigned.
    /// </summary>
    private bool _isLoadedDropdownsData;
    /// <summary>
    /// Each of these flags feeds one button's IsLoading parameter. They are set at the start of an
    /// action and cleared in its finally block.
    /// </summary>
    private bool _isMigrateWebsitesLoading;
    private bool _isSwitchDnsLoading;
    private bool _isSwitchWebServiceLoading;
    /// <summary>
    /// These arrays are null until their Init method runs. _ftpServices is only filled by
    /// OpenFtpServicesModal.
    /// </summary>
    private DropdownItem<int>[] _packages = null!;
    private DropdownItem<int>[] _destinationSpaces = null!;
    private DropdownItem<int>[] _destinationServices = null!;
    private DropdownItem<int>[] _ftpServices = null!;
    /// <summary>
    /// Key chosen in the FTP modal dropdown. It is reset to the first service, or 0 if there is
    /// none, every time the modal opens.
    /// </summary>
    private int _selectedFtpServiceId;
    /// <summary>
    /// Assigned by AddComponentReferenceCapture once the table renders, which happens only after
    /// _isLoadedDropdownsData becomes true.
    /// </summary>
    private SimpleTable<SpaceMigrationWebsiteUi> _table = null!;
    /// <summary>
    /// Assigned by a reference capture in BuildRenderTree. The modal is rendered regardless of the
    /// loading state.
    /// </summary>
    private ModalDialog _ftpServicesModal = null!;

    [Inject] protected IJSRuntime Js { get; set; } = null!;

    [Inject] protected NavigationManager NavigationManager { get; set; } = null!;

    [Inject] protected IStorageSpaceMigrationsController StorageSpaceMigrationsController { get; set; } = null!;

    [Inject] protected IServiceController ServiceController { get; set; } = null!;

    /// <summary>
    /// InitDestinationServices must finish before InitStorageSpaces, because the spaces are
    /// requested for _filter.DestinationServiceId. Reversing the order would query with the old or
    /// zero service id.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await InitPackages();
        await InitDestinationServices();
        await InitStorageSpaces();

        // Set only after every list and filter id has been corrected. This lets the table's first
        // LoadWebsites call use valid ids.
        _isLoadedDropdownsData = true;
    }

    private async Task InitPackages()
    {
        var packages = await StorageSpaceMigrationsController.GetPackagePackages();
        // A null package name becomes an empty label, so the dropdown never receives a null text.
        _packages = packages.Select(x => new DropdownItem<int>(x.PackageId, x.Name ?? string.Empty)).ToArray();

        // Validate
        if (!packages.Any(r => r.PackageId == _filter.PackageId))
        {
            // Keeps a still-valid selection and otherwise falls back. For example, with PackageId
            // 0 and packages 5 and 7, it becomes 5; with no packages, it becomes 0.
            _filter.PackageId = packages.FirstOrDefault()?.PackageId ?? 0;
        }
    }

    private async Task InitDestinationServices()
    {
        var services = await StorageSpaceMigrationsController.GetWebServices();
        // The label joins the service and server names. A service Web on server S1 appears as "Web
        // (S1)".
        _destinationServices = services.Select(x => new DropdownItem<int>(x.ServiceId, $"{x.ServiceName} ({x.ServerName})")).ToArray();

        // Validate
        if (!services.Any(r => r.ServiceId == _filter.DestinationServiceId))
        {
            // Same fallback as for packages: the first service id, or 0 when the list is empty.
            _filter.DestinationServiceId = services.FirstOrDefault()?.ServiceId ?? 0;
        }
    }

    private async Task InitStorageSpaces()
    {
        // The result depends on the current destination service. That is why
        // OnServiceDropdownChanged calls this again after the service changes.
        var spaces = await StorageSpaceMigrationsController.GetStorageSpacesWeb(_filter.DestinationServiceId);
        _destinationSpaces = spaces.Select(x => new DropdownItem<int>(x.Id, x.Name ?? string.Empty)).ToArray();

        // Validate
        if (!spaces.Any(r => r.Id == _filter.DestinationSpaceId))
        {
            // After a service change, a space id from the previous service that is missing from
            // the new list is replaced by the first new space. If the list is empty it becomes 0,
            // which MigrateWebsites then refuses.
            _filter.DestinationSpaceId = spaces.FirstOrDefault()?.Id ?? 0;
        }
    }

    /// <summary>
    /// Handles the service dropdown. It refreshes the space list for the service id that
    /// SelectedKeyChanged wrote into _filter, then reloads the rows.
    /// </summary>
    private async Task OnServiceDropdownChanged()
    {
        await InitStorageSpaces();
        // Re-renders so the space dropdown shows the new items and the corrected
        // DestinationSpaceId before the table reloads with that filter.
        StateHasChanged();
        await ReloadWebsitesTable();
    }

    /// <summary>
    /// Package and space changes affect no other dropdown list, so only the table needs reloading.
    /// </summary>
    private async Task OnDropdownChanged()
    {
        await ReloadWebsitesTable();
    }

    private async Task ReloadWebsitesTable()
    {
        await _table.Reload();
    }

    /// <summary>
    /// Builds "storage / service" text from two localized halves. For example, Other storage with a
    /// non-Other service gives the OtherStorageSpace text, a slash, then the DestinationService
    /// text.
    /// </summary>
    private string GetStatusText(WebsiteMigrationStorageStatus storageStatus,
        WebsiteMigrationServiceStatus serviceStatus)
    {
        return $"{(storageStatus == WebsiteMigrationStorageStatus.Other ? LocalizationHelper.Localize<WebsitesTab>(this, "OtherStorageSpace") : LocalizationHelper.Localize<WebsitesTab>(this, "DestinationStorageSpace"))} / {(serviceStatus == WebsiteMigrationServiceStatus.Other ? LocalizationHelper.Localize<WebsitesTab>(this, "OtherService") : LocalizationHelper.Localize<WebsitesTab>(this, "DestinationService"))}";
    }

    /// <summary>
    /// Paging delegate handed to SimpleTable. ToDto copies the table's paging, sorting and filter
    /// values into the _filter instance, so each request also carries the three dropdown ids.
    /// </summary>
    private async Task<SimpleTablePagedData<SpaceMigrationWebsiteUi>> LoadWebsites(SimpleTablePagedFilter filter)
    {
        var data = await
            StorageSpaceMigrationsController.GetMigrationWebsites(
                    filter.ToDto<StorageSpaceWebsitesTableFilter>(_filter))
                .ForSimpleTable();

        // A null result from ForSimpleTable becomes an exception rather than an empty page.
        if (data is null)
        {
            throw new Exception("Migration websites are empty.");
        }

        // The rows are adjusted in place before being returned. Empty or null paths display as the
        // localized Default text, and StatusText is computed here from the two status values.
        foreach (var website in data.Data)
        {
            website.ContentPath = string.IsNullOrEmpty(website.ContentPath) ? LocalizationHelper.Localize<WebsitesTab>(this, "Default") : website.ContentPath;
            website.LogsPath = string.IsNullOrEmpty(website.LogsPath) ? LocalizationHelper.Localize<WebsitesTab>(this, "Default") : website.LogsPath;
            website.DataPath = string.IsNullOrEmpty(website.DataPath) ? LocalizationHelper.Localize<WebsitesTab>(this, "Default") : website.DataPath;
            website.StatusText = GetStatusText(website.StorageStatus, website.ServiceStatus);
        }

        return data;
    }

    /// <summary>
    /// Migrates the selected rows to the chosen service and space for the chosen package.
    /// </summary>
    private async Task MigrateWebsites()
    {
        try
        {
            // The flag is set before validation. Even the early returns therefore pass through
            // finally, which clears it and reloads the table.
            _isMigrateWebsitesLoading = true;
            if (!_table.Selected.Any())
            {
                await JsHelper.ToastError(Js, LocalizationHelper.Localize<WebsitesTab>(this, "WebsitesEmpty"), timeout: 5000);
                return;
            }

            // An id of 0 means InitStorageSpaces found no space for the chosen service, so there
            // is nothing to migrate into.
            if (_filter.DestinationSpaceId == 0)
            {
                await JsHelper.ToastError(Js, LocalizationHelper.Localize<WebsitesTab>(this, "PleaseSelectDestinationSpace"), timeout: 5000);
                return;
            }

            var ids = _table.Selected.Select(x => x.Id).ToArray();
            // Argument order is website ids, destination service, destination space, then package,
            // all taken from _filter at click time.
            await StorageSpaceMigrationsController.MigrateWebsites(ids, _filter.DestinationServiceId, _filter.DestinationSpaceId, _filter.PackageId);

            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<WebsitesTab>(this, "MigrateWebsitesSuccess"), timeout: 5000);
        }
        catch (Exception e)
        {
            // Any failure, including from the controller call, is shown as a toast prefixed with
            // the localized migration error text instead of propagating.
            await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<WebsitesTab>(this, "MigrateWebsitesError"), timeoutMs: 5000);
        }
        finally
        {
            _isMigrateWebsitesLoading = false;
            // Reloads after success, failure or an early return, so the status column reflects
            // whatever the server now holds.
            await ReloadWebsitesTable();
        }
    }

    /// <summary>
    /// Switches DNS for the selected rows. Unlike MigrateWebsites, it needs no destination space,
    /// only a non-empty selection.
    /// </summary>
    private async Task SwitchDns()
    {
        try
        {
            _isSwitchDnsLoading = true;
            if (!_table.Selected.Any())
            {
                await JsHelper.ToastError(Js, LocalizationHelper.Localize<WebsitesTab>(this, "WebsitesEmpty"), timeout: 5000);
                return;
            }

            var ids = _table.Selected.Select(x => x.Id).ToArray();
            await StorageSpaceMigrationsController.MigrationWebSiteSwitchDns(ids);

            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<WebsitesTab>(this, "SwitchDnsSuccess"), timeout: 5000);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<WebsitesTab>(this, "SwitchDnsError"), timeoutMs: 5000);
        }
        finally
        {
            _isSwitchDnsLoading = false;
            await ReloadWebsitesTable();
        }
    }

    /// <summary>
    /// Acts on the whole selected package rather than on table rows. It moves the package's Web
    /// resource group to the chosen destination service, and the selection plays no part.
    /// </summary>
    private async Task SwitchCustomerToDestinationWebService()
    {
        try
        {
            _isSwitchWebServiceLoading = true;

            await StorageSpaceMigrationsController.SwitchCustomerService(_filter.PackageId,
                _filter.DestinationServiceId, ResourceGroupsUi.Web);

            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<WebsitesTab>(this, "SwitchCustomerToDestinationWebServiceSuccess"), timeout: 5000);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<WebsitesTab>(this, "SwitchCustomerToDestinationWebServiceError"), timeoutMs: 5000);
        }
        finally
        {
            _isSwitchWebServiceLoading = false;
            await ReloadWebsitesTable();
        }
    }

    /// <summary>
    /// OK handler of the FTP modal. CloseOnOk is false, so the dialog stays open while the call
    /// runs and is closed here in finally, whether the call succeeded or failed.
    /// </summary>
    private async Task SwitchCustomerToAnotherFtpService()
    {
        try
        {
            // Marks the modal as busy for the duration of the call. This takes the place of the
            // IsLoading flag the other buttons use.
            _ftpServicesModal.SetInProcess(true);

            // Uses the key picked in the modal rather than a _filter field, applied to the Ftp
            // resource group of the selected package.
            await StorageSpaceMigrationsController.SwitchCustomerService(_filter.PackageId, _selectedFtpServiceId, ResourceGroupsUi.Ftp);

            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<WebsitesTab>(this, "SwitchCustomerToAnotherFtpServiceSuccess"), timeout: 5000);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, timeoutMs: 5000);
        }
        finally
        {
            _ftpServicesModal.SetInProcess(false);
            await _ftpServicesModal.Close();
        }
    }

    /// <summary>
    /// Fetches the FTP services each time the modal opens, so the list reflects the current
    /// services. The first one is preselected.
    /// </summary>
    private async Task OpenFtpServicesModal()
    {
        try
        {
            _ftpServices = (await ServiceController.GetServicesByGroupNameForDropdown(ResourceGroupsUi.Ftp))
                .GetDropdownItems().ToArray();

            // With an empty list, the selection becomes 0.
            _selectedFtpServiceId = _ftpServices?.FirstOrDefault()?.Key ?? 0;

            await _ftpServicesModal.OpenDialog();
        }
        catch (Exception e)
        {
            // If loading the list fails, only the toast appears and the dialog is not opened.
            await ErrorHelper.ToastError(Js, e, timeoutMs: 5000);
        }
    }

    /// <summary>
    /// Navigates to the website edit page of the row's package. The website id goes in the
    /// Websites_ItemId query parameter, and invariant culture keeps the digits culture-independent.
    /// </summary>
    private void GoToWebsite(int packageId, int websiteId)
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(WebPortal.Shared.Consts.Control.SpaceWebSites_EditItem,
            packageId: packageId, queryParams: new QueryParams
            {
                { QueryParam.Websites_ItemId, websiteId.ToString(CultureInfo.InvariantCulture) }
            }));
    }

    /// <summary>
    /// Blazor diffs the render tree by the integer sequence numbers. Each must stay constant for
    /// its position and remain unique and increasing within a builder, so new elements need new
    /// numbers rather than renumbering shifted ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<WebsitesTab>(this, "Customer"));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<Dropdown<int>>(3);
            content.AddComponentParameter(4, "Class", "d-block");
            content.AddComponentParameter(5, "Items", _packages);
            // Two callbacks are wired. SelectedKeyChanged stores the key in _filter, and
            // OnItemSelected triggers the reload that reads it.
            content.AddComponentParameter(6, "OnItemSelected", EventCallback.Factory.Create<DropdownItem<int>>(this, OnDropdownChanged));
            content.AddComponentParameter(7, "SelectedKey", _filter.PackageId);
            content.AddComponentParameter(8, "SelectedKeyChanged", EventCallback.Factory.Create<int>(this, value => _filter.PackageId = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(9, "\r\n\r\n");

        builder.OpenComponent<EditorWithLabel>(10);
        builder.AddComponentParameter(11, "Label", LocalizationHelper.Localize<WebsitesTab>(this, "DestinationService"));
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<Dropdown<int>>(13);
            content.AddComponentParameter(14, "Class", "d-block");
            content.AddComponentParameter(15, "Items", _destinationServices);
            // Unlike the other two dropdowns, a service change also rebuilds the space list
            // through OnServiceDropdownChanged.
            content.AddComponentParameter(16, "OnItemSelected", EventCallback.Factory.Create<DropdownItem<int>>(this, OnServiceDropdownChanged));
            content.AddComponentParameter(17, "SelectedKey", _filter.DestinationServiceId);
            content.AddComponentParameter(18, "SelectedKeyChanged", EventCallback.Factory.Create<int>(this, value => _filter.DestinationServiceId = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(19, "\r\n\r\n");

        builder.OpenComponent<EditorWithLabel>(20);
        builder.AddComponentParameter(21, "Label", LocalizationHelper.Localize<WebsitesTab>(this, "DestinationSpace"));
        builder.AddAttribute(22, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<Dropdown<int>>(23);
            content.AddComponentParameter(24, "Class", "d-block");
            content.AddComponentParameter(25, "Items", _destinationSpaces);
            content.AddComponentParameter(26, "OnItemSelected", EventCallback.Factory.Create<DropdownItem<int>>(this, OnDropdownChanged));
            content.AddComponentParameter(27, "SelectedKey", _filter.DestinationSpaceId);
            content.AddComponentParameter(28, "SelectedKeyChanged", EventCallback.Factory.Create<int>(this, value => _filter.DestinationSpaceId = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(29, "\r\n\r\n");

        builder.OpenComponent<MessageBox>(30);
        builder.AddComponentParameter(31, "Visible", true);
        // The localized alert text is rendered as HTML because IsHtml is true, and the box is
        // always visible.
        builder.AddComponentParameter(32, "DefaultMessages", new[]
        {
            new MessageBoxMessage { Message = LocalizationHelper.Localize<WebsitesTab>(this, "AlertText"), IsHtml = true }
        });
        builder.CloseComponent();

        // Creating the table only after the dropdowns load prevents LoadWebsites from running with
        // unset filter ids.
        if (_isLoadedDropdownsData)
        {
            builder.OpenComponent<SimpleTable<SpaceMigrationWebsiteUi>>(33);
            builder.AddComponentParameter(34, "Selectable", true);
            builder.AddComponentParameter(35, "Title", LocalizationHelper.Localize<WebsitesTab>(this, "TableTitle"));
            builder.AddComponentParameter(36, "IconClass", IconsHelper.Class(WebPortal.Shared.Consts.Control.StorageSpaceVolumes_Index.Icon));
            // The method group is wrapped in an explicit Func so the parameter gets the exact
            // delegate type SimpleTable expects.
            builder.AddComponentParameter(37, "PagedData", new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<SpaceMigrationWebsiteUi>>>(LoadWebsites));
            builder.AddComponentParameter(38, "FilterValueFormat", "{0}");
            builder.AddAttribute(39, "ActionsBar", (RenderFragment)(bar =>
            {
                bar.OpenElement(40, "div");
                bar.AddAttribute(41, "class", "d-flex flex-wrap justify-content-between");

                bar.OpenElement(42, "div");
                bar.AddAttribute(43, "class", "d-flex flex-wrap");

                bar.OpenComponent<LinkButton>(44);
                bar.AddComponentParameter(45, "Style", "min-width: 160px");
                bar.AddComponentParameter(46, "IsLoading", _isMigrateWebsitesLoading);
                bar.AddComponentParameter(47, "OnClick", EventCallback.Factory.Create(this, MigrateWebsites));
                bar.AddComponentParameter(48, "Class", "btn btn-md btn-primary waves-effect waves-themed mr-1 mb-1");
                bar.AddAttribute(49, "ChildContent", (RenderFragment)(text => text.AddContent(50, LocalizationHelper.Localize<WebsitesTab>(this, "MigrateWebsites"))));
                bar.CloseComponent();
                bar.AddMarkupContent(51, "\r\n                    ");

                bar.OpenComponent<LinkButton>(52);
                bar.AddComponentParameter(53, "Style", "min-width: 160px");
                bar.AddComponentParameter(54, "IsLoading", _isSwitchDnsLoading);
                bar.AddComponentParameter(55, "OnClick", EventCallback.Factory.Create(this, SwitchDns));
                bar.AddComponentParameter(56, "Class", "btn btn-md btn-primary waves-effect waves-themed mr-1 mb-1");
                bar.AddAttribute(57, "ChildContent", (RenderFragment)(text => text.AddContent(58, LocalizationHelper.Localize<WebsitesTab>(this, "SwitchDNS"))));
                bar.CloseComponent();

                bar.CloseElement();
                bar.AddMarkupContent(59, "\r\n                ");

                bar.OpenElement(60, "div");
                bar.AddAttribute(61, "class", "d-flex flex-wrap align-items-end");

                // This button has no IsLoading. Its progress is shown by the modal's in-process
                // state instead.
                bar.OpenComponent<LinkButton>(62);
                bar.AddComponentParameter(63, "Style", "min-width: 160px");
                bar.AddComponentParameter(64, "OnClick", EventCallback.Factory.Create(this, OpenFtpServicesModal));
                bar.AddComponentParameter(65, "Class", "btn btn-md btn-primary waves-effect waves-themed mr-1 mb-1");
                bar.AddAttribute(66, "ChildContent", (RenderFragment)(text => text.AddContent(67, LocalizationHelper.Localize<WebsitesTab>(this, "SwitchCustomerToAnotherFtpService"))));
                bar.CloseComponent();
                bar.AddMarkupContent(68, "\r\n                    ");

                bar.OpenComponent<LinkButton>(69);
                bar.AddComponentParameter(70, "Style", "min-width: 160px");
                bar.AddComponentParameter(71, "IsLoading", _isSwitchWebServiceLoading);
                bar.AddComponentParameter(72, "OnClick", EventCallback.Factory.Create(this, SwitchCustomerToDestinationWebService));
                bar.AddComponentParameter(73, "Class", "btn btn-md btn-primary waves-effect waves-themed mr-1 mb-1");
                bar.AddAttribute(74, "ChildContent", (RenderFragment)(text => text.AddContent(75, LocalizationHelper.Localize<WebsitesTab>(this, "SwitchCustomerToDestinationWebService"))));
                bar.CloseComponent();

                bar.CloseElement();
                bar.CloseElement();
            }));
            builder.AddAttribute(76, "Columns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<SimpleColumn<SpaceMigrationWebsiteUi>>(77);
                columns.AddComponentParameter(78, "Field", (Expression<Func<SpaceMigrationWebsiteUi, object>>)(x => x.Name));
                columns.AddComponentParameter(79, "Sortable", true);
                columns.AddComponentParameter(80, "Filterable", true);
                // The Name cell renders a link built from each row's own PackageId and Id, so it
                // can point to a package other than the one selected.
                columns.AddAttribute(81, "ChildContent", (RenderFragment<SpaceMigrationWebsiteUi>)(context => cell =>
                {
                    cell.OpenComponent<LinkButton>(82);
                    cell.AddComponentParameter(83, "OnClick", EventCallback.Factory.Create(this, () => GoToWebsite(context.PackageId, context.Id)));
                    cell.AddAttribute(84, "ChildContent", (RenderFragment)(text => text.AddContent(85, context.Name)));
                    cell.CloseComponent();
                }));
                columns.CloseComponent();
                columns.AddMarkupContent(86, "\r\n            ");

                columns.OpenComponent<SimpleColumn<SpaceMigrationWebsiteUi>>(87);
                columns.AddComponentParameter(88, "Field", (Expression<Func<SpaceMigrationWebsiteUi, object>>)(x => x.ContentPath));
                columns.AddComponentParameter(89, "Sortable", true);
                columns.AddComponentParameter(90, "Width", (int?)180);
                columns.CloseComponent();
                columns.AddMarkupContent(91, "\r\n            ");

                columns.OpenComponent<SimpleColumn<SpaceMigrationWebsiteUi>>(92);
                columns.AddComponentParameter(93, "Field", (Expression<Func<SpaceMigrationWebsiteUi, object>>)(x => x.LogsPath));
                columns.AddComponentParameter(94, "Sortable", true);
                columns.AddComponentParameter(95, "Width", (int?)180);
                columns.CloseComponent();
                columns.AddMarkupContent(96, "\r\n            ");

                columns.OpenComponent<SimpleColumn<SpaceMigrationWebsiteUi>>(97);
                columns.AddComponentParameter(98, "Field", (Expression<Func<SpaceMigrationWebsiteUi, object>>)(x => x.DataPath));
                columns.AddComponentParameter(99, "Sortable", true);
                columns.AddComponentParameter(100, "Width", (int?)180);
                columns.CloseComponent();
                columns.AddMarkupContent(101, "\r\n            ");

                columns.OpenComponent<SimpleColumn<SpaceMigrationWebsiteUi>>(102);
                // The status column is not marked sortable. Its text is produced in LoadWebsites
                // from the two status values.
                columns.AddComponentParameter(103, "Field", (Expression<Func<SpaceMigrationWebsiteUi, object>>)(x => x.StatusText));
                columns.AddComponentParameter(104, "Width", (int?)180);
                columns.CloseComponent();
            }));
            // The cast is needed because the capture callback receives an object. The captured
            // instance is what ReloadWebsitesTable calls Reload on.
            builder.AddComponentReferenceCapture(105, value => _table = (SimpleTable<SpaceMigrationWebsiteUi>)value);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<Spinner>(106);
            builder.CloseComponent();
        }

        // The modal is rendered outside the loading check, so _ftpServicesModal is captured even
        // while the spinner is showing.
        builder.OpenComponent<ModalDialog>(107);
        builder.AddComponentParameter(108, "OnOkButtonClick", EventCallback.Factory.Create(this, SwitchCustomerToAnotherFtpService));
        builder.AddComponentParameter(109, "OkButtonCaption", LocalizationHelper.Localize<WebsitesTab>(this, "Switch"));
        builder.AddComponentParameter(110, "CloseOnOk", false);
        builder.AddAttribute(111, "ChildContent", (RenderFragment)(dialog =>
        {
            dialog.OpenComponent<EditorWithLabel>(112);
            dialog.AddComponentParameter(113, "Label", LocalizationHelper.Localize<WebsitesTab>(this, "FtpServices"));
            dialog.AddAttribute(114, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<FormGroup>(115);
                editor.AddAttribute(116, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<Dropdown<int>>(117);
                    // Stays null until OpenFtpServicesModal first fills it.
                    group.AddComponentParameter(118, "Items", _ftpServices);
                    group.AddComponentParameter(119, "Style", ButtonStyle.Secondary);
                    group.AddComponentParameter(120, "SelectedKey", _selectedFtpServiceId);
                    group.AddComponentParameter(121, "SelectedKeyChanged", EventCallback.Factory.Create<int>(this, value => _selectedFtpServiceId = value));
                    group.CloseComponent();
                }));
                editor.CloseComponent();
            }));
            dialog.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(122, value => _ftpServicesModal = (ModalDialog)value);
        builder.CloseComponent();
    }
}

/*
 * Lists an organization's security groups in a paged, sortable table and lets the user create,
 * delete, export and import groups. Query parameters fill OrgItemId and PackageId, which seed the
 * table filter before the first render; initialization then loads location support and group
 * statistics. These values decide whether the create button is enabled, whether the location
 * selector appears and whether the quota panel is drawn. The table pulls rows through
 * GetSecurityGroupsPaged, and delete, location changes and imports all reload it through the
 * captured _table reference. The import dropdown only sets a value; the hidden import components,
 * reached through captured references, open the actual dialogs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Import;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.SecurityGroups;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Groups
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/organization/groups/index")]
    // ReSharper disable once RedundantExtendsListEntry
    public class Index: ComponentBase
    {
        /// <summary>
        /// Bound to the export button's IsLoading parameter, so the button shows as busy while
        /// ExportToExcel runs.
        /// </summary>
        private bool _isExporting = false;
        /// <summary>
        /// Set from Controller.LocationsAvailable during initialization; only when true does
        /// RenderActionsBar draw the location selector.
        /// </summary>
        private bool _locationsAvailable;
        /// <summary>
        /// True when AllocatedGroups is -1 or fewer groups have been created than allocated; drives
        /// the Disabled state of the create button.
        /// </summary>
        private bool _createAvailable;
        /// <summary>
        /// Filled by the component reference capture in RenderContent, so it is null until the
        /// table has rendered once; every Reload call depends on that.
        /// </summary>
        private SimpleTable<ExchangeAccountUi> _table;
        /// <summary>
        /// Stays null if loading fails, which hides the whole quota panel in RenderContent.
        /// </summary>
        private OrganizationStatisticsUi _organizationStatistics;
        /// <summary>
        /// Starts as an empty array so the toolbar actions never receive null before the user
        /// selects anything.
        /// </summary>
        private ExchangeAccountUi[] _selectedItems = [];
        /// <summary>
        /// These values identify the two import entries; OnImportSelected matches against them.
        /// </summary>
        private const string ImportFromAd = "ad";
        private const string ImportFromEntra = "entra";
        /// <summary>
        /// Bound as the dropdown's SelectedValue; OnImportSelected sets it and then clears it
        /// around the dialog start.
        /// </summary>
        private string _importSelection;
        /// <summary>
        /// Reported by the O365SecurityGroupsImport component through OnAvailabilityResolved; until
        /// then the menu offers only the AD entry.
        /// </summary>
        private bool _entraImportAvailable;
        /// <summary>
        /// Captured when RenderActionsBar renders the import components; OnImportSelected does
        /// nothing for an entry whose component reference is still null.
        /// </summary>
        private ExchangeImport _adImport;
        private O365SecurityGroupsImport _entraImport;

        /// <summary>
        /// Sent with every table request, so changing Location here changes which groups the next
        /// reload returns.
        /// </summary>
        private SecurityGroupsTableFilter Filter { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }
        
        [CascadingParameter]
        private BackgroundActions BackgroundActions { get; set; }
        
        [Inject]
        private ISecurityGroupsController Controller { get; set; }

        [Inject]
        private IOrganizationSharedController SharedController { get; set; }

        [Inject]
        private CommonJS Js { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// Builds the filter synchronously, after query parameters are bound and before the first
        /// render, because RenderActionsBar reads Filter.Location and the table may request data
        /// before the async initialization finishes.
        /// </summary>
        protected override void OnInitialized()
        {
            SetFilter();
            base.OnInitialized();
        }

        /// <summary>
        /// The two calls run in order inside one try block. If the statistics call fails,
        /// _locationsAvailable may already be true while _createAvailable stays false and the
        /// statistics stay null. A single toast reports either failure.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                _locationsAvailable = await Controller.LocationsAvailable(PackageId);
                _organizationStatistics = await SharedController.GetOrganizationStatisticsByOrganization(OrgItemId);
                // Example: AllocatedGroups 10 and CreatedGroups 7 give available 3, so create is
                // enabled; 10 and 10 give 0, so it is disabled. When AllocatedGroups is -1 the
                // subtraction is skipped and the -1 check alone enables creation.
                var available = 0;
                if (_organizationStatistics.AllocatedGroups != -1)
                {
                    available = _organizationStatistics.AllocatedGroups - _organizationStatistics.CreatedGroups;
                }
                _createAvailable = _organizationStatistics.AllocatedGroups == -1 || available > 0;
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Given to the table as its PagedData callback, so the table calls it for each page, sort
        /// or filter change. The table's paging filter and the page's Filter both go to
        /// TableDataHelper.ToDto to build the controller request. StateHasChanged then lets the
        /// rest of the page re-render after new rows arrive.
        /// </summary>
        private async Task<SimpleTablePagedData<ExchangeAccountUi>> GetSecurityGroupsPaged(SimpleTablePagedFilter filter)
        {
            try
            {
                var result = await TableDataHelper.ForSimpleTable(
                    Controller.GetSecurityGroups(
                        TableDataHelper.ToDto<SecurityGroupsTableFilter>(filter, Filter)));
                StateHasChanged();
                return result;
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
                // Returning an empty page instead of rethrowing keeps the table usable after a
                // failed request; the error is only shown as a toast.
                return new SimpleTablePagedData<ExchangeAccountUi>();
            }
        }

        /// <summary>
        /// Location starts at -1 and is the initial SelectedValue of the location selector.
        /// </summary>
        private void SetFilter()
        {
            Filter = new SecurityGroupsTableFilter()
            {
                OrgItemId = OrgItemId,
                Location = -1
            };
        }

        /// <summary>
        /// Reloads using whatever Filter.Location holds at that moment; the selector's
        /// SelectedValueChanged callback in RenderActionsBar is what writes the new location into
        /// the filter.
        /// </summary>
        private async Task OnLocationChanged()
        {
            await _table.Reload();
        }

        /// <summary>
        /// Builds the settings-page link for a row. The account id is formatted with the invariant
        /// culture so the query value does not change with the user's culture.
        /// </summary>
        private string GetEditPage(ExchangeAccountUi context)
        {
            return UrlInfo.BuildUrl(
                Control.SpaceExchangeServer_SecurGroupSettings,
                packageId: PackageId,
                orgItemId: OrgItemId,
                queryParams: new QueryParams {{QueryParam.Id, context.AccountId.ToString(CultureInfo.InvariantCulture)}});
        }
        
        /// <summary>
        /// Deletes nothing unless the user confirms; a null DisplayName appears as an empty string
        /// in the prompt. The spinner is disposed when the if block ends, after the success toast
        /// or the error toast. The table reloads before the success toast, so the removed row is
        /// gone when the message appears.
        /// </summary>
        private async Task DeleteSecurityGroup(ExchangeAccountUi securityGroup)
        {
            if (await JsHelper.ConfirmYesNo(Js, LocalizationHelper.LocalizeFormat<Index>(this, "Delete.Confirm", securityGroup.DisplayName ?? string.Empty), "brilalin-trash", true))
            {
                await using var spinner = await JsHelper.ShowSpinner(Js, LocalizationHelper.Localize<Index>(this, "Init.Delete"));
                try
                {
                    await Controller.DeleteSecurityGroup(OrgItemId, securityGroup.AccountId);
                    await _table.Reload(true);
                    await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Index>(this, "Success.Delete"));
                    StateHasChanged();
                }
                catch (Exception e)
                {
                    await ErrorHelper.ToastError(Js, e);
                }
            }
        }

        /// <summary>
        /// Called on each render of the toolbar, so the actions component always gets the array
        /// most recently set by OnSelectedChanged.
        /// </summary>
        private ExchangeAccountUi[] GetSelectedItems()
        {
            return _selectedItems;
        }

        /// <summary>
        /// The table raises this when its selection changes; re-rendering pushes the new selection
        /// into the toolbar actions.
        /// </summary>
        private void OnSelectedChanged(ExchangeAccountUi[] selected)
        {
            _selectedItems = selected;
            StateHasChanged();
        }

        /// <summary>
        /// Rebuilt on every render, so the Entra entry appears as soon as OnEntraImportResolved
        /// sets the flag and re-renders.
        /// </summary>
        private DropdownSelectorItem<string>[] GetImportItems()
        {
            var items = new List<DropdownSelectorItem<string>>
            {
                new(ImportFromAd, LocalizationHelper.Localize<Index>(this, "Import.FromAd"), false, "brilalin-download-arrow")
            };

            if (_entraImportAvailable)
            {
                items.Add(new DropdownSelectorItem<string>(ImportFromEntra, LocalizationHelper.Localize<Index>(this, "Import.FromEntra"), false, "brilalin-download-arrow"));
            }

            return items.ToArray();
        }

        private void OnEntraImportResolved(bool available)
        {
            _entraImportAvailable = available;
            StateHasChanged();
        }

        /// <summary>
        /// Two renders happen here: the first passes the chosen value to the dropdown and the
        /// second clears it, so choosing the same entry again still raises a change. The switch
        /// reads the parameter value because _importSelection is already null by then.
        /// </summary>
        private async Task OnImportSelected(string value)
        {
            _importSelection = value;
            StateHasChanged();
            // Reset the dropdown so the same item can be triggered again.
            _importSelection = null;
            StateHasChanged();

            switch (value)
            {
                // The when guards skip the dialog if the matching import component has not
                // rendered yet. No message is shown in that case.
                case ImportFromAd when _adImport is not null:
                    await _adImport.StartDialogAsync(OrgItemId, PackageId);
                    break;
                case ImportFromEntra when _entraImport is not null:
                    await _entraImport.StartDialogAsync(OrgItemId);
                    break;
            }
        }

        /// <summary>
        /// Used by the AD import, which supplies its own result text for the toast. The Entra
        /// import only triggers a reload through OnGroupsImportFinished.
        /// </summary>
        private async Task OnImportFinished(MessageEventArgs message)
        {
            await JsHelper.ToastSuccess(Js, message.Message);
            await _table.Reload(true);
        }

        private async Task OnGroupsImportFinished()
        {
            await _table.Reload(true);
        }

        /// <summary>
        /// The flag is cleared in finally, so the button leaves its loading state whether the
        /// background action succeeds or throws.
        /// </summary>
        private async Task ExportToExcel()
        {
            try
            {
                _isExporting = true;
                // Passes ExportGroups as the work to run, with localized start and success texts
                // and an empty final argument.
                await BackgroundActions.RunActionAsync(ExportGroups, LocalizationHelper.Localize<Index>(this, "Init.Export"), LocalizationHelper.Localize<Index>(this, "Success.Export"), "");
            }
            catch (Exception)
            {
                // RunActionAsync has already shown the error.
            }
            finally
            {
                _isExporting = false;
            }
        }

        /// <summary>
        /// No file is offered when the report has no file name or no content. Otherwise
        /// CleanReportsDirectory runs before the browser save, and the download uses the content
        /// already held in memory.
        /// </summary>
        private async Task ExportGroups()
        {
            var report = await Controller.GetSecurityGroupsReport(OrgItemId);
            if (!string.IsNullOrEmpty(report.FileName) && report.Content != null)
            {
                await Controller.CleanReportsDirectory(PackageId, report.FileName);
                await Js.SaveAs(report.FileName, report.Content);
            }
        }

        /// <summary>
        /// The page's own markup is only the grid wrapper; PageContainerExt gets View access for
        /// the security-groups control and renders the toolbar and content fragments given to it.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "vw-grid groups-page");
            builder.OpenComponent<PageContainerExt>(2);
            builder.AddComponentParameter(3, "Control", Control.SpaceExchangeServer_SecurGroups);
            builder.AddComponentParameter(4, "AccessControl", Control.SpaceExchangeServer_SecurGroups);
            builder.AddComponentParameter(5, "Access", (AuthAccessType?)AuthAccessType.View);
            builder.AddComponentParameter(6, "ToolbarActions", (RenderFragment)RenderToolbarActions);
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment)RenderContent);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// OnRefreshTableRequired lets the actions component reload the table after it changes
        /// groups, using the same captured _table reference as the rest of the page.
        /// </summary>
        private void RenderToolbarActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SecurityGroupsActions>(0);
            builder.AddComponentParameter(1, "PackageId", PackageId);
            builder.AddComponentParameter(2, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(3, "SelectedItems", GetSelectedItems());
            builder.AddComponentParameter(4, "OnRefreshTableRequired", EventCallback.Factory.Create(this, async () => await _table.Reload()));
            builder.CloseComponent();
        }

        /// <summary>
        /// Blazor compares render output using these hard-coded sequence numbers. They must stay
        /// constant and increasing within this builder, including inside the conditional quota
        /// block, or the diff may rebuild elements.
        /// </summary>
        private void RenderContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleTable<ExchangeAccountUi>>(0);
            builder.AddComponentParameter(1, "PagedData", new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<ExchangeAccountUi>>>(GetSecurityGroupsPaged));
            builder.AddComponentParameter(2, "DefaultOrderBy", "DisplayName");
            builder.AddComponentParameter(3, "ShowInPanel", false);
            builder.AddComponentParameter(4, "Selectable", true);
            builder.AddComponentParameter(5, "OnSelectedChanged", EventCallback.Factory.Create<ExchangeAccountUi[]>(this, OnSelectedChanged));
            builder.AddComponentParameter(6, "FilterValueFormat", "{0}");
            builder.AddComponentParameter(7, "ActionsBar", (RenderFragment)RenderActionsBar);
            builder.AddComponentParameter(8, "EmptyTemplate", (RenderFragment)RenderEmptyTemplate);
            builder.AddComponentParameter(9, "Columns", (RenderFragment)RenderColumns);
            // The capture runs when the table is rendered, which is why _table is unusable before
            // the first render.
            builder.AddComponentReferenceCapture(10, value => _table = (SimpleTable<ExchangeAccountUi>)value);
            builder.CloseComponent();

            if (_organizationStatistics != null)
            {
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "groups-quotas");

                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "groups-quota");
                builder.OpenComponent<QuotaViewer>(15);
                // Example: AllocatedGroups 10, CreatedGroups 7 and
                // CreatedGroupsCurrentOrganization 4 pass used 4, used by others 3 and available
                // 3. With AllocatedGroups -1, available is passed as 0 rather than a negative
                // difference.
                builder.AddComponentParameter(16, "QuotaValue", _organizationStatistics.AllocatedGroups);
                builder.AddComponentParameter(17, "PackageId", PackageId);
                builder.AddComponentParameter(18, "DisplayGauge", true);
                builder.AddComponentParameter(19, "Label", LocalizationHelper.Localize<Index>(this, "Quota.Groups"));
                builder.AddComponentParameter(20, "QuotaUsedValue", _organizationStatistics.CreatedGroupsCurrentOrganization);
                builder.AddComponentParameter(21, "QuotaUsedOthersValue", _organizationStatistics.CreatedGroups - _organizationStatistics.CreatedGroupsCurrentOrganization);
                builder.AddComponentParameter(22, "QuotaAvailable", _organizationStatistics.AllocatedGroups != -1
                    ? _organizationStatistics.AllocatedGroups - _organizationStatistics.CreatedGroups
                    : 0);
                builder.AddComponentParameter(23, "InTheOrganizationText", true);
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "groups-quota");
                builder.OpenComponent<QuotaViewer>(26);
                // The Microsoft 365 quota gets only the allocated and used counts; available and
                // type are passed as the literal values shown, with no usage split by other
                // organizations.
                builder.AddComponentParameter(27, "QuotaValue", _organizationStatistics.AllocatedO365Groups);
                builder.AddComponentParameter(28, "PackageId", PackageId);
                builder.AddComponentParameter(29, "DisplayGauge", true);
                builder.AddComponentParameter(30, "Label", LocalizationHelper.Localize<Index>(this, "Quota.O365Groups"));
                builder.AddComponentParameter(31, "QuotaAvailable", -1);
                builder.AddComponentParameter(32, "QuotaTypeId", 2);
                builder.AddComponentParameter(33, "QuotaUsedValue", _organizationStatistics.O365Groups);
                builder.AddComponentParameter(34, "InTheOrganizationText", false);
                builder.CloseComponent();
                builder.CloseElement();

                builder.CloseElement();
            }
        }

        /// <summary>
        /// The left part is always drawn with create, export, the import dropdown and the two
        /// import components; the right part exists only when locations are available.
        /// </summary>
        private void RenderActionsBar(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "action-bar-buttons");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "action-bar-left");

            builder.OpenComponent<Button>(4);
            builder.AddComponentParameter(5, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(6, "Access", (AuthAccessType?)AuthAccessType.Create);
            builder.AddComponentParameter(7, "IconClass", "brilalin-plus");
            // Navigation to the create page is blocked while _createAvailable is false, which
            // includes every case where initialization failed.
            builder.AddComponentParameter(8, "Disabled", !_createAvailable);
            builder.AddComponentParameter(9, "NavigateUrl", UrlInfo.BuildUrl(Control.SpaceExchangeServer_CreateSecurGroup, packageId: PackageId, orgItemId: OrgItemId));
            builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize<Index>(this, "Button.Create"))));
            builder.CloseComponent();

            builder.OpenComponent<Button>(11);
            builder.AddComponentParameter(12, "Style", ButtonStyle.Outline);
            builder.AddComponentParameter(13, "IconClass", "brilalin-download");
            builder.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create(this, ExportToExcel));
            builder.AddComponentParameter(15, "IsLoading", _isExporting);
            builder.AddComponentParameter(16, "ChildContent", (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize<Index>(this, "Button.Excel"))));
            builder.CloseComponent();

            builder.OpenComponent<DropdownSelector<string>>(17);
            builder.AddComponentParameter(18, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)GetImportItems());
            builder.AddComponentParameter(19, "SelectedValue", _importSelection);
            builder.AddComponentParameter(20, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, OnImportSelected));
            builder.AddComponentParameter(21, "DefaultLabel", LocalizationHelper.Localize<Index>(this, "Button.ImportMenu"));
            builder.AddComponentParameter(22, "LeadingIconClass", "brilalin-download-arrow");
            builder.AddComponentParameter(23, "HideCheckmarks", true);
            builder.AddComponentParameter(24, "Class", "groups-import");
            builder.CloseComponent();

            // The two import components get RenderTrigger false and are reached only through their
            // captured references, which OnImportSelected uses to start their dialogs.
            builder.OpenComponent<ExchangeImport>(25);
            builder.AddComponentParameter(26, "PackageId", PackageId);
            builder.AddComponentParameter(27, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(28, "ImportType", DirectoryEntryForImportFilter.Groups);
            builder.AddComponentParameter(29, "RenderTrigger", false);
            builder.AddComponentParameter(30, "OnImportFinished", EventCallback.Factory.Create<MessageEventArgs>(this, OnImportFinished));
            builder.AddComponentReferenceCapture(31, value => _adImport = (ExchangeImport)value);
            builder.CloseComponent();

            builder.OpenComponent<O365SecurityGroupsImport>(32);
            builder.AddComponentParameter(33, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(34, "RenderTrigger", false);
            // The availability callback is how the page learns whether to offer the Entra entry in
            // the import menu.
            builder.AddComponentParameter(35, "OnAvailabilityResolved", EventCallback.Factory.Create<bool>(this, OnEntraImportResolved));
            builder.AddComponentParameter(36, "OnImportFinished", EventCallback.Factory.Create(this, OnGroupsImportFinished));
            builder.AddComponentReferenceCapture(37, value => _entraImport = (O365SecurityGroupsImport)value);
            builder.CloseComponent();

            builder.CloseElement();

            if (_locationsAvailable)
            {
                builder.OpenElement(38, "div");
                builder.AddAttribute(39, "class", "action-bar-right");
                builder.OpenComponent<LocationsSelectorActions<int>>(40);
                builder.AddComponentParameter(41, "Multiple", false);
                // Reads Filter.Location as its selected value, so the selector shows -1 until a
                // location is chosen.
                builder.AddComponentParameter(42, "OrgItemId", (int?)OrgItemId);
                builder.AddComponentParameter(43, "IncludeAllLocation", true);
                builder.AddComponentParameter(44, "GroupByOrg", false);
                builder.AddComponentParameter(45, "AllowClear", false);
                builder.AddComponentParameter(46, "IncludeDefaultLocation", true);
                builder.AddComponentParameter(47, "OnItemSelected", EventCallback.Factory.Create<int>(this, OnLocationChanged));
                builder.AddComponentParameter(48, "SelectedValue", Filter.Location);
                // This callback only stores the value; the reload comes from OnItemSelected.
                builder.AddComponentParameter(49, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => { Filter.Location = value; }));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Passed to the table as EmptyTemplate, so this markup is drawn by the table rather than
        /// by the page.
        /// </summary>
        private void RenderEmptyTemplate(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "vw-grid-empty groups-empty");
            builder.AddMarkupContent(2, "<img src=\"img/ufo-empty-state.svg\" alt class=\"groups-empty-img\">");
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "class", "groups-empty-title");
            builder.AddContent(5, LocalizationHelper.Localize<Index>(this, "Empty.Title"));
            builder.CloseElement();
            builder.OpenElement(6, "span");
            builder.AddAttribute(7, "class", "groups-empty-text");
            builder.AddContent(8, LocalizationHelper.Localize<Index>(this, "Empty.Text"));
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Each column starts its own block of sequence numbers, leaving gaps between them; cell
        /// fragments use their own builders and restart at 0.
        /// </summary>
        private void RenderColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleColumn<ExchangeAccountUi>>(0);
            builder.AddComponentParameter(1, "Width", (int?)35);
            builder.AddComponentParameter(2, "WidthUnit", SizeUnit.Percent);
            builder.AddComponentParameter(3, "MinWidth", (int?)220);
            builder.AddComponentParameter(4, "Property", "DisplayName");
            builder.AddComponentParameter(5, "Sortable", true);
            builder.AddComponentParameter(6, "Filterable", true);
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment<ExchangeAccountUi>)(context => cell =>
            {
                cell.OpenElement(0, "div");
                cell.AddAttribute(1, "class", "group-name");
                cell.AddMarkupContent(2, "<span class=\"group-icon\" aria-hidden=\"true\"><i class=\"fal fa-users\"></i></span>");
                cell.OpenElement(3, "a");
                cell.AddAttribute(4, "class", "group-link");
                // GetEditPage reads context.AccountId directly, while the link text below uses a
                // null-conditional read of DisplayName.
                cell.AddAttribute(5, "href", GetEditPage(context));
                cell.AddContent(6, context?.DisplayName);
                cell.CloseElement();
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<ExchangeAccountUi>>(8);
            builder.AddComponentParameter(9, "Width", (int?)50);
            builder.AddComponentParameter(10, "WidthUnit", SizeUnit.Percent);
            builder.AddComponentParameter(11, "MinWidth", (int?)200);
            builder.AddComponentParameter(12, "Property", "Notes");
            builder.AddComponentParameter(13, "ChildContent", (RenderFragment<ExchangeAccountUi>)(context => cell =>
            {
                // Null, empty and whitespace-only notes all render the same placeholder dash
                // instead of an empty span.
                if (string.IsNullOrWhiteSpace(context?.Notes))
                {
                    cell.AddMarkupContent(0, "<span class=\"group-empty\">-</span>");
                    return;
                }

                cell.OpenElement(1, "span");
                cell.AddAttribute(2, "class", "group-notes");
                cell.AddContent(3, context.Notes);
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<ExchangeAccountUi>>(14);
            builder.AddComponentParameter(15, "Width", (int?)120);
            builder.AddComponentParameter(16, "Title", LocalizationHelper.Localize<Index>(this, "Column.Actions"));
            builder.AddComponentParameter(17, "Class", "text-right");
            builder.AddComponentParameter(18, "Sortable", false);
            // The actions column has a localized title and no Property, and it hands each row to
            // RenderRowActions.
            builder.AddComponentParameter(19, "ChildContent", (RenderFragment<ExchangeAccountUi>)(context => cell => RenderRowActions(cell, context)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Returning before the wrapper div leaves the cell empty for default security groups, so
        /// they show neither the Microsoft 365 badge nor the delete button.
        /// </summary>
        private void RenderRowActions(RenderTreeBuilder builder, ExchangeAccountUi context)
        {
            if (context.AccountType == ExchangeAccountType.DefaultSecurityGroup)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "group-row-actions");

            if (context.IsO365Account)
            {
                builder.OpenComponent<SimpleAsyncArea<bool>>(2);
                builder.AddComponentParameter(3, "SpinnerClass", "group-row-spinner");
                // Each Microsoft 365 row starts its own existence check against the controller
                // using the row's AzureObjectId. The supplied cancellation token is not forwarded
                // to that call.
                builder.AddComponentParameter(4, "Data", new Func<CancellationToken, Task<bool>>(_ => Controller.CheckO365GroupExistence(OrgItemId, context.AzureObjectId)));
                builder.AddComponentParameter(5, "ChildContent", (RenderFragment<bool>)(o365GroupExists => area =>
                {
                    // A true result shows the plain Microsoft 365 badge; false shows the same icon
                    // with the orphaned modifier class and a different tooltip.
                    if (o365GroupExists)
                    {
                        area.OpenComponent<Tooltip>(0);
                        area.AddComponentParameter(1, "Title", LocalizationHelper.Localize<Index>(this, "O365GroupTooltip"));
                        area.AddComponentParameter(2, "ChildContent", (RenderFragment)(icon => icon.AddMarkupContent(0, "<span class=\"group-o365\"><i class=\"fab fa-microsoft\"></i></span>")));
                        area.CloseComponent();
                        return;
                    }

                    area.OpenComponent<Tooltip>(3);
                    area.AddComponentParameter(4, "Title", LocalizationHelper.Localize<Index>(this, "OrphanedGroupTooltip"));
                    area.AddComponentParameter(5, "ChildContent", (RenderFragment)(icon => icon.AddMarkupContent(0, "<span class=\"group-o365 group-o365--orphaned\"><i class=\"fab fa-microsoft\"></i></span>")));
                    area.CloseComponent();
                }));
                builder.CloseComponent();
            }

            builder.OpenComponent<LinkButton>(6);
            builder.AddComponentParameter(7, "Class", "group-row-action group-row-action--danger");
            builder.AddComponentParameter(8, "Access", (AuthAccessType?)AuthAccessType.Delete);
            builder.AddComponentParameter(9, "Title", LocalizationHelper.Localize<Index>(this, "Action.Delete"));
            // The lambda captures this row's context, so the click deletes exactly the group it
            // was rendered for, after the confirmation inside DeleteSecurityGroup.
            builder.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create(this, async () => await DeleteSecurityGroup(context)));
            builder.AddComponentParameter(11, "IconClass", "brilalin-trash");
            builder.CloseComponent();

            builder.CloseElement();
        }
    }
}

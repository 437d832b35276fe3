/*
 * Renders a page that lists the DNS zone records of one domain and lets the user add, edit and
 * delete them, with the package, organization item and domain ids read from the query string.
 * OnInitializedAsync first decides whether add, edit and delete are enabled, then loads the domain
 * name, and only then marks the page prepared so the spinner gives way to the heading and table.
 * The table fetches its rows itself through a delegate. Adds and edits go through one shared
 * EditRecordDialog whose OnUpdate reloads the table, while deletes confirm, call the controller
 * and reload the table directly.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.Domains.DnsRecords.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Users;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.Button;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.DomainNames.EditRecords;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/domains/records")]
public class EditOrganizationDomainRecors : ComponentBase
{
    /// <summary>
    /// Added as a valueless attribute to each element this component renders itself, so the page's
    /// scoped styles match them; child components do not receive it.
    /// </summary>
    private const string CssScope = "b-y5lp7mqatd";

    /// <summary>
    /// Captured when the table renders, which happens only after the page is prepared; used by
    /// delete and by the dialog's update callback to reload rows.
    /// </summary>
    private ISimpleTable _tableRef;
    /// <summary>
    /// Starts true, so any role other than Customer keeps add, edit and delete enabled; only the
    /// customer quota check in CheckPermissions can change it.
    /// </summary>
    private bool _isAddEditDnsEnabled = true;
    /// <summary>
    /// The dialog is rendered beside the page container rather than inside it, so this reference
    /// exists even while the spinner is showing.
    /// </summary>
    private EditRecordDialog _editRecordDialogRef;
    /// <summary>
    /// Set only after both initialization steps finish; both catch their own errors, so the page
    /// still leaves the spinner state when they fail.
    /// </summary>
    private bool _isPagePrepared = false;
    /// <summary>
    /// Stays null when GetDomain returns null or throws, which renders an empty paragraph under the
    /// heading.
    /// </summary>
    private string _domainName;
    /// <summary>
    /// Holds "RecordName|RecordType" of the row being deleted so that exactly that row's delete
    /// button shows a loading state.
    /// </summary>
    private string _deleteButtonLoadingRecordName;

    [Inject]
    private NavigationManager Nav { get; set; }
    [Inject]
    private MenuSingleton Menu { get; set; }
    [Inject]
    private IJSRuntime JS { get; set; }
    [Inject]
    private IconsService IconsService { get; set; }
    [Inject]
    private IUsersController UsersController { get; set; }
    [Inject]
    private IPackageQuotasController PackageQuotasController { get; set; }
    [Inject]
    private IDomainDnsController DomainDnsController { get; set; }
    [Inject]
    private IDomainController DomainController { get; set; }

    /// <summary>
    /// PackageId feeds the quota check, the dialog and the back link; an absent query value leaves
    /// it at 0.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }
    /// <summary>
    /// DomainId drives every controller call on this page and is also handed to the dialog.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int DomainId { get; set; }

    /// <summary>
    /// The page container is given the records control for display and the domains control with
    /// View access for its access check; the dialog sits outside it as a sibling.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "domain-records-page");
        builder.AddAttribute(2, CssScope);
        builder.OpenComponent<PageContainerExt>(3);
        builder.AddComponentParameter(4, "Control", Control.SpaceExchangeServer_DomainRecords);
        builder.AddComponentParameter(5, "AccessControl", Control.SpaceExchangeServer_Domains);
        builder.AddComponentParameter(6, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddAttribute(7, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
        builder.OpenComponent<EditRecordDialog>(8);
        builder.AddComponentParameter(9, "DomainId", DomainId);
        builder.AddComponentParameter(10, "PackageId", (int?)PackageId);
        // RefreshGrid is wrapped as Func<Task>, so the UpdateEventArgs sent by the dialog are
        // ignored and any update simply reloads the table.
        builder.AddComponentParameter(11, "OnUpdate", EventCallback.Factory.Create<UpdateEventArgs>(this, new Func<Task>(RefreshGrid)));
        builder.AddComponentReferenceCapture(12, value => _editRecordDialogRef = (EditRecordDialog)value);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildPageContent(RenderTreeBuilder builder)
    {
        // While unprepared, only the spinner is emitted and the method returns, so the table and
        // its data delegate are not created before permissions are known; the two branches use
        // distinct sequence numbers.
        if (!_isPagePrepared)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "domain-records-loading");
            builder.AddAttribute(2, CssScope);
            builder.OpenComponent<Spinner>(3);
            builder.AddComponentParameter(4, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "domain-records-heading");
        builder.AddAttribute(7, CssScope);
        builder.OpenElement(8, "h3");
        builder.AddAttribute(9, CssScope);
        builder.AddContent(10, LocalizationHelper.Localize(this, "DomainRecords"));
        builder.CloseElement();
        builder.OpenElement(11, "p");
        builder.AddAttribute(12, CssScope);
        builder.AddContent(13, _domainName);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<SimpleTable<DnsRecordUi>>(14);
        // The table invokes this delegate on its first load and on each Reload, so the records
        // live in the table and the page keeps no copy.
        builder.AddComponentParameter(15, "Data", new Func<Task<DnsRecordUi[]>>(() => DomainDnsController.GetDnsZoneRecords(DomainId)));
        builder.AddComponentParameter(16, "ShowInPanel", false);
        builder.AddComponentParameter(17, "DefaultPageSize", (SimpleTablePageSize?)SimpleTablePageSize.Size10);
        builder.AddAttribute(18, "ActionsBar", (RenderFragment)BuildActionsBar);
        builder.AddAttribute(19, "Columns", (RenderFragment)BuildColumns);
        builder.AddComponentReferenceCapture(20, value => _tableRef = (SimpleTable<DnsRecordUi>)value);
        builder.CloseComponent();
    }

    private void BuildActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "domain-records-actions");
        builder.AddAttribute(2, CssScope);

        builder.OpenComponent<Button>(3);
        builder.AddComponentParameter(4, "IconClass", IconsService.Class(IconUi.Add, IconSize.Small));
        // Passing null opens the dialog for a new record instead of editing an existing one.
        builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create(this, () => OpenEditDialog(null)));
        // Read at render time, so the button reflects the permission result decided before the
        // page became prepared.
        builder.AddComponentParameter(6, "Disabled", !_isAddEditDnsEnabled);
        builder.AddComponentParameter(7, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(8, "Access", (AuthAccessType?)AuthAccessType.Edit);
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize(this, "AddRecord"))));
        builder.CloseComponent();

        builder.OpenComponent<Button>(10);
        builder.AddComponentParameter(11, "IconClass", IconsService.Class(IconUi.Back, IconSize.Small));
        builder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create(this, NavigateBack));
        builder.AddComponentParameter(13, "Style", ButtonStyle.Secondary);
        builder.AddAttribute(14, "ChildContent", (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize(this, "Return"))));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Defines four columns: name, type, data with its priority or port, and the per-row edit and
    /// delete actions.
    /// </summary>
    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<DnsRecordUi>>(0);
        builder.AddComponentParameter(1, "Field", (Expression<Func<DnsRecordUi, object>>)(x => x.RecordName));
        builder.AddAttribute(2, "ChildContent", (RenderFragment<DnsRecordUi>)(context => cell =>
        {
            cell.OpenElement(0, "span");
            cell.AddAttribute(1, "class", "domain-record-name");
            cell.AddAttribute(2, CssScope);
            // An empty or null record name is shown with the localized root-record label.
            cell.AddContent(3, string.IsNullOrEmpty(context.RecordName) ? LocalizationHelper.Localize(this, "RootRecord") : context.RecordName);
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<DnsRecordUi>>(3);
        builder.AddComponentParameter(4, "Field", (Expression<Func<DnsRecordUi, object>>)(x => x.RecordType));
        builder.AddAttribute(5, "ChildContent", (RenderFragment<DnsRecordUi>)(context => cell =>
        {
            cell.OpenElement(0, "span");
            cell.AddAttribute(1, "class", "domain-record-type");
            cell.AddAttribute(2, CssScope);
            cell.AddContent(3, (object)context.RecordType);
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<DnsRecordUi>>(6);
        builder.AddComponentParameter(7, "Field", (Expression<Func<DnsRecordUi, object>>)(x => x.RecordData));
        builder.AddAttribute(8, "ChildContent", (RenderFragment<DnsRecordUi>)(context => cell =>
        {
            cell.OpenElement(0, "span");
            cell.AddAttribute(1, "class", "domain-record-data");
            cell.AddAttribute(2, CssScope);
            // Null data becomes an empty string before formatting; an MX record with priority 10
            // and data "mail.example.com" shows "[10], mail.example.com".
            cell.AddContent(3, GetRecordFullData(context.RecordType, context.RecordData ?? string.Empty, context.MxPriority, context.SrvPort));
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<DnsRecordUi>>(9);
        builder.AddComponentParameter(10, "Title", LocalizationHelper.Localize(this, "Actions"));
        builder.AddComponentParameter(11, "Align", (ColumnAlign?)ColumnAlign.Right);
        builder.AddComponentParameter(12, "Width", (int?)120);
        builder.AddComponentParameter(13, "WidthUnit", SizeUnit.Pixel);
        builder.AddAttribute(14, "ChildContent", (RenderFragment<DnsRecordUi>)(context => cell =>
        {
            cell.OpenElement(0, "div");
            cell.AddAttribute(1, "class", "domain-record-row-actions");
            cell.AddAttribute(2, CssScope);

            cell.OpenComponent<LinkButton>(3);
            cell.AddComponentParameter(4, "Class", "domain-record-icon-action");
            cell.AddComponentParameter(5, "Title", LocalizationHelper.Localize(this, "EditRecord"));
            cell.AddComponentParameter(6, "IconClass", IconsService.Class(IconUi.Edit, IconSize.Small));
            cell.AddComponentParameter(7, "Disabled", !_isAddEditDnsEnabled);
            cell.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, () => OpenEditDialog(context)));
            cell.CloseComponent();

            cell.OpenComponent<LinkButton>(9);
            cell.AddComponentParameter(10, "Class", "domain-record-icon-action domain-record-icon-action--danger");
            cell.AddComponentParameter(11, "Title", LocalizationHelper.Localize(this, "DeleteRecord"));
            cell.AddComponentParameter(12, "IconClass", IconsService.Class(IconUi.Delete, IconSize.Small));
            cell.AddComponentParameter(13, "Disabled", !_isAddEditDnsEnabled);
            cell.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create(this, () => DeleteDnsZoneRecord(context)));
            // The key is built the same way as in DeleteDnsZoneRecord, e.g. name "www" and type A
            // give "www|A", and compared without regard to case.
            cell.AddComponentParameter(15, "IsLoading", StringHelper.EqualsIgnoreCase(_deleteButtonLoadingRecordName, $"{context.RecordName}|{context.RecordType}"));
            cell.CloseComponent();

            cell.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Permissions are checked before the page is marked prepared, so the first content render
    /// already has the final enabled state for the buttons.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await CheckPermissions();
        await GetDomainName();

        _isPagePrepared = true;

        await base.OnInitializedAsync();
    }

    private async Task CheckPermissions()
    {
        try
        {
            // Awaits the shared menu defaults to obtain the current user's id.
            var menu = await Menu.Defaults.Value;

            // check user
            if ((await UsersController.GetUserInfo(menu.UserId)).Role == UserRoleUi.Customer)
            {
                _isAddEditDnsEnabled = await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.AddEditDnsAccess);
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    private async Task OpenEditDialog(DnsRecordUi dnsRecord)
    {
        // The single dialog instance is reused for every row; the domain id is passed on each call
        // together with the selected record or null.
        await _editRecordDialogRef.ShowAsync(DomainId, dnsRecord);
    }

    private async Task DeleteDnsZoneRecord(DnsRecordUi dnsRecord)
    {
        try
        {
            // If the user cancels, nothing is deleted and no reload happens, though the finally
            // block still clears the loading key.
            if (await JsHelper.Confirm(JS, LocalizationHelper.Localize(this, "DeleteRecordConfirm")))
            {
                // StateHasChanged is called before the awaited delete so the loading state appears
                // while the request is running.
                _deleteButtonLoadingRecordName = $"{dnsRecord.RecordName}|{dnsRecord.RecordType}";
                StateHasChanged();

                // The record is identified by name, type and data together, so records that share
                // a name and type are told apart by their data.
                await DomainDnsController.DeleteDnsZoneRecord(DomainId, dnsRecord.RecordName, dnsRecord.RecordType, dnsRecord.RecordData);
                await _tableRef.Reload(false);

                await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "DeleteDnsRecordSuccess"));
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
        finally
        {
            // Cleared on success, failure and cancel; the re-render that follows the completed
            // click handler removes the loading state.
            _deleteButtonLoadingRecordName = string.Empty;
        }
    }

    private async Task GetDomainName()
    {
        try
        {
            var domain = await DomainController.GetDomain(DomainId);
            // A null domain gives a null name rather than an exception.
            _domainName = domain?.Name;
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    /// <summary>
    /// Target of the dialog's OnUpdate callback; reloads the table with the same argument that
    /// delete uses.
    /// </summary>
    private async Task RefreshGrid()
    {
        await _tableRef.Reload(false);
    }

    /// <summary>
    /// MX and SRV records get their number in brackets before the data, e.g. SRV with port 5060 and
    /// data "sip.host" gives "[5060], sip.host"; a null number interpolates as empty, giving "[],
    /// sip.host". All other types return the data unchanged.
    /// </summary>
    private static string GetRecordFullData(DnsRecordType recordType, string recordData, int? mxPriority, int? port)
    {
        switch (recordType)
        {
            case DnsRecordType.MX:
                return $"[{mxPriority}], {recordData}";
            case DnsRecordType.SRV:
                return $"[{port}], {recordData}";
            default:
                return recordData;
        }
    }

    private void NavigateBack()
    {
        // Returns to the domains list for the same package and organization item that this page
        // received in its query string.
        Nav.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_Domains, packageId: PackageId, orgItemId: OrgItemId));
    }
}

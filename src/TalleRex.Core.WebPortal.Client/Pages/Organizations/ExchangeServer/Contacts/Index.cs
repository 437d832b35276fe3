/*
 * Shows one organization's contacts in a paged, sortable, searchable table behind a read-access
 * check, with create, import and per-row delete actions and a quota gauge below the table. On
 * initialization it fetches the organization's statistics once; until that succeeds, the quota
 * area renders a Spinner. The table pulls each page through LoadContacts, and the page keeps a
 * reference to it in _table so that DeleteContact and OnImportFinished can reload it after they
 * change data. OrgItemId, read from the query string, goes to every controller call, and both
 * OrgItemId and PackageId go into every URL built here.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Import;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Contacts;

/// <summary>
/// The route maps the page to this path, the Authorize attribute requires an authorized user, and
/// the orgItemId and packageId query values are bound to the parameters below.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/contacts/index")]
public class Index : ComponentBase
{
    /// <summary>
    /// Null until the statistics call in OnInitializedAsync succeeds, and it stays null if that
    /// call throws; the render chooses between QuotaViewer and Spinner on this field.
    /// </summary>
    private OrganizationStatisticsUi _organizationStatistics;
    /// <summary>
    /// Set by the reference capture when the table renders. DeleteContact and OnImportFinished call
    /// Reload on it, and both are reached only from controls drawn inside the table, so the table
    /// has rendered by then.
    /// </summary>
    private SimpleTable<ExchangeAccountUi> _table;

    /// <summary>
    /// With no orgItemId in the query this stays 0, and that 0 is what every controller call
    /// receives.
    /// </summary>
    [Parameter] [SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }
    [Parameter] [SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }

    [CascadingParameter] private BackgroundActions BackgroundActions { get; set; }
    
    /// <summary>
    /// The contacts controller serves paging and deletion, while the mailbox controller is used
    /// here only to load the organization statistics.
    /// </summary>
    [Inject] private IExchangeServerContactsController Controller { get; set; }
    [Inject] private IExchangeServerMailboxController MailboxController { get; set; }
    /// <summary>
    /// Passed to every toast, confirm and spinner helper on this page.
    /// </summary>
    [Inject] private CommonJS Js { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Loaded once per component instance; a failure is toasted and swallowed, so the table
            // still renders.
            _organizationStatistics = await MailboxController.GetExchangeServerStatisticsByOrganization(OrgItemId);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        // Base initialization runs after the statistics load, whether the load succeeded or
        // failed.
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Called by ExchangeImport when an import ends: it shows the reported message as a success
    /// toast, then reloads the table so imported contacts appear.
    /// </summary>
    private async Task OnImportFinished(MessageEventArgs message)
    {
        await JsHelper.ToastSuccess(Js, message.Message);
        await _table.Reload(true);
    }

    /// <summary>
    /// Builds the link for a row's name, pointing to the contact settings page for the same package
    /// and organization with the row's AccountId as the Id query parameter.
    /// </summary>
    private string GetEditPage(ExchangeAccountUi context)

    {
        var Parameters = new QueryParams();
        // Invariant culture keeps the number's text independent of the user's culture; for
        // example, AccountId 1234 becomes "1234".
        Parameters.Add(QueryParam.Id, context.AccountId.ToString(CultureInfo.InvariantCulture));
        return UrlInfo.BuildUrl(Control.SpaceExchangeServer_ContactSettings, packageId: PackageId, orgItemId: OrgItemId, queryParams: Parameters);
    }

    /// <summary>
    /// Page source for the table: it converts the table filter to a DTO, asks the controller for
    /// that page of contacts and adapts the result into the table's paged data.
    /// </summary>
    private async Task<SimpleTablePagedData<ExchangeAccountUi>> LoadContacts(SimpleTablePagedFilter filter)
    {
        try
        {
            var contacts = await TableDataHelper.ForSimpleTable(Controller.GetContactsPaged(OrgItemId, filter.ToDto()));
            // Requests a re-render of this page once the page of data has arrived.
            StateHasChanged();
            return contacts;
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
            // On failure the error is toasted and an empty page is returned, so the table receives
            // a value instead of an exception.
            return new SimpleTablePagedData<ExchangeAccountUi>();
        }
    }

    /// <summary>
    /// Deletes a row's contact only after the user confirms, showing a spinner over the delete, the
    /// reload and the success toast.
    /// </summary>
    private async Task DeleteContact(ExchangeAccountUi contact)
    {
        if (await JsHelper.Confirm(Js, LocalizationHelper.Localize<Index>(this, "Delete.Confirm")))
        {
            var spinner = await JsHelper.ShowSpinner(Js, LocalizationHelper.Localize<Index>(this, "Init.Delete"));

            try
            {
                // If the delete throws, the reload and the success toast are skipped and only the
                // error toast appears.
                await Controller.DeleteContact(OrgItemId, contact.AccountId);
                // The reload runs before the success toast, so the removed contact is already gone
                // from the table when the message shows.
                await _table.Reload(true);
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Index>(this, "Success.Delete"));
                StateHasChanged();
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
            finally
            {
                // The finally block disposes the spinner after both success and failure; the null
                // check covers ShowSpinner returning no spinner.
                if(spinner != null)
                    await spinner.DisposeAsync();
            }
        }
    }

    /// <summary>
    /// Everything renders inside the Authorize component, which receives the Contacts control and
    /// ReadAccess and renders its child content with the caller's access as perm. The table and the
    /// quota area are siblings within that content. The integer passed to each builder call is the
    /// render sequence number used for diffing, so each one must stay unique and unchanged.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.Authorize>(0);
        __builder.AddComponentParameter(1, "Control", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_Contacts));
        __builder.AddComponentParameter(2, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TalleRex.Core.WebPortal.Components.AuthAccessType?>(TalleRex.Core.WebPortal.Components.AuthAccessType.ReadAccess));
        __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<TalleRex.Core.WebPortal.Dto.Auth.RoleAccessTypeUi>)((perm) => (__builder2) => {
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleTable<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountUi>>(4);
            __builder2.AddComponentParameter(5, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Contacts.Index>(this, "Title")));
            __builder2.AddComponentParameter(6, "IconClass", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(TalleRex.Core.WebPortal.Client.Helpers.IconsHelper.Class(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_Contacts.Icon)));
            // The table fetches each page through LoadContacts and passes in its own filter.
            __builder2.AddComponentParameter(7, "PagedData", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Func<TalleRex.Core.WebPortal.Components.SimpleTable.SimpleTablePagedFilter, System.Threading.Tasks.Task<TalleRex.Core.WebPortal.Components.SimpleTable.SimpleTablePagedData<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountUi>>>>(filter =>  LoadContacts(filter)));
            __builder2.AddComponentParameter(8, "FilterValueFormat", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("{0}"));
            // The default sort is DisplayName ascending.
            __builder2.AddComponentParameter(9, "DefaultOrderByAsc", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<global::System.Func<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountUi, global::System.Object>>>(i => i.DisplayName));
            __builder2.AddComponentParameter(10, "Selectable", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            // The actions bar holds the create button and the import control.
            __builder2.AddAttribute(11, "ActionsBar", new Microsoft.AspNetCore.Components.RenderFragment(__builder3 => {
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(12);
                __builder3.AddComponentParameter(13, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Primary));
                __builder3.AddComponentParameter(14, "IconClass", "fas fa-plus");
                // The create link carries the package and organization ids but no query
                // parameters, and the button requires Write access.
                __builder3.AddComponentParameter(15, "NavigateUrl", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(TalleRex.Core.WebPortal.Shared.Url.UrlInfo.BuildUrl(Control.SpaceExchangeServer_CreateContact, packageId: PackageId, orgItemId: OrgItemId, queryParams: null)));
                __builder3.AddComponentParameter(16, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TalleRex.Core.WebPortal.Components.AuthAccessType?>(TalleRex.Core.WebPortal.Components.AuthAccessType.Write));
                __builder3.AddAttribute(17, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.AddContent(18, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Contacts.Index>(this, "Button.Create"));
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(19, "\r\n            ");
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls.ExchangeImport>(20);
                __builder3.AddComponentParameter(21, "PackageId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(PackageId));
                __builder3.AddComponentParameter(22, "OrgItemId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(OrgItemId));
                __builder3.AddComponentParameter(23, "ImportType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Import.DirectoryEntryForImportFilter.Contacts));
                // Import completion is routed to OnImportFinished; because the callback is created
                // with this page as receiver, the page also re-renders after it runs.
                __builder3.AddComponentParameter(24, "OnImportFinished", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<TalleRex.Core.WebPortal.Dto.Shared.MessageEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<TalleRex.Core.WebPortal.Dto.Shared.MessageEventArgs>(this, OnImportFinished)));
                __builder3.CloseComponent();
            }
            ));
            // Three columns follow: the name as an edit link, the primary email address, and the
            // row actions.
            __builder2.AddAttribute(25, "Columns", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountUi>>(26);
                // The column binds to the ExchangeAccountUi member by a string name, so renaming
                // DisplayName on the DTO would not be caught here.
                __builder3.AddComponentParameter(27, "Property", "DisplayName");
                __builder3.AddComponentParameter(28, "Sortable", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder3.AddComponentParameter(29, "Searchable", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder3.AddComponentParameter(30, "Width", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32?>(40));
                __builder3.AddComponentParameter(31, "WidthUnit", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(TalleRex.Core.WebPortal.Components.SimpleTable.SizeUnit.Pixels));
                __builder3.AddAttribute(32, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountUi>)((context) => (__builder4) => {
                    __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(33);
                    // Each row's name links to the edit page that GetEditPage builds from that
                    // row's context.
                    __builder4.AddComponentParameter(34, "Url", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(GetEditPage(context)));
                    __builder4.AddAttribute(35, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                        __builder5.AddContent(36, context.DisplayName);
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(37, "\r\n            ");
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountUi>>(38);
                // This column is also bound by a string name, here PrimaryEmailAddress, which must
                // match the DTO member.
                __builder3.AddComponentParameter(39, "Property", "PrimaryEmailAddress");
                __builder3.AddComponentParameter(40, "Sortable", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder3.AddComponentParameter(41, "Searchable", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder3.AddComponentParameter(42, "Width", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32?>(40));
                __builder3.AddComponentParameter(43, "WidthUnit", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(TalleRex.Core.WebPortal.Components.SimpleTable.SizeUnit.Pixels));
                __builder3.AddAttribute(44, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountUi>)((context) => (__builder4) => {
                    __builder4.AddContent(45, context.PrimaryEmailAddress);
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(46, "\r\n            ");
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountUi>>(47);
                __builder3.AddComponentParameter(48, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Contacts.Index>(this, "Actions")));
                __builder3.AddComponentParameter(49, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TalleRex.Core.WebPortal.Components.SimpleTable.ColumnAlign?>(TalleRex.Core.WebPortal.Components.SimpleTable.ColumnAlign.End));
                // The actions column is right-aligned and holds only the delete link, wrapped in a
                // tooltip.
                __builder3.AddAttribute(50, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountUi>)((context) => (__builder4) => {
                    __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Tooltip.Tooltip>(51);
                    __builder4.AddComponentParameter(52, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Contacts.Index>(this, "Tooltip.Delete")));
                    __builder4.AddComponentParameter(53, "Placement", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(TalleRex.Core.WebPortal.Components.FormControls.Tooltip.TooltipPlacement.Right));
                    __builder4.AddAttribute(54, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                        __builder5.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(55);
                        // The lambda captures this row's context, so each trash link deletes only
                        // its own contact.
                        __builder5.AddComponentParameter(56, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, async ()=> { 
                            await DeleteContact(context); }
                        )));
                        __builder5.AddComponentParameter(57, "IconClass", "fa fa-trash");
                        // The delete link requires Delete access, separate from the page's
                        // ReadAccess and the create button's Write access.
                        __builder5.AddComponentParameter(58, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TalleRex.Core.WebPortal.Components.AuthAccessType?>(TalleRex.Core.WebPortal.Components.AuthAccessType.Delete));
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            // Stores the rendered table in _table for the later Reload calls.
            __builder2.AddComponentReferenceCapture(59, (__value) => {
                _table = (TalleRex.Core.WebPortal.Components.SimpleTable.SimpleTable<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountUi>)__value;
            }
            );
            __builder2.CloseComponent();
            // The quota viewer appears only once statistics have loaded; otherwise a Spinner
            // shows, and it remains if the load failed.
            if (_organizationStatistics != null)
            {
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Client.Shared.Quotas.QuotaViewer>(60);
                __builder2.AddComponentParameter(61, "QuotaValue", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(_organizationStatistics.AllocatedContacts));
                __builder2.AddComponentParameter(62, "PackageId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(PackageId));
                __builder2.AddComponentParameter(63, "DisplayGauge", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true));
                __builder2.AddComponentParameter(64, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(LocalizationHelper.Localize<Index>(this, "Quota.Contacts")));
                __builder2.AddComponentParameter(65, "ProgressPlacement", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(QuotaProgressPlacement.Left));
                // Used here is the count created in this organization, for example 12.
                __builder2.AddComponentParameter(66, "QuotaUsedValue", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(_organizationStatistics.CreatedContactsCurrentOrganization));
                // Used by others is the total created minus this organization's share; for
                // example, CreatedContacts 30 with 12 here gives 18.
                __builder2.AddComponentParameter(67, "QuotaUsedOthersValue", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck((_organizationStatistics.CreatedContacts - _organizationStatistics.CreatedContactsCurrentOrganization)));
                // Available is the allocation minus the total created, for example 50 − 30 = 20,
                // except that an AllocatedContacts of -1 is passed as 0.
                __builder2.AddComponentParameter(68, "QuotaAvailable", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(_organizationStatistics.AllocatedContacts != -1 ? _organizationStatistics.AllocatedContacts - _organizationStatistics.CreatedContacts : 0));
                __builder2.AddComponentParameter(69, "InTheOrganizationText", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck((true)));
                __builder2.CloseComponent();
            }
            else
            {
                // Placeholder shown in place of the quota viewer while no statistics are present.
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Spinner>(70);
                __builder2.CloseComponent();
            }
        }
        ));
        __builder.CloseComponent();
    }
}

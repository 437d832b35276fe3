/*
 * A Blazor page for one organization user's bot: it shows whether the bot is installed and which
 * version, and offers a form that saves two bot flags. Below that is a paged conversation history
 * with a date range and text search, an Excel export and a per-row details dialog.
 * OnInitializedAsync loads the package owner id and the bot settings, and a spinner is shown until
 * they arrive. The shared StartDate, EndDate and SearchQuery are read through the Filter property
 * by both the table loader and the export, so edits to them only matter on the next table load or
 * export.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.Bot;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using Microsoft.AspNetCore.Authorization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs;

/// <summary>
/// The page requires an authenticated user and is reached by its route, with the three ids read
/// from the query string; a missing query value leaves the int at 0.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/active-users/edit-tabs/bot-settings")]
public class BotSettings : ComponentBase
{
    /// <summary>
    /// Filled from PackageProxy.GetPackageOwner; as long as it is 0, ShowSpinner is passed as true
    /// to PageContainerExt.
    /// </summary>
    private int _userId;
    [Parameter]
    [SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { get; set; }
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }
    /// <summary>
    /// Null until OnInitializedAsync finishes; while null, BuildPageContent renders a spinner in
    /// place of the info cards and the form.
    /// </summary>
    private BotSettingsModel _model;
    /// <summary>
    /// Set by the reference capture when the dialog renders; OnDetailsClick calls OpenDialog on it.
    /// </summary>
    private ModalDialog _modalDialog;
    /// <summary>
    /// While true, BuildPageContent renders a full overlay with a spinner on top of the page.
    /// </summary>
    private bool _isLogExporting;
    /// <summary>
    /// Passed to the dialog content on each render, so it must be set before the dialog re-renders
    /// and opens.
    /// </summary>
    private BotConversationItemDetails _details;
    /// <summary>
    /// Captured from the SimpleTable by AddComponentReferenceCapture, so it is null before the
    /// first render.
    /// </summary>
    private ISimpleTable _table;
    /// <summary>
    /// Both default to today, with the kind set to Unspecified; OnStartDateChanged and
    /// OnEndDateChanged keep StartDate no later than EndDate.
    /// </summary>
    private DateTime StartDate { get; set; } = DateTime.SpecifyKind(DateTime.Today, DateTimeKind.Unspecified);
    private DateTime EndDate { get; set; } = DateTime.SpecifyKind(DateTime.Today, DateTimeKind.Unspecified);

    private ISimpleTable Table
    {
        get { return _table; }
    }

    /// <summary>
    /// Updated on every input change, but the table only applies it when it loads data again.
    /// </summary>
    private string SearchQuery { get; set; }

    /// <summary>
    /// Builds a new filter object on every read, so each caller gets the current dates and search
    /// text at call time; PackageId is not part of it.
    /// </summary>
    private BotHistoryTablePagedFilter Filter
    {
        get
        {
            return new BotHistoryTablePagedFilter
            {
                AccountId = AccountId,
                OrgItemId = OrgItemId,
                StartDate = StartDate,
                EndDate = EndDate,
                SearchQuery = SearchQuery
            };
        }
    }

    /// <summary>
    /// Wraps the page in ActiveUserLayout and PageContainerExt, which receives the edit-user
    /// control, read access on the bot settings control, and BuildPageContent as its body; the
    /// sequence numbers are fixed constants so Blazor can match elements between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ActiveUserLayout>(0);
        builder.AddComponentParameter(1, "CssClass", "table-view");
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(layoutBuilder =>
        {
            layoutBuilder.OpenComponent<PageContainerExt>(3);
            layoutBuilder.AddComponentParameter(4, "Control", Control.SpaceExchangeServer_EditUser);
            layoutBuilder.AddComponentParameter(5, "ShowSpinner", _userId == 0);
            layoutBuilder.AddComponentParameter(6, "ContainerClass", "");
            layoutBuilder.AddComponentParameter(7, "AccessControl", Control.SpaceExchangeServer_BotSettings);
            layoutBuilder.AddComponentParameter(8, "Access", (AuthAccessType?)AuthAccessType.Read);
            layoutBuilder.AddComponentParameter(9, "ChildContent", (RenderFragment)BuildPageContent);
            layoutBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders the user tabs, the settings area (or a spinner), the export overlay, the history
    /// title, the history table and the details dialog; the table and the dialog are rendered even
    /// while _model is still null.
    /// </summary>
    private void BuildPageContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<UserTabs>(10);
        builder.AddComponentParameter(11, "AccountId", AccountId);
        builder.AddComponentParameter(12, "PackageId", PackageId);
        builder.AddComponentParameter(13, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(14, "SelectedTabType", UserTabType.BotSettings);
        builder.CloseComponent();

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "bot-settings-container");
        if (_model != null)
        {
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "bot-info-container");

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "bot-info-card");
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "bot-info-item");
            builder.OpenElement(28, "span");
            builder.AddAttribute(29, "class", "bot-info-label");
            builder.AddContent(31, loc["IsInstalled"].Value);
            builder.CloseElement();
            // The True and False chips are fixed markup strings; they do not pass through the
            // localizer.
            if (_model.IsInstalled)
            {
                builder.AddMarkupContent(32, "<span class=\"bot-info-chip bot-info-chip--success\"><i class=\"brilalin-rounded-mark\"></i>True</span>");
            }
            else
            {
                builder.AddMarkupContent(33, "<span class=\"bot-info-chip bot-info-chip--error\"><i class=\"brilalin-circle-cross\"></i>False</span>");
            }
            builder.CloseElement();
            builder.CloseElement();

            // The version card is shown only for an installed bot.
            if (_model.IsInstalled)
            {
                builder.OpenElement(34, "div");
                builder.AddAttribute(35, "class", "bot-info-card");
                builder.OpenElement(37, "div");
                builder.AddAttribute(38, "class", "bot-info-item");
                builder.OpenElement(40, "span");
                builder.AddAttribute(41, "class", "bot-info-label");
                builder.AddContent(43, loc["Version"].Value);
                builder.CloseElement();
                builder.OpenElement(45, "span");
                builder.AddAttribute(46, "class", "bot-info-value");
                builder.AddContent(48, _model.InstalledVersion);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "bot-settings-form");
            // The full name is needed because Microsoft.AspNetCore.Components.Forms is also
            // imported, and it has its own EditForm type.
            builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(53);
            builder.AddComponentParameter(54, "Model", _model);
            // Only a valid submit reaches HandleSubmit, which sends the current flags of _model.
            builder.AddComponentParameter(55, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            builder.AddComponentParameter(56, "ChildContent", (RenderFragment<EditContext>)BuildFormContent);
            builder.CloseComponent();
            builder.CloseElement();
        }
        else
        {
            builder.OpenComponent<Spinner>(74);
            builder.AddComponentParameter(75, "DisplayLabel", true);
            builder.CloseComponent();
        }
        builder.CloseElement();

        if (_isLogExporting)
        {
            builder.OpenElement(76, "div");
            builder.AddAttribute(77, "class", "modal-export");
            builder.AddAttribute(78, "tabindex", "-1");
            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "class", "spinner-container panel");
            builder.OpenComponent<Spinner>(83);
            builder.AddComponentParameter(84, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(85, "div");
        builder.AddAttribute(86, "class", "bot-history-title");
        builder.AddContent(88, loc["BotHistory"].Value);
        builder.CloseElement();

        builder.OpenElement(90, "div");
        builder.AddAttribute(91, "class", "bot-history-table");
        builder.OpenComponent<SimpleTable<BotConversationItemRow>>(93);
        builder.AddComponentParameter(94, "ShowInPanel", false);
        builder.AddComponentParameter(95, "DefaultOrderByAsc", (Expression<Func<BotConversationItemRow, object>>)(x => x.DateTime));
        // For each page the table asks for, ToDto merges the table's paging filter with a fresh
        // Filter snapshot. The result goes to GetBotHistoryPaged, and ForSimpleTable turns the
        // reply into the table's paged data shape.
        builder.AddComponentParameter(96, "PagedData", new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<BotConversationItemRow>>>(async filter =>
            await TableDataHelper.ForSimpleTable<BotConversationItemRow>(BotProxy.GetBotHistoryPaged(TableDataHelper.ToDto<BotHistoryTablePagedFilter>(filter, Filter)))));
        builder.AddComponentParameter(97, "ActionsBar", (RenderFragment)BuildActionsBar);
        builder.AddComponentParameter(158, "Columns", (RenderFragment)BuildColumns);
        // Stores the table instance so FilterLog can call Reload through Table.
        builder.AddComponentReferenceCapture(180, value => _table = (ISimpleTable)value);
        builder.CloseComponent();
        builder.CloseElement();

        // The dialog has no OK button and a scrollable 1024px body; its content reads _details
        // when it renders.
        builder.OpenComponent<ModalDialog>(182);
        builder.AddComponentParameter(183, "ShowOkButton", false);
        builder.AddComponentParameter(184, "Title", loc["HistoryDetails"].Value);
        builder.AddComponentParameter(185, "Width", "1024px");
        builder.AddComponentParameter(186, "Scrollable", true);
        builder.AddComponentParameter(187, "ChildContent", (RenderFragment)(dialogBuilder =>
        {
            dialogBuilder.OpenComponent<BotHistoryDetailsDialogContent>(188);
            dialogBuilder.AddComponentParameter(189, "Details", _details);
            dialogBuilder.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(190, value => _modalDialog = (ModalDialog)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Each checkbox is bound by hand: For points at the model property, Value carries the current
    /// value, and ValueChanged writes straight into _model. Nothing is saved until the Save button
    /// submits the form.
    /// </summary>
    private RenderFragment BuildFormContent(EditContext context) => builder =>
    {
        builder.OpenComponent<CheckBoxFor<bool>>(57);
        builder.AddComponentParameter(58, "For", (Expression<Func<bool>>)(() => _model.IsBotAdminEnabled));
        builder.AddComponentParameter(59, "Value", _model.IsBotAdminEnabled);
        builder.AddComponentParameter(60, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.IsBotAdminEnabled = value));
        builder.CloseComponent();

        builder.OpenComponent<CheckBoxFor<bool>>(62);
        builder.AddComponentParameter(63, "For", (Expression<Func<bool>>)(() => _model.IsBotDebugEnabled));
        builder.AddComponentParameter(64, "Value", _model.IsBotDebugEnabled);
        builder.AddComponentParameter(65, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.IsBotDebugEnabled = value));
        builder.CloseComponent();

        builder.OpenComponent<Button>(67);
        builder.AddComponentParameter(68, "Type", ButtonType.Submit);
        builder.AddComponentParameter(69, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(70, "IconClass", "fas fa-check");
        builder.AddComponentParameter(71, "Class", "bot-settings-save-btn");
        builder.AddComponentParameter(72, "ChildContent", (RenderFragment)(buttonBuilder =>
            buttonBuilder.AddContent(73, LocalizationHelper.Localize(this, "Save"))));
        builder.CloseComponent();
    };

    /// <summary>
    /// Renders the filter bar inside the table: two date inputs, a search box and two buttons.
    /// Entering values here does not reload the table; only the buttons act on them.
    /// </summary>
    private void BuildActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenElement(98, "div");
        builder.AddAttribute(99, "class", "bot-filter-bar");

        builder.OpenElement(101, "div");
        builder.AddAttribute(102, "class", "bot-filter-field");
        builder.OpenElement(104, "label");
        builder.AddAttribute(105, "class", "form-label");
        builder.AddContent(107, loc["DateFrom"].Value);
        builder.CloseElement();
        builder.OpenComponent<DateInput>(109);
        builder.AddComponentParameter(110, "Value", (DateTime?)StartDate);
        // Routes through OnStartDateChanged, which may also move EndDate to keep the range
        // ordered.
        builder.AddComponentParameter(111, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, OnStartDateChanged));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(113, "div");
        builder.AddAttribute(114, "class", "bot-filter-field");
        builder.OpenElement(116, "label");
        builder.AddAttribute(117, "class", "form-label");
        builder.AddContent(119, loc["DateTo"].Value);
        builder.CloseElement();
        builder.OpenComponent<DateInput>(121);
        builder.AddComponentParameter(122, "Value", (DateTime?)EndDate);
        builder.AddComponentParameter(123, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, OnEndDateChanged));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(125, "div");
        builder.AddAttribute(126, "class", "bot-filter-field");
        builder.OpenElement(128, "label");
        builder.AddAttribute(129, "class", "form-label");
        builder.AddContent(131, loc["Search"].Value);
        builder.CloseElement();
        builder.OpenElement(133, "div");
        builder.AddAttribute(134, "class", "bot-search-input-wrapper");
        builder.OpenComponent<TextInput<string>>(136);
        builder.AddComponentParameter(137, "Value", SearchQuery);
        // Only stores the text; the table picks it up on the next reload.
        builder.AddComponentParameter(138, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SearchQuery = value));
        builder.CloseComponent();
        builder.AddMarkupContent(139, "<i class=\"brilalin-search-loop\"></i>");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(141, "div");
        builder.AddAttribute(142, "class", "bot-filter-actions");
        builder.OpenComponent<Button>(144);
        builder.AddComponentParameter(145, "Type", ButtonType.Submit);
        builder.AddComponentParameter(146, "Style", ButtonStyle.Primary);
        // Starts ExportLog, which uses the same Filter as the table but asks for the whole Excel
        // file instead of one page.
        builder.AddComponentParameter(147, "OnClick", EventCallback.Factory.Create(this, ExportLog));
        builder.AddComponentParameter(148, "ChildContent", (RenderFragment)(buttonBuilder =>
            buttonBuilder.AddContent(149, loc["ExportLog"].Value)));
        builder.CloseComponent();
        builder.OpenComponent<Button>(151);
        builder.AddComponentParameter(152, "Type", ButtonType.Submit);
        builder.AddComponentParameter(153, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(154, "IconClass", "ni ni-refresh");
        // Starts FilterLog, which reloads the table so the current dates and search text take
        // effect.
        builder.AddComponentParameter(155, "OnClick", EventCallback.Factory.Create(this, FilterLog));
        builder.AddComponentParameter(156, "ChildContent", (RenderFragment)(buttonBuilder =>
            buttonBuilder.AddContent(157, loc["DisplayRecords"].Value)));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Defines four columns: user message, bot message, a details link that uses the UsedPrompts
    /// field, and the message date.
    /// </summary>
    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<BotConversationItemRow>>(159);
        builder.AddComponentParameter(160, "Field", (Expression<Func<BotConversationItemRow, object>>)(x => x.UserMessage));
        builder.AddComponentParameter(161, "Title", loc["UserMessage"].Value);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<BotConversationItemRow>>(163);
        builder.AddComponentParameter(164, "Field", (Expression<Func<BotConversationItemRow, object>>)(x => x.BotMessage));
        builder.AddComponentParameter(165, "Title", loc["BotMessage"].Value);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<BotConversationItemRow>>(167);
        builder.AddComponentParameter(168, "Field", (Expression<Func<BotConversationItemRow, object>>)(x => x.UsedPrompts));
        builder.AddComponentParameter(169, "Title", loc["Details"].Value);
        builder.AddComponentParameter(170, "ChildContent", (RenderFragment<BotConversationItemRow>)(context => linkBuilder =>
        {
            linkBuilder.OpenElement(171, "a");
            linkBuilder.AddAttribute(172, "href", "javascript:void(0)");
            // The lambda captures the row, so a click passes that row's Id along with the page's
            // OrgItemId to OnDetailsClick.
            linkBuilder.AddAttribute(173, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDetailsClick(OrgItemId, context.Id)));
            linkBuilder.AddContent(175, loc["Details"].Value);
            linkBuilder.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<BotConversationItemRow>>(177);
        builder.AddComponentParameter(178, "Field", (Expression<Func<BotConversationItemRow, object>>)(x => x.DateTime));
        builder.AddComponentParameter(179, "Title", loc["MessageDate"].Value);
        builder.CloseComponent();
    }

    /// <summary>
    /// A null value is ignored. If the new start is after the end, the end moves up to it. For
    /// example, with a range from the 10th to the 15th, choosing the 20th as the start gives a
    /// range from the 20th to the 20th.
    /// </summary>
    private void OnStartDateChanged(DateTime? obj)
    {
        if (obj == null) return;
        StartDate = obj.Value;
        if (StartDate > EndDate)
        {
            EndDate = StartDate;
        }
    }
    /// <summary>
    /// Mirror of OnStartDateChanged: a null value is ignored, and an end before the start pulls the
    /// start back to the same day.
    /// </summary>
    private void OnEndDateChanged(DateTime? obj)
    {
        if (obj == null) return;
        EndDate = obj.Value;
        if (EndDate < StartDate)
        {
            StartDate = EndDate;
        }
    }
    /// <summary>
    /// Reload makes the table call its PagedData delegate again, which reads a fresh Filter.
    /// </summary>
    private async Task FilterLog()
    {
        await Table.Reload();
    }
    /// <summary>
    /// Raises the overlay flag and renders before the download so the spinner appears. The flag is
    /// cleared in both the success and the error path, and the render that follows the
    /// EventCallback handler then removes the overlay.
    /// </summary>
    private async Task ExportLog()
    {
        try
        {
            _isLogExporting = true;
            StateHasChanged();
            await InvokeAsync(StateHasChanged);
            var file = await BotProxy.GetBotHistoryExcelData(Filter);
            // Each date is formatted as a month abbreviation, a two-digit day and a four-digit
            // year, joined with hyphens; the month name follows the current culture.
            var fileName = $"Telrivan-HistoryLog-{StartDate:MMMdd-yyyy}-{EndDate:MMMdd-yyyy}.xlsx";
            // CommonJS.SaveAs gets the file name and the data returned by the proxy.
            await CommonJS.SaveAs(fileName, file);

            _isLogExporting = false;
        }
        catch (Exception ex)
        {
            await JsHelper.ToastError(JS, ex.Message);
            _isLogExporting = false;
        }
    }
    /// <summary>
    /// Loads the details for one history row into _details. It renders first so the dialog content
    /// gets the new details, then opens the dialog; any failure is shown as an error toast.
    /// </summary>
    private async void OnDetailsClick(int orgItemId, int id)
    {
        try
        {
            _details = await BotProxy.GetBotHistoryDetails(orgItemId, id);
            StateHasChanged();
            await _modalDialog.OpenDialog();
        }
        catch (Exception ex)
        {
            await JsHelper.ToastError(JS, ex.Message);
        }
    }
    /// <summary>
    /// The two loads run one after the other, owner first and then settings; until the second one
    /// finishes, _model stays null and the page shows its spinner.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _userId = await PackageProxy.GetPackageOwner(PackageId);
        _model = await BotProxy.GetBotSettings(OrgItemId, AccountId);
        await base.OnInitializedAsync();
    }
    /// <summary>
    /// Sends both flags for this org item and account in one call. The spinner handle is disposed
    /// by await using when the try block exits, on success or on an exception, and the outcome is
    /// shown as a success or error toast.
    /// </summary>
    private async Task HandleSubmit()
    {
        try
        {
            await using var spinner = await JsHelper.ShowSpinner(JS);

            await BotProxy.UpdateBotUserAdminRole(OrgItemId, AccountId, _model.IsBotAdminEnabled, _model.IsBotDebugEnabled);

            await JsHelper.ToastSuccess(JS);
        }
        catch (Exception ex)
        {
            await JsHelper.ToastError(JS, ex.Message);
        }
    }
    /// <summary>
    /// Injected services: the localizer for labels, CommonJS for file saving, the JS runtime for
    /// toasts and spinners, and the package and bot controllers the page loads and saves through.
    /// </summary>
    [Inject]
    IStringLocalizer<BotSettings> loc { get; set; }
    [Inject]
    CommonJS CommonJS { get; set; }
    [Inject]
    IJSRuntime JS { get; set; }
    [Inject]
    IPackageController PackageProxy { get; set; }
    [Inject]
    IBotSettingsController BotProxy { get; set; }
}

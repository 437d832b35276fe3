/*
 * Blazor page, reachable under two routes, for viewing and editing the email addresses of one
 * group, shown as a distribution list or a mail-enabled security group depending on the route. On
 * initialization it uses OrgItemId and Name from the query string to load the group, which
 * supplies the title and form model, and then its addresses. Adding, deleting and choosing the
 * primary address only change the in-memory EmailAddresses list and reload the table. Nothing is
 * sent until the form is submitted; the whole list is then written back in one controller call.
 * The render tree is built by hand, split into fragment methods that read and write the page's
 * shared fields.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Organization.EmailAddress;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.Components;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/distribution-lists/email-adresses")]
[Route("/organizations/exchange-online/mail-enabled-security-groups/email-adresses")]
public class EmailAddressTab : ComponentBase
{
    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; }

    [Inject]
    private IExchangeOnlineDistributionListsController ExchangeOnlineDistributionListsController { get; set; }

    [Parameter] [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter] [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter] [SupplyParameterFromQuery(Name = "name")]
    public string Name { get; set; }

    /// <summary>
    /// Two-way bound to the editor component: the EmailChanged callback below replaces this
    /// instance whenever the editor reports a new value.
    /// </summary>
    public OrgEmailAddress EmailAddress = new();
    /// <summary>
    /// Captured during rendering, so it is null until the first render completes; AddEmail does
    /// nothing while it is null.
    /// </summary>
    public EOEmailAdressEditor? _emailEditor;
    private bool _isLoading;
    private bool _showSpinner;
    private string _title = string.Empty;

    /// <summary>
    /// Captured only once the table has rendered, which requires EmailAddresses to be non-null, so
    /// callers reach it through the null-conditional operator.
    /// </summary>
    private ISimpleTable _table;
    /// <summary>
    /// Starts empty, so SetEmailPrimary warns and DeleteEmail removes nothing until the user
    /// selects rows.
    /// </summary>
    private ExchangeOnlineEmailAddressUi[] _selectedEmail = Array.Empty<ExchangeOnlineEmailAddressUi>();
    /// <summary>
    /// Read in RenderSubmitPanel and HandleSubmit to tell which submit button was pressed.
    /// </summary>
    private SubmitButtonsPanel _buttonsPanel;

    public List<ExchangeOnlineEmailAddressUi>? EmailAddresses { get; set; }
    public TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.EOAccount Model { get; set; } = new();
    public EventCallback<string> EmailChanged { get; set; }

    /// <summary>
    /// Evaluated on every render from the current URI, so the same component serves both routes
    /// without extra state.
    /// </summary>
    private Control PageControl
    {
        get
        {
            // Any URI path without "distribution-lists" falls through to the security-group control.
            // Both routes must keep their distinguishing path segment for this check to hold.
            if (new Uri(NavigationManager.Uri).AbsolutePath.Contains("distribution-lists"))
            {
                return Control.SpaceExchangeServer_EoDlistAddresses;
            }

            return Control.SpaceExchangeServer_EoMailEnabledSecurityGroupsAddresses;
        }
    }

    /// <summary>
    /// Uses the same path test as PageControl but returns the parent list control, used both for
    /// the read-access check and as the save-and-exit target.
    /// </summary>
    private Control AccessControl
    {
        get
        {
            if (new Uri(NavigationManager.Uri).AbsolutePath.Contains("distribution-lists"))
            {
                return Control.SpaceExchangeServer_EoDlists;
            }

            return Control.SpaceExchangeServer_EoMailEnabledSecurityGroups;
        }
    }

    /// <summary>
    /// Sequence numbers are hand-assigned and unique across this method and all fragment methods (0
    /// to 89), so that the renderer's diffing stays stable; new elements need unused numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", PageControl);
        builder.AddComponentParameter(2, "ShowSpinner", _showSpinner);
        builder.AddComponentParameter(3, "AccessControl", AccessControl);
        // Only read access is required to open the page; nothing here checks write access before
        // saving.
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderPageContent);
        builder.CloseComponent();
    }

    private void RenderPageContent(RenderTreeBuilder builder)
    {
        // _title is initialized to an empty string, so this heading is emitted even before a
        // display name is loaded, with empty text.
        if (_title != null)
        {
            builder.OpenElement(6, "h1");
            builder.AddAttribute(7, "class", "mb-3");
            builder.OpenElement(8, "strong");
            builder.AddContent(9, _title);
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenComponent<DListTabs>(10);
        builder.AddComponentParameter(11, "ActiveTab", DistributionListViewTab.EmailAddress);
        builder.AddComponentParameter(12, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(13, "PackageId", PackageId);
        builder.AddComponentParameter(14, "Name", Name);
        builder.CloseComponent();
        builder.AddMarkupContent(15, "\n    ");

        builder.OpenElement(16, "h2");
        builder.AddAttribute(17, "class", "mb-3 mt-3");
        builder.OpenElement(18, "strong");
        builder.AddContent(19, LocalizationHelper.Localize<EmailAddressTab>(this, "Title"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(20, "\n    ");

        builder.OpenComponent<EOEmailAdressEditor>(21);
        builder.AddComponentParameter(22, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(23, "ShowOnlyMosDomains", true);
        // The editor is restricted to MOS domains; its value flows back through EmailChanged, and
        // AddEmail reads it through the captured reference rather than through this field.
        builder.AddComponentParameter(24, "Email", EmailAddress);
        builder.AddComponentParameter(
            25,
            "EmailChanged",
            EventCallback.Factory.Create<OrgEmailAddress>(this, value => EmailAddress = value));
        builder.AddComponentReferenceCapture(26, value => _emailEditor = (EOEmailAdressEditor)value);
        builder.CloseComponent();
        builder.AddMarkupContent(27, "\n    ");

        builder.OpenComponent<Button>(28);
        builder.AddComponentParameter(29, "IconClass", "fas fa-plus");
        builder.AddComponentParameter(30, "OnClick", EventCallback.Factory.Create(this, AddEmail));
        builder.AddComponentParameter(31, "Class", "mb-3 mt-3");
        builder.AddAttribute(
            32,
            "ChildContent",
            (RenderFragment)(content => content.AddContent(33, LocalizationHelper.Localize<EmailAddressTab>(this, "CreateMailbox"))));
        builder.CloseComponent();

        // EmailAddresses stays null when Name is missing or loading failed, so in those cases the
        // table panel and the total are not rendered at all.
        if (EmailAddresses != null)
        {
            builder.OpenComponent<CollapsedPanel>(34);
            builder.AddAttribute(
                35,
                "Header",
                (RenderFragment)(header => header.AddContent(36, LocalizationHelper.Localize<EmailAddressTab>(this, "TitleTable"))));
            builder.AddAttribute(37, "Body", (RenderFragment)RenderEmailTable);
            builder.CloseComponent();
        }

        builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(80);
        builder.AddComponentParameter(81, "Model", Model);
        builder.AddComponentParameter(82, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
        // The form's context is not used; the child content always renders the submit panel, and a
        // valid submit runs HandleSubmit against the loaded Model.
        builder.AddAttribute(83, "ChildContent", (RenderFragment<EditContext>)(context => RenderSubmitPanel));
        builder.CloseComponent();
    }

    private void RenderEmailTable(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<ExchangeOnlineEmailAddressUi>>(38);
        builder.AddComponentParameter(
            39,
            "Data",
            new Func<Task<ExchangeOnlineEmailAddressUi[]>>(() => SimpleTableDataHelper.ForSimpleTable(EmailAddresses!.ToArray())));
        builder.AddComponentParameter(40, "ShowColumnVisibility", false);
        builder.AddComponentParameter(41, "ShowInPanel", false);
        builder.AddComponentParameter(42, "ShowPager", false);
        builder.AddComponentParameter(43, "ShowPageSize", false);
        // Selection changes flow into _selectedEmail through OnTableSelectionChanged, and the
        // action buttons read that field.
        builder.AddComponentParameter(44, "Selectable", true);
        builder.AddComponentParameter(
            45,
            "OnSelectedChanged",
            EventCallback.Factory.Create<ExchangeOnlineEmailAddressUi[]>(this, OnTableSelectionChanged));
        builder.AddAttribute(46, "ActionsBar", (RenderFragment)RenderTableActions);
        builder.AddAttribute(58, "Columns", (RenderFragment)RenderTableColumns);
        builder.AddComponentReferenceCapture(73, value => _table = (SimpleTable<ExchangeOnlineEmailAddressUi>)value);
        builder.CloseComponent();
        builder.AddMarkupContent(74, "\n                ");

        builder.OpenElement(75, "span");
        builder.OpenElement(76, "strong");
        builder.AddContent(77, LocalizationHelper.Localize<EmailAddressTab>(this, "Total"));
        builder.CloseElement();
        builder.AddContent(78, " ");
        // The count is taken from the list at render time, so it changes only after
        // StateHasChanged or another re-render follows an edit.
        builder.AddContent(79, EmailAddresses!.Count);
        builder.CloseElement();
    }

    private void RenderTableActions(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(47);
        builder.AddComponentParameter(48, "IconClass", "fas fa-check");
        // SetEmailPrimary and DeleteEmail both act only on the rows currently selected in this
        // table.
        builder.AddComponentParameter(49, "OnClick", EventCallback.Factory.Create(this, SetEmailPrimary));
        builder.AddAttribute(
            50,
            "ChildContent",
            (RenderFragment)(content => content.AddContent(51, LocalizationHelper.Localize<EmailAddressTab>(this, "SetPrimary"))));
        builder.CloseComponent();
        builder.AddMarkupContent(52, "\n                        ");

        builder.OpenComponent<Button>(53);
        builder.AddComponentParameter(54, "IconClass", "fas fa-plus");
        builder.AddComponentParameter(55, "OnClick", EventCallback.Factory.Create(this, DeleteEmail));
        builder.AddAttribute(
            56,
            "ChildContent",
            (RenderFragment)(content => content.AddContent(57, LocalizationHelper.Localize<EmailAddressTab>(this, "DeleteSelected"))));
        builder.CloseComponent();
    }

    private void RenderTableColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<ExchangeOnlineEmailAddressUi>>(59);
        builder.AddComponentParameter(60, "Class", "user-select-none");
        builder.AddComponentParameter(61, "Width", (int?)29);
        builder.AddComponentParameter(62, "WidthUnit", SizeUnit.Percent);
        builder.AddComponentParameter(63, "Field", "EmailAddress");
        builder.AddComponentParameter(
            64,
            "ChildContent",
            (RenderFragment<ExchangeOnlineEmailAddressUi>)(context => cell =>
            {
                if (context != null)
                {
                    cell.AddContent(65, context.EmailAddress);
                }
            }));
        builder.CloseComponent();
        builder.AddMarkupContent(66, "\n                            ");

        builder.OpenComponent<SimpleColumn<ExchangeOnlineEmailAddressUi>>(67);
        builder.AddComponentParameter(68, "Width", (int?)29);
        builder.AddComponentParameter(69, "WidthUnit", SizeUnit.Percent);
        builder.AddComponentParameter(70, "Field", "IsPrimary");
        builder.AddComponentParameter(
            71,
            "ChildContent",
            (RenderFragment<ExchangeOnlineEmailAddressUi>)(context => cell =>
            {
                // Only rows flagged as primary get the icon; all other rows render an empty cell.
                if (context != null && context.IsPrimary)
                {
                    cell.AddMarkupContent(72, "<i class=\"fal fa-info-circle\"></i>");
                }
            }));
        builder.CloseComponent();
    }

    private void RenderSubmitPanel(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SubmitButtonsPanel>(84);
        builder.AddComponentParameter(85, "ShowSaveButton", true);
        builder.AddComponentParameter(86, "ShowSaveAndExitButton", true);
        // Because of the short-circuit, _buttonsPanel is read only while _isLoading is true; by
        // then a submit has happened, so the reference was captured on an earlier render.
        builder.AddComponentParameter(87, "IsSaveAndExitLoading", _isLoading && _buttonsPanel.IsSaveAndExitSubmit);
        builder.AddComponentParameter(88, "IsSaveLoading", _isLoading && !_buttonsPanel.IsSaveAndExitSubmit);
        builder.AddComponentReferenceCapture(89, value => _buttonsPanel = (SubmitButtonsPanel)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// The spinner is shown for the whole load, and the finally block clears it whether or not a
    /// call fails.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _showSpinner = true;
        try
        {
            // Without a Name query value nothing is loaded: Model stays a new empty account and
            // EmailAddresses stays null.
            if (Name is not null)
            {
                // The group is fetched first so the heading can show its display name; a failure
                // here toasts the error and skips the address load.
                var result = await ExchangeOnlineDistributionListsController.GetDistributionGroup(OrgItemId, Name);
                Model = result;

                if (Model?.DisplayName is not null)
                {
                    _title = Model.DisplayName;
                }


                EmailAddresses = await ExchangeOnlineDistributionListsController.GetExchangeOnlineEmailAdresses(
                                     OrgItemId,
                                     Name);
            }
        }

        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _showSpinner = false;
        }

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Appends the editor's current address as a non-primary entry to the in-memory list only; the
    /// server is updated only when the form is submitted.
    /// </summary>
    private void AddEmail()
    {
        if (_emailEditor != null)
        {
            // If EmailAddresses is null the add is silently skipped, although the editor is still
            // cleared below.
            EmailAddresses?.Add(new ExchangeOnlineEmailAddressUi
            {
                EmailAddress = _emailEditor.Email.Email,
                IsPrimary = false,
            });
            // The Email value has already been copied into the new entry at this point, so
            // resetting the editor afterwards does not affect the added row.
            _table?.Reload(true);
            _emailEditor.Email.AccountName = string.Empty;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Requires exactly one selected row; with zero or several it only shows a warning and changes
    /// nothing.
    /// </summary>
    private async void SetEmailPrimary()
    {
        if (_selectedEmail.Length != 1)
        {
            await JsHelper.ToastWarning(JS, LocalizationHelper.Localize<EmailAddressTab>(this, "WarningSetPrimary"));
        }
        else
        {
            if (EmailAddresses is not null && EmailAddresses.Count > 0)
            {
                // Every entry is first cleared and then the selected one is set, so at most one
                // address is primary afterwards. Example: with A primary and C selected among A, B
                // and C, the loop leaves only C primary.
                foreach (var item in EmailAddresses)
                {
                    item.IsPrimary = false;
                    // Membership is tested with Contains on the selection array, so the match
                    // depends on the type's equality between list entries and the rows the table
                    // reported as selected.
                    if (_selectedEmail.Contains(item))
                    {
                        item.IsPrimary = true;
                    }
                }
            }

            _table?.Reload(true);
        }
    }

    /// <summary>
    /// Removes the selected addresses from the in-memory list, but refuses the whole deletion if
    /// any selected row is the primary address.
    /// </summary>
    private async void DeleteEmail()
    {
        List<ExchangeOnlineEmailAddressUi> newListemail = new List<ExchangeOnlineEmailAddressUi>();
        // Example: with A primary, selecting A and B shows the warning and removes neither, while
        // selecting B and C leaves only A.
        if (_selectedEmail.Any(x => x.IsPrimary))
        {
            await JsHelper.ToastWarning(
                JS,
                LocalizationHelper.Localize<EmailAddressTab>(this, "WarningDeletePrimary"));
            return;
        }

        // After the check above, every selected item is non-primary, so this loop copies the whole
        // selection.
        foreach (var item in _selectedEmail)
        {
            if (item.IsPrimary == false)
            {
                newListemail.Add(item);
            }
        }

        if (EmailAddresses is not null && EmailAddresses.Count > 0)
        {
            // A new list is assigned instead of removing in place; the table's Data delegate reads
            // the field again, so the reload sees the shortened list.
            EmailAddresses = EmailAddresses.Where(item => !newListemail.Contains(item)).ToList();
        }

        _table?.Reload(true);
        StateHasChanged();
    }

    /// <summary>
    /// The table calls this with its full current selection, replacing the previous array rather
    /// than merging into it.
    /// </summary>
    private void OnTableSelectionChanged(ExchangeOnlineEmailAddressUi[] selectedItems)
    {
        _selectedEmail = selectedItems;
    }

    /// <summary>
    /// Sends the complete address list, including which one is primary, in a single call;
    /// save-and-exit then navigates back to the parent list page.
    /// </summary>
    private async Task HandleSubmit()
    {
        _isLoading = true;
        try
        {
            // When the addresses or Name were never loaded, no save call is made, but
            // save-and-exit still navigates below.
            if (EmailAddresses is not null && Name is not null)
            {
                await ExchangeOnlineDistributionListsController.SetDistributionGroupEmailAddresses(
                    OrgItemId,
                    Name,
                    EmailAddresses.ToArray());
                await JsHelper.ToastSuccess(JS);
            }

            // Navigation is reached only if the save did not throw; an exception skips it and
            // leaves the user on the page with an error toast.
            if (_buttonsPanel.IsSaveAndExitSubmit)
            {
                NavigationManager.NavigateTo(UrlInfo.BuildUrl(AccessControl, null, PackageId, OrgItemId));
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            // Clearing the flag here ends the loading state of whichever button was pressed, on
            // success or failure.
            _isLoading = false;
        }
    }
}

/*
 * Blazor page that creates a dynamic distribution group for one organization, with its UI built in
 * code in BuildRenderTree. On initialization it sets account options, builds the rule dropdown
 * items and loads menu defaults, so PackageId is filled when the query string lacks it. The form
 * binds directly to the single _model instance. The members panel combines a radio choice with
 * five recipient checkboxes, and the rules panel moves attributes out of the dropdown into visible
 * editors and back again on delete. A valid submit runs Create, which checks the recipient choice,
 * runs CreateAsync through the cascaded BackgroundActions, and goes to the list page only when
 * that completes without throwing.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Client.Shared.Organization.EmailAddress;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using PortalEditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DynamicDistributionList.Add;

/// <summary>
/// The route has no segments, so the organization and package come only from the query string
/// parameters below. Authorize keeps unauthenticated users off the page.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/dynamic-distribution-list/add")]
public class Index : ComponentBase
{
    #region Injects

    /// <summary>
    /// Used for the spinner in CreateAsync and for the error toast shown when initialization fails.
    /// </summary>
    [Inject]
    protected IJSRuntime JS { get; set; }

    [Inject]
    private IconsService Icon { get; set; }

    /// <summary>
    /// Its Defaults value is awaited in InitDefaultsAsync to supply a PackageId when the query
    /// string has none.
    /// </summary>
    [Inject]
    private MenuSingleton Menu { get; set; }

    /// <summary>
    /// CreateAsync calls its Create with OrgItemId and the filled model. Any exception it throws
    /// surfaces through BackgroundActions.
    /// </summary>
    [Inject]
    protected IExchangeServerDynamicDistributionListsController DynamicDistributionListsController { get; set; }

    [Inject]
    protected NavigationManager NavigationManager { get; set; }

    /// <summary>
    /// Localizes the dropdown labels, keyed by the enum member names, and the None recipient text
    /// in GetIncludeRecipientsValue.
    /// </summary>
    [Inject]
    private IStringLocalizer<DynamicDistributionGroupUi> LocDD { get; set; }

    #endregion Injects

    #region Parameters

    /// <summary>
    /// Read from the orgItemId query value. Because the type is int, a missing value leaves it at
    /// 0, and that 0 is then passed to the editors, the selector, the controller call and the list
    /// URL.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    /// <summary>
    /// Nullable so that InitDefaultsAsync can tell a missing packageId apart from a supplied one
    /// and fill it from the menu defaults only when it is absent.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int? PackageId { get; set; }
    #endregion Parameters

    #region Cascading Parameters

    /// <summary>
    /// Supplied by an ancestor component. Create relies on it being present to run CreateAsync with
    /// a localized action name and success message.
    /// </summary>
    [CascadingParameter]
    private BackgroundActions BackgroundActions { get; set; }

    #endregion Cascading Parameters

    #region Properties

    /// <summary>
    /// Set once in InitDefaultsAsync. Only its PackageId is read in this component.
    /// </summary>
    private MenuDefaults _menuDefaults;
    /// <summary>
    /// One instance for the page's lifetime. The edit form validates it, the input callbacks write
    /// into it, DeleteCondition clears fields in it, and CreateAsync completes it and sends it.
    /// </summary>
    private readonly DynamicDistributionGroupUi _model = new();
    /// <summary>
    /// Assigned by the reference capture in RenderFormFields after the panel first renders.
    /// CreateAsync reads it, which only happens after the form has rendered.
    /// </summary>
    private SubmitButtonsPanel _submitButtonsPanel;
    /// <summary>
    /// These five flags back the recipient checkboxes. GetCheckedCustomRecipientTypes turns them
    /// into recipient types, and EnableIncludedRecipients resets them all to false when the choice
    /// is not Selected.
    /// </summary>
    private bool _isMailboxUsers;
    private bool _IsResources = false;
    private bool _isMailContacts = false;
    private bool _isMailGroups = false;
    private bool _isMailUsers = false;
    /// <summary>
    /// Starts true, so the checkboxes are disabled until the radio choice is switched to Selected.
    /// </summary>
    private bool _isDisabledIncludedRecipients = true;
    /// <summary>
    /// The radio selection. Only its All and Selected values are tested in Create and
    /// GetIncludeRecipientsValue.
    /// </summary>
    private DynamicDistributionGroupIncludedRecipients _dynamicDistributionGroupIncludedRecipients;
    /// <summary>
    /// Built once by InitDefaultMessages and handed to the MessageBox in the members panel.
    /// </summary>
    private MessageBoxMessage[] _defaultMessages;
    /// <summary>
    /// Set by Create when Selected has no checked type, and cleared on every radio change so the
    /// warning disappears once the user reacts.
    /// </summary>
    private bool _isMessageBoxVisble = false;
    /// <summary>
    /// The current manager selection fed back into the account selector. OnUsersChanged replaces it
    /// and never leaves it null.
    /// </summary>
    private ExchangeAccountRow[] _accounts = Array.Empty<ExchangeAccountRow>();
    /// <summary>
    /// Limits the manager selector to user accounts.
    /// </summary>
    private readonly ExchangeAccountType[] _accountTypes = [ExchangeAccountType.User];
    /// <summary>
    /// OnInitializedAsync replaces this default with mailboxes enabled and distribution lists
    /// disabled.
    /// </summary>
    private EOAccountOptions Options { get; set; } = new EOAccountOptions();
    /// <summary>
    /// The dropdown's bound value. ConditionalAttributesChanged resets it to NONE after each pick,
    /// so the dropdown returns to its default label.
    /// </summary>
    private DynamicDistributionGroupConditionalAttributes _attributes;
    /// <summary>
    /// There is one visibility flag per rule attribute. A true flag makes RenderMembersRulesBody
    /// draw that attribute's editor. ConditionalAttributesChanged sets the flag, and
    /// DeleteCondition clears it together with the model value.
    /// </summary>
    private bool _isCompnayConditionalVisible;
    private bool _isStateAndProvinceConditionalVisible;
    private bool _isDepartmentConditionalVisible;
    private bool _isAttribute1ConditionalVisible;
    private bool _isAttribute2ConditionalVisible;
    private bool _isAttribute3ConditionalVisible;
    private bool _isAttribute4ConditionalVisible;
    private bool _isAttribute5ConditionalVisible;
    private bool _isAttribute6ConditionalVisible;
    private bool _isAttribute7ConditionalVisible;
    private bool _isAttribute8ConditionalVisible;
    private bool _isAttribute9ConditionalVisible;
    private bool _isAttribute10ConditionalVisible;
    private bool _isAttribute11ConditionalVisible;
    private bool _isAttribute12ConditionalVisible;
    private bool _isAttribute13ConditionalVisible;
    private bool _isAttribute14ConditionalVisible;
    private bool _isAttribute15ConditionalVisible;
    /// <summary>
    /// DropDownEnum fills it with NONE plus all 18 attributes, 19 items. Picking an attribute
    /// removes its entry, and deleting its rule appends the entry again, so an attribute is offered
    /// only while its editor is hidden.
    /// </summary>
    private DropdownSelectorItem<DynamicDistributionGroupConditionalAttributes>[] ConditionalAttributesList { get; set; }
    /// <summary>
    /// Read through IsLoading. Writes straight to the field, as in OnInitializedAsync and
    /// CreateAsync, do not trigger a render by themselves.
    /// </summary>
    private bool _isLoading;

    #endregion Properties

    #region Initialize

    /// <summary>
    /// The steps run in this order: set options, mark not loading and request a render, build the
    /// dropdown items, then await the menu defaults. Any exception from these steps is reported as
    /// a toast and the page stays open, in which case PackageId may remain null.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            Options = GetOptions(false, true);
           
            _isLoading = false;
            StateHasChanged();
            DropDownEnum();
            await InitDefaultsAsync();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    #endregion Initialize

    #region Events

    /// <summary>
    /// Handles the single-select manager picker. Because Multiple is false, only the first row's
    /// AccountName is written to ManagedBy.
    /// </summary>
    private void OnUsersChanged(ExchangeAccountRow[] selection)
    {
        _accounts = selection ?? Array.Empty<ExchangeAccountRow>();

        // A null or empty selection empties the selector and clears ManagedBy in the model.
        if (selection is not null && selection.Any())
        {
            _model.ManagedBy = selection[0].AccountName;
        }
        else
        {
            _model.ManagedBy = null;
        }
    }

    #endregion Events

    /// <summary>
    /// Builds the full rule list in a fixed order: NONE, Company, Department, StateOrProvince, then
    /// CustomAttribute1 to 15. Each label is looked up in LocDD under the enum member name. It runs
    /// once at initialization. Later changes replace the array instead of editing it.
    /// </summary>
    private void DropDownEnum()
    {
        ConditionalAttributesList =
        [
            new DropdownSelectorItem<DynamicDistributionGroupConditionalAttributes>(DynamicDistributionGroupConditionalAttributes.NONE, LocDD[DynamicDistributionGroupConditionalAttributes.NONE.ToString()]),
            new DropdownSelectorItem<DynamicDistributionGroupConditionalAttributes>(DynamicDistributionGroupConditionalAttributes.Company, LocDD[DynamicDistributionGroupConditionalAttributes.Company.ToString()]),
            new DropdownSelectorItem<DynamicDistributionGroupConditionalAttributes>(DynamicDistributionGroupConditionalAttributes.Department, LocDD[DynamicDistributionGroupConditionalAttributes.Department.ToString()]),
            new DropdownSelectorItem<DynamicDistributionGroupConditionalAttributes>(DynamicDistributionGroupConditionalAttributes.StateOrProvince, LocDD[DynamicDistributionGroupConditionalAttributes.StateOrProvince.ToString()]),
            new DropdownSelectorItem<DynamicDistributionGroupConditionalAttributes>(DynamicDistributionGroupConditionalAttributes.CustomAttribute1, LocDD[DynamicDistributionGroupConditionalAttributes.CustomAttribute1.ToString()]),
            new DropdownSelectorItem<DynamicDistributionGroupConditionalAttributes>(DynamicDistributionGroupConditionalAttributes.CustomAttribute2, LocDD[DynamicDistributionGroupConditionalAttributes.CustomAttribute2.ToString()]),
            new DropdownSelectorItem<DynamicDistributionGroupConditionalAttributes>(DynamicDistributionGroupConditionalAttributes.CustomAttribute3, LocDD[DynamicDistributionGroupConditionalAttributes.CustomAttribute3.ToString()]),
            new DropdownSelectorItem<DynamicDistributionGroupConditionalAttributes>(DynamicDistributionGroupConditionalAttributes.CustomAttribute4, LocDD[DynamicDistributionGroupConditionalAttributes.CustomAttribute4.ToString()]),
            new DropdownSelectorItem<DynamicDistributionGroupConditionalAttributes>(DynamicDistributionGroupConditionalAttributes.CustomAttribute5, LocDD[DynamicDistributionGroupConditionalAttributes.CustomAttribute5.ToString()]),
            new DropdownSelectorItem<DynamicDistributionGroupConditionalAttributes>(DynamicDistributionGroupConditionalAttributes.CustomAttribute6, LocDD[DynamicDistributionGroupConditionalAttributes.CustomAttribute6.ToString()]),
            new DropdownSelectorItem<DynamicDistributionGroupConditionalAttributes>(DynamicDistributionGroupConditionalAttributes.CustomAttribute7, LocDD[DynamicDistributionGroupConditionalAttributes.CustomAttribute7.ToString()]),
            new DropdownSelectorItem<DynamicDistributionGroupConditionalAttributes>(DynamicDistributionGroupConditionalAttributes.CustomAttribute8, LocDD[DynamicDistributionGroupConditionalAttributes.CustomAttribute8.ToString()]),
            new DropdownSelectorItem<DynamicDistributionGroupConditionalAttributes>(DynamicDistributionGroupConditionalAttributes.CustomAttribute9, LocDD[DynamicDistributionGroupConditionalAttributes.CustomAttribute9.ToString()]),
            new DropdownSelectorItem<DynamicDistributionGroupConditionalAttributes>(DynamicDistributionGroupConditionalAttributes.CustomAttribute10, LocDD[DynamicDistributionGroupConditionalAttributes.CustomAttribute10.ToString()]),
            new DropdownSelectorItem<DynamicDistributionGroupConditionalAttributes>(DynamicDistributionGroupConditionalAttributes.CustomAttribute11, LocDD[DynamicDistributionGroupConditionalAttributes.CustomAttribute11.ToString()]),
            new DropdownSelectorItem<DynamicDistributionGroupConditionalAttributes>(DynamicDistributionGroupConditionalAttributes.CustomAttribute12, LocDD[DynamicDistributionGroupConditionalAttributes.CustomAttribute12.ToString()]),
            new DropdownSelectorItem<DynamicDistributionGroupConditionalAttributes>(DynamicDistributionGroupConditionalAttributes.CustomAttribute13, LocDD[DynamicDistributionGroupConditionalAttributes.CustomAttribute13.ToString()]),
            new DropdownSelectorItem<DynamicDistributionGroupConditionalAttributes>(DynamicDistributionGroupConditionalAttributes.CustomAttribute14, LocDD[DynamicDistributionGroupConditionalAttributes.CustomAttribute14.ToString()]),
            new DropdownSelectorItem<DynamicDistributionGroupConditionalAttributes>(DynamicDistributionGroupConditionalAttributes.CustomAttribute15, LocDD[DynamicDistributionGroupConditionalAttributes.CustomAttribute15.ToString()]),
        ];
    }

    /// <summary>
    /// Returns a fresh options object, so Options is never shared with another instance.
    /// </summary>
    private EOAccountOptions GetOptions(bool distributionListsEnabled, bool mailboxesEnabled) => new()
    {
        DistributionLists = distributionListsEnabled,
        Mailboxes = mailboxesEnabled
    };

    /// <summary>
    /// The messages are built before the await, so they exist even if loading the menu defaults
    /// fails.
    /// </summary>
    private async Task InitDefaultsAsync()
    {
        InitDefaultMessages();
        _menuDefaults = await Menu.Defaults.Value;

        // A packageId from the query string takes precedence. For example, packageId=5 stays 5,
        // and only a missing value takes the menu default.
        if (!PackageId.HasValue)
            PackageId = _menuDefaults.PackageId;
    }

    /// <summary>
    /// Builds the list page URL from the list control with the current PackageId and OrgItemId, so
    /// it reflects any default filled in during initialization.
    /// </summary>
    private void NavigateToListPage()
    {
        string url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_DynamicDistributionLists, default, PackageId, OrgItemId);
        NavigationManager.NavigateTo(url);
    }

    /// <summary>
    /// Runs only after DataAnnotations validation has passed, because the form wires it to
    /// OnValidSubmit.
    /// </summary>
    private async Task Create()
    {
        // Example: with Selected chosen and all five boxes unticked, the warning is shown and the
        // method returns before any request is sent. The All choice skips this check.
        if (_dynamicDistributionGroupIncludedRecipients == DynamicDistributionGroupIncludedRecipients.Selected && GetCheckedCustomRecipientTypes().Count == 0)
        {
            _isMessageBoxVisble = true;
            return;
        }

        // Both strings are resolved before the action starts and handed to BackgroundActions for
        // its progress and success notices.
        string actionName = LocalizationHelper.Localize<Index>(this, "CreateDDL");
        string successMessage = LocalizationHelper.Localize<Index>(this, "CreateDDLSuccess");

        try
        {
            await BackgroundActions.RunActionAsync(CreateAsync, actionName, successMessage);
        }
        catch (Exception)
        {
            // The background action has already shown the error as a toast.
            return;
        }

        // Navigation follows the awaited background action. The page returns to the overview only
        // when that action succeeds.
        NavigateToListPage();
    }

    /// <summary>
    /// Leaves the page without saving. The model is discarded together with the component.
    /// </summary>
    private void Cancel()
    {
        NavigateToListPage();
    }

    /// <summary>
    /// A single Info message whose text comes from the RecipientTypeMessage key. MessageBox shows
    /// it when _isMessageBoxVisble is true.
    /// </summary>
    private void InitDefaultMessages()
    {
        _defaultMessages =
        [
            new()
            {
            Message = LocalizationHelper.Localize<Index>(this, "RecipientTypeMessage"),
            Type = MessageBoxType.Info,
            Exception= new InvalidOperationException("Invalid operation")
        },
        ];
    }

    /// <summary>
    /// This is the work unit that BackgroundActions runs. It finishes the model and calls the
    /// controller, and any exception propagates out of the finally block to the caller.
    /// </summary>
    private async Task CreateAsync()
    {
        try
        {
            // The await using declaration disposes the spinner when the try block ends, on success
            // or on exception, before the finally block runs.
            await using var spinner = await JsHelper.ShowSpinner(JS);

            // The loading state follows whether the panel reports a save-and-exit submit. Writing
            // the field directly here does not re-render.
            _isLoading = _submitButtonsPanel.IsSaveAndExitSubmit;
            // Turns the radio choice and the checkboxes into the string the model carries. See
            // GetIncludeRecipientsValue.
            _model.IncludedRecipients = GetIncludeRecipientsValue();
            // The group's Name is copied from DisplayName, and Id is cleared so the request
            // describes a new group.
            _model.Name = _model.DisplayName;
            _model.Id = null;
            await DynamicDistributionListsController.Create(OrgItemId, _model);
        }
        finally
        {
            // Uses the property setter, so the cleared loading state is rendered even when Create
            // threw.
            IsLoading = false;
        }
    }

    /// <summary>
    /// Example: with All chosen, the result is "All". With Selected chosen and MailboxUsers and
    /// MailContacts ticked, the result is "Mailbox,MailContact".
    /// </summary>
    private string GetIncludeRecipientsValue()
    {
        if (_dynamicDistributionGroupIncludedRecipients == DynamicDistributionGroupIncludedRecipients.All)
        {
            return DynamicDistributionGroupRecipientsType.All.ToString();
        }

        List<DynamicDistributionGroupRecipientsType> types = GetCheckedCustomRecipientTypes();

        if (types.Count == 0)
        {
            // When the choice is not All and nothing is ticked, the localized text stored under
            // the None key is returned instead of an enum name.
            return LocDD[DynamicDistributionGroupRecipientsType.None.ToString()];
        }

        // Joins the enum names with commas and no spaces, in the order
        // GetCheckedCustomRecipientTypes produces.
        return string.Join(",", types.Select(x => x.ToString()));
    }

    /// <summary>
    /// The order is fixed: Mailbox, MailUser, Resources, MailContact, MailUniversalSecurityGroup.
    /// This differs from the checkbox order on screen, where MailUsers comes last, so the joined
    /// string does not follow the visual order.
    /// </summary>
    private List<DynamicDistributionGroupRecipientsType> GetCheckedCustomRecipientTypes()
    {
        List<DynamicDistributionGroupRecipientsType> types = [];

        if (_isMailboxUsers)
        {
            types.Add(DynamicDistributionGroupRecipientsType.Mailbox);
        }

        if (_isMailUsers)
        {
            types.Add(DynamicDistributionGroupRecipientsType.MailUser);
        }

        if (_IsResources)
        {
            types.Add(DynamicDistributionGroupRecipientsType.Resources);
        }

        if (_isMailContacts)
        {
            types.Add(DynamicDistributionGroupRecipientsType.MailContact);
        }

        if (_isMailGroups)
        {
            types.Add(DynamicDistributionGroupRecipientsType.MailUniversalSecurityGroup);
        }

        return types;
    }

    /// <summary>
    /// Forwards only the email text from the principal name editor to this component's EmailChanged
    /// callback. PrimaryEmailAddress is updated separately by UserPrincipalNameChanged.
    /// </summary>
    private void OnEmailChanged(OrgEmailAddress orgEmail)
    {
        EmailChanged.InvokeAsync(orgEmail.Email);
    }

    [Parameter]
    public EventCallback<string> EmailChanged { get; set; }

    /// <summary>
    /// The setter requests a render, so assigning through the property refreshes the page spinner
    /// and the save-and-exit loading state together.
    /// </summary>
    private bool IsLoading
    {
        get => _isLoading;
        set
        {
            _isLoading = value;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Bound to the radio buttons. Choosing Selected enables the checkboxes. Any other choice
    /// disables them and unticks all five, so GetCheckedCustomRecipientTypes later returns an empty
    /// list. The warning is hidden in both cases.
    /// </summary>
    private void EnableIncludedRecipients(DynamicDistributionGroupIncludedRecipients value)
    {
        _isMessageBoxVisble = false;
        _dynamicDistributionGroupIncludedRecipients = value;
        if (value == DynamicDistributionGroupIncludedRecipients.Selected)
        {
            _isDisabledIncludedRecipients = false; ;
            return;
        }
        _isDisabledIncludedRecipients = true ;
        _isMailboxUsers = false ;
        _IsResources = false ;
        _isMailContacts = false ;
        _isMailGroups = false ;
        _isMailUsers = false ;
    }

    /// <summary>
    /// Reverses ConditionalAttributesChanged for one attribute. The entry goes back into the
    /// dropdown, the model value is set to an empty string so text typed before the deletion is not
    /// sent by Create, and the editor is hidden.
    /// </summary>
    private void DeleteCondition(DynamicDistributionGroupConditionalAttributes attribute)
    {
        // A new array is created with the entry appended at the end. For example, deleting Company
        // puts Company after CustomAttribute15 instead of in its original place.
        ConditionalAttributesList = [.. ConditionalAttributesList, new(attribute, LocDD[attribute.ToString()])];
        switch (attribute)
        {
            case DynamicDistributionGroupConditionalAttributes.Company:
                _model.ConditionalCompany = string.Empty;
                _isCompnayConditionalVisible = false;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute1:
                _model.ConditionalCustomAttribute1 = string.Empty;
                _isAttribute1ConditionalVisible = false;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute2:
                _model.ConditionalCustomAttribute2 = string.Empty;
                _isAttribute2ConditionalVisible = false;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute3:
                _model.ConditionalCustomAttribute3 = string.Empty;
                _isAttribute3ConditionalVisible = false;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute4:
                _model.ConditionalCustomAttribute4 = string.Empty;
                _isAttribute4ConditionalVisible = false;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute5:
                _model.ConditionalCustomAttribute5 = string.Empty;
                _isAttribute5ConditionalVisible = false;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute6:
                _model.ConditionalCustomAttribute6 = string.Empty;
                _isAttribute6ConditionalVisible = false;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute7:
                _model.ConditionalCustomAttribute7 = string.Empty;
                _isAttribute7ConditionalVisible = false;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute8:
                _model.ConditionalCustomAttribute8 = string.Empty;
                _isAttribute8ConditionalVisible = false;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute9:
                _model.ConditionalCustomAttribute9 = string.Empty;
                _isAttribute9ConditionalVisible = false;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute10:
                _model.ConditionalCustomAttribute10 = string.Empty;
                _isAttribute10ConditionalVisible = false;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute11:
                _model.ConditionalCustomAttribute11 = string.Empty;
                _isAttribute11ConditionalVisible = false;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute12:
                _model.ConditionalCustomAttribute12 = string.Empty;
                _isAttribute12ConditionalVisible = false;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute13:
                _model.ConditionalCustomAttribute13 = string.Empty;
                _isAttribute13ConditionalVisible = false;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute14:
                _model.ConditionalCustomAttribute14 = string.Empty;
                _isAttribute14ConditionalVisible = false;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute15:
                _model.ConditionalCustomAttribute15 = string.Empty;
                _isAttribute15ConditionalVisible = false;
                break;
            case DynamicDistributionGroupConditionalAttributes.Department:
                _model.ConditionalDepartment = string.Empty;
                _isDepartmentConditionalVisible = false;
                break;
            case DynamicDistributionGroupConditionalAttributes.StateOrProvince:
                _model.ConditionalStateOrProvince = string.Empty;
                _isStateAndProvinceConditionalVisible = false;
                break;
        }
    }

    /// <summary>
    /// Runs when a dropdown item is picked. It removes that item so the same rule cannot be added
    /// twice, resets the selection, and shows the matching editor. An attribute with no case, such
    /// as NONE, shows no editor.
    /// </summary>
    private void ConditionalAttributesChanged(DynamicDistributionGroupConditionalAttributes selectedValue)
    {
        ConditionalAttributesList = ConditionalAttributesList.Where(x => x.Key != selectedValue).ToArray();
        _attributes = DynamicDistributionGroupConditionalAttributes.NONE;
        // Requests a render after the list and selection change. The visibility flag is set
        // afterwards, and the render that follows the event callback picks it up.
        StateHasChanged();
        switch (selectedValue)
        {
            case DynamicDistributionGroupConditionalAttributes.Company:
                _isCompnayConditionalVisible = true;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute1:
                _isAttribute1ConditionalVisible = true;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute2:
                _isAttribute2ConditionalVisible = true;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute3:
                _isAttribute3ConditionalVisible = true;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute4:
                _isAttribute4ConditionalVisible = true;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute5:
                _isAttribute5ConditionalVisible = true;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute6:
                _isAttribute6ConditionalVisible = true;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute7:
                _isAttribute7ConditionalVisible = true;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute8:
                _isAttribute8ConditionalVisible = true;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute9:
                _isAttribute9ConditionalVisible = true;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute10:
                _isAttribute10ConditionalVisible = true;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute11:
                _isAttribute11ConditionalVisible = true;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute12:
                _isAttribute12ConditionalVisible = true;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute13:
                _isAttribute13ConditionalVisible = true;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute14:
                _isAttribute14ConditionalVisible = true;
                break;
            case DynamicDistributionGroupConditionalAttributes.CustomAttribute15:
                _isAttribute15ConditionalVisible = true;
                break;
            case DynamicDistributionGroupConditionalAttributes.Department:
                _isDepartmentConditionalVisible = true;
                break;
            case DynamicDistributionGroupConditionalAttributes.StateOrProvince:
                _isStateAndProvinceConditionalVisible = true;
                break;
        }
    }

    #region Render

    /// <summary>
    /// The page container gets this page's control for its title and the list control for the
    /// access check at Read level. Its spinner follows IsLoading, and the form is its child
    /// content.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_DynamicDistributionListsCreate);
        builder.AddComponentParameter(2, "ShowSpinner", IsLoading);
        builder.AddComponentParameter(3, "AccessControl", Control.SpaceExchangeServer_DynamicDistributionLists);
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderForm);
        builder.CloseComponent();
    }

    /// <summary>
    /// PortalEditForm validates _model with DataAnnotations and calls Create only on a valid
    /// submit. The EditContext passed to the child content is not used.
    /// </summary>
    private void RenderForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PortalEditForm>(0);
        builder.AddComponentParameter(1, "Model", _model);
        builder.AddComponentParameter(2, "ValidationType", FormValidationType.DataAnnotations);
        builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Create));
        builder.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormFields));
        builder.CloseComponent();
    }

    /// <summary>
    /// Emits the form controls in a fixed order: display name, alias, primary email, notes,
    /// manager, hidden-from-lists checkbox, the members and rules panels, and the buttons. The
    /// sequence numbers are constants so that Blazor can match frames between renders.
    /// </summary>
    private void RenderFormFields(RenderTreeBuilder builder)
    {
        // Each text editor is wrapped in its own region by RenderTextEditor, so the numbers 0 and
        // 1 here only have to differ from each other.
        RenderTextEditor(builder, 0, () => _model.DisplayName, _model.DisplayName, value => _model.DisplayName = value);
        RenderTextEditor(builder, 1, () => _model.Alias, _model.Alias, value => _model.Alias = value);

        builder.OpenComponent<EditorWithLabelFor<string>>(2);
        // The For expression ties the label and validation messages to the model member. The
        // editor's own value flows through the separate UserPrincipalName parameters.
        builder.AddComponentParameter(3, "For", (Expression<Func<string>>)(() => _model.PrimaryEmailAddress));
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<UserPrincipalNameEditor>(5);
            content.AddComponentParameter(6, "OrgItemId", OrgItemId);
            content.AddComponentParameter(7, "EmailChanged", EventCallback.Factory.Create<OrgEmailAddress>(this, OnEmailChanged));
            content.AddComponentParameter(8, "UseDropdownSelector", true);
            content.AddComponentParameter(9, "UserPrincipalName", _model.PrimaryEmailAddress);
            // Writes the chosen address back into the model, so both validation and CreateAsync
            // see it.
            content.AddComponentParameter(10, "UserPrincipalNameChanged", EventCallback.Factory.Create<string>(this, value => _model.PrimaryEmailAddress = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<string>>(11);
        builder.AddComponentParameter(12, "For", (Expression<Func<string>>)(() => _model.Notes));
        builder.AddAttribute(13, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TextAreaInput>(14);
            content.AddComponentParameter(15, "Value", _model.Notes);
            content.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model.Notes = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<string>>(17);
        builder.AddComponentParameter(18, "For", (Expression<Func<string>>)(() => _model.ManagedBy));
        builder.AddComponentParameter(19, "Class", "mt-3");
        builder.AddAttribute(20, "ChildContent", (RenderFragment)(content =>
        {
            // Fed from _accounts and reporting changes to OnUsersChanged, which keeps the selector
            // and ManagedBy in step.
            content.OpenComponent<AccountDropdownSelector>(21);
            content.AddComponentParameter(22, "AccountTypes", _accountTypes);
            content.AddComponentParameter(23, "Users", _accounts);
            content.AddComponentParameter(24, "UsersChanged", EventCallback.Factory.Create<ExchangeAccountRow[]>(this, OnUsersChanged));
            content.AddComponentParameter(25, "OrgItemId", OrgItemId);
            content.AddComponentParameter(26, "Multiple", false);
            content.AddComponentParameter(27, "SearchOrganizationAccounts", true);
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<CheckBoxFor<bool>>(28);
        builder.AddComponentParameter(29, "For", (Expression<Func<bool>>)(() => _model.HiddenFromAddressListsEnabled));
        builder.AddComponentParameter(30, "Value", _model.HiddenFromAddressListsEnabled);
        // The checkbox value round-trips through the model. There is no separate field for it on
        // the page.
        builder.AddComponentParameter(31, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.HiddenFromAddressListsEnabled = value));
        builder.CloseComponent();

        builder.OpenComponent<CollapsedPanel>(32);
        builder.AddAttribute(33, "Header", (RenderFragment)(header => header.AddContent(34, LocalizationHelper.Localize<Index>(this, "Members"))));
        builder.AddAttribute(35, "Body", (RenderFragment)RenderMembersBody);
        builder.CloseComponent();

        builder.OpenComponent<CollapsedPanel>(36);
        builder.AddAttribute(37, "Header", (RenderFragment)(header => header.AddContent(38, LocalizationHelper.Localize<Index>(this, "MembersRules"))));
        builder.AddAttribute(39, "Body", (RenderFragment)RenderMembersRulesBody);
        builder.CloseComponent();

        // No Save button and no save callback are passed. Creation runs only through the form's
        // OnValidSubmit. SaveAccess asks for Write, while the page only required Read.
        builder.OpenComponent<SubmitButtonsPanel>(40);
        builder.AddComponentParameter(41, "ShowSaveButton", false);
        builder.AddComponentParameter(42, "SaveAccess", (AuthAccessType?)AuthAccessType.Write);
        builder.AddComponentParameter(43, "IsSaveAndExitLoading", IsLoading);
        builder.AddComponentParameter(44, "ShowSaveAndExitButton", true);
        builder.AddComponentParameter(45, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(46, "ClearContainerStyle", true);
        builder.AddComponentParameter(47, "OnCancelAndExitClick", EventCallback.Factory.Create(this, Cancel));
        // Captures the rendered panel, so CreateAsync can ask whether a save-and-exit submit
        // triggered it.
        builder.AddComponentReferenceCapture(48, value => _submitButtonsPanel = (SubmitButtonsPanel)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Holds the recipient warning, the explanation text, the All/Selected radio and the five
    /// recipient checkboxes in a grid container.
    /// </summary>
    private void RenderMembersBody(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MessageBox>(0);
        builder.AddComponentParameter(1, "Class", "m-3");
        // Visible only after Create has rejected a Selected choice with no ticked types.
        builder.AddComponentParameter(2, "Visible", _isMessageBoxVisble);
        builder.AddComponentParameter(3, "DefaultMessages", _defaultMessages);
        builder.CloseComponent();

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "mb-3");
        builder.AddContent(6, LocalizationHelper.Localize<Index>(this, "MembersInfo"));
        builder.CloseElement();

        builder.OpenComponent<RadioEnum<DynamicDistributionGroupIncludedRecipients>>(7);
        builder.AddComponentParameter(8, "SelectedItem", _dynamicDistributionGroupIncludedRecipients);
        // Every radio change goes through EnableIncludedRecipients, which also resets the
        // checkboxes and the warning.
        builder.AddComponentParameter(9, "SelectedItemChanged", EventCallback.Factory.Create<DynamicDistributionGroupIncludedRecipients>(this, EnableIncludedRecipients));
        builder.AddComponentParameter(10, "Class", "mb-3");
        builder.AddComponentParameter(11, "Inline", false);
        builder.CloseComponent();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "m-3");
        builder.AddAttribute(14, "style", "display:grid;");
        // Each checkbox sits in its own region (15 to 19), so RenderRecipientCheckBox can reuse
        // the inner numbers 0 to 5. Each setter writes back into the matching flag.
        RenderRecipientCheckBox(builder, 15, "MailboxUsers", _isMailboxUsers, value => _isMailboxUsers = value);
        RenderRecipientCheckBox(builder, 16, "Resources", _IsResources, value => _IsResources = value);
        RenderRecipientCheckBox(builder, 17, "MailContacts", _isMailContacts, value => _isMailContacts = value);
        RenderRecipientCheckBox(builder, 18, "MailGroups", _isMailGroups, value => _isMailGroups = value);
        RenderRecipientCheckBox(builder, 19, "MailUsers", _isMailUsers, value => _isMailUsers = value);
        builder.CloseElement();
    }

    /// <summary>
    /// Shows the add-rule dropdown followed by one editor per attribute whose visibility flag is
    /// set. Their order is fixed here, not by the order in which rules were added.
    /// </summary>
    private void RenderMembersRulesBody(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<Index>(this, "AddRule"));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<DropdownSelector<DynamicDistributionGroupConditionalAttributes>>(3);
            // The array is passed as an IReadOnlyList. After each add or delete the dropdown
            // receives a new array, never an edited one.
            content.AddComponentParameter(4, "Items", (IReadOnlyList<DropdownSelectorItem<DynamicDistributionGroupConditionalAttributes>>)ConditionalAttributesList);
            content.AddComponentParameter(5, "SelectedValue", _attributes);
            content.AddComponentParameter(6, "OnItemSelected", EventCallback.Factory.Create<DynamicDistributionGroupConditionalAttributes>(this, ConditionalAttributesChanged));
            content.AddComponentParameter(7, "HideCheckmarks", true);
            // The localized NONE text, taken as a plain string, is shown as the label when nothing
            // is selected.
            content.AddComponentParameter(8, "DefaultLabel", LocDD[DynamicDistributionGroupConditionalAttributes.NONE.ToString()].Value);
            content.CloseComponent();
        }));
        builder.CloseComponent();

        // Only the Company editor passes an extra CSS class. The others use the default null, so
        // no class parameter is added for them.
        if (_isCompnayConditionalVisible)
            RenderConditionEditor(builder, 9, DynamicDistributionGroupConditionalAttributes.Company, () => _model.ConditionalCompany, _model.ConditionalCompany, value => _model.ConditionalCompany = value, "mb-10");
        if (_isDepartmentConditionalVisible)
            RenderConditionEditor(builder, 10, DynamicDistributionGroupConditionalAttributes.Department, () => _model.ConditionalDepartment, _model.ConditionalDepartment, value => _model.ConditionalDepartment = value);
        if (_isStateAndProvinceConditionalVisible)
            RenderConditionEditor(builder, 11, DynamicDistributionGroupConditionalAttributes.StateOrProvince, () => _model.ConditionalStateOrProvince, _model.ConditionalStateOrProvince, value => _model.ConditionalStateOrProvince = value);
        if (_isAttribute1ConditionalVisible)
            RenderConditionEditor(builder, 12, DynamicDistributionGroupConditionalAttributes.CustomAttribute1, () => _model.ConditionalCustomAttribute1, _model.ConditionalCustomAttribute1, value => _model.ConditionalCustomAttribute1 = value);
        if (_isAttribute2ConditionalVisible)
            RenderConditionEditor(builder, 13, DynamicDistributionGroupConditionalAttributes.CustomAttribute2, () => _model.ConditionalCustomAttribute2, _model.ConditionalCustomAttribute2, value => _model.ConditionalCustomAttribute2 = value);
        if (_isAttribute3ConditionalVisible)
            RenderConditionEditor(builder, 14, DynamicDistributionGroupConditionalAttributes.CustomAttribute3, () => _model.ConditionalCustomAttribute3, _model.ConditionalCustomAttribute3, value => _model.ConditionalCustomAttribute3 = value);
        if (_isAttribute4ConditionalVisible)
            RenderConditionEditor(builder, 15, DynamicDistributionGroupConditionalAttributes.CustomAttribute4, () => _model.ConditionalCustomAttribute4, _model.ConditionalCustomAttribute4, value => _model.ConditionalCustomAttribute4 = value);
        if (_isAttribute5ConditionalVisible)
            RenderConditionEditor(builder, 16, DynamicDistributionGroupConditionalAttributes.CustomAttribute5, () => _model.ConditionalCustomAttribute5, _model.ConditionalCustomAttribute5, value => _model.ConditionalCustomAttribute5 = value);
        if (_isAttribute6ConditionalVisible)
            RenderConditionEditor(builder, 17, DynamicDistributionGroupConditionalAttributes.CustomAttribute6, () => _model.ConditionalCustomAttribute6, _model.ConditionalCustomAttribute6, value => _model.ConditionalCustomAttribute6 = value);
        if (_isAttribute7ConditionalVisible)
            RenderConditionEditor(builder, 18, DynamicDistributionGroupConditionalAttributes.CustomAttribute7, () => _model.ConditionalCustomAttribute7, _model.ConditionalCustomAttribute7, value => _model.ConditionalCustomAttribute7 = value);
        if (_isAttribute8ConditionalVisible)
            RenderConditionEditor(builder, 19, DynamicDistributionGroupConditionalAttributes.CustomAttribute8, () => _model.ConditionalCustomAttribute8, _model.ConditionalCustomAttribute8, value => _model.ConditionalCustomAttribute8 = value);
        if (_isAttribute9ConditionalVisible)
            RenderConditionEditor(builder, 20, DynamicDistributionGroupConditionalAttributes.CustomAttribute9, () => _model.ConditionalCustomAttribute9, _model.ConditionalCustomAttribute9, value => _model.ConditionalCustomAttribute9 = value);
        if (_isAttribute10ConditionalVisible)
            RenderConditionEditor(builder, 21, DynamicDistributionGroupConditionalAttributes.CustomAttribute10, () => _model.ConditionalCustomAttribute10, _model.ConditionalCustomAttribute10, value => _model.ConditionalCustomAttribute10 = value);
        if (_isAttribute11ConditionalVisible)
            RenderConditionEditor(builder, 22, DynamicDistributionGroupConditionalAttributes.CustomAttribute11, () => _model.ConditionalCustomAttribute11, _model.ConditionalCustomAttribute11, value => _model.ConditionalCustomAttribute11 = value);
        if (_isAttribute12ConditionalVisible)
            RenderConditionEditor(builder, 23, DynamicDistributionGroupConditionalAttributes.CustomAttribute12, () => _model.ConditionalCustomAttribute12, _model.ConditionalCustomAttribute12, value => _model.ConditionalCustomAttribute12 = value);
        if (_isAttribute13ConditionalVisible)
            RenderConditionEditor(builder, 24, DynamicDistributionGroupConditionalAttributes.CustomAttribute13, () => _model.ConditionalCustomAttribute13, _model.ConditionalCustomAttribute13, value => _model.ConditionalCustomAttribute13 = value);
        if (_isAttribute14ConditionalVisible)
            RenderConditionEditor(builder, 25, DynamicDistributionGroupConditionalAttributes.CustomAttribute14, () => _model.ConditionalCustomAttribute14, _model.ConditionalCustomAttribute14, value => _model.ConditionalCustomAttribute14 = value);
        if (_isAttribute15ConditionalVisible)
            RenderConditionEditor(builder, 26, DynamicDistributionGroupConditionalAttributes.CustomAttribute15, () => _model.ConditionalCustomAttribute15, _model.ConditionalCustomAttribute15, value => _model.ConditionalCustomAttribute15 = value);
    }

    /// <summary>
    /// Renders a labeled text input. The expression drives the label and validation, while the
    /// current value and setter are passed separately. The region isolates the inner sequence
    /// numbers from the caller's.
    /// </summary>
    private void RenderTextEditor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string value, Action<string> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<string>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TextInput<string>>(3);
            content.AddComponentParameter(4, "Value", value);
            content.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders one recipient checkbox with a localized label. Every checkbox is disabled together
    /// through _isDisabledIncludedRecipients, regardless of its own value.
    /// </summary>
    private void RenderRecipientCheckBox(RenderTreeBuilder builder, int sequence, string labelKey, bool value, Action<bool> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<CheckBox>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<Index>(this, labelKey));
        builder.AddComponentParameter(2, "Class", "text-info m-3");
        builder.AddComponentParameter(3, "Disabled", _isDisabledIncludedRecipients);
        builder.AddComponentParameter(4, "Checked", value);
        builder.AddComponentParameter(5, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a removable rule editor: a trash link button wired to DeleteCondition for this
    /// attribute, then a text area bound to the model field. The region lets every call reuse
    /// sequence numbers 0 to 11.
    /// </summary>
    private void RenderConditionEditor(RenderTreeBuilder builder, int sequence, DynamicDistributionGroupConditionalAttributes attribute, Expression<Func<string>> field, string value, Action<string> setValue, string inputClass = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<string>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<LinkButton>(3);
            content.AddComponentParameter(4, "Class", "m-2");
            content.AddComponentParameter(5, "IconClass", "far fa-trash-alt fa-lg");
            content.AddComponentParameter(6, "Title", LocalizationHelper.Localize<Index>(this, "Delete"));
            // The lambda captures this call's attribute, so each delete button removes only its
            // own rule.
            content.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create(this, () => DeleteCondition(attribute)));
            content.CloseComponent();

            content.OpenComponent<TextAreaInput>(8);
            // Sequence 9 is emitted only when a class is given. This keeps the frame layout stable
            // because the number is tied to this source position.
            if (inputClass is not null)
            {
                content.AddComponentParameter(9, "class", inputClass);
            }
            content.AddComponentParameter(10, "Value", value);
            content.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    #endregion Render
}

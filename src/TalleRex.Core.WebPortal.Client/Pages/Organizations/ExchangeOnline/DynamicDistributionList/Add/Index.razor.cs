/*
 * Builds, in code rather than markup, a routed form that creates a dynamic distribution group for
 * the organization item named in the query string and sends it through the injected controller.
 * The render methods read page fields and bind each input back into _model, the selection array,
 * five recipient flags or the per-attribute visibility flags. A valid submit runs Create, which
 * checks the recipient choice, hands CreateAsync to the cascaded background runner and returns to
 * the list page only when that run did not throw. Rule attributes move between the add-rule
 * dropdown and visible condition rows, in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Client.Shared.Organization.EmailAddress;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using PortalEditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DynamicDistributionList.Add
{
    /// <summary>
    /// The route has no parameters, so orgItemId and packageId reach the page only through the
    /// query string; [Authorize] keeps anonymous users out before any of the page's own access
    /// checks run.
    /// </summary>
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/exchange-online/dynamic-distribution-list/add")]
    public class Index : ComponentBase
    {
        /// <summary>
        /// Used for the spinner shown while saving and for the error toasts raised during
        /// initialization.
        /// </summary>
        [Inject] protected IJSRuntime JS { get; set; }

        [Inject]
        private IconsService Icon { get; set; }

        [Inject]
        private MenuSingleton Menu { get; set; }

        /// <summary>
        /// Receives the finished model in CreateAsync; its exceptions are left to reach the
        /// background runner.
        /// </summary>
        [Inject]
        protected IExchangeOnlineDynamicDistributionListsController DynamicDistributionListsController { get; set; }

        [Inject]
        protected NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// When the query has no orgItemId this stays 0, and that 0 is passed unchanged to the
        /// email editor, the account selector, the controller call and the list URL.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        /// <summary>
        /// Nullable so that a missing query value can be told apart; InitDefaultsAsync fills it
        /// from the menu defaults only when it is still null.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int? PackageId { get; set; }

        /// <summary>
        /// Create depends on this cascaded runner being present; it runs the save and reports the
        /// outcome.
        /// </summary>
        [CascadingParameter]
        private BackgroundActions BackgroundActions { get; set; }

        /// <summary>
        /// Raised by OnEmailChanged with the plain email string each time the address editor
        /// reports a new address.
        /// </summary>
        [Parameter]
        public EventCallback<string> EmailChanged { get; set; }

        /// <summary>
        /// The single model instance bound by every input, given to the edit form for validation
        /// and sent to the controller; it is readonly so all bindings keep pointing at the same
        /// object.
        /// </summary>
        private readonly ExchangeOnlineDynamicDistributionGroupUi _model = new ExchangeOnlineDynamicDistributionGroupUi();

        [Inject] private IStringLocalizer<ExchangeOnlineDynamicDistributionGroupUi> LocEodd { get; set; }

        private MenuDefaults _menuDefaults;
        /// <summary>
        /// Captured by the render tree after the buttons panel is rendered; CreateAsync reads
        /// IsSaveAndExitSubmit from it, so it is not set before the first render.
        /// </summary>
        private SubmitButtonsPanel _submitButtonsPanel;
        /// <summary>
        /// Captured by the render tree when the account selector is rendered; OnInitializedAsync
        /// uses it only if it is already set.
        /// </summary>
        private EOAccountSelector _selector;

        /// <summary>
        /// Starts empty so that CreateAsync leaves ManagedBy alone until the selector reports a
        /// choice; the selector replaces the whole array through SelectedAccountsChanged.
        /// </summary>
        private EOAccount[] _selection = Array.Empty<EOAccount>();
        /// <summary>
        /// Starts true, so the five recipient checkboxes are disabled until the radio choice is
        /// Following.
        /// </summary>
        private bool _isDisabledIncludedRecipients = true;
        private bool _isLoading;

        /// <summary>
        /// Writing through the property requests a re-render, which refreshes both the page spinner
        /// and the save-and-exit loading state that read it; writing the field directly does not.
        /// </summary>
        private bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                StateHasChanged();
            }
        }
        /// <summary>
        /// Starts as a default instance and is replaced in OnInitializedAsync before the selector
        /// first receives it as a parameter.
        /// </summary>
        private EOAccountOptions Options { get; set; } = new EOAccountOptions();
   

        /// <summary>
        /// Runs before the first render; the steps after the failing one are skipped when any of
        /// them throws.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Distribution lists off and mailboxes on, so the ManagedBy picker offers only
                // mailboxes.
                Options = GetOptions(false,true);
                // The reference is set only by an earlier render, so Reload runs only when the
                // selector already exists.
                if (_selector is not null)
                {
                    await _selector.Reload(Options);
                }
                // The field is written and the re-render requested explicitly, which is the same
                // effect the property setter would have.
                _isLoading = false;
                StateHasChanged();
                // The dropdown is filled before the awaited defaults, so a failure in
                // InitDefaultsAsync still leaves the rule list available.
                InitDropDownEnum();
                await InitDefaultsAsync();
            }
            catch (Exception ex)
            {
                // Any exception from the steps above is shown as a toast instead of failing the
                // component.
                await ErrorHelper.ToastError(JS, ex);
            }
        }

        
        #region Conditional dropdown

        /// <summary>
        /// Holds only the rule attributes not yet added as condition rows; null until
        /// InitDropDownEnum runs, after which items are removed on selection and appended back on
        /// delete.
        /// </summary>
        private DropdownItem<EODynamicDistributionGroupConditionalAttributes>[]? ConditionalAttributesList { get; set; }

        /// <summary>
        /// Builds 19 items: None, Company, Department, StateOrProvince and Attribute1 through
        /// Attribute15, each labelled from LocEodd using the enum name as key, for example the key
        /// "Department". This order holds only at start, because DeleteCondition appends returned
        /// items at the end.
        /// </summary>
        private void  InitDropDownEnum()
        {
            ConditionalAttributesList =new DropdownItem<EODynamicDistributionGroupConditionalAttributes>[]
            {
                new(EODynamicDistributionGroupConditionalAttributes.None,
                    LocEodd[EODynamicDistributionGroupConditionalAttributes.None.ToString()]),
                new(EODynamicDistributionGroupConditionalAttributes.Company,
                    LocEodd[EODynamicDistributionGroupConditionalAttributes.Company.ToString()]),
                new(EODynamicDistributionGroupConditionalAttributes.Department,
                    LocEodd[EODynamicDistributionGroupConditionalAttributes.Department.ToString()]),
                new(EODynamicDistributionGroupConditionalAttributes.StateOrProvince,
                    LocEodd[EODynamicDistributionGroupConditionalAttributes.StateOrProvince.ToString()]),
                new(EODynamicDistributionGroupConditionalAttributes.Attribute1,
                    LocEodd[EODynamicDistributionGroupConditionalAttributes.Attribute1.ToString()]),
                new(EODynamicDistributionGroupConditionalAttributes.Attribute2,
                    LocEodd[EODynamicDistributionGroupConditionalAttributes.Attribute2.ToString()]),
                new(EODynamicDistributionGroupConditionalAttributes.Attribute3,
                    LocEodd[EODynamicDistributionGroupConditionalAttributes.Attribute3.ToString()]),
                new(EODynamicDistributionGroupConditionalAttributes.Attribute4,
                    LocEodd[EODynamicDistributionGroupConditionalAttributes.Attribute4.ToString()]),
                new(EODynamicDistributionGroupConditionalAttributes.Attribute5,
                    LocEodd[EODynamicDistributionGroupConditionalAttributes.Attribute5.ToString()]),
                new(EODynamicDistributionGroupConditionalAttributes.Attribute6,
                    LocEodd[EODynamicDistributionGroupConditionalAttributes.Attribute6.ToString()]),
                new(EODynamicDistributionGroupConditionalAttributes.Attribute7,
                    LocEodd[EODynamicDistributionGroupConditionalAttributes.Attribute7.ToString()]),
                new(EODynamicDistributionGroupConditionalAttributes.Attribute8,
                    LocEodd[EODynamicDistributionGroupConditionalAttributes.Attribute8.ToString()]),
                new(EODynamicDistributionGroupConditionalAttributes.Attribute9,
                    LocEodd[EODynamicDistributionGroupConditionalAttributes.Attribute9.ToString()]),
                new(EODynamicDistributionGroupConditionalAttributes.Attribute10,
                    LocEodd[EODynamicDistributionGroupConditionalAttributes.Attribute10.ToString()]),
                new(EODynamicDistributionGroupConditionalAttributes.Attribute11,
                    LocEodd[EODynamicDistributionGroupConditionalAttributes.Attribute11.ToString()]),
                new(EODynamicDistributionGroupConditionalAttributes.Attribute12,
                    LocEodd[EODynamicDistributionGroupConditionalAttributes.Attribute12.ToString()]),
                new(EODynamicDistributionGroupConditionalAttributes.Attribute13,
                    LocEodd[EODynamicDistributionGroupConditionalAttributes.Attribute13.ToString()]),
                new(EODynamicDistributionGroupConditionalAttributes.Attribute14,
                    LocEodd[EODynamicDistributionGroupConditionalAttributes.Attribute14.ToString()]),
                new(EODynamicDistributionGroupConditionalAttributes.Attribute15,
                    LocEodd[EODynamicDistributionGroupConditionalAttributes.Attribute15.ToString()])
            };
        }

        #endregion
        /// <summary>
        /// Turns the two switches into selector options; OnInitializedAsync calls it with false,
        /// true.
        /// </summary>
        private EOAccountOptions GetOptions(bool distributionListsEnabled, bool mailboxesEnabled)
        {
            return new EOAccountOptions
            {
                DistributionLists = distributionListsEnabled,
                Mailboxes = mailboxesEnabled
            };
        }

        /// <summary>
        /// Messages are built before the await, so the error box text exists even if loading the
        /// menu defaults throws.
        /// </summary>
        private async Task InitDefaultsAsync()
        {
            InitDefaultMessages();

            // The awaited defaults are kept in _menuDefaults after being read here.
            _menuDefaults = await Menu.Defaults.Value;
        
            // A packageId from the query always wins; for example ?packageId=5 keeps 5, and only a
            // missing value takes the menu default.
            PackageId ??= _menuDefaults.PackageId;
        }

        /// <summary>
        /// Shared by Create and Cancel; carrying packageId and orgItemId makes the list page open
        /// for the same package and organization item the form was opened with.
        /// </summary>
        private void NavigateToListPage()
        {
            var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_EoDynamicDistributionLists, packageId: PackageId, orgItemId: OrgItemId);

            NavigationManager.NavigateTo(url);
        }

        /// <summary>
        /// Wired to OnValidSubmit, so DataAnnotations validation has already passed when this runs;
        /// the recipient rule below is an extra check the annotations do not cover.
        /// </summary>
        private async Task Create()
        {
            // Following with no box ticked cannot be turned into recipient types, so the error box
            // is shown and no request is made; for example choosing Following and ticking nothing
            // stops here.
            if (_eoDynamicDistributionGroupIncludedRecipients == EoDynamicDistributionGroupIncludedRecipients.Following &&
                GetCheckedCustomRecipientTypes().Count == 0)
            {
                _isMessageBoxVisble = true;

                return;
            }
            
            // The group name is taken from the display name the user typed; no separate name input
            // is rendered.
            _model.Name = _model.DisplayName;
            
            // Both strings are resolved on each submit and handed to the runner for its progress
            // and success notices.
            var actionTitle = LocalizationHelper.Localize<Index>(this, "CreateDDL");
            var successMessage = LocalizationHelper.Localize<Index>(this, "CreateDDLSuccess");

            // Navigation waits until the runner's await completes. The runner toasts and rethrows
            // the errors of CreateAsync, so the page stays on the form when the save failed.
            try
            {
                await BackgroundActions.RunActionAsync(() => CreateAsync(), actionTitle, successMessage, "");
            }
            catch (Exception)
            {
                // The failure has already been reported by the runner; returning here skips
                // navigation so the user's entries stay on the form.
                return;
            }

            // Reached only when the runner returned normally, that is, when the save did not
            // throw.
            NavigateToListPage();
        }

        /// <summary>
        /// Leaves without sending anything; edits in the form are discarded by the navigation.
        /// </summary>
        private void Cancel()
        {
            NavigateToListPage();
        }

        #region Messages

        /// <summary>
        /// Null until InitDefaultMessages runs; afterwards holds one error entry that the members
        /// panel message box shows.
        /// </summary>
        private MessageBoxMessage[]? _defaultMessages;

        /// <summary>
        /// Set by Create when Following has no ticked type, cleared by EnableIncludedRecipients on
        /// any radio change, and read by RenderMembers.
        /// </summary>
        private bool _isMessageBoxVisble;

        /// <summary>
        /// The message text comes from the page's own localizer under the key RecipientTypeMessage;
        /// the attached exception is carried with the message entry.
        /// </summary>
        private void InitDefaultMessages()
        {
            _defaultMessages =
            [
                new MessageBoxMessage
                {
                    Message = LocalizationHelper.Localize<Index>(this, "RecipientTypeMessage"),
                    Type = MessageBoxType.Error,
                    Exception = new InvalidOperationException("Invalid operation")
                }
            ];
        }
        #endregion

        /// <summary>
        /// The real save. The spinner is disposed by await using whether the call succeeds or
        /// throws. Errors are passed on to the background runner, which toasts them.
        /// </summary>
        private async Task CreateAsync()
        {
            // The finally block resets the loading state whether the controller call succeeds or
            // throws.
            try
            {
                await using var spinner = await JsHelper.ShowSpinner(JS);

                // Written to the field, so no re-render is requested here; the value is true only
                // when the save-and-exit button started this submit.
                _isLoading = _submitButtonsPanel.IsSaveAndExitSubmit;

                // Recipient types are computed at save time from the radio choice and the five
                // flags, not kept in the model while the user edits.
                _model.IncludedRecipients = GetIncludeRecipientsValue();
                _model.Name = _model.DisplayName;
                // Cleared so the create request carries no id from the model.
                _model.Id = null;

                // With nothing selected ManagedBy is left as it already is on the model.
                if (_selection.Any())
                {
                    // The selector is rendered with Multiple set to false, and only the first
                    // entry's primary address is used.
                    _model.ManagedBy = _selection.FirstOrDefault().PrimaryEmailAddress;
                }

                // Exceptions from this call pass through the finally block to the runner that
                // awaited CreateAsync.
                await DynamicDistributionListsController.Create(OrgItemId, _model);
            }
            finally
            {
                // Goes through the property so the re-render clears the spinner and the button's
                // loading state.
                IsLoading = false;
            }
        }
        /// <summary>
        /// Produces the IncludedRecipients string: All gives the enum name AllRecipients; any other
        /// choice gives the ticked types joined by commas, or the LocEodd text stored under the key
        /// None when nothing is ticked.
        /// </summary>
        private string GetIncludeRecipientsValue()
        {
            if (_eoDynamicDistributionGroupIncludedRecipients == EoDynamicDistributionGroupIncludedRecipients.All)
            {
                return ExchangeOnlineDynamicDistributionGroupRecipientsType.AllRecipients.ToString();
            }

            // For any choice other than All the five flags decide, and EnableIncludedRecipients
            // has cleared them unless the choice is Following.
            var checkedTypes = GetCheckedCustomRecipientTypes();

            if (checkedTypes.Count == 0)
            {
                return LocEodd[ExchangeOnlineDynamicDistributionGroupRecipientsType.None.ToString()];
            }

            // For example with MailContacts and MailboxUsers ticked the result is
            // "MailboxUsers,MailContacts", in the order GetCheckedCustomRecipientTypes adds them.
            return string.Join(",", checkedTypes.Select(x => x.ToString()));
        }

        /// <summary>
        /// Adds the ticked types in a fixed order, MailboxUsers, MailUsers, Resources,
        /// MailContacts, MailGroups, which differs from the checkbox order on screen; an empty list
        /// means nothing is ticked, and each type appears at most once.
        /// </summary>
        private List<ExchangeOnlineDynamicDistributionGroupRecipientsType> GetCheckedCustomRecipientTypes()
        {
            var types = new List<ExchangeOnlineDynamicDistributionGroupRecipientsType>(); 
            
            if (_isMailboxUsers)
            {
                types.Add(ExchangeOnlineDynamicDistributionGroupRecipientsType.MailboxUsers);
            }

            if (_isMailUsers)
            {
                types.Add(ExchangeOnlineDynamicDistributionGroupRecipientsType.MailUsers);  
            }

            if (_IsResources)
            {
                types.Add(ExchangeOnlineDynamicDistributionGroupRecipientsType.Resources);
            }

            if (_isMailContacts)
            {
                types.Add(ExchangeOnlineDynamicDistributionGroupRecipientsType.MailContacts);
            }

            if (_isMailGroups)
            {
                types.Add(ExchangeOnlineDynamicDistributionGroupRecipientsType.MailGroups);
            }

            return types;
        }

        /// <summary>
        /// Forwards only the email string; the task from InvokeAsync is not awaited, so this
        /// returns before an asynchronous handler finishes.
        /// </summary>
        private void OnEmailChanged(OrgEmailAddress orgEmail)
        {
            
            EmailChanged.InvokeAsync(orgEmail.Email);
        }

        #region Included recipients

        /// <summary>
        /// Bound to the radio group; holds the enum's default value until the user picks an option.
        /// </summary>
        private EoDynamicDistributionGroupIncludedRecipients _eoDynamicDistributionGroupIncludedRecipients;

        /// <summary>
        /// Called when the radio selection changes; besides storing the value it decides whether
        /// the recipient checkboxes can be used.
        /// </summary>
        private void EnableIncludedRecipients(EoDynamicDistributionGroupIncludedRecipients value)
        {
            // Any radio change hides the error box from an earlier failed submit.
            _isMessageBoxVisble = false;

            _eoDynamicDistributionGroupIncludedRecipients = value;

            // Following enables the checkboxes and keeps any ticks already made.
            if (value == EoDynamicDistributionGroupIncludedRecipients.Following)
            {
                _isDisabledIncludedRecipients = false;

                return;
            }

            // Any other choice disables and clears all five boxes, so a later switch back to
            // Following starts with nothing ticked.
            _isDisabledIncludedRecipients = true;
            _isMailboxUsers = false;
            _IsResources = false;
            _isMailContacts = false;
            _isMailGroups = false;
            _isMailUsers = false;
        
        }

        /// <summary>
        /// The five flags are each bound to one checkbox in RenderMembers and read by
        /// GetCheckedCustomRecipientTypes.
        /// </summary>
        private bool _isMailboxUsers;

        private bool _IsResources;

        private bool _isMailContacts;

        private bool _isMailGroups;

        private bool _isMailUsers;

        #endregion

        #region Conditional fields 

        /// <summary>
        /// Bound value of the add-rule select; reset to None after each pick so the select returns
        /// to its None entry and can fire again for the next attribute.
        /// </summary>
        private EODynamicDistributionGroupConditionalAttributes _attributes = EODynamicDistributionGroupConditionalAttributes.None;
        /// <summary>
        /// Reverses ConditionalAttributesChanged for one attribute: the attribute goes back into
        /// the dropdown, its model field is emptied and its condition row is hidden. Each attribute
        /// is thus either listed in the dropdown or shown as a row.
        /// </summary>
        private void DeleteCondition(EODynamicDistributionGroupConditionalAttributes attribute)
        {
            // The item is appended at the end, so the dropdown order changes; for example deleting
            // Company after adding it puts Company after Attribute15.
            ConditionalAttributesList = ConditionalAttributesList.Concat(new DropdownItem<EODynamicDistributionGroupConditionalAttributes>[]{new(attribute, LocEodd[attribute.ToString()])}).ToArray();

            switch (attribute)
            {
                case EODynamicDistributionGroupConditionalAttributes.Company:
                    // Emptied to an empty string, not null, so a deleted rule sends no text to the
                    // controller.
                    _model.ConditionalCompany = string.Empty;
                    _isCompnayConditionalVisible = false;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute1:
                    _model.ConditionalCustomAttribute1 = string.Empty;
                    _isAttribute1ConditionalVisible = false;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute2:
                    _model.ConditionalCustomAttribute2 = string.Empty;
                    _isAttribute2ConditionalVisible = false;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute3:
                    _model.ConditionalCustomAttribute3 = string.Empty;
                    _isAttribute3ConditionalVisible = false;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute4:
                    _model.ConditionalCustomAttribute4 = string.Empty;
                    _isAttribute4ConditionalVisible = false;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute5:
                    _model.ConditionalCustomAttribute5 = string.Empty;
                    _isAttribute5ConditionalVisible = false;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute6:
                    _model.ConditionalCustomAttribute6 = string.Empty;
                    _isAttribute6ConditionalVisible = false;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute7:
                    _model.ConditionalCustomAttribute7 = string.Empty;
                    _isAttribute7ConditionalVisible = false;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute8:
                    _model.ConditionalCustomAttribute8 = string.Empty;
                    _isAttribute8ConditionalVisible = false;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute9:
                    _model.ConditionalCustomAttribute9 = string.Empty;
                    _isAttribute9ConditionalVisible = false;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute10:
                    _model.ConditionalCustomAttribute10 = string.Empty;
                    _isAttribute10ConditionalVisible = false;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute11:
                    _model.ConditionalCustomAttribute11 = string.Empty;
                    _isAttribute11ConditionalVisible = false;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute12:
                    _model.ConditionalCustomAttribute12 = string.Empty;
                    _isAttribute12ConditionalVisible = false;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute13:
                    _model.ConditionalCustomAttribute13 = string.Empty;
                    _isAttribute13ConditionalVisible = false;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute14:
                    _model.ConditionalCustomAttribute14 = string.Empty;
                    _isAttribute14ConditionalVisible = false;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute15:
                    _model.ConditionalCustomAttribute15 = string.Empty;
                    _isAttribute15ConditionalVisible = false;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Department:
                    _model.ConditionalDepartment = string.Empty;
                    _isDepartmentConditionalVisible = false;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.StateOrProvince:
                    _model.ConditionalStateOrProvince = string.Empty;
                    _isStateAndProvinceConditionalVisible = false;
                    break;
            }
           
        }

      
        /// <summary>
        /// One visibility flag per rule attribute: set in ConditionalAttributesChanged, cleared in
        /// DeleteCondition and read by RenderRules to decide which condition rows exist.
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
        /// Handles a pick in the add-rule select by moving the chosen attribute out of the dropdown
        /// and showing its condition row.
        /// </summary>
        private void ConditionalAttributesChanged(EODynamicDistributionGroupConditionalAttributes selectedValue)
        {
            // Removing the picked item keeps the same attribute from being added twice while its
            // row is visible.
            ConditionalAttributesList = ConditionalAttributesList
                .Where(x => x.Key != selectedValue).ToArray();

            // The reset and re-render send None back to the select, so the dropdown does not keep
            // showing the attribute just added.
            _attributes = EODynamicDistributionGroupConditionalAttributes.None;
            StateHasChanged();

            // Each listed attribute turns on its own row; a value with no case, such as None, sets
            // no flag.
            switch (selectedValue)
            {
                case EODynamicDistributionGroupConditionalAttributes.Company:
                    _isCompnayConditionalVisible = true;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute1:
                    _isAttribute1ConditionalVisible = true;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute2:
                    _isAttribute2ConditionalVisible = true;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute3:
                    _isAttribute3ConditionalVisible = true;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute4:
                    _isAttribute4ConditionalVisible = true;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute5:
                    _isAttribute5ConditionalVisible = true;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute6:
                    _isAttribute6ConditionalVisible = true;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute7:
                    _isAttribute7ConditionalVisible = true;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute8:
                    _isAttribute8ConditionalVisible = true;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute9:
                    _isAttribute9ConditionalVisible = true;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute10:
                    _isAttribute10ConditionalVisible = true;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute11:
                    _isAttribute11ConditionalVisible = true;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute12:
                    _isAttribute12ConditionalVisible = true;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute13:
                    _isAttribute13ConditionalVisible = true;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute14:
                    _isAttribute14ConditionalVisible = true;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Attribute15:
                    _isAttribute15ConditionalVisible = true;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.Department:
                    _isDepartmentConditionalVisible = true;
                    break;
                case EODynamicDistributionGroupConditionalAttributes.StateOrProvince:
                    _isStateAndProvinceConditionalVisible = true;
                break;
            }
        }

        #endregion

        #region Layout

        /// <summary>
        /// Renders the page by hand, so each builder call carries a fixed sequence number that
        /// Blazor's diffing uses to match output between renders. The container is checked against
        /// the list page's control with View access, while the save button later asks for Edit.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageContainerExt>(0);
            builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_EoDynamicDistributionListsCreate);
            builder.AddComponentParameter(2, "ShowSpinner", IsLoading);
            builder.AddComponentParameter(3, "AccessControl", Control.SpaceExchangeServer_EoDynamicDistributionLists);
            builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.View);
            // The method group is passed as the container's child content, so RenderForm runs
            // inside the container on every render.
            builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderForm);
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps the form content in the portal edit form, bound to _model, with DataAnnotations
        /// validation.
        /// </summary>
        private void RenderForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PortalEditForm>(0);
            builder.AddComponentParameter(1, "Model", _model);
            builder.AddComponentParameter(2, "ValidationType", FormValidationType.DataAnnotations);
            // Create is called only after the form has validated successfully.
            builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Create));
            // The edit context supplied by the form is not used; the same RenderFormContent is
            // produced for every context.
            builder.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(context => new RenderFragment(RenderFormContent)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out the fields in order: display name, alias, primary email, notes, managed-by
        /// selector, hidden-from-address-lists checkbox, the members and rules panels, and the
        /// buttons. Sequences 0 to 4 open RenderEditorFor regions, and 5 to 23 belong to components
        /// opened directly.
        /// </summary>
        private void RenderFormContent(RenderTreeBuilder builder)
        {
            // The display name editor wraps its text input in a trailing icon; this value also
            // becomes the group name on save.
            RenderEditorFor(builder, 0, () => _model.DisplayName, null, content =>
            {
                content.OpenComponent<TrailingIconWrapper>(0);
                content.AddComponentParameter(1, "IconClass", Icon.Class(IconUi.Users, IconSize.Large));
                content.AddAttribute(2, "ChildContent", (RenderFragment)(wrapper =>
                    RenderTextInput(wrapper, _model.DisplayName, value => _model.DisplayName = value)));
                content.CloseComponent();
            });

            RenderEditorFor(builder, 1, () => _model.Alias, null, content =>
                RenderTextInput(content, _model.Alias, value => _model.Alias = value));

            // The address editor reports through two callbacks: the full address object goes to
            // OnEmailChanged, and the principal name string is written to PrimaryEmailAddress.
            RenderEditorFor(builder, 2, () => _model.PrimaryEmailAddress, null, content =>
            {
                content.OpenComponent<UserPrincipalNameEditor>(0);
                content.AddComponentParameter(1, "OrgItemId", OrgItemId);
                content.AddComponentParameter(2, "EmailChanged", EventCallback.Factory.Create<OrgEmailAddress>(this, OnEmailChanged));
                content.AddComponentParameter(3, "UserPrincipalName", _model.PrimaryEmailAddress);
                content.AddComponentParameter(4, "UserPrincipalNameChanged", EventCallback.Factory.Create<string>(this, value => _model.PrimaryEmailAddress = value));
                content.CloseComponent();
            });

            RenderEditorFor(builder, 3, () => _model.Notes, null, content =>
                RenderTextArea(content, 0, _model.Notes, value => _model.Notes = value, null));

            // The label is tied to ManagedBy, but the selector writes only _selection; CreateAsync
            // copies the first selected address into the model.
            RenderEditorFor(builder, 4, () => _model.ManagedBy, "mt-3", content =>
            {
                content.OpenComponent<EOAccountSelector>(0);
                content.AddComponentParameter(1, "OrgItemId", OrgItemId);
                content.AddComponentParameter(2, "Options", Options);
                content.AddComponentParameter(3, "Multiple", false);
                content.AddComponentParameter(4, "Class", "mb-3");
                content.AddComponentParameter(5, "SelectedAccounts", _selection);
                content.AddComponentParameter(6, "SelectedAccountsChanged", EventCallback.Factory.Create<EOAccount[]>(this, value => _selection = value));
                // The captured reference lets OnInitializedAsync call Reload when the selector
                // already exists.
                content.AddComponentReferenceCapture(7, reference => _selector = (EOAccountSelector)reference);
                content.CloseComponent();
            });

            // A plain boolean binding; the value is sent as is with the rest of the model.
            builder.OpenComponent<CheckBoxFor<bool>>(5);
            builder.AddComponentParameter(6, "For", (Expression<Func<bool>>)(() => _model.HiddenFromAddressListsEnabled));
            builder.AddComponentParameter(7, "Value", _model.HiddenFromAddressListsEnabled);
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.HiddenFromAddressListsEnabled = value));
            builder.CloseComponent();

            // The members and rules panels share the same shape: a localized header and a body
            // rendered by a method group.
            builder.OpenComponent<CollapsedPanel>(9);
            builder.AddAttribute(10, "Header", (RenderFragment)(header => header.AddContent(0, LocalizationHelper.Localize<Index>(this, "Members"))));
            builder.AddAttribute(11, "Body", (RenderFragment)RenderMembers);
            builder.CloseComponent();

            builder.OpenComponent<CollapsedPanel>(12);
            builder.AddAttribute(13, "Header", (RenderFragment)(header => header.AddContent(0, LocalizationHelper.Localize<Index>(this, "MembersRules"))));
            builder.AddAttribute(14, "Body", (RenderFragment)RenderRules);
            builder.CloseComponent();

            // Only save-and-exit and cancel-and-exit are shown, so every successful save leaves
            // the page through NavigateToListPage.
            builder.OpenComponent<SubmitButtonsPanel>(15);
            builder.AddComponentParameter(16, "SaveAccess", (AuthAccessType?)AuthAccessType.Edit);
            builder.AddComponentParameter(17, "ShowSaveButton", false);
            builder.AddComponentParameter(18, "IsSaveAndExitLoading", IsLoading);
            builder.AddComponentParameter(19, "ShowSaveAndExitButton", true);
            builder.AddComponentParameter(20, "ShowCancelAndExitButton", true);
            builder.AddComponentParameter(21, "ClearContainerStyle", true);
            builder.AddComponentParameter(22, "OnCancelAndExitClick", EventCallback.Factory.Create(this, Cancel));
            // The captured panel lets CreateAsync ask which submit button was used.
            builder.AddComponentReferenceCapture(23, reference => _submitButtonsPanel = (SubmitButtonsPanel)reference);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders the error box, an explanatory line, the recipient radio group and the five
        /// recipient checkboxes inside a grid.
        /// </summary>
        private void RenderMembers(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MessageBox>(0);
            builder.AddComponentParameter(1, "Class", "m-3");
            // Visibility comes from the flag Create sets and EnableIncludedRecipients clears.
            builder.AddComponentParameter(2, "Visible", _isMessageBoxVisble);
            builder.AddComponentParameter(3, "DefaultMessages", _defaultMessages);
            builder.CloseComponent();

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "mb-3");
            builder.AddContent(6, LocalizationHelper.Localize<Index>(this, "MembersInfo"));
            builder.CloseElement();

            // Every selection change goes through EnableIncludedRecipients, which also enables or
            // clears the checkboxes.
            builder.OpenComponent<RadioEnum<EoDynamicDistributionGroupIncludedRecipients>>(7);
            builder.AddComponentParameter(8, "SelectedItem", _eoDynamicDistributionGroupIncludedRecipients);
            builder.AddComponentParameter(9, "SelectedItemChanged", EventCallback.Factory.Create<EoDynamicDistributionGroupIncludedRecipients>(this, EnableIncludedRecipients));
            builder.AddComponentParameter(10, "Class", "mb-3");
            builder.AddComponentParameter(11, "Inline", false);
            builder.CloseComponent();

            // The on-screen checkbox order here differs from the order
            // GetCheckedCustomRecipientTypes uses, and the saved string follows the latter.
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "m-3");
            builder.AddAttribute(14, "style", "display:grid;");
            RenderRecipientCheckBox(builder, 15, "MailboxUsers", _isMailboxUsers, value => _isMailboxUsers = value);
            RenderRecipientCheckBox(builder, 16, "Resources", _IsResources, value => _IsResources = value);
            RenderRecipientCheckBox(builder, 17, "MailContacts", _isMailContacts, value => _isMailContacts = value);
            RenderRecipientCheckBox(builder, 18, "MailGroups", _isMailGroups, value => _isMailGroups = value);
            RenderRecipientCheckBox(builder, 19, "MailUsers", _isMailUsers, value => _isMailUsers = value);
            builder.CloseElement();
        }

        /// <summary>
        /// The region gives each checkbox its own sequence space, so the inner numbers can restart
        /// at 0 for every call. labelKey doubles as the localization key, and all five boxes share
        /// the same disabled flag.
        /// </summary>
        private void RenderRecipientCheckBox(RenderTreeBuilder builder, int sequence, string labelKey, bool isChecked, Action<bool> setChecked)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<CheckBox>(0);
            builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<Index>(this, labelKey));
            builder.AddComponentParameter(2, "Class", "text-info m-3");
            builder.AddComponentParameter(3, "Disabled", _isDisabledIncludedRecipients);
            builder.AddComponentParameter(4, "Checked", isChecked);
            builder.AddComponentParameter(5, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setChecked));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders the add-rule select with the current dropdown list, then one condition row per
        /// visible flag in a fixed order, Company, Department, StateOrProvince, Attribute1 to
        /// Attribute15, regardless of the order rules were added. Each row has its own sequence
        /// number, 3 to 20.
        /// </summary>
        private void RenderRules(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabel>(0);
            builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<Index>(this, "AddRule"));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<SelectInput<EODynamicDistributionGroupConditionalAttributes>>(0);
                content.AddComponentParameter(1, "Value", _attributes);
                content.AddComponentParameter(2, "Items", ConditionalAttributesList);
                content.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<EODynamicDistributionGroupConditionalAttributes>(this, ConditionalAttributesChanged));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            if (_isCompnayConditionalVisible)
            {
                // Only the Company row passes a class to its text area.
                RenderCondition(builder, 3, () => _model.ConditionalCompany, _model.ConditionalCompany,
                    value => _model.ConditionalCompany = value, EODynamicDistributionGroupConditionalAttributes.Company, inputClass: "mb-10");
            }
            if (_isDepartmentConditionalVisible)
            {
                RenderCondition(builder, 4, () => _model.ConditionalDepartment, _model.ConditionalDepartment,
                    value => _model.ConditionalDepartment = value, EODynamicDistributionGroupConditionalAttributes.Department);
            }
            if (_isStateAndProvinceConditionalVisible)
            {
                RenderCondition(builder, 5, () => _model.ConditionalStateOrProvince, _model.ConditionalStateOrProvince,
                    value => _model.ConditionalStateOrProvince = value, EODynamicDistributionGroupConditionalAttributes.StateOrProvince);
            }
            if (_isAttribute1ConditionalVisible)
            {
                RenderCondition(builder, 6, () => _model.ConditionalCustomAttribute1, _model.ConditionalCustomAttribute1,
                    value => _model.ConditionalCustomAttribute1 = value, EODynamicDistributionGroupConditionalAttributes.Attribute1);
            }
            if (_isAttribute2ConditionalVisible)
            {
                RenderCondition(builder, 7, () => _model.ConditionalCustomAttribute2, _model.ConditionalCustomAttribute2,
                    value => _model.ConditionalCustomAttribute2 = value, EODynamicDistributionGroupConditionalAttributes.Attribute2);
            }
            if (_isAttribute3ConditionalVisible)
            {
                RenderCondition(builder, 8, () => _model.ConditionalCustomAttribute3, _model.ConditionalCustomAttribute3,
                    value => _model.ConditionalCustomAttribute3 = value, EODynamicDistributionGroupConditionalAttributes.Attribute3);
            }
            if (_isAttribute4ConditionalVisible)
            {
                RenderCondition(builder, 9, () => _model.ConditionalCustomAttribute4, _model.ConditionalCustomAttribute4,
                    value => _model.ConditionalCustomAttribute4 = value, EODynamicDistributionGroupConditionalAttributes.Attribute4);
            }
            if (_isAttribute5ConditionalVisible)
            {
                RenderCondition(builder, 10, () => _model.ConditionalCustomAttribute5, _model.ConditionalCustomAttribute5,
                    value => _model.ConditionalCustomAttribute5 = value, EODynamicDistributionGroupConditionalAttributes.Attribute5);
            }
            if (_isAttribute6ConditionalVisible)
            {
                RenderCondition(builder, 11, () => _model.ConditionalCustomAttribute6, _model.ConditionalCustomAttribute6,
                    value => _model.ConditionalCustomAttribute6 = value, EODynamicDistributionGroupConditionalAttributes.Attribute6);
            }
            if (_isAttribute7ConditionalVisible)
            {
                RenderCondition(builder, 12, () => _model.ConditionalCustomAttribute7, _model.ConditionalCustomAttribute7,
                    value => _model.ConditionalCustomAttribute7 = value, EODynamicDistributionGroupConditionalAttributes.Attribute7);
            }
            if (_isAttribute8ConditionalVisible)
            {
                // Only the Attribute8 row renders its text area before the delete button.
                RenderCondition(builder, 13, () => _model.ConditionalCustomAttribute8, _model.ConditionalCustomAttribute8,
                    value => _model.ConditionalCustomAttribute8 = value, EODynamicDistributionGroupConditionalAttributes.Attribute8, inputFirst: true);
            }
            if (_isAttribute9ConditionalVisible)
            {
                RenderCondition(builder, 14, () => _model.ConditionalCustomAttribute9, _model.ConditionalCustomAttribute9,
                    value => _model.ConditionalCustomAttribute9 = value, EODynamicDistributionGroupConditionalAttributes.Attribute9);
            }
            if (_isAttribute10ConditionalVisible)
            {
                RenderCondition(builder, 15, () => _model.ConditionalCustomAttribute10, _model.ConditionalCustomAttribute10,
                    value => _model.ConditionalCustomAttribute10 = value, EODynamicDistributionGroupConditionalAttributes.Attribute10);
            }
            if (_isAttribute11ConditionalVisible)
            {
                RenderCondition(builder, 16, () => _model.ConditionalCustomAttribute11, _model.ConditionalCustomAttribute11,
                    value => _model.ConditionalCustomAttribute11 = value, EODynamicDistributionGroupConditionalAttributes.Attribute11);
            }
            if (_isAttribute12ConditionalVisible)
            {
                RenderCondition(builder, 17, () => _model.ConditionalCustomAttribute12, _model.ConditionalCustomAttribute12,
                    value => _model.ConditionalCustomAttribute12 = value, EODynamicDistributionGroupConditionalAttributes.Attribute12);
            }
            if (_isAttribute13ConditionalVisible)
            {
                RenderCondition(builder, 18, () => _model.ConditionalCustomAttribute13, _model.ConditionalCustomAttribute13,
                    value => _model.ConditionalCustomAttribute13 = value, EODynamicDistributionGroupConditionalAttributes.Attribute13);
            }
            if (_isAttribute14ConditionalVisible)
            {
                RenderCondition(builder, 19, () => _model.ConditionalCustomAttribute14, _model.ConditionalCustomAttribute14,
                    value => _model.ConditionalCustomAttribute14 = value, EODynamicDistributionGroupConditionalAttributes.Attribute14);
            }
            if (_isAttribute15ConditionalVisible)
            {
                RenderCondition(builder, 20, () => _model.ConditionalCustomAttribute15, _model.ConditionalCustomAttribute15,
                    value => _model.ConditionalCustomAttribute15 = value, EODynamicDistributionGroupConditionalAttributes.Attribute15);
            }
        }

        /// <summary>
        /// Renders one labelled condition row with a text area and a delete button. With inputFirst
        /// the text area comes first at sequence 0, otherwise after the button at sequence 2, so
        /// each position keeps a distinct sequence number.
        /// </summary>
        private void RenderCondition(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string value,
            Action<string> setValue, EODynamicDistributionGroupConditionalAttributes attribute, string inputClass = null, bool inputFirst = false)
        {
            RenderEditorFor(builder, sequence, field, null, content =>
            {
                if (inputFirst)
                {
                    RenderTextArea(content, 0, value, setValue, inputClass);
                }

                RenderDeleteButton(content, 1, attribute);

                if (!inputFirst)
                {
                    RenderTextArea(content, 2, value, setValue, inputClass);
                }
            });
        }

        /// <summary>
        /// The click handler captures the attribute, so each row's button deletes only its own
        /// condition through DeleteCondition.
        /// </summary>
        private void RenderDeleteButton(RenderTreeBuilder builder, int sequence, EODynamicDistributionGroupConditionalAttributes attribute)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<LinkButton>(0);
            builder.AddComponentParameter(1, "Class", "m-2");
            builder.AddComponentParameter(2, "IconClass", "far fa-trash-alt fa-lg");
            builder.AddComponentParameter(3, "Title", LocalizationHelper.Localize<Index>(this, "Delete"));
            builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create(this, () => DeleteCondition(attribute)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The lower-case "class" parameter is added only when a class is given; otherwise sequence
        /// 1 is simply skipped.
        /// </summary>
        private void RenderTextArea(RenderTreeBuilder builder, int sequence, string value, Action<string> setValue, string inputClass)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TextAreaInput>(0);
            if (inputClass != null)
            {
                builder.AddComponentParameter(1, "class", inputClass);
            }
            builder.AddComponentParameter(2, "Value", value);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Opens no region, so it relies on being the only content of the fragment it is rendered
        /// into.
        /// </summary>
        private void RenderTextInput(RenderTreeBuilder builder, string value, Action<string> setValue)
        {
            builder.OpenComponent<TextInput<string>>(0);
            builder.AddComponentParameter(1, "Value", value);
            builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.CloseComponent();
        }

        /// <summary>
        /// Static because it uses only its arguments. The region isolates the caller's sequence
        /// numbers, the expression is passed to the editor as For, and Class is added only when
        /// cssClass is not null.
        /// </summary>
        private static void RenderEditorFor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string cssClass, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<EditorWithLabelFor<string>>(0);
            builder.AddComponentParameter(1, "For", field);
            if (cssClass != null)
            {
                builder.AddComponentParameter(2, "Class", cssClass);
            }
            builder.AddAttribute(3, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        #endregion

    }
}

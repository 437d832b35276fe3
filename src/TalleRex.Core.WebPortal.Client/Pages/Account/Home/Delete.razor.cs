/*
 * Shows, for the user given by the "userId" query value, everything their deletion would remove,
 * and deletes the account only after the operator has ticked a confirmation for each non-empty
 * section. OnInitializedAsync loads data in a fixed order: packages, then the hosted organizations
 * found through those packages, then ecommerce figures, then the server's deletion summary. Each
 * loader catches its own errors, so the page still renders with empty or missing data. Rendering
 * shows a spinner until packages, organizations and summary exist, then one collapsible panel per
 * section, built by shared helpers that wrap their output in render regions. DeleteUser first
 * blocks on open subscriptions or a nonzero balance, then validates the confirmations, and a
 * failed validation makes the unconfirmed sections render as required.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Consts;
using System.Runtime.CompilerServices;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/account/delete")]
    public class Delete : ComponentBase
    {
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        [Inject] private NavigationManager Nav { get; set; }
        [Inject] private IconsService Icons { get; set; }
        [Inject] private IJSRuntime JS { get; set; }

        [Inject] private Controllers.Account.IUsersController UsersController { get; set; }
        [Inject] private IPackageController PackageController { get; set; }
        [Inject] private IOrganizationSharedController OrganizationSharedController { get; set; }
        [Inject] private IEcommerceController EcommerceController { get; set; }
        [Inject] private IAzureDashboardController AzureDashboardController { get; set; }
        
        /// <summary>
        /// Filled by the reference capture in BuildPageContent; it stays null until the page has
        /// rendered once, and DeleteUser opens it when the user still has ecommerce obligations.
        /// </summary>
        private ModalDialog _ecommerceSubsOrNonZeroBalanceErrorModal;
        private PackageDetailsUi[] _packages;
        private OrgUi[] _organizations;
        private Dictionary<string, string> _ecommerceData;
        private UserDeletingSummaryUi _userDeletingSummary;
        /// <summary>
        /// One flag per organization summary Id, seeded with false by InitializeUserDeletingSummary
        /// and flipped by ConfirmOrganizationDeleting; validation needs every value true.
        /// </summary>
        private readonly Dictionary<int, bool> _organizationConfirmationDictionary = new ();
        /// <summary>
        /// Set to true once initialization has finished without an escaping exception;
        /// ValidateDeletingUser starts from this value, so a false here makes every deletion
        /// attempt fail validation.
        /// </summary>
        private bool _isDeleteButtonEnabled;
        private bool _isDeleteHostingSpacesChecked;
        private bool _isDeleteAccountsOrganizationsChecked;
        private bool _isDeleteEcommerceHistoryChecked;
        private bool _isDeleteDocumentationChecked;
        private bool _isDeleteMailChecked;
        private bool _isDeleteDatabasesChecked;
        private bool _isDeleteWebChecked;
        
        /// <summary>
        /// Set by ValidateDeletingUser and read by GetConfirmationClass and
        /// GetConfirmationLabelClass. It stays false until the first failed Delete click, so
        /// nothing is marked required before the operator has tried to delete.
        /// </summary>
        private bool _deleteValidationFailed;
        /// <summary>
        /// Set only in GetEcommerceData and never cleared; while it is true, DeleteUser shows the
        /// subscriptions modal instead of validating or deleting.
        /// </summary>
        private bool _hasActiveSubscription;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GoBack>(0);
            builder.CloseComponent();

            builder.OpenComponent<PageContainerExt>(1);
            builder.AddComponentParameter(2, "Control", Control.UserDetailsHome_Delete);
            // The summary styling class is applied only once both packages and organizations are
            // loaded; before that the container gets an empty class around the spinner.
            builder.AddComponentParameter(3, "ContainerClass",
                _packages == null || _organizations == null ? string.Empty : "container user-deleting-summary");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)BuildPageContent);
            builder.CloseComponent();
        }

        private void BuildPageContent(RenderTreeBuilder builder)
        {
            // The spinner remains while any of the three is null. Packages and organizations fall
            // back to empty arrays on error, but a failed summary load leaves _userDeletingSummary
            // null, so the page then never leaves the spinner.
            if (_packages == null || _organizations == null || _userDeletingSummary == null)
            {
                builder.OpenComponent<Spinner>(0);
                builder.AddComponentParameter(1, "DisplayLabel", true);
                builder.CloseComponent();
            }
            else
            {
                AddCollapsedPanel(builder, 2, LocalizationHelper.Localize<Delete>(this, "AccountsHostingSpaces"), BuildHostingSpacesBody);
                AddCollapsedPanel(builder, 3, LocalizationHelper.Localize<Delete>(this, "AccountsOrganizations"), BuildAccountsOrganizationsBody);

                // _ecommerceData stays null for users who are not ecommerce customers or whose
                // ecommerce load failed, so the ecommerce panel and its confirmation are left out.
                if (_ecommerceData != null)
                {
                    AddCollapsedPanel(builder, 4, LocalizationHelper.Localize<Delete>(this, "EcommerceSubscriptionsData"), BuildEcommerceBody);
                }

                // Each summary panel appears only when its section has at least one count.
                // ValidateDeletingUser uses the same count checks, so every confirmation that is
                // shown is required and hidden ones are not.
                if (_userDeletingSummary?.DocumentationCountsSummary.Count > 0)
                {
                    AddSummaryPanel(builder, 5, "DocumentationInformation", _userDeletingSummary.DocumentationCountsSummary,
                        "DeleteDocumentationInfo", "ConfirmDeleteDocumentation",
                        () => _isDeleteDocumentationChecked, value => _isDeleteDocumentationChecked = value);
                }

                if (_userDeletingSummary?.MailCountsSummary.Count > 0)
                {
                    AddSummaryPanel(builder, 6, "MailInformation", _userDeletingSummary.MailCountsSummary,
                        "DeleteMailInfo", "ConfirmDeleteMail",
                        () => _isDeleteMailChecked, value => _isDeleteMailChecked = value);
                }

                if (_userDeletingSummary?.DatabasesCountsSummary.Count > 0)
                {
                    AddSummaryPanel(builder, 7, "DatabasesInformation", _userDeletingSummary.DatabasesCountsSummary,
                        "DeleteDatabasesInfo", "ConfirmDeleteDatabases",
                        () => _isDeleteDatabasesChecked, value => _isDeleteDatabasesChecked = value);
                }

                if (_userDeletingSummary?.WebCountsSummary.Count > 0)
                {
                    AddSummaryPanel(builder, 8, "WebInformation", _userDeletingSummary.WebCountsSummary,
                        "DeleteWebInfo", "ConfirmDeleteWeb",
                        () => _isDeleteWebChecked, value => _isDeleteWebChecked = value);
                }

                if (_userDeletingSummary?.OrganizationsCountsSummary.Count > 0)
                {
                    AddCollapsedPanel(builder, 9, LocalizationHelper.Localize<Delete>(this, "OrganizationInformation"), BuildOrganizationsSummaryBody);
                }

                builder.OpenComponent<DeleteButtonsPanel>(10);
                // Passing this as the receiver makes Blazor re-render the page after the handler
                // finishes, so the required styling set by a failed validation shows at once.
                builder.AddComponentParameter(11, "DeleteClick", EventCallback.Factory.Create(this, DeleteUser));
                // Cancel goes back to the home page for the same UserId without deleting anything.
                builder.AddComponentParameter(12, "CalcelClick", EventCallback.Factory.Create(this, () => RedirectBack(Control.Home_Index, UserId)));
                builder.AddComponentParameter(13, "Class", "pt-4");
                builder.CloseComponent();
            }

            // The modal sits outside the if/else, so it is rendered in both the spinner and the
            // loaded state and its reference is captured on the first render.
            builder.OpenComponent<ModalDialog>(14);
            builder.AddComponentParameter(15, "ShowOkButton", true);
            builder.AddComponentParameter(16, "OkButtonCaption", LocalizationHelper.Localize<Delete>(this, "GoToSubscriptions"));
            builder.AddComponentParameter(17, "CancelButtonCaption", LocalizationHelper.Localize<Delete>(this, "Cancel"));
            builder.AddComponentParameter(18, "Title", LocalizationHelper.Localize<Delete>(this, "Error"));
            builder.AddComponentParameter(19, "OnOkButtonClick", EventCallback.Factory.Create(this, GoToSubscriptions));
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(modalContent =>
            {
                modalContent.OpenComponent<FormGroup>(0);
                modalContent.AddComponentParameter(1, "Class", "required");
                modalContent.AddAttribute(2, "ChildContent", (RenderFragment)(groupContent =>
                {
                    groupContent.OpenElement(0, "p");
                    groupContent.AddContent(1, LocalizationHelper.Localize<Delete>(this, "DeleteEcommerceHistoryInfo"));
                    groupContent.CloseElement();

                    groupContent.OpenElement(2, "p");
                    groupContent.AddAttribute(3, "class", "p-2 my-0 confirm-message");
                    groupContent.AddContent(4, LocalizationHelper.Localize<Delete>(this, "OpenEcommerceSubsOrNonZeroBalanceError"));
                    groupContent.CloseElement();
                }));
                modalContent.CloseComponent();
            }));
            // Captures the ModalDialog instance so ShowUserHasActiveSubscriptionModal can call
            // OpenDialog on it.
            builder.AddComponentReferenceCapture(21, value => _ecommerceSubsOrNonZeroBalanceErrorModal = (ModalDialog)value);
            builder.CloseComponent();
        }

        private void BuildHostingSpacesBody(RenderTreeBuilder builder)
        {
            if (_packages?.Length > 0)
            {
                foreach (var package in _packages)
                {
                    // Every row in the loop reuses sequence 0. AddCountRow opens a region, so the
                    // numbers inside it do not clash with the numbers used here.
                    AddCountRow(builder, 0, LocalizationHelper.Localize<Delete>(this, "SpaceName"), package.PackageName, "col-md-3");
                }

                // The hosting-spaces confirmation appears only when at least one package exists.
                // The early return keeps the "no hosting spaces" text from showing as well.
                AddConfirmation(builder, 1, _isDeleteHostingSpacesChecked,
                    LocalizationHelper.Localize<Delete>(this, "DeleteHostingSpacesInfo"),
                    LocalizationHelper.Localize<Delete>(this, "DeleteHostingSpacesConfirmation"),
                    EventCallback.Factory.Create<bool>(this, value => _isDeleteHostingSpacesChecked = value));
                return;
            }

            builder.AddContent(2, LocalizationHelper.Localize<Delete>(this, "NoHostingSpacesInfo"));
        }

        private void BuildAccountsOrganizationsBody(RenderTreeBuilder builder)
        {
            if (_organizations?.Length > 0)
            {
                builder.OpenComponent<SimpleTable<OrgUi>>(0);
                builder.AddComponentParameter(1, "ShowInPanel", false);
                // The table pulls its rows through this delegate; it yields null if _organizations
                // is null, which the enclosing length check already rules out at build time.
                builder.AddComponentParameter(2, "Data", new Func<Task<OrgUi[]>>(() =>
                    _organizations == null ? null : SimpleTableDataHelper.ForSimpleTable<OrgUi>(_organizations)));
                builder.AddComponentParameter(3, "ShowPager", false);
                builder.AddComponentParameter(4, "ShowPageSize", false);
                builder.AddComponentParameter(5, "ShowColumnVisibility", false);
                builder.AddAttribute(6, "Columns", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<SimpleColumn<OrgUi>>(0);
                    columns.AddComponentParameter(1, "Field", (Expression<Func<OrgUi, object>>)(x => x.Name));
                    columns.CloseComponent();

                    columns.OpenComponent<SimpleColumn<OrgUi>>(2);
                    columns.AddComponentParameter(3, "Title", LocalizationHelper.Localize<Delete>(this, "Options"));
                    // The two checkboxes write straight into the row's OrgUi instance. DeleteUser
                    // later reads these same objects to build the per-organization option lists,
                    // so no separate state is kept.
                    columns.AddAttribute(4, "ChildContent", (RenderFragment<OrgUi>)(context => cell =>
                    {
                        cell.OpenComponent<CheckBox>(0);
                        cell.AddComponentParameter(1, "Label", LocalizationHelper.Localize<Delete>(this, "LeaveUsersInAAD"));
                        cell.AddComponentParameter(2, "Class", "d-block");
                        cell.AddComponentParameter(3, "Checked", context.LiveUsersInO365);
                        cell.AddComponentParameter(4, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => context.LiveUsersInO365 = value));
                        cell.CloseComponent();

                        cell.OpenComponent<CheckBox>(5);
                        cell.AddComponentParameter(6, "Label", LocalizationHelper.Localize<Delete>(this, "RemoveMicrosoftPartnerRelationship"));
                        cell.AddComponentParameter(7, "Checked", context.RemovePartnerRelationship);
                        cell.AddComponentParameter(8, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => context.RemovePartnerRelationship = value));
                        cell.CloseComponent();
                    }));
                    columns.CloseComponent();
                }));
                builder.CloseComponent();

                // Sequence 7 follows the table component opened at 0, and its parameters 1 to 6
                // belong to the same sequence space.
                AddConfirmation(builder, 7, _isDeleteAccountsOrganizationsChecked,
                    LocalizationHelper.Localize<Delete>(this, "DeleteAccountsOrganizationsInfo"),
                    LocalizationHelper.Localize<Delete>(this, "DeleteAccountsOrganizationsConfirmation"),
                    EventCallback.Factory.Create<bool>(this, value => _isDeleteAccountsOrganizationsChecked = value));
                return;
            }

            builder.AddContent(8, LocalizationHelper.Localize<Delete>(this, "NoOrganizationsInfo"));
        }

        private void BuildEcommerceBody(RenderTreeBuilder builder)
        {
            // One row per entry built in GetEcommerceData (open, cancelled, balance), followed by
            // a single confirmation for the whole ecommerce history.
            foreach (var ecommerce in _ecommerceData)
            {
                AddCountRow(builder, 0, LocalizationHelper.Localize<Delete>(this, ecommerce.Key), ecommerce.Value, "col-md-3");
            }

            AddConfirmation(builder, 1, _isDeleteEcommerceHistoryChecked,
                LocalizationHelper.Localize<Delete>(this, "DeleteEcommerceHistoryInfo"),
                LocalizationHelper.Localize<Delete>(this, "DeleteEcommerceHistoryAgreement"),
                EventCallback.Factory.Create<bool>(this, value => _isDeleteEcommerceHistoryChecked = value));
        }

        private void BuildOrganizationsSummaryBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "p");
            builder.AddAttribute(1, "class", "p-2 mt-2 confirm-message");
            builder.AddContent(2, LocalizationHelper.Localize<Delete>(this, "DeleteOrganizationsInfo"));
            builder.CloseElement();

            foreach (var organizationSummary in _userDeletingSummary.OrganizationsCountsSummary)
            {
                // Every organization panel reuses sequence 3 inside the loop; AddCollapsedPanel
                // wraps each one in its own region.
                AddCollapsedPanel(builder, 3, organizationSummary.OrganizationName, panelBody =>
                {
                    panelBody.OpenElement(0, "div");
                    panelBody.AddAttribute(1, "class", "display-grid");
                    foreach (var summary in organizationSummary.CountsSummary)
                    {
                        AddCountRow(panelBody, 2, LocalizationHelper.Localize<DeleteUserSectionItems>(summary.Key, null), summary.Value, "col-md-6");
                    }
                    panelBody.CloseElement();

                    // The indexer relies on InitializeUserDeletingSummary having added this Id
                    // from the same summary list. The callback ignores the checkbox value and
                    // toggles the stored flag instead, so each click flips it.
                    AddConfirmation(panelBody, 3, _organizationConfirmationDictionary[organizationSummary.Id],
                        GetConfirmDeleteOrganizationInfo(organizationSummary.OrganizationName),
                        GetConfirmDeleteOrganizationText(organizationSummary.OrganizationName),
                        EventCallback.Factory.Create<bool>(this, _ => ConfirmOrganizationDeleting(organizationSummary.Id)));
                });
            }
        }

        /// <summary>
        /// Shared builder for the documentation, mail, database and web sections. The confirmation
        /// state is passed as a getter and setter pair so one helper can read and write whichever
        /// flag belongs to the section.
        /// </summary>
        private void AddSummaryPanel(RenderTreeBuilder builder, int sequence, string headerKey,
            Dictionary<DeleteUserSectionItems, int> counts, string infoKey, string confirmationKey,
            Func<bool> isChecked, Action<bool> setChecked)
        {
            AddCollapsedPanel(builder, sequence, LocalizationHelper.Localize<Delete>(this, headerKey), panelBody =>
            {
                foreach (var summary in counts)
                {
                    AddCountRow(panelBody, 0, LocalizationHelper.Localize<DeleteUserSectionItems>(summary.Key, null), summary.Value, "col-md-3");
                }

                // isChecked is evaluated when the panel body renders, so the checkbox and the
                // required styling reflect the flag's value at that moment.
                AddConfirmation(panelBody, 1, isChecked(),
                    LocalizationHelper.Localize<Delete>(this, infoKey),
                    LocalizationHelper.Localize<Delete>(this, confirmationKey),
                    EventCallback.Factory.Create<bool>(this, setChecked));
            });
        }

        /// <summary>
        /// The region gives the helper its own sequence numbers, so callers can invoke it
        /// repeatedly with the same sequence inside loops.
        /// </summary>
        private static void AddCollapsedPanel(RenderTreeBuilder builder, int sequence, string header, RenderFragment body)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<CollapsedPanel>(0);
            builder.AddComponentParameter(1, "Class", "border-secondary mb-2");
            builder.AddAttribute(2, "Header", (RenderFragment)(headerContent => headerContent.AddContent(0, header)));
            builder.AddAttribute(3, "Body", body);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The label and value cells share the caller's column class. For example, "col-md-3"
        /// renders as "col-6 col-md-3 py-1 col-form-label" for the label and "col-6 col-md-3
        /// align-self-center section-count" for the value.
        /// </summary>
        private static void AddCountRow(RenderTreeBuilder builder, int sequence, string label, object value, string columnClass)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormGroup>(0);
            builder.AddComponentParameter(1, "Class", "form-group row mb-md-1");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(rowContent =>
            {
                rowContent.OpenElement(0, "label");
                rowContent.AddAttribute(1, "class", $"col-6 {columnClass} py-1 col-form-label");
                rowContent.AddContent(2, label);
                rowContent.CloseElement();

                rowContent.OpenElement(3, "div");
                rowContent.AddAttribute(4, "class", $"col-6 {columnClass} align-self-center section-count");
                rowContent.AddContent(5, value);
                rowContent.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders the explanatory text and the confirmation checkbox. Both the group class and the
        /// label class switch to "required" only after a failed validation and only while isChecked
        /// is false.
        /// </summary>
        private void AddConfirmation(RenderTreeBuilder builder, int sequence, bool isChecked, string info, string label,
            EventCallback<bool> checkedChanged)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormGroup>(0);
            builder.AddComponentParameter(1, "Class", GetConfirmationClass(isChecked));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(confirmContent =>
            {
                confirmContent.OpenElement(0, "p");
                confirmContent.AddAttribute(1, "class", "p-2 mt-2 confirm-message");
                confirmContent.AddContent(2, info);
                confirmContent.CloseElement();

                confirmContent.OpenComponent<CheckBox>(3);
                confirmContent.AddComponentParameter(4, "Label", label);
                confirmContent.AddComponentParameter(5, "LabelClass", GetConfirmationLabelClass(isChecked));
                confirmContent.AddComponentParameter(6, "Class", "d-block");
                confirmContent.AddComponentParameter(7, "Checked", isChecked);
                confirmContent.AddComponentParameter(8, "CheckedChanged", checkedChanged);
                confirmContent.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // The order matters: GetUserOrganizations iterates _packages, so packages must be
                // loaded first.
                await GetUserPackages();
                await GetUserOrganizations();
                await GetEcommerceData();
                await InitializeUserDeletingSummary();

                // Each loader catches its own exceptions, so this line is reached unless something
                // escapes them, such as an exception from the toast call itself.
                _isDeleteButtonEnabled = true;
            }
            catch (Exception e)
            {
                _isDeleteButtonEnabled = false;
                await ErrorHelper.ToastError(JS, e);
            }

            await base.OnInitializedAsync();
        }

        private async Task GetUserPackages()
        {
            try
            {
                // On failure the array becomes empty rather than null, so the spinner check can
                // pass and the hosting panel shows its "no hosting spaces" text.
                _packages = await PackageController.GetMyPackages(UserId);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(JS, e);
                _packages = [];
            }
        }
        
        private async Task GetUserOrganizations()
        {
            try
            {
                var organizations = new List<OrgUi>();

                // The empty fallback keeps the loop running with no iterations if _packages is
                // still null.
                foreach (var package in _packages ?? [])
                {
                    foreach (var org in await AzureDashboardController.GetAllHostedOrganizations(package.PackageId, true))
                    {
                        // Only hosted organizations that have an O365 tenant id are listed. Any
                        // exception for one organization discards the whole list and leaves an
                        // empty array.
                        if (await OrganizationSharedController.GetOrganizationO365TenantId(org.OrgItemId) is not null)
                        {
                            organizations.Add(org);
                        }
                    }
                }

                _organizations = organizations.ToArray();
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(JS, e);
                _organizations = [];
            }
        }

        private async Task GetEcommerceData()
        {
            try
            {
                var ecommerceCustomer = await EcommerceController.IsEcommerceCustomer(UserId);

                if (ecommerceCustomer)
                {
                    var subscriptions = await EcommerceController.GetEcSubscriptionsByUserId(UserId);
                    // Cancellation is judged by CanceledAt alone. For example, 3 subscriptions
                    // with one CanceledAt set give 2 open and 1 cancelled.
                    var openSubscriptions = subscriptions.Count(s => s.CanceledAt is null);
                    var balance = await EcommerceController.GetCurrentBalanceForUser(UserId);
                    
                    // The keys are localized labels and the values are display strings; the
                    // balance is formatted by ToUsdString.
                    _ecommerceData = new Dictionary<string, string>()
                    {
                        { LocalizationHelper.Localize<Delete>(this, "OpenSubscriptions"), openSubscriptions.ToString() },
                        { LocalizationHelper.Localize<Delete>(this, "CancelledSubscriptions"), subscriptions.Count(s => s.CanceledAt is not null).ToString() },
                        { LocalizationHelper.Localize<Delete>(this, "Balance"), balance.ToUsdString() }
                    };

                    // Any open subscription or any nonzero balance, positive or negative, blocks
                    // deletion. For example, 0 open subscriptions and a balance of 0 leave the
                    // flag false, while a balance of -5 sets it.
                    if (openSubscriptions > 0 || balance != decimal.Zero)
                    {
                        _hasActiveSubscription = true;
                    }
                }
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(JS, e);
            }
        }

        private async Task InitializeUserDeletingSummary()
        {
            try
            {
                // If this call fails, the summary stays null. ValidateDeletingUser then always
                // returns false and the page keeps showing the spinner.
                _userDeletingSummary = await UsersController.GetUserDeletingSummary(UserId);
                

                foreach (var organizationSummary in _userDeletingSummary.OrganizationsCountsSummary)
                {
                    // Add throws on a repeated Id; that exception lands in the catch below, after
                    // the summary has already been assigned.
                    _organizationConfirmationDictionary.Add(organizationSummary.Id, false);
                }
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(JS, e);
            }
        }

        private async Task DeleteUser()
        {
            // The ecommerce block comes first, so the modal appears even when every confirmation
            // is ticked, and validation is not run.
            if (_hasActiveSubscription)
            {
                await ShowUserHasActiveSubscriptionModal();
                return;
            }
            
            // A failed validation only sets _deleteValidationFailed; the re-render triggered by
            // the event callback then highlights the missing confirmations.
            if (!ValidateDeletingUser())
            {
                return;
            }
            
            try
            {
                // The user record is read before deletion; its OwnerId picks the customer list to
                // return to afterwards.
                var user = await UsersController.GetUserInfo(UserId);

                // The option lists come from the checkbox flags stored on the OrgUi rows. For
                // example, with org 10 (leave users only) and org 20 (both options), the lists are
                // [10, 20] and [20].
                var options = new UserDeletionOptions
                {
                    UserId = UserId,
                    OrgIdsForLeaveO365Users = _organizations?
                        .Where(o => o.LiveUsersInO365)
                        .Select(o => o.OrgItemId)
                        .ToArray() ?? [],
                    OrgIdsForRemovePartnerRelationship = _organizations?
                        .Where(o => o.RemovePartnerRelationship)
                        .Select(o => o.OrgItemId)
                        .ToArray() ?? []
                };

                await UsersController.DeleteUser(options);

                // Navigation happens only after DeleteUser completes; an exception skips it and
                // shows a toast instead.
                RedirectBack(Control.UserCustomers_Index, user.OwnerId);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(JS, e);
            }
        }
        
        private async Task ShowUserHasActiveSubscriptionModal()
        {
            // Relies on the captured reference, which exists once the page has rendered.
            await _ecommerceSubsOrNonZeroBalanceErrorModal.OpenDialog();
        }

        private async Task ConfirmOrganizationDeleting(int organizationId)
        {
            await Task.CompletedTask;

            // Ids that are not in the dictionary are ignored. Known ids are toggled rather than
            // set, so the stored flag depends on the number of clicks.
            if (_organizationConfirmationDictionary.ContainsKey(organizationId))
            {
                _organizationConfirmationDictionary[organizationId] = !_organizationConfirmationDictionary[organizationId];   
            }

        }

        /// <summary>
        /// Combines the confirmation flags for every section that has data. It returns true only if
        /// initialization succeeded and each such section has been confirmed.
        /// </summary>
        private bool ValidateDeletingUser()
        {
            // Если не удалось получить сводку
            if (_userDeletingSummary is null)
            {
                return false;
            }
            
            // Starting from _isDeleteButtonEnabled makes a failed initialization fail validation
            // even when every box is ticked.
            var deletionValidationSuccessful = _isDeleteButtonEnabled;
            
            // Если есть данные по ecommerce, то они должны быть подтверждены
            if (_ecommerceData is not null)
            {
                deletionValidationSuccessful = deletionValidationSuccessful && _isDeleteEcommerceHistoryChecked;
            }
            
            if (_packages?.Length > 0)
            {
                deletionValidationSuccessful = deletionValidationSuccessful && _isDeleteHostingSpacesChecked;
            }
            
            if (_organizations?.Length > 0)
            {
                deletionValidationSuccessful = deletionValidationSuccessful && _isDeleteAccountsOrganizationsChecked;
            }
            
            // Если есть данные по документированию, то они должны быть подтверждены
            if (_userDeletingSummary.DocumentationCountsSummary.Count > 0)
            {
                deletionValidationSuccessful = deletionValidationSuccessful && _isDeleteDocumentationChecked;
            }
            
            // Если есть данные по почте, то они должны быть подтверждены
            if (_userDeletingSummary.MailCountsSummary.Count > 0)
            {
                deletionValidationSuccessful = deletionValidationSuccessful && _isDeleteMailChecked;
            }
            
            // Если есть данные по БД, то они должны быть подтверждены
            if (_userDeletingSummary.DatabasesCountsSummary.Count > 0)
            {
                deletionValidationSuccessful = deletionValidationSuccessful && _isDeleteDatabasesChecked;
            }
            
            // Если есть данные по сайтам, то они должны быть подтверждены
            if (_userDeletingSummary.WebCountsSummary.Count > 0)
            {
                deletionValidationSuccessful = deletionValidationSuccessful && _isDeleteWebChecked;
            }
            
            // Если есть данные по организациям, то они должны быть подтверждены
            if (_userDeletingSummary.OrganizationsCountsSummary.Count > 0)
            {
                // Every organization flag must be true. For example, flags {1: true, 2: false}
                // fail until organization 2's box is clicked once more.
                deletionValidationSuccessful = deletionValidationSuccessful && _organizationConfirmationDictionary.All(x => x.Value);
            }
            
            // Recorded so that the confirmation helpers mark unconfirmed sections on the next
            // render; a later successful validation clears the flag again.
            _deleteValidationFailed = deletionValidationSuccessful == false;

            return deletionValidationSuccessful;
        }
        
        private void RedirectBack(Control control, int userId)
        {
            // forceLoad is false, so this is a client-side navigation within the app.
            Nav.NavigateTo(UrlInfo.BuildUrl(control, userId), false);
        }

        private string GetConfirmDeleteOrganizationText(string organizationName)
        {
            // A plain text replace, not string.Format. For example, a template "Delete {0}?" with
            // "Org1" gives "Delete Org1?", and any other placeholders are left as they are.
            return LocalizationHelper
                .Localize<Delete>(this, "ConfirmDeleteOrganization")
                .Replace("{0}", organizationName);
        }

        private string GetConfirmDeleteOrganizationInfo(string organizationName)
        {
            return LocalizationHelper
                .Localize<Delete>(this, "DeleteOrganizationInfo")
                .Replace("{0}", organizationName);
        }
        
        /// <summary>
        /// Returns the base "mt-4" class, adding "required" only when a Delete attempt has failed
        /// validation and this section is still unconfirmed.
        /// </summary>
        private string GetConfirmationClass(bool sectionConfirmed)
        {
            if (_deleteValidationFailed && !sectionConfirmed)
            {
                return "mt-4 required";
            }

            return "mt-4";
        }
        
        private string GetConfirmationLabelClass(bool sectionConfirmed)
        {
            if (_deleteValidationFailed && !sectionConfirmed)
            {
                return "required";
            }
            
            return string.Empty;
        }

        private async Task GoToSubscriptions()
        {
            // The method has nothing to await; it only navigates to the subscriptions page for the
            // same UserId.
            await Task.CompletedTask;
            RedirectBack(Control.Ecommerce_Subscriptions, UserId);
        }
    }
}

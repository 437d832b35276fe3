/*
 * Blazor page that adds a package add-on, or edits and deletes an existing one, for the user and
 * package named in the query string. Initialization rejects customers, reads the logged user's
 * peer permissions, then loads or creates the add-on model and fills the plan list, in that order,
 * because the new model takes the logged user's id. The render tree picks a plain form or a card
 * layout from the cascaded ViewMode, and both layouts reuse the same field fragments bound to
 * PackageAddon. Save and delete call the add-ons controller, restart the full-quota task when
 * needed, refresh the menu and return to the add-ons list; a rejected save shows its exceeding
 * quotas above the form.
 */
#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Account.SpaceAddons
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using TalleRex.Core.WebPortal.Components;
    using TalleRex.Core.WebPortal.Components.FormControls;
    using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
    using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
    using TalleRex.Core.WebPortal.Components.FormControls.Select2;
    using TalleRex.Core.WebPortal.Components.Helpers;
    using TalleRex.Core.WebPortal.Controllers.Account;
    using TalleRex.Core.WebPortal.Controllers.Shared.Quotas;
    using TalleRex.Core.WebPortal.Dto.Ecommerce;
    using TalleRex.Core.WebPortal.Dto.Packages;
    using Consts = TalleRex.Core.WebPortal.Shared.Consts;
    using TalleRex.Core.WebPortal.Client.Helpers;
    using TalleRex.Base.Access;
    using TalleRex.Core.WebPortal.Controllers.Ecommerce;
    using TalleRex.Core.WebPortal.Dto.Auth;
    using TalleRex.Core.WebPortal.Dto.Users;
    using TalleRex.Core.WebPortal.Client.Services;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.Extensions.Localization;
    using TalleRex.Core.WebPortal.Client.Shared;
    using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
    using TalleRex.Core.WebPortal.Shared;
    using TalleRex.Core.WebPortal.Shared.Helpers;
    using TalleRex.Core.WebPortal.Shared.Url;
    using DateInput = TalleRex.Core.WebPortal.Components.FormControls.DateInput.DateInput;
    using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

    /// <summary>
    /// The route has no path parameters; the user, package and add-on ids arrive through the
    /// query-string properties below, and customers who pass authorization are still sent home in
    /// OnInitializedAsync.
    /// </summary>
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/account/space-addons/add-edit")]
    public class AddEditPackageAddon : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Added as a valueless attribute to every element opened through OpenScopedElement and to
        /// each hand-built button, so all markup written here carries the same scope attribute.
        /// </summary>
        private const string CssScope = "b-gf0i4jnsmc";
        /// <summary>
        /// Shown inside a button while its action runs; it embeds the same scope attribute as the
        /// surrounding elements.
        /// </summary>
        private const string ButtonSpinnerMarkup = $"<i class=\"fa fa-spinner fa-spin\" {CssScope}></i>";

        [Inject] private NavigationManager Nav { get; set; }
        [Inject] private MenuSingleton Menu { get; set; }
        [Inject] private CommonJS CommonJs { get; set; }
        [Inject] private IStringLocalizer<AddEditPackageAddon> Loc { get; set; }
        [Inject] private AuthStateProvider AuthStateProvider { get; set; }
        [Inject] private IEcommerceController EcommerceController { get; set; }
        [Inject] private IQuotaViewerController QuotaViewerController { get; set; }
        [Inject] private IPackageAddonsController PackageAddonsController { get; set; }

        /// <summary>
        /// Owner of the add-ons; used for the subscription and ecommerce-owner lookups, the
        /// available plan list and the navigation back to the index.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int SelectedUserId { get; set; }

        /// <summary>
        /// Copied into a new model in add mode, and used to list sibling add-ons and to restart the
        /// full-quota task.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        /// <summary>
        /// Null means add mode; a value means edit mode, which drives loading, the delete button,
        /// the ecommerce checkbox, the container's access type and the title.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "packageAddonId")]
        public int? PackageAddonId { get; set; }

        /// <summary>
        /// Until a ViewMode is cascaded the page shows only a plain spinner.
        /// </summary>
        [CascadingParameter] private ViewMode ViewMode { get; set; }

        PageContainerExt _container;

        /// <summary>
        /// Both loading flags also feed the container's ShowSpinner, so either running action shows
        /// the page-level spinner.
        /// </summary>
        private bool IsSaveButtonLoading { get; set; }
        private bool IsDeleteButtonLoading { get; set; }
        private bool IsEcommerceOwner { get; set; }
        /// <summary>
        /// Both permission flags default to true and are narrowed only for peer users in
        /// GetLoggedUserAsync.
        /// </summary>
        private bool DeletePackageAddonAllowed { get; set; } = true;
        private bool ViewEcSubscriptionsAllowed { get; set; } = true;
        /// <summary>
        /// Quantity at load time; it stays 0 in add mode, so saving a new add-on with the default
        /// quantity 1 counts as a change and starts the quota task.
        /// </summary>
        private int OldAddonQuantity { get; set; }
        /// <summary>
        /// Filled only from a rejected save that reports exceeding quotas and cleared at the start
        /// of every save; when non-empty it is shown above the form or as an alert in card view.
        /// </summary>
        private string ExceedingQuotasMessage { get; set; }
        /// <summary>
        /// Replaced after loading with a localized text chosen by whether the add-on is a
        /// software-product add-on; this literal is seen only before that.
        /// </summary>
        private string _deleteTitle = "Delete";
        private AuthUser LoggedUser { get; set; }
        /// <summary>
        /// Null until loaded; while null both layouts show a labeled spinner instead of the form.
        /// </summary>
        private PackageAddonInfoUi PackageAddon { get; set; }

        /// <summary>
        /// Options for the plan selector, built from the user's available hosting add-ons.
        /// </summary>
        private Select2Item[] Select2HostingPlans { get; set; }

        /// <summary>
        /// Built once per component instance from the values of PackageStatusUi.
        /// </summary>
        private readonly DropdownItem<PackageStatusUi>[] _statusList = EnumExtensions.GetDropdownItems<PackageStatusUi>();

        /// <summary>
        /// Everything renders inside PageContainerExt, which is told to check Add access when no
        /// add-on id is given and Edit access otherwise.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageContainerExt>(0);
            builder.AddComponentParameter(1, "ContainerClass", "container");
            builder.AddComponentParameter(2, "Control", Consts.Control.SpaceAddons_Edit);
            builder.AddComponentParameter(3, "GetTitle", new Func<string, string>(GetTitle));
            builder.AddComponentParameter(4, "ShowSpinner", IsSaveButtonLoading || IsDeleteButtonLoading);
            builder.AddComponentParameter(5, "AccessControl", Consts.Control.SpaceAddons_Edit);
            builder.AddComponentParameter(6, "Access", PackageAddonId == null ? AuthAccessType.Add : AuthAccessType.Edit);
            // RenderPageContent runs again on each render of the container's content, so changes
            // to the loading flags, message and model show up.
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment)RenderPageContent);
            builder.AddComponentReferenceCapture(8, component => _container = (PageContainerExt)component);
            builder.CloseComponent();
        }

        /// <summary>
        /// Chooses content in priority order: plain spinner without a ViewMode, the card layout
        /// when IsVw is set, otherwise the quota message followed by the standard form or a labeled
        /// spinner.
        /// </summary>
        private void RenderPageContent(RenderTreeBuilder builder)
        {
            if (ViewMode == null)
            {
                builder.OpenComponent<Spinner>(0);
                builder.CloseComponent();
                return;
            }

            if (ViewMode.IsVw)
            {
                RenderCardView(builder);
                return;
            }

            if (!string.IsNullOrEmpty(ExceedingQuotasMessage))
            {
                // OpenScopedElement uses sequences 10 to 12 here, so the text continues at 13.
                OpenScopedElement(builder, 10, "p", "text-danger m-0 p-0");
                builder.AddContent(13, ExceedingQuotasMessage);
                builder.CloseElement();
            }

            if (PackageAddon == null)
            {
                // PackageAddon is still null while loading, and stays null when a customer was
                // turned away.
                RenderLabeledSpinner(builder, 20);
                return;
            }

            RenderEditForm(builder, 30, RenderFormFields);
        }

        /// <summary>
        /// The card layout nests the asao and panel divs; the two closing calls at the end close
        /// them in reverse order, after either the spinner or the form.
        /// </summary>
        private void RenderCardView(RenderTreeBuilder builder)
        {
            OpenScopedElement(builder, 0, "div", "asao");
            OpenScopedElement(builder, 10, "div", "panel");

            if (!string.IsNullOrEmpty(ExceedingQuotasMessage))
            {
                OpenScopedElement(builder, 20, "div", "alert alert-danger");
                builder.AddAttribute(23, "role", "alert");
                builder.AddContent(24, ExceedingQuotasMessage);
                builder.CloseElement();
            }

            if (PackageAddon == null)
            {
                OpenScopedElement(builder, 30, "div", "spinner-container");
                RenderLabeledSpinner(builder, 33);
                builder.CloseElement();
            }
            else
            {
                RenderEditForm(builder, 40, RenderCardFields);
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Each info row pairs a localized label with the shared editor fragment and its validation
        /// message; the messages rely on the edit context supplied by the EditForm that wraps these
        /// fields.
        /// </summary>
        private void RenderCardFields(RenderTreeBuilder builder)
        {
            OpenScopedElement(builder, 0, "div", "package-info-card");
            OpenScopedElement(builder, 10, "div", "info-grid");

            builder.AddContent(20, InfoRow(Loc["PlanId"], row =>
            {
                OpenScopedElement(row, 0, "div", "plan-selector-wrapper");
                row.AddContent(10, PlanSelect);
                row.CloseElement();
                row.AddContent(20, ValidationMessageFor(() => PackageAddon.PlanId));
            }));
            builder.AddContent(21, InfoRow(Loc["Quantity"], row =>
            {
                row.AddContent(0, QuantityInput);
                row.AddContent(1, ValidationMessageFor(() => PackageAddon.Quantity));
            }));
            builder.AddContent(22, InfoRow(Loc["StatusId"], row =>
            {
                row.AddContent(0, StatusSelect);
                row.AddContent(1, ValidationMessageFor(() => PackageAddon.StatusId));
            }));
            builder.AddContent(23, InfoRow(Loc["PurchaseDate"], row =>
            {
                row.AddContent(0, PurchaseDateInput);
                row.AddContent(1, ValidationMessageFor(() => PackageAddon.PurchaseDate));
            }));
            builder.AddContent(24, InfoRow(Loc["Ticket"], row =>
            {
                row.AddContent(0, TicketInput);
                row.AddContent(1, ValidationMessageFor(() => PackageAddon.Ticket));
            }));
            builder.AddContent(25, InfoRow(Loc["Comments"], row =>
            {
                row.AddContent(0, CommentsInput);
                row.AddContent(1, ValidationMessageFor(() => PackageAddon.Comments));
            }));
            // The read-only ecommerce checkbox row appears only when editing and the user owns
            // ecommerce; the ownership flag is only fetched in edit mode anyway.
            if (PackageAddonId.HasValue && IsEcommerceOwner)
            {
                builder.AddContent(26, InfoRow(Loc["IsEcommerceManaged"], EcommerceManagedCheckBox));
            }

            builder.CloseElement();
            builder.CloseElement();

            OpenScopedElement(builder, 30, "div", "card-body");

            // A submit button makes EditForm validate the model and call OnSaveButtonAsync only
            // when validation passes; it is disabled while saving so a second submit cannot start.
            builder.OpenElement(40, "button");
            builder.AddAttribute(41, "type", "submit");
            builder.AddAttribute(42, "class", "btn btn-primary");
            builder.AddAttribute(43, "disabled", IsSaveButtonLoading);
            builder.AddAttribute(44, CssScope);
            if (IsSaveButtonLoading)
            {
                builder.AddMarkupContent(45, ButtonSpinnerMarkup);
            }
            // Label is Add in add mode and Save in edit mode.
            builder.AddContent(46, (PackageAddonId == null ? Loc["Add"] : Loc["Save"]).Value);
            builder.CloseElement();

            // Delete is offered only for an existing add-on and only when the peer permission
            // includes Delete.
            if (PackageAddonId.HasValue && DeletePackageAddonAllowed)
            {
                builder.OpenElement(50, "button");
                builder.AddAttribute(51, "type", "button");
                builder.AddAttribute(52, "class", "btn btn-danger");
                builder.AddAttribute(53, "disabled", IsDeleteButtonLoading);
                builder.AddAttribute(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnDeleteButtonAsync));
                builder.AddAttribute(55, CssScope);
                if (IsDeleteButtonLoading)
                {
                    builder.AddMarkupContent(56, ButtonSpinnerMarkup);
                }
                builder.AddContent(57, _deleteTitle);
                builder.CloseElement();
            }

            // Cancel navigates back to the index without saving any edits.
            builder.OpenElement(60, "button");
            builder.AddAttribute(61, "type", "button");
            builder.AddAttribute(62, "class", "btn btn-danger");
            builder.AddAttribute(63, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RedirectBack));
            builder.AddAttribute(64, CssScope);
            builder.AddContent(65, Loc["Cancel"].Value);
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// The standard layout wraps the same editor fragments in labeled editors, and
        /// SubmitButtonsPanel gets the same visibility rules, loading flags and callbacks as the
        /// card buttons.
        /// </summary>
        private void RenderFormFields(RenderTreeBuilder builder)
        {
            builder.AddContent(0, EditorWithLabelFor(() => PackageAddon.PlanId, PlanSelect));
            builder.AddContent(1, EditorWithLabelFor(() => PackageAddon.Quantity, QuantityInput));
            builder.AddContent(2, EditorWithLabelFor(() => PackageAddon.StatusId, StatusSelect));
            builder.AddContent(3, EditorWithLabelFor(() => PackageAddon.PurchaseDate, PurchaseDateInput));
            builder.AddContent(4, EditorWithLabelFor(() => PackageAddon.Ticket, TicketInput));
            builder.AddContent(5, EditorWithLabelFor(() => PackageAddon.Comments, CommentsInput));
            if (PackageAddonId.HasValue && IsEcommerceOwner)
            {
                builder.AddContent(6, EditorWithLabelFor(() => PackageAddon.IsEcommerceManaged, EcommerceManagedCheckBox));
            }

            builder.OpenComponent<SubmitButtonsPanel>(10);
            builder.AddComponentParameter(11, "ShowDeleteButton", PackageAddonId.HasValue && DeletePackageAddonAllowed);
            builder.AddComponentParameter(12, "ShowSaveButton", true);
            builder.AddComponentParameter(13, "IsSaveLoading", IsSaveButtonLoading);
            builder.AddComponentParameter(14, "ShowCancelAndExitButton", true);
            builder.AddComponentParameter(15, "ClearContainerStyle", true);
            builder.AddComponentParameter(16, "OnDeleteClick", EventCallback.Factory.Create(this, OnDeleteButtonAsync));
            builder.AddComponentParameter(17, "DeleteTitle", _deleteTitle);
            builder.AddComponentParameter(18, "IsDeleteProcessing", IsDeleteButtonLoading);
            builder.AddComponentParameter(19, "OnCancelAndExitClick", EventCallback.Factory.Create(this, RedirectBack));
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps a fragment in an EditForm bound to PackageAddon; the child content ignores the
        /// EditContext and returns the given fragment, and sequences from sequence to sequence + 3
        /// are used, so callers leave gaps.
        /// </summary>
        private void RenderEditForm(RenderTreeBuilder builder, int sequence, RenderFragment content)
        {
            builder.OpenComponent<EditForm>(sequence);
            builder.AddComponentParameter(sequence + 1, "Model", PackageAddon);
            builder.AddComponentParameter(sequence + 2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnSaveButtonAsync));
            builder.AddComponentParameter(sequence + 3, "ChildContent", (RenderFragment<EditContext>)(context => content));
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses sequence and sequence + 1.
        /// </summary>
        private static void RenderLabeledSpinner(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenComponent<Spinner>(sequence);
            builder.AddComponentParameter(sequence + 1, "DisplayLabel", true);
            builder.CloseComponent();
        }

        /// <summary>
        /// Leaves the element open, so the caller must call CloseElement; it takes sequence,
        /// sequence + 1 and sequence + 2, which is why call sites step by at least three.
        /// </summary>
        private static void OpenScopedElement(RenderTreeBuilder builder, int sequence, string elementName, string cssClass)
        {
            builder.OpenElement(sequence, elementName);
            builder.AddAttribute(sequence + 1, "class", cssClass);
            builder.AddAttribute(sequence + 2, CssScope);
        }

        /// <summary>
        /// The fragment renders into its own builder, so its sequence numbers start at 0
        /// independent of the caller's.
        /// </summary>
        private static RenderFragment InfoRow(string label, RenderFragment value) => builder =>
        {
            OpenScopedElement(builder, 0, "div", "info-row");
            OpenScopedElement(builder, 3, "div", "info-label");
            builder.AddContent(6, label);
            builder.CloseElement();
            OpenScopedElement(builder, 7, "div", "info-value");
            builder.AddContent(10, value);
            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// Renders the validation message for the model member named by the expression.
        /// </summary>
        private static RenderFragment ValidationMessageFor<T>(Expression<Func<T>> field) => builder =>
        {
            builder.OpenComponent<CustomValidationMessage<T>>(0);
            builder.AddComponentParameter(1, "For", field);
            builder.CloseComponent();
        };

        /// <summary>
        /// Places the editor fragment inside a labeled wrapper keyed to the same member expression.
        /// </summary>
        private static RenderFragment EditorWithLabelFor<T>(Expression<Func<T>> field, RenderFragment editor) => builder =>
        {
            builder.OpenComponent<EditorWithLabelFor<T>>(0);
            builder.AddComponentParameter(1, "For", field);
            builder.AddComponentParameter(2, "ChildContent", editor);
            builder.CloseComponent();
        };

        /// <summary>
        /// Each field fragment is a new lambda on every access and reads PackageAddon at render
        /// time, so it must only render after the model exists; the selection is written back
        /// through the callback.
        /// </summary>
        private RenderFragment PlanSelect => builder =>
        {
            builder.OpenComponent<Select2<Select2Item, int>>(0);
            builder.AddComponentParameter(1, "Items", Select2HostingPlans);
            builder.AddComponentParameter(2, "SelectedValue", PackageAddon.PlanId);
            builder.AddComponentParameter(3, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => PackageAddon.PlanId = value));
            builder.CloseComponent();
        };

        /// <summary>
        /// Quantity is bound as an int and written straight back to the model; OnSaveButtonAsync
        /// compares it with the loaded value.
        /// </summary>
        private RenderFragment QuantityInput => builder =>
        {
            builder.OpenComponent<NumberInput<int>>(0);
            builder.AddComponentParameter(1, "Value", PackageAddon.Quantity);
            builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<int>(this, value => PackageAddon.Quantity = value));
            builder.CloseComponent();
        };

        /// <summary>
        /// Offers the enum-based status list and writes the chosen status back to the model.
        /// </summary>
        private RenderFragment StatusSelect => builder =>
        {
            builder.OpenComponent<SelectInput<PackageStatusUi>>(0);
            builder.AddComponentParameter(1, "Items", _statusList);
            builder.AddComponentParameter(2, "Value", PackageAddon.StatusId);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<PackageStatusUi>(this, value => PackageAddon.StatusId = value));
            builder.CloseComponent();
        };

        /// <summary>
        /// Purchase date is nullable, so clearing the input stores null.
        /// </summary>
        private RenderFragment PurchaseDateInput => builder =>
        {
            builder.OpenComponent<DateInput>(0);
            builder.AddComponentParameter(1, "Value", PackageAddon.PurchaseDate);
            builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => PackageAddon.PurchaseDate = value));
            builder.CloseComponent();
        };

        private RenderFragment TicketInput => builder =>
        {
            builder.OpenComponent<TextInput<string>>(0);
            builder.AddComponentParameter(1, "Value", PackageAddon.Ticket);
            builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, value => PackageAddon.Ticket = value));
            builder.CloseComponent();
        };

        private RenderFragment CommentsInput => builder =>
        {
            builder.OpenComponent<TextAreaInput>(0);
            // The comments box is rendered with three rows.
            builder.AddComponentParameter(1, "Rows", (int?)3);
            builder.AddComponentParameter(2, "Value", PackageAddon.Comments);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, value => PackageAddon.Comments = value));
            builder.CloseComponent();
        };

        private RenderFragment EcommerceManagedCheckBox => builder =>
        {
            builder.OpenComponent<CheckBox>(0);
            // The checkbox is always disabled, so the ecommerce-managed flag is displayed but not
            // edited here.
            builder.AddComponentParameter(1, "Disabled", true);
            builder.AddComponentParameter(2, "Checked", PackageAddon.IsEcommerceManaged);
            builder.AddComponentParameter(3, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => PackageAddon.IsEcommerceManaged = value));
            builder.CloseComponent();
        };

        protected override async Task OnInitializedAsync()
        {
            // Customers get an error toast and are sent home; the method returns before loading,
            // so the model stays null and the page shows only a spinner until navigation happens.
            var currentUser = await AuthStateProvider.GetCurrentUser();
            if (currentUser.Role == UserRoleUi.Customer)
            {
                await JsHelper.ToastError(CommonJs, LocalizationHelper.Localize<AddEditPackageAddon>(this, "UnauthorizedAccess"));
                Nav.NavigateTo(UrlInfoAddressHelper.Home);
                return;
            }

            // GetLoggedUserAsync must run before GetPackageAddonAsync because the model's
            // ModifiedByUserId is taken from LoggedUser.
            await GetLoggedUserAsync();
            await IsEcommerceOwnerAsync();
            await GetPackageAddonAsync();
            await GetSelect2HostingPlansAsync();

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// For peers, each flag is a bit test on the permission mask; for example a SpaceAddons
        /// mask with View and Edit but without Delete sets DeletePackageAddonAllowed to false, and
        /// the Ecommerce mask needs View to check subscriptions.
        /// </summary>
        private async Task GetLoggedUserAsync()
        {
            LoggedUser = await AuthStateProvider.GetCurrentUser();
            if (LoggedUser.IsPeer)
            {
                var accessType = AuthHelper.GetPermission(LoggedUser, PeerPerm.SpaceAddons);
                DeletePackageAddonAllowed = (accessType & RoleAccessTypeUi.Delete) == RoleAccessTypeUi.Delete;

                var ecAccessType = AuthHelper.GetPermission(LoggedUser, PeerPerm.Ecommerce);
                ViewEcSubscriptionsAllowed = (ecAccessType & RoleAccessTypeUi.View) == RoleAccessTypeUi.View;
            }
        }

        // Retourneert een waarschuwing als een actief Ecommerce-abonnement aan de add-on gekoppeld is.
        // Bij een SoftwareProduct-add-on worden ook de add-ons van hetzelfde plan gecontroleerd.
        private async Task<string> GetActiveSubscriptionWarningAsync()
        {
            // In add mode, or without permission to view subscriptions, there is nothing to check
            // and null lets the delete go on.
            if (!ViewEcSubscriptionsAllowed || !PackageAddonId.HasValue) return null;

            try
            {
                // Subscriptions of the selected user are reduced to active ones with an add-on id;
                // the lifted > 0 test is false for null, so .Value in the grouping only sees set
                // ids. Example: active subscriptions 15 and 12 on add-on 7 give the map {7: 12}.
                var subs = await EcommerceController.GetEcSubscriptionsByUserId(SelectedUserId);

                // Dictionary<PackageAddonId, laagste SubscriptionId> van alle actieve subscriptions.
                var activeByAddonId = subs
                    .Where(x => x.PackageAddonId > 0 && x.ArchivedAt == null && x.CanceledAt == null)
                    .GroupBy(x => x.PackageAddonId.Value)
                    .ToDictionary(g => g.Key, g => g.Min(x => x.Id));

                // No active subscription on any add-on means nothing blocks the delete.
                if (activeByAddonId.Count == 0) return null;

                // For other add-ons only this add-on's own id is looked up, and the message names
                // its lowest active subscription id.
                if (!PackageAddon.IsSoftwareProductAddon())
                {
                    return activeByAddonId.TryGetValue(PackageAddonId.Value, out var id)
                        ? Loc["DeleteBlockedByActiveSubscription", id].Value
                        : null;
                }

                // SoftwareProduct: alle add-ons van hetzelfde plan die actief in een abonnement zitten.
                var allAddons = await PackageAddonsController.GetPackageAddons(PackageId);
                // Sibling add-ons of the same plan that appear in the map are listed by
                // subscription as "#id" with duplicates removed; example: add-ons 7 and 9 both
                // mapping to subscription 12 yield "#12" once, and several entries are joined with
                // a comma.
                var blockedIds = allAddons
                    .Where(x => x.PlanId == PackageAddon.PlanId
                                && x.PackageAddonId > 0
                                && activeByAddonId.ContainsKey(x.PackageAddonId.Value))
                    .Select(x => $"#{activeByAddonId[x.PackageAddonId.Value]}")
                    .Distinct()
                    .ToList();

                // No blocked sibling returns null, letting the delete continue to the
                // confirmation.
                return blockedIds.Count == 0
                    ? null
                    : Loc["DeleteBlockedByActiveSubscriptions", string.Join(", ", blockedIds)].Value;
            }
            catch
            {
                // Niet-kritisch: als het opzoeken mislukt laten we de gebruiker alsnog de delete-confirm zien.
                return null;
            }
        }

        /// <summary>
        /// Edit mode loads the stored add-on and remembers its quantity and delete title; add mode
        /// builds defaults of quantity 1, Active status, the local current time and the query's
        /// package id. Both paths stamp ModifiedByUserId, which is null without a logged user.
        /// </summary>
        private async Task GetPackageAddonAsync()
        {
            if (PackageAddonId != null)
            {
                PackageAddon = await PackageAddonsController.GetPackageAddon(PackageAddonId.Value);
                OldAddonQuantity = PackageAddon.Quantity;
                _deleteTitle = PackageAddon.IsSoftwareProductAddon() ? Loc["Delete all similar add-ons"] : Loc["Delete"];
                // Requests a render so the loaded model can appear while the remaining
                // initialization calls are still running.
                StateHasChanged();
            }
            else
            {
                PackageAddon = new PackageAddonInfoUi
                {
                    Quantity = 1,
                    StatusId = PackageStatusUi.Active,
                    PurchaseDate = DateTime.Now,
                    PackageId = PackageId
                };
            }

            PackageAddon.ModifiedByUserId = LoggedUser?.UserId;
        }

        /// <summary>
        /// Only edit mode queries ownership; in add mode the flag stays false and the ecommerce
        /// checkbox is hidden.
        /// </summary>
        protected async Task IsEcommerceOwnerAsync()
        {
            if (PackageAddonId != null)
            {
                IsEcommerceOwner = await EcommerceController.IsEcommerceOwner(SelectedUserId);
            }
        }

        /// <summary>
        /// Each available hosting add-on becomes one select item with its PlanId as a string value
        /// and PlanName as text.
        /// </summary>
        protected async Task GetSelect2HostingPlansAsync()
        {
            var availableAddons = await PackageAddonsController.GetUserAvailableHostingAddons(SelectedUserId);
            Select2HostingPlans = availableAddons
                .Select(plan => new Select2Item(plan.PlanId.ToString(), plan.PlanName))
                .ToArray();
        }

        private async Task OnSaveButtonAsync()
        {
            // The flag is set before the first await, so the render Blazor does after the
            // handler's synchronous part already shows the spinner.
            IsSaveButtonLoading = true;
            // Clears the message from a previous rejected attempt.
            ExceedingQuotasMessage = null;

            try
            {
                // Editing calls update and adding calls add; a non-empty ErrorName means the save
                // was rejected, so quota details are shown and the method returns early, skipping
                // the quota task and navigation while finally still clears the flag.
                if (PackageAddonId != null)
                {
                    var result = await PackageAddonsController.UpdatePackageAddon(PackageAddon);
                    if (!string.IsNullOrEmpty(result.ErrorName))
                    {
                        await GetExceedingQuotasErrorAsync(result);
                        return;
                    }
                    else
                    {
                        await JsHelper.ToastSuccess(CommonJs, Loc["PackageAddonWasSuccessfullyUpdated"]);
                    }
                }
                else
                {
                    var result = await PackageAddonsController.AddPackageAddon(PackageAddon);
                    if (!string.IsNullOrEmpty(result.ErrorName))
                    {
                        await GetExceedingQuotasErrorAsync(result);
                        return;
                    }
                    else
                    {
                        await JsHelper.ToastSuccess(CommonJs, Loc["PackageAddonWasSuccessfullyAdded"]);
                    }
                }

                // The full-quota task restarts only when the quantity differs from the loaded one;
                // a new add-on compares against 0.
                if (OldAddonQuantity != PackageAddon.Quantity)
                {
                    await PackageAddonsController.StartSetFullQuotaTask(PackageId);
                }

                // The menu is refreshed before leaving so it reflects the saved add-on.
                Menu.UpdateMenuItems();
                RedirectBack();
            }
            catch (Exception e)
            {
                // Any exception is shown as a toast and the page stays open with the edits for
                // another attempt.
                await ErrorHelper.ToastError(CommonJs, e, Loc["CaughtException"]);
            }
            finally
            {
                IsSaveButtonLoading = false;
            }
        }

        /// <summary>
        /// An active subscription warning blocks the delete before any confirmation; otherwise the
        /// confirmation text depends on whether all similar add-ons will be removed.
        /// </summary>
        private async Task OnDeleteButtonAsync()
        {
            var activeWarning = await GetActiveSubscriptionWarningAsync();
            if (activeWarning != null)
            {
                await JsHelper.ToastError(CommonJs, activeWarning);
                return;
            }

            bool confirm;
            if (PackageAddon.IsSoftwareProductAddon())
            {
                confirm = await JsHelper.Confirm(CommonJs, Loc["Delete all similar add-ons?"]);
            }
            else
            {
                confirm = await JsHelper.Confirm(CommonJs, Loc["Delete add-on?"]);
            }

            if (confirm)
            {
                IsDeleteButtonLoading = true;
                // An explicit render is needed because this runs after earlier awaits, when the
                // automatic render of the handler's synchronous part has already passed.
                StateHasChanged();
                try
                {
                    // A software-product add-on deletes all similar add-ons, any other only this
                    // one; both pass the logged user's id.
                    if (PackageAddon.IsSoftwareProductAddon())
                    {
                        await PackageAddonsController.DeleteSimilarPackageAddonsWithUserId(PackageAddonId.Value, (LoggedUser?.UserId).Value);
                        await JsHelper.ToastSuccess(CommonJs, Loc["PackageAddonsWasSuccessfullyDeleted"]);
                    }
                    else
                    {
                        await PackageAddonsController.DeletePackageAddonWithUserId(PackageAddonId.Value, (LoggedUser?.UserId).Value);
                        await JsHelper.ToastSuccess(CommonJs, Loc["PackageAddonWasSuccessfullyDeleted"]);
                    }
                    // Unlike save, a delete always restarts the full-quota task for the package.
                    await PackageAddonsController.StartSetFullQuotaTask(PackageId);
                    Menu.UpdateMenuItems();
                    RedirectBack();
                }
                catch (Exception e)
                {
                    await ErrorHelper.ToastError(CommonJs, e, Loc["CaughtException"]);
                }
                finally
                {
                    IsDeleteButtonLoading = false;
                }
            }
        }

        /// <summary>
        /// The error name is always toasted; only when the first table of the returned data set has
        /// rows is a message built. Each row becomes "title (value)" from its QuotaName and
        /// QuotaValue columns, with titles fetched one by one, e.g. two rows give the localized
        /// prefix followed by "A (5), B (2)". A null data set makes the comparison false and leaves
        /// the message unset.
        /// </summary>
        private async Task GetExceedingQuotasErrorAsync(PackageResultUi result)
        {
            await JsHelper.ToastError(CommonJs, result.ErrorName);

            var dataSet = result.ExceedingQuotas;
            if (dataSet?.Tables[0].Rows.Count > 0)
            {
                var quotas = new List<string>();
                foreach (var dr in dataSet.Tables[0].Rows.Cast<System.Data.DataRow>())
                {
                    quotas.Add($"{await QuotaViewerController.GetQuotaTitle(dr["QuotaName"].ToString(), string.Empty)} ({dr["QuotaValue"]})");
                }
                ExceedingQuotasMessage = Loc["ExceedingQuotas"] + string.Join(", ", quotas.ToArray());
            }
        }

        /// <summary>
        /// Returns to the add-ons index for the same user and package, used after success and on
        /// cancel.
        /// </summary>
        private void RedirectBack()
        {
            Nav.NavigateTo(UrlInfo.BuildUrl(Consts.Control.SpaceAddons_Index, userId: SelectedUserId,
                packageId: PackageId));
        }

        /// <summary>
        /// The container's title is used as a format string, and the localized add or edit title
        /// fills its placeholder.
        /// </summary>
        private string GetTitle(string title) => string.Format(title, PackageAddonId == null ? Loc["AddTitle"] : Loc["EditTitle"]);

        private static string GetIconClass() => IconsHelper.Class(Consts.Control.SpaceAddons_Edit.Icon);

        /// <summary>
        /// Disposes the injected CommonJs instance when the component is removed.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            await CommonJs.DisposeAsync();
        }
    }
}

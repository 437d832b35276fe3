/*
 * Renders a page listing the hosting plans of the user given by the userId query parameter, inside
 * an Authorize component that checks view access to the hosting plans index control. The plan
 * table pulls its rows through LoadData and gets its columns and actions bar from BuildColumns and
 * BuildActionsBar. Those read flags that OnInitializedAsync sets from the current user, the viewed
 * user's role, an e-commerce ownership check and a system setting. Each row links to the plan's
 * edit page and to a copy variant of it, and its package count opens a modal whose own table lists
 * the plan's customers. ShowCustomersModal stores the chosen plan id before reloading that table,
 * because the modal table's data delegate reads the id only when it runs.
 */
#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Account.HostingPlan
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.JSInterop;
    using TalleRex.Core.WebPortal;
    using TalleRex.Core.WebPortal.Components;
    using TalleRex.Core.WebPortal.Components.SimpleTable;
    using TalleRex.Core.WebPortal.Components.FormControls;
    using TalleRex.Core.WebPortal.Components.FormControls.Button;
    using TalleRex.Core.WebPortal.Controllers.Packages;
    using TalleRex.Core.WebPortal.Controllers.Shared;
    using TalleRex.Core.WebPortal.Controllers.Account;
    using TalleRex.Core.WebPortal.Controllers.Ecommerce;
    using TalleRex.Core.WebPortal.Client.Services;
    using TalleRex.Core.WebPortal.Client.Shared;
    using TalleRex.Core.WebPortal.Dto.Auth;
    using TalleRex.Core.WebPortal.Dto.Packages;
    using TalleRex.Core.WebPortal.Dto.Users;
    using TalleRex.Core.WebPortal.Shared.Consts;
    using static TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper;
    using TalleRex.Core.WebPortal.Shared.Url;

    /// <summary>
    /// Represents Hosting Plan Index page.
    /// Display a list of the owner hosting plans that contains links to edit each of them.
    /// </summary>
    [Authorize(Policy = "AccessToHostingPlans")]
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/account/hosting-plans/index")]
    public class Index : ComponentBase
    {
        /// <summary>
        /// Injected services: the controllers supply plans, customers, user info and settings,
        /// AuthStateProvider gives the signed-in user, and NavigationManager handles the two
        /// action-bar buttons.
        /// </summary>
        [Inject]
        public IPackageController PackageController { get; set; }

        [Inject]
        public ISystemController SystemController { get; set; }

        [Inject]
        public AuthStateProvider AuthStateProvider { get; set; }

        [Inject]
        public IUsersController UsersController { get; set; }

        [Inject]
        public IEcommerceController EcommerceController { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// Bound from the userId query string value, so it stays 0 when the query has none. It is
        /// the owner used for every plan query, the e-commerce check, the role lookup and the add
        /// and gallery URLs.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        /// <summary>
        /// Handed to the main table as its Data delegate, so the table decides when rows are
        /// fetched. The arguments null and false differ from the gallery check in
        /// OnInitializedAsync, which passes true as the second argument.
        /// </summary>
        private async Task<HostingPlanInfoRow[]> LoadData()
        {
            return await this.PackageController.GetHostingPlansArray(this.UserId, null, false);
        }

        private AuthUser currentUser;
        private bool isEcommerceOwner;
        private bool isAddItemButtonVisible;
        private bool isShowTemplateGalleryButtonVisible;

        /// <summary>
        /// When an await here yields, Blazor may render the page before these flags are set. The
        /// table's fragments are rebuilt on the render after completion, so buttons and columns can
        /// appear only then.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // The signed-in user, whose role later decides the admin-only columns. This is
            // separate from the viewed user whose role is fetched below.
            this.currentUser = await this.AuthStateProvider.GetCurrentUser();
            this.isEcommerceOwner = await this.EcommerceController.IsEcommerceOwner(this.UserId);

            // The role checked here belongs to the viewed UserId, not to the signed-in user. So
            // the action-bar buttons follow the owner's role, while the column visibility in
            // BuildColumns follows the current user's role.
            var userInfo = await this.UsersController.GetUserInfo(this.UserId);
            // An administrator owner always gets the create button and never the template gallery
            // button.
            if (userInfo.Role == UserRoleUi.Administrator)
            {
                this.isAddItemButtonVisible = true;
                this.isShowTemplateGalleryButtonVisible = false;
            }
            else
            {
                var isAllowResellerToCreateCustomPlans = await this.SystemController.GetIsAllowResellerToCreateCustomPlans();
                // A null setting is treated as allowed, so the create button shows unless the
                // setting is explicitly false.
                this.isAddItemButtonVisible = isAllowResellerToCreateCustomPlans ?? true;

                // The gallery button shows only when this query returns at least one plan, for
                // example a result of length 2 makes it visible and length 0 hides it.
                var availablePlan = await this.PackageController.GetHostingPlansArray(this.UserId, true, false);
                this.isShowTemplateGalleryButtonVisible = availablePlan.Length > 0;
            }
        }

        private ISimpleTable _table;

        /// <summary>
        /// Builds the edit-page URL for one plan, carrying the plan id as the only query value. The
        /// owner goes in as the userId argument of UrlInfo.BuildUrl.
        /// </summary>
        private string BuildHostingPlanUrl(int planId, int userId)
        {
            var queryParams = new QueryParams
            {
                { QueryParam.HostingPlans_PlanId, planId.ToString() },
            };

            return UrlInfo.BuildUrl(
                Control.HostingPlans_Edit,
                userId,
                queryParams: queryParams);
        }

        /// <summary>
        /// Targets the same edit control as BuildHostingPlanUrl and differs only by the extra
        /// target action value "Copy". The edit page therefore gets both the source plan id and the
        /// copy intent.
        /// </summary>
        private string BuildHostingPlanCopyUrl(int planId, int userId)
        {
            var queryParams = new QueryParams
            {
                { QueryParam.HostingPlans_PlanId, planId.ToString() },
                { QueryParam.HostingPlans_TargetAction, "Copy" },
            };

            return UrlInfo.BuildUrl(
                Control.HostingPlans_Edit,
                userId,
                queryParams: queryParams);
        }

        /// <summary>
        /// Goes to the add-plan page for the viewed owner. The button that calls this is also gated
        /// by Full access in BuildActionsBar.
        /// </summary>
        private void AddItemClick()
        {
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(
                Control.HostingPlans_Add,
                userId: this.UserId));
        }

        /// <summary>
        /// Goes to the inherited plans page for the viewed owner, reached from the gallery button.
        /// </summary>
        private void ShowTemplateGalleryClick()
        {
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(
                Control.HostingPlans_InheritedPlans,
                userId: this.UserId));
        }

        // Customers modal for selected hosting plan.
        private ModalDialog _modal;
        /// <summary>
        /// Captured on render through a component reference. It can still be null when
        /// ShowCustomersModal runs if the modal content has not rendered the table yet.
        /// </summary>
        private SimpleTable<HostingPlanCustomerUi> _planCustomersTable;
        /// <summary>
        /// Read by the modal table's data delegate each time it loads, so it must be set before any
        /// reload.
        /// </summary>
        private int _selectedPlanId;

        /// <summary>
        /// Stores the plan id first, because the customers table's Data lambda reads
        /// _selectedPlanId at call time. Then it reloads the table when it exists, so the previous
        /// plan's customers are replaced. If the table has not been captured yet, only the dialog
        /// is opened, and the table fetches with the new id when it first loads.
        /// </summary>
        private async Task ShowCustomersModal(int planId)
        {
            _selectedPlanId = planId;
            if (_planCustomersTable != null)
            {
                await _planCustomersTable.Reload(true);
            }

            await _modal.OpenDialog();
        }

        /// <summary>
        /// Sequence numbers are fixed per source position so Blazor's diff can match frames across
        /// renders. The numbers used inside the column and actions-bar methods stay within the
        /// ranges reserved between the values used here.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "hosting-plans-page");

            builder.OpenComponent<Authorize>(3);
            builder.AddComponentParameter(4, "Control", Control.HostingPlans_Index);
            builder.AddComponentParameter(5, "Access", (AuthAccessType?)AuthAccessType.View);
            // The table is built inside the Authorize component's child content, so it renders
            // only when that component grants view access. The access value arrives as the
            // fragment argument.
            builder.AddAttribute(6, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => tableBuilder =>
            {
                tableBuilder.OpenComponent<SimpleTable<HostingPlanInfoRow>>(7);
                tableBuilder.AddComponentParameter(8, "Title", this.Localize("Title"));
                tableBuilder.AddComponentParameter(9, "IconClass", "brilalin-plan-list");
                tableBuilder.AddComponentParameter(10, "ShowPageSize", false);
                // Passes the method itself rather than data, so the table can call LoadData again
                // whenever it reloads.
                tableBuilder.AddComponentParameter(11, "Data", new Func<Task<HostingPlanInfoRow[]>>(this.LoadData));
                // Rows start sorted ascending by plan name.
                tableBuilder.AddComponentParameter(12, "DefaultOrderByAsc", (Expression<Func<HostingPlanInfoRow, object>>)(x => x.PlanName));
                // BuildColumns runs each time the table renders its columns. It therefore picks up
                // currentUser and isEcommerceOwner values set after the first render.
                tableBuilder.AddAttribute(13, "Columns", (RenderFragment)this.BuildColumns);
                tableBuilder.AddAttribute(104, "ActionsBar", (RenderFragment)this.BuildActionsBar);
                tableBuilder.AddComponentReferenceCapture(123, value => this._table = (SimpleTable<HostingPlanInfoRow>)value);
                tableBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // The modal lives outside the Authorize wrapper and shows only a Close button. The OK
            // button is turned off, so the dialog is read-only.
            builder.OpenComponent<ModalDialog>(125);
            builder.AddComponentParameter(126, "CancelButtonCaption", this.Localize("Close"));
            builder.AddComponentParameter(127, "CancelButtonStyle", ButtonStyle.Secondary);
            builder.AddComponentParameter(128, "Title", this.Localize("ModalTitle"));
            builder.AddComponentParameter(129, "FooterClass", "hosting-plan-customers-footer");
            builder.AddComponentParameter(130, "Width", "720px");
            builder.AddComponentParameter(131, "Centered", true);
            builder.AddComponentParameter(132, "ShowOkButton", false);
            builder.AddAttribute(133, "ChildContent", (RenderFragment)(modalBuilder =>
            {
                modalBuilder.OpenElement(134, "div");
                modalBuilder.AddAttribute(135, "class", "hosting-plan-customers-modal");

                modalBuilder.OpenComponent<SimpleTable<HostingPlanCustomerUi>>(137);
                modalBuilder.AddComponentParameter(138, "ShowInPanel", false);
                modalBuilder.AddComponentParameter(139, "ShowPageSize", false);
                modalBuilder.AddComponentParameter(140, "ShowColumnVisibility", false);
                // The lambda closes over the component, not a copy of the id, so each load queries
                // whichever plan ShowCustomersModal stored last.
                modalBuilder.AddComponentParameter(141, "Data", new Func<Task<HostingPlanCustomerUi[]>>(async () => await this.PackageController.GetHostingPlanCustomers(_selectedPlanId)));
                modalBuilder.AddComponentParameter(142, "DefaultOrderByAsc", (Expression<Func<HostingPlanCustomerUi, object>>)(x => x.CompanyName));
                modalBuilder.AddAttribute(143, "Columns", (RenderFragment)(columnsBuilder =>
                {
                    columnsBuilder.OpenComponent<SimpleColumn<HostingPlanCustomerUi>>(144);
                    columnsBuilder.AddComponentParameter(145, "Field", (Expression<Func<HostingPlanCustomerUi, object>>)(x => x.CompanyName));
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<SimpleColumn<HostingPlanCustomerUi>>(147);
                    columnsBuilder.AddComponentParameter(148, "Field", (Expression<Func<HostingPlanCustomerUi, object>>)(x => x.PackageName));
                    columnsBuilder.CloseComponent();
                }));
                modalBuilder.AddComponentReferenceCapture(149, value => this._planCustomersTable = (SimpleTable<HostingPlanCustomerUi>)value);
                modalBuilder.CloseComponent();

                modalBuilder.CloseElement();
            }));
            // Gives ShowCustomersModal the dialog instance it opens. The capture happens on
            // render, so the modal is only openable after the page has rendered.
            builder.AddComponentReferenceCapture(150, value => this._modal = (ModalDialog)value);
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Both buttons are optional, so the wrapper div can render empty, for example for an
        /// administrator owner when no plan query is involved and only the create button shows.
        /// </summary>
        private void BuildActionsBar(RenderTreeBuilder builder)
        {
            builder.OpenElement(105, "div");
            builder.AddAttribute(106, "class", "hosting-plans-actions");

            if (this.isAddItemButtonVisible)
            {
                builder.OpenComponent<Button>(108);
                builder.AddComponentParameter(109, "Class", "hosting-plans-create-button");
                builder.AddComponentParameter(110, "IconClass", "brilalin-plus");
                builder.AddComponentParameter(111, "Style", ButtonStyle.Primary);
                builder.AddComponentParameter(112, "OnClick", EventCallback.Factory.Create(this, this.AddItemClick));
                // Besides the visibility flag, the Button gets a Full access requirement to check
                // as well.
                builder.AddComponentParameter(113, "Access", (AuthAccessType?)AuthAccessType.Full);
                builder.AddAttribute(114, "ChildContent", (RenderFragment)(contentBuilder =>
                    contentBuilder.AddContent(115, this.Localize("CreateHostingPlan"))));
                builder.CloseComponent();
            }

            // Set in OnInitializedAsync only for non-administrator owners who have at least one
            // plan returned by the gallery query.
            if (this.isShowTemplateGalleryButtonVisible)
            {
                builder.OpenComponent<Button>(116);
                builder.AddComponentParameter(117, "Class", "hosting-plans-gallery-button");
                builder.AddComponentParameter(118, "IconClass", "brilalin-grid");
                builder.AddComponentParameter(119, "Style", ButtonStyle.Secondary);
                builder.AddComponentParameter(120, "OnClick", EventCallback.Factory.Create(this, this.ShowTemplateGalleryClick));
                builder.AddAttribute(121, "ChildContent", (RenderFragment)(contentBuilder =>
                    contentBuilder.AddContent(122, this.Localize("ShowTemplateGallery"))));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Declares the table columns in display order. Visibility of the e-commerce, server and
        /// inheritable columns is decided by flags read when this runs.
        /// </summary>
        private void BuildColumns(RenderTreeBuilder builder)
        {
            // A null current user, as on a render before initialization finishes, compares unequal
            // and yields false, hiding the admin-only columns.
            var isAdministrator = this.currentUser?.Role == UserRoleUi.Administrator;

            // Plan name with its description.
            builder.OpenComponent<SimpleColumn<HostingPlanInfoRow>>(14);
            builder.AddComponentParameter(15, "Field", (Expression<Func<HostingPlanInfoRow, object>>)(x => x.PlanName));
            builder.AddComponentParameter(16, "Sortable", true);
            builder.AddComponentParameter(17, "Filterable", true);
            // The name column takes 34 percent of the table width.
            builder.AddComponentParameter(18, "Width", (int?)34);
            builder.AddComponentParameter(19, "WidthUnit", SizeUnit.Percent);
            builder.AddAttribute(20, "Template", (RenderFragment<HostingPlanInfoRow>)(context => rowBuilder =>
            {
                rowBuilder.OpenElement(21, "div");
                rowBuilder.AddAttribute(22, "class", "hosting-plan-summary");

                rowBuilder.OpenElement(24, "a");
                rowBuilder.AddAttribute(25, "class", "hosting-plan-name");
                rowBuilder.AddAttribute(26, "href", this.BuildHostingPlanUrl(context.PlanId, context.UserId));
                rowBuilder.AddContent(28, context.PlanName);
                rowBuilder.CloseElement();

                // The description span is left out for null, empty or whitespace-only text. When
                // shown, it also goes into the title attribute so long text can be read on hover.
                if (!string.IsNullOrWhiteSpace(context.PlanDescription))
                {
                    rowBuilder.OpenElement(29, "span");
                    rowBuilder.AddAttribute(30, "class", "hosting-plan-description");
                    rowBuilder.AddAttribute(31, "title", context.PlanDescription);
                    rowBuilder.AddContent(33, context.PlanDescription);
                    rowBuilder.CloseElement();
                }

                rowBuilder.CloseElement();
            }));
            builder.CloseComponent();

            // E-commerce state.
            builder.OpenComponent<SimpleColumn<HostingPlanInfoRow>>(35);
            builder.AddComponentParameter(36, "Field", (Expression<Func<HostingPlanInfoRow, object>>)(x => x.EcommerceEnabled));
            builder.AddComponentParameter(37, "Sortable", true);
            builder.AddComponentParameter(38, "Align", (ColumnAlign?)ColumnAlign.Center);
            // Shown only when the viewed owner passed the e-commerce ownership check.
            builder.AddComponentParameter(39, "Visible", this.isEcommerceOwner);
            builder.AddAttribute(40, "Template", (RenderFragment<HostingPlanInfoRow>)(context => rowBuilder =>
                this.BuildStateBadge(rowBuilder, context.EcommerceEnabled.GetValueOrDefault())));
            builder.CloseComponent();

            // Server name.
            builder.OpenComponent<SimpleColumn<HostingPlanInfoRow>>(51);
            builder.AddComponentParameter(52, "Field", (Expression<Func<HostingPlanInfoRow, object>>)(x => x.ServerName));
            builder.AddComponentParameter(53, "Sortable", true);
            // Shown only to a signed-in administrator.
            builder.AddComponentParameter(54, "Visible", isAdministrator);
            builder.AddAttribute(55, "Template", (RenderFragment<HostingPlanInfoRow>)(context => rowBuilder =>
            {
                rowBuilder.OpenElement(56, "span");
                rowBuilder.AddAttribute(57, "class", "hosting-plan-server");
                // Null or blank server names fall back to a localized placeholder, so the cell
                // never renders empty.
                rowBuilder.AddContent(59, string.IsNullOrWhiteSpace(context.ServerName) ? this.Localize("UnknownServerName") : context.ServerName);
                rowBuilder.CloseElement();
            }));
            builder.CloseComponent();

            // Number of packages, opens the customers modal.
            builder.OpenComponent<SimpleColumn<HostingPlanInfoRow>>(61);
            builder.AddComponentParameter(62, "Field", (Expression<Func<HostingPlanInfoRow, object>>)(x => x.PackagesNumber));
            builder.AddComponentParameter(63, "Sortable", true);
            builder.AddComponentParameter(64, "Align", (ColumnAlign?)ColumnAlign.Center);
            builder.AddAttribute(65, "Template", (RenderFragment<HostingPlanInfoRow>)(context => rowBuilder =>
            {
                rowBuilder.OpenComponent<LinkButton>(66);
                rowBuilder.AddComponentParameter(67, "Class", "hosting-plan-spaces");
                rowBuilder.AddComponentParameter(68, "Title", this.Localize("ModalTitle"));
                // The lambda captures this row's context, so each count opens the modal for its
                // own plan id.
                rowBuilder.AddComponentParameter(69, "OnClick", EventCallback.Factory.Create(this, () => this.ShowCustomersModal(context.PlanId)));
                rowBuilder.AddAttribute(70, "ChildContent", (RenderFragment)(contentBuilder =>
                    contentBuilder.AddContent(71, context.PackagesNumber)));
                rowBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // Inheritable by reseller state.
            builder.OpenComponent<SimpleColumn<HostingPlanInfoRow>>(73);
            builder.AddComponentParameter(74, "Field", (Expression<Func<HostingPlanInfoRow, object>>)(x => x.InheritableByReseller));
            builder.AddComponentParameter(75, "Sortable", true);
            builder.AddComponentParameter(76, "Align", (ColumnAlign?)ColumnAlign.Center);
            // Same administrator-only rule as the server column.
            builder.AddComponentParameter(77, "Visible", isAdministrator);
            builder.AddAttribute(78, "Template", (RenderFragment<HostingPlanInfoRow>)(context => rowBuilder =>
                this.BuildStateBadge(rowBuilder, context.InheritableByReseller.GetValueOrDefault())));
            builder.CloseComponent();

            // Row actions.
            builder.OpenComponent<SimpleColumn<HostingPlanInfoRow>>(89);
            builder.AddComponentParameter(90, "Title", this.Localize("Actions"));
            // A fixed 88 pixels holds the single copy icon.
            builder.AddComponentParameter(91, "Width", (int?)88);
            builder.AddComponentParameter(92, "WidthUnit", SizeUnit.Pixels);
            builder.AddComponentParameter(93, "Align", (ColumnAlign?)ColumnAlign.Center);
            builder.AddAttribute(94, "Template", (RenderFragment<HostingPlanInfoRow>)(context => rowBuilder =>
            {
                rowBuilder.OpenElement(95, "div");
                rowBuilder.AddAttribute(96, "class", "hosting-plan-row-actions");

                rowBuilder.OpenComponent<LinkButton>(98);
                rowBuilder.AddComponentParameter(99, "Class", "hosting-plan-row-action");
                rowBuilder.AddComponentParameter(100, "IconClass", "brilalin-copy");
                rowBuilder.AddComponentParameter(101, "Title", this.Localize("Copy"));
                // Links to the edit page in copy mode for this row's plan and owner, and requires
                // Full access.
                rowBuilder.AddComponentParameter(102, "Url", this.BuildHostingPlanCopyUrl(context.PlanId, context.UserId));
                rowBuilder.AddComponentParameter(103, "Access", (AuthAccessType?)AuthAccessType.Full);
                rowBuilder.CloseComponent();

                rowBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Draws an enabled or disabled badge from one flag, choosing the CSS modifier, the icon
        /// and the localized label together. It uses its own sequence numbers 0 to 5, which is
        /// valid because it always runs inside a separate row template fragment.
        /// </summary>
        private void BuildStateBadge(RenderTreeBuilder builder, bool isEnabled)
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", isEnabled ? "hosting-plan-state hosting-plan-state--enabled" : "hosting-plan-state hosting-plan-state--disabled");

            builder.OpenElement(2, "i");
            builder.AddAttribute(3, "class", isEnabled ? "brilalin-check" : "brilalin-cross");
            // Hides the icon from assistive technology, so only the localized text is announced.
            builder.AddAttribute(4, "aria-hidden", "true");
            builder.CloseElement();

            builder.AddContent(5, isEnabled ? this.Localize("Enabled") : this.Localize("Disabled"));
            builder.CloseElement();
        }
    }
}

/*
 * A Blazor page, with its render tree written by hand instead of in markup, that lists an
 * organization's Exchange mailbox plans and lets the user add, edit, delete, set a default plan
 * and restamp mailboxes from one plan to another. On start it reads a package quota and the
 * current user to set `_editAllowed`, which controls whether the add button and the delete column
 * render. The table fetches its rows through the `LoadMailboxPlans` delegate and reports selection
 * back into `_selectedPlans`, which enables Set Default. The maintenance panel binds two plan
 * selectors to `_sourcePlanId` and `_targetPlanId` for the restamp call. Each changing action
 * reloads the table through the captured `_table` reference, so it relies on the table having
 * rendered once.
 */
#nullable enable

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.SharedControls;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.MailboxPlans
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/exchange-server/mailbox-plans/index")]
    public class Index : ComponentBase
    {
        /// <summary>
        /// Starts empty, so `SetDefaultDisabled` returns true until the table reports exactly one
        /// selected row.
        /// </summary>
        private ExchangeMailboxPlanUi[] _selectedPlans = [];

        /// <summary>
        /// Filled by the reference capture in `RenderPanelContent`; it stays null until the table
        /// first renders, yet the action methods dereference it with `!`.
        /// </summary>
        private SimpleTable<ExchangeMailboxPlanUi>? _table;
        /// <summary>
        /// Stays false until `OnInitializedAsync` sets it, so any render before that hides the add
        /// button and the actions column.
        /// </summary>
        private bool _editAllowed = false;
        /// <summary>
        /// Both plan ids are null until a selector reports a value; `RestampMailboxes` sends a null
        /// id as 0 through `GetValueOrDefault`.
        /// </summary>
        private int? _sourcePlanId;
        private int? _targetPlanId;
        /// <summary>
        /// Passed to the restamp button as `IsLoading`, and true only while `RestampMailboxes`
        /// runs.
        /// </summary>
        private bool _isUpdating;

        /// <summary>
        /// Bound from the `orgItemId` query string; if that value is absent the property keeps the
        /// int default of 0.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        /// <summary>
        /// Supplied by an ancestor component; `SetDefault` dereferences it with `!`, so the page
        /// expects this value to be present.
        /// </summary>
        [CascadingParameter]
        public BackgroundActions? BackgroundActions { get; set; }

        [Inject]
        public required NavigationManager NavigationManager { get; set; }

        [Inject]
        private IInnerJS<Index> Js { get; set; } = default!;

        [Inject]
        private IMailboxPlansController Controller { get; set; } = default!;

        [Inject]
        private IPackageQuotasController QuotasController { get; set; } = default!;

        [Inject]
        private AuthStateProvider AuthStateProvider { get; set; } = default!;

        /// <summary>
        /// The quota and the user load one after the other with no try block, so a failure in
        /// either call escapes initialization. Editing is allowed for every role except Reseller,
        /// and for a Reseller only when the allocated quota value is exactly 1. For example, a
        /// Reseller with quota 0 gets false, while a non-Reseller with quota 0 gets true.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var quota = await QuotasController.GetQuota(PackageId, QuotaUi.OrganizationManageExchangeMailboxplans);
            var user = await AuthStateProvider.GetCurrentUser();

            _editAllowed = user.Role != Dto.Users.UserRoleUi.Reseller || quota.QuotaAllocatedValue == 1;

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// After showing a toast on failure it returns the empty array, so the table shows no rows
        /// instead of receiving an exception.
        /// </summary>
        private async Task<ExchangeMailboxPlanUi[]> LoadMailboxPlans()
        {
            ExchangeMailboxPlanUi[] mailboxPlans = [];
            try
            {
                mailboxPlans = await Controller.GetExchangeMailboxPlans(OrgItemId);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            return mailboxPlans;
        }

        private void OnTableSelectionChanged(ExchangeMailboxPlanUi[] selectedItems)
        {
            _selectedPlans = selectedItems;
        }

        /// <summary>
        /// Evaluated at render time: zero or two selected rows give true and disable the button,
        /// and one row gives false.
        /// </summary>
        private bool SetDefaultDisabled()
        {
            return _selectedPlans.Length != 1;
        }

        /// <summary>
        /// Points to the same edit control as `GetEditPage` but adds no Id query parameter.
        /// </summary>
        private string GetAddNewPage()
        {
            return UrlInfo.BuildUrl(Control.SpaceExchangeServer_EditMailboxPlan, packageId: PackageId, orgItemId: OrgItemId);
        }

        /// <summary>
        /// The user must confirm first, and cancelling returns before any request; a null name
        /// appears as "-" in the prompt.
        /// </summary>
        private async Task DeletePlan(int id, string name)
        {
            if (!await JsHelper.Confirm(Js, LocalizationHelper.LocalizeFormat<Index>(this, "Warning.DeletePlan", name ?? "-")))
            {
                return;
            }

            try
            {
                // The spinner is disposed when the try block ends, which is after the table
                // reload. A failure in either the delete or the reload is reported by the catch.
                await using var spinner = await JsHelper.ShowSpinner(Js);
                await Controller.DeleteExchangeMailboxPlan(OrgItemId, id);
                await JsHelper.ToastSuccess(Js);

                await _table!.Reload(true);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        /// <summary>
        /// No confirmation is asked here, and `_selectedPlans[0]` depends on the button being
        /// disabled unless exactly one row is selected.
        /// </summary>
        private async Task SetDefault()
        {
            try
            {
                // The server call runs inside `BackgroundActions` with localized start, success
                // and error texts. The table reloads only after the action completes, and the
                // catch handles any exception that escapes the action or the reload.
                await BackgroundActions!.RunActionAsync(
                    async () =>
                    {
                        await Controller.SetOrganizationDefaultExchangeMailboxPlan(OrgItemId, _selectedPlans[0].MailboxPlanId);
                    },
                    LocalizationHelper.Localize<Index>(this, "Init.SetDefault"),
                    LocalizationHelper.Localize<Index>(this, "Success.SetDefault"),
                    LocalizationHelper.Localize<Index>(this, "Error.SetDefault")
                );

                await _table!.Reload(true);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        /// <summary>
        /// The loading flag is set before the confirmation dialog, so the button shows loading
        /// while the dialog is open. It is cleared at the end whether the user cancels, the call
        /// succeeds or the catch swallows an error.
        /// </summary>
        private async Task RestampMailboxes()
        {
            _isUpdating = true;
            if (await JsHelper.Confirm(Js, LocalizationHelper.Localize<Index>(this, "Confirm.Restamp")))
            {
                try
                {
                    await using var spinner = await JsHelper.ShowSpinner(Js);
                    // Null selector values go out as 0 for either plan id.
                    await Controller.RestampOrganizationMailboxes(OrgItemId, _sourcePlanId.GetValueOrDefault(), _targetPlanId.GetValueOrDefault());
                    await JsHelper.ToastSuccess(Js);

                    await _table!.Reload(true);
                }
                catch (Exception ex)
                {
                    await ErrorHelper.ToastError(Js, ex);
                }
            }
            _isUpdating = false;
        }

        /// <summary>
        /// The id is formatted with the invariant culture, so the query value does not depend on
        /// the current culture's number formatting.
        /// </summary>
        private string GetEditPage(ExchangeMailboxPlanUi context)
        {
            return UrlInfo.BuildUrl(Control.SpaceExchangeServer_EditMailboxPlan,
                packageId: PackageId,
                orgItemId: OrgItemId,
                queryParams: new()
                {
                    { QueryParam.Id, context.MailboxPlanId.ToString(System.Globalization.CultureInfo.InvariantCulture) }
                });
        }

        /// <summary>
        /// Sequence numbers are literal constants shared across all the render methods in this
        /// class (0 to 97). Each must stay unique and stable between renders so the diffing can
        /// match frames. The child content ignores the permission argument and always renders
        /// `RenderPanel` once read access to the mailbox-plans control is granted.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Authorize>(0);
            builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_Mailboxplans);
            builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.Read);
            builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => RenderPanel));
            builder.CloseComponent();
        }

        private void RenderPanel(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Panel>(4);
            builder.AddComponentParameter(5, "Title", LocalizationHelper.Localize<Index>(this, "Title"));
            builder.AddComponentParameter(6, "IconClass", IconsHelper.Class(Control.SpaceExchangeServer_Mailboxplans.Icon));
            builder.AddAttribute(7, "ChildContent", (RenderFragment)RenderPanelContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// The table receives a delegate rather than data, so it calls `LoadMailboxPlans` itself,
        /// including on each `Reload`. The gaps in the sequence numbers after 18 and 33 are taken
        /// by the frames that the actions-bar and column fragments emit.
        /// </summary>
        private void RenderPanelContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleTable<ExchangeMailboxPlanUi>>(8);
            builder.AddComponentParameter(9, "Title", LocalizationHelper.Localize<Index>(this, "Title"));
            builder.AddComponentParameter(10, "DefaultOrderBy", "MailboxPlan");
            builder.AddComponentParameter(11, "ShowColumnVisibility", false);
            builder.AddComponentParameter(12, "ShowInPanel", false);
            builder.AddComponentParameter(13, "ShowPager", false);
            builder.AddComponentParameter(14, "ShowPageSize", false);
            builder.AddComponentParameter(15, "Selectable", true);
            builder.AddComponentParameter(16, "Data", new Func<Task<ExchangeMailboxPlanUi[]>>(LoadMailboxPlans));
            // The callback is created with this component as the receiver, so a selection change
            // also re-renders the page and re-evaluates the Set Default button's disabled state.
            builder.AddComponentParameter(17, "OnSelectedChanged",
                EventCallback.Factory.Create<ExchangeMailboxPlanUi[]>(this, OnTableSelectionChanged));
            builder.AddAttribute(18, "ActionsBar", (RenderFragment)RenderActionsBar);
            builder.AddAttribute(33, "Columns", (RenderFragment)RenderColumns);
            // The cast is needed because the capture delivers a plain component instance; the page
            // keeps this reference to call `Reload` later.
            builder.AddComponentReferenceCapture(59, value => _table = (SimpleTable<ExchangeMailboxPlanUi>)value);
            builder.CloseComponent();

            // The maintenance section sits outside the table, below it, inside the same panel.
            builder.OpenComponent<CollapsedPanel>(61);
            builder.AddAttribute(62, "Header", (RenderFragment)(header =>
                header.AddContent(63, LocalizationHelper.Localize<Index>(this, "Maintenance"))));
            builder.AddAttribute(64, "Body", (RenderFragment)RenderMaintenance);
            builder.CloseComponent();
        }

        /// <summary>
        /// The add button is hidden when editing is not allowed and also carries a Create access
        /// check. The Set Default button is always rendered, and only its disabled state depends on
        /// the selection.
        /// </summary>
        private void RenderActionsBar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Button>(19);
            builder.AddComponentParameter(20, "IconClass", "fas fa-plus");
            builder.AddComponentParameter(21, "NavigateUrl", GetAddNewPage());
            builder.AddComponentParameter(22, "Visible", _editAllowed);
            builder.AddComponentParameter(23, "Access", (AuthAccessType?)AuthAccessType.Create);
            builder.AddAttribute(24, "ChildContent", (RenderFragment)(content =>
                content.AddContent(25, LocalizationHelper.Localize<Index>(this, "Button.AddNew"))));
            builder.CloseComponent();

            builder.OpenComponent<Button>(27);
            builder.AddComponentParameter(28, "IconClass", "fas fa-check");
            builder.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(SetDefault)));
            builder.AddComponentParameter(30, "Disabled", SetDefaultDisabled());
            builder.AddAttribute(31, "ChildContent", (RenderFragment)(content =>
                content.AddContent(32, LocalizationHelper.Localize<Index>(this, "Button.SetDefault"))));
            builder.CloseComponent();
        }

        /// <summary>
        /// The name column links every row to the edit page whatever `_editAllowed` is. Only the
        /// actions column depends on that flag.
        /// </summary>
        private void RenderColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleColumn<ExchangeMailboxPlanUi>>(34);
            builder.AddComponentParameter(35, "Property", "MailboxPlan");
            builder.AddAttribute(36, "ChildContent", (RenderFragment<ExchangeMailboxPlanUi>)(context => cell =>
            {
                cell.OpenComponent<LinkButton>(37);
                cell.AddComponentParameter(38, "Url", GetEditPage(context));
                cell.AddAttribute(39, "ChildContent", (RenderFragment)(text => text.AddContent(40, context.MailboxPlan)));
                cell.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<ExchangeMailboxPlanUi>>(42);
            builder.AddComponentParameter(43, "Width", (int?)15);
            builder.AddComponentParameter(44, "WidthUnit", SizeUnit.Percent);
            builder.AddComponentParameter(45, "Property", "IsDefault");
            // The cell stays empty for non-default plans and shows an icon only for the plan whose
            // `IsDefault` is true.
            builder.AddAttribute(46, "ChildContent", (RenderFragment<ExchangeMailboxPlanUi>)(context => cell =>
            {
                if (context.IsDefault)
                {
                    cell.AddMarkupContent(47, "<i class=\"fal fa-info-circle\"></i>");
                }
            }));
            builder.CloseComponent();

            // The actions column is left out of the render tree entirely, not just hidden, when
            // editing is not allowed.
            if (_editAllowed)
            {
                builder.OpenComponent<SimpleColumn<ExchangeMailboxPlanUi>>(48);
                builder.AddComponentParameter(49, "Width", (int?)15);
                builder.AddComponentParameter(50, "WidthUnit", SizeUnit.Percent);
                builder.AddComponentParameter(51, "Title", LocalizationHelper.Localize<Index>(this, "Column.Actions"));
                builder.AddAttribute(52, "ChildContent", (RenderFragment<ExchangeMailboxPlanUi>)(context => cell =>
                {
                    cell.OpenComponent<LinkButton>(53);
                    cell.AddComponentParameter(54, "Class", "mr-2");
                    cell.AddComponentParameter(55, "IconClass", "far fa-trash-alt fa-lg");
                    cell.AddComponentParameter(56, "Title", LocalizationHelper.Localize<Index>(this, "Delete"));
                    cell.AddComponentParameter(57, "Access", (AuthAccessType?)AuthAccessType.Delete);
                    // Each row's lambda captures its own `context`, so every delete button passes
                    // that row's plan id and name.
                    cell.AddComponentParameter(58, "OnClick",
                        EventCallback.Factory.Create(this, new Func<Task>(() => DeletePlan(context.MailboxPlanId, context.MailboxPlan))));
                    cell.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// The two selectors differ only in their label and their bound field. Each receives the
        /// current id through `SelectedValue` and writes changes back through
        /// `SelectedValueChanged`, so the ids used by `RestampMailboxes` always match what the user
        /// picked.
        /// </summary>
        private void RenderMaintenance(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabel>(65);
            builder.AddComponentParameter(66, "Label", LocalizationHelper.Localize<Index>(this, "SourcePlan"));
            builder.AddAttribute(67, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<MailboxPlanSelector>(68);
                editor.AddComponentParameter(69, "AddNone", true);
                editor.AddComponentParameter(70, "AllowClear", false);
                editor.AddComponentParameter(71, "Archiving", false);
                editor.AddComponentParameter(72, "Multiple", false);
                editor.AddComponentParameter(73, "OrgItemId", OrgItemId);
                editor.AddComponentParameter(74, "PreselectDefault", true);
                editor.AddComponentParameter(75, "SelectedValue", _sourcePlanId);
                editor.AddComponentParameter(76, "SelectedValueChanged",
                    EventCallback.Factory.Create<int?>(this, value => _sourcePlanId = value));
                editor.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabel>(78);
            builder.AddComponentParameter(79, "Label", LocalizationHelper.Localize<Index>(this, "TargetPlan"));
            builder.AddAttribute(80, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<MailboxPlanSelector>(81);
                editor.AddComponentParameter(82, "AddNone", true);
                editor.AddComponentParameter(83, "AllowClear", false);
                editor.AddComponentParameter(84, "Archiving", false);
                editor.AddComponentParameter(85, "Multiple", false);
                editor.AddComponentParameter(86, "OrgItemId", OrgItemId);
                editor.AddComponentParameter(87, "PreselectDefault", true);
                editor.AddComponentParameter(88, "SelectedValue", _targetPlanId);
                editor.AddComponentParameter(89, "SelectedValueChanged",
                    EventCallback.Factory.Create<int?>(this, value => _targetPlanId = value));
                editor.CloseComponent();
            }));
            builder.CloseComponent();

            // `IsLoading` mirrors `_isUpdating`. The render after the first await in
            // `RestampMailboxes` shows the loading state, and the render at completion clears it.
            builder.OpenComponent<Button>(91);
            builder.AddComponentParameter(92, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(93, "IsLoading", _isUpdating);
            builder.AddComponentParameter(94, "IconClass", "fas fa-save");
            builder.AddComponentParameter(95, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(RestampMailboxes)));
            builder.AddAttribute(96, "ChildContent", (RenderFragment)(content =>
                content.AddContent(97, LocalizationHelper.Localize<Index>(this, "Button.Stamp"))));
            builder.CloseComponent();
        }
    }
}

/*
 * Lists hosting plans for the user given in the userId query and lets each plan be imported singly
 * or all at once. The table sits inside an Authorize wrapper that requires View access to the
 * inherited-plans control, and SimpleTable fetches its rows through LoadData. Each row's name link
 * and its Import link lead to the hosting plan edit page, with query values built from the plan id
 * and the "Import" action. The Import All button runs ImportHostingPlans through BackgroundActions
 * while a spinner is shown, then returns to the plan index. On failure it shows an error toast and
 * keeps the user on this page.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.HostingPlan.Components;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.HostingPlan
{
    [Authorize]
    [Authorize(Policy = "AccessToHostingPlans")]
    [Layout(typeof(Shared.MainLayout))]
    [Route("/account/hosting-plans/inherited")]
    public class HostingPlansInherited : ComponentBase
    {
        [SupplyParameterFromQuery(Name = "userId")]
        [Parameter]
        public int UserId { get; set; }

        /// <summary>
        /// Supplied by an ancestor component; ImportAllClicked runs the bulk import through it.
        /// </summary>
        [CascadingParameter] private BackgroundActions BackgroundActions { get; set; }

        [Inject] private IPackageController PackageController { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private IJSRuntime Js { get; set; }

        private async Task<HostingPlanInfoRow[]> LoadData()
        {
            // Called by SimpleTable to fetch the rows, reading UserId at the moment of the call.
            return await PackageController.GetHostingPlansArray(UserId, true);
        }

        private string BuildHostingPlanUrl(int planId)
        {
            // The plan id is formatted with the invariant culture so the digits in the URL do not
            // depend on the user's locale.
            var queryParams = new QueryParams
            {
                { QueryParam.HostingPlans_PlanId, planId.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                { QueryParam.HostingAddons_TargetAction, "Import" }
            };

            return UrlInfo.BuildUrl(Control.HostingPlans_Edit, UserId, null, null, queryParams);
        }

        private void NavigateToImport(int planId)
        {
            NavigationManager.NavigateTo(BuildHostingPlanUrl(planId));
        }

        private void RedirectBack()
        {
            var url = UrlInfo.BuildUrl(Control.HostingPlans_Index, UserId);
            NavigationManager.NavigateTo(url);
        }

        private async Task ImportAllClicked()
        {
            try
            {
                // The spinner handle is disposed as the try block exits, whether the import
                // completes or throws.
                await using var _ = await JsHelper.ShowSpinner(Js);
                // Besides the work itself, it receives localized start and success messages, plus
                // an empty string as the third message.
                await BackgroundActions.RunActionAsync(async () =>
                {
                    await PackageController.ImportHostingPlans(UserId);
                }, LocalizationHelper.Localize<HostingPlansInherited>(this, "Init.Import"),
                   LocalizationHelper.Localize<HostingPlansInherited>(this, "Success.Import"), string.Empty);
                // Reached only if RunActionAsync returns without throwing; otherwise the catch
                // block shows the error and the user stays on this list.
                RedirectBack();
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Shared.Authorize>(0);
            builder.AddComponentParameter(1, "Control", Control.HostingPlans_InheritedPlans);
            builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
            // The permission argument is ignored, so the same table renders for any access that
            // Authorize lets through.
            builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => RenderTable));
            builder.CloseComponent();
        }

        private void RenderTable(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleTable<HostingPlanInfoRow>>(4);
            builder.AddComponentParameter(5, "Title", LocalizationHelper.Localize<HostingPlansInherited>(this, "Title"));
            builder.AddComponentParameter(6, "IconClass", IconsHelper.Class(Control.HostingPlans_InheritedPlans.Icon));
            builder.AddComponentParameter(7, "ShowPageSize", false);
            builder.AddComponentParameter(8, "Data", (Func<Task<HostingPlanInfoRow[]>>)LoadData);
            builder.AddAttribute(9, "Columns", (RenderFragment)RenderColumns);
            // Sequence number 28 follows 27 because numbers 10 to 27 are used inside
            // RenderColumns.
            builder.AddAttribute(28, "ActionsBar", (RenderFragment)RenderActionsBar);
            builder.CloseComponent();
        }

        private void RenderColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleColumn<HostingPlanInfoRow>>(10);
            // Binds the column to PlanName, so sorting and searching act on the plan name while
            // the cell shows name and description.
            builder.AddComponentParameter(11, "For", (Expression<Func<HostingPlanInfoRow, object>>)(x => x.PlanName));
            builder.AddComponentParameter(12, "Sortable", true);
            builder.AddComponentParameter(13, "Searchable", true);
            builder.AddAttribute(14, "ChildContent", (RenderFragment<HostingPlanInfoRow>)(context => cell =>
            {
                cell.OpenElement(15, "a");
                // The name link points to the same import URL as the row's Import action.
                cell.AddAttribute(16, "href", BuildHostingPlanUrl(context.PlanId));
                cell.AddContent(17, context.PlanName);
                cell.CloseElement();
                cell.AddMarkupContent(18, "<br>\n");
                cell.AddContent(19, context.PlanDescription);
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(20, "\n");

            builder.OpenComponent<SimpleColumn<HostingPlanInfoRow>>(21);
            builder.AddComponentParameter(22, "Title", LocalizationHelper.Localize<HostingPlansInherited>(this, "Column.Actions"));
            builder.AddAttribute(23, "ChildContent", (RenderFragment<HostingPlanInfoRow>)(context => cell =>
            {
                cell.OpenComponent<LinkButton>(24);
                // The lambda captures the row's PlanId, so each link imports its own plan.
                cell.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create(this, () => NavigateToImport(context.PlanId)));
                cell.AddAttribute(26, "ChildContent", (RenderFragment)(content => content.AddContent(27, LocalizationHelper.Localize<HostingPlansInherited>(this, "Link.Import"))));
                cell.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderActionsBar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Button>(29);
            builder.AddComponentParameter(30, "Class", "mr-1");
            builder.AddComponentParameter(31, "IconClass", "far fa-plus");
            builder.AddComponentParameter(32, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create(this, ImportAllClicked));
            // The button is given Write access, while the page wrapper requires only View.
            builder.AddComponentParameter(34, "Access", (AuthAccessType?)AuthAccessType.Write);
            builder.AddAttribute(35, "ChildContent", (RenderFragment)(content => content.AddContent(36, LocalizationHelper.Localize<HostingPlansInherited>(this, "Button.ImportAll"))));
            builder.CloseComponent();
        }
    }
}

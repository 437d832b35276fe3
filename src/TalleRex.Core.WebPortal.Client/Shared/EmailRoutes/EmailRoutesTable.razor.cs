/*
 * Backs a Blazor table of email routes, which uses the customer variant of each page when UserId
 * is set. After the first render it may fill OrgItemId from the menu defaults, then clears the
 * initializing flag and redraws. Route data is fetched from the email routes controller. Helper
 * methods build add and edit links and split comma-separated host strings for display. Deleting
 * asks for confirmation, shows a spinner, calls the controller and reloads the table through its
 * reference.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
namespace TalleRex.Core.WebPortal.Client.Shared.EmailRoutes
{
    public partial class EmailRoutesTable : ComponentBase
    {
        /// <summary>
        /// Filled from the markup's table reference; DeleteRoute reloads through it and skips the
        /// reload while it is still null.
        /// </summary>
        private SimpleTable<EmailRouteUi>? _tableRef;

        /// <summary>
        /// Stays true until the first-render work ends, and is cleared in the finally block even
        /// when that work throws.
        /// </summary>
        private bool _isInitializing = true;

        [Parameter]
        public int? UserId { get; set; }

        [Parameter]
        public int? PackageId { get; set; }

        [Parameter]
        public int OrgItemId { get; set; }

        [Inject]
        private IJSRuntime JS { get; set; } = null!;

        [Inject]
        private MenuSingleton Menu { get; set; } = null!;

        [Inject]
        private IEmailRoutesController EmailRoutesController { get; set; } = null!;

        /// <summary>
        /// Menu defaults are read only on the first render and only when UserId is set. A non-zero
        /// OrgItemId is kept as given. The state change is made after rendering, so StateHasChanged
        /// is needed to redraw.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                try
                {
                    if (UserId != null)
                    {
                        var defaults = await Menu.Defaults.Value;
                        if (OrgItemId == 0 && defaults.OrgId != null)
                        {
                            OrgItemId = defaults.OrgId.Value;
                        }
                    }
                }
                catch (Exception e)
                {
                    // The error is shown as a toast rather than rethrown, so the finally block
                    // still ends initialization.
                    await Helpers.ErrorHelper.ToastError(JS, e);
                }
                finally
                {
                    _isInitializing = false;
                    StateHasChanged();
                }
            }
            await base.OnAfterRenderAsync(firstRender);
        }

        public async Task<EmailRouteUi[]> GetEmailSecurityRoutes()
        {
            // A null UserId is passed through to the controller unchanged.
            var result = await EmailRoutesController.GetEmailRoutes(UserId);
            return result;
        }

        public string AddPageRedirect()
        {
            var control = UserId != null
                ? Control.CustomerEmailSecurityRoutes_Create
                : Control.EmailSecurityRoutes_Create;

            // PackageId goes into the URL only when it has a value; otherwise null is passed in
            // its place.
            return PackageId != null
                ? UrlInfo.BuildUrl(control, UserId, PackageId.Value)
                : UrlInfo.BuildUrl(control, UserId, null);
        }

        public string EditPageRedirect(int routeId)
        {
            // The edit page receives the route through the Id query parameter.
            var parameters = new QueryParams
            {
                { QueryParam.Id, $"{routeId}" }
            };

            var control = UserId != null
                ? Control.CustomerEmailSecurityRoutes_Edit
                : Control.EmailSecurityRoutes_Edit;

            return PackageId != null
                ? UrlInfo.BuildUrl(control, UserId, PackageId.Value, null, parameters)
                : UrlInfo.BuildUrl(control, UserId, null, null, parameters);
        }

        private static string[] GetDestinations(EmailRouteUi? route)
        {
            return SplitHosts(route?.Route);
        }

        private static string[] GetMxHosts(EmailRouteUi? route)
        {
            return SplitHosts(route?.MxHosts);
        }

        /// <summary>
        /// Null, empty or whitespace input gives an empty array. Otherwise entries are trimmed and
        /// empty ones are dropped, so "a, ,b" yields ["a", "b"].
        /// </summary>
        private static string[] SplitHosts(string? value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return [];
            }

            return value.Split([','], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        }

        /// <summary>
        /// A null route, and any route type other than Outbound, gets the inbound styling.
        /// </summary>
        private static string RouteTypeClass(EmailRouteUi route)
        {
            return route is not null && route.RouteType == EmailSecurityType.Outbound
                ? "email-route-type email-route-type--outbound"
                : "email-route-type email-route-type--inbound";
        }

        /// <summary>
        /// Applies the same Outbound test as RouteTypeClass, so the icon always matches the class.
        /// </summary>
        private static string RouteTypeIcon(EmailRouteUi route)
        {
            return route is not null && route.RouteType == EmailSecurityType.Outbound
                ? "brilalin-mailbox-arrow"
                : "brilalin-mailbox";
        }

        /// <summary>
        /// A null route does nothing, and a declined confirmation returns before the spinner is
        /// shown.
        /// </summary>
        private async Task DeleteRoute(EmailRouteUi? route)
        {
            if (route == null)
            {
                return;
            }

            var confirm = await JsHelper.Confirm(
                JS,
                LocalizationHelper.LocalizeFormat<EmailRoutesTable>(this, "ConfirmDelete", route.Name),
                "brilalin-trash");
            if (!confirm)
                return;

            // The spinner is disposed in the finally block whether the delete succeeds or fails; a
            // null spinner is skipped.
            var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                await EmailRoutesController.DeleteEmailRoute(route.Id);

                await JsHelper.ToastSuccess(
                    JS,
                    LocalizationHelper.LocalizeFormat<EmailRoutesTable>(this, "Success_Deleted", route.Name));

                // Reached only after the delete and the success toast both complete; if the delete
                // throws, the table is left as it was.
                if (_tableRef != null)
                    await _tableRef.Reload(true);
            }
            catch (Exception e)
            {
                await Helpers.ErrorHelper.ToastError(JS, e);
            }
            finally
            {
                if (spinner != null)
                    await spinner.DisposeAsync();
            }
        }
    }
}

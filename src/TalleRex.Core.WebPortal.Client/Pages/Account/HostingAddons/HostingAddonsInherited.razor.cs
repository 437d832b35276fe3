/*
 * Serves an authorized account page that lists a user's hosting add-ons and lets them be imported,
 * one at a time or all together. LoadData fetches the add-ons for the query-string user, passing
 * the flag as true. NavigateToImport sends one plan to the edit page with the target action set to
 * "Import". ImportAllClicked runs the bulk import as a background action under a spinner, then
 * returns to the add-ons index.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.HostingAddons
{
    [Authorize]
    [Authorize(Policy = "AccessToHostingAddOns")]
    [Layout(typeof(MainLayout))]
    [Route("/account/hosting-addons/inherited")]
    public partial class HostingAddonsInherited : ComponentBase
    {
        [Inject] IPackageController PackageController { get; set; }
        [Inject] NavigationManager NavigationManager { get; set; }
        [Inject] IJSRuntime Js { get; set; }
        
        /// <summary>
        /// Comes from the "userId" query value and defaults to 0 when it is absent; every
        /// controller call and URL on this page uses it.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }
        
        [CascadingParameter] BackgroundActions BackgroundActions { get; set; }

        async Task<Dto.Packages.HostingAddonInfoUi[]> LoadData ()
        {
            return await PackageController.GetHostingAddonsArray (UserId, true);
        }
        
        string BuildHostingAddonUrl (int planId)
        {
            // The invariant culture keeps the plan id text the same whatever the user's locale.
            var url = UrlInfo.BuildUrl(Control.HostingAddons_Edit, UserId, queryParams: new()
            {
                {
                    QueryParam.HostingAddons_PlanId, planId.ToString(CultureInfo.InvariantCulture)
                },
                {
                    QueryParam.HostingAddons_TargetAction, "Import"
                }
            });
            return url;
        }
        
        void NavigateToImport (int planId)
        {
            var url = BuildHostingAddonUrl (planId);
            NavigationManager.NavigateTo(url);
        }

        void RedirectBack ()
        {
            var url = UrlInfo.BuildUrl(Control.HostingAddons_Index, UserId);
            NavigationManager.NavigateTo(url);
        }
        
        async Task ImportAllClicked ()
        {
            try
            {
                // The spinner is disposed when the try block ends, so it stays up through the
                // import and the redirect, and it closes before the catch runs.
                await using var spinner = await JsHelper.ShowSpinner (Js);

                await BackgroundActions.RunActionAsync (async () =>
                {
                    await PackageController.ImportHostingAddons(UserId);
                }, this.Localize("Init.Import"), this.Localize("Success.Import"), string.Empty);

                // This is reached only if RunActionAsync returns without throwing; a thrown
                // exception skips the redirect and is shown as a toast instead.
                RedirectBack();

            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
    }
}

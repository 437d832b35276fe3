/*
 * Authorized settings page that loads the application dashboard data once through the injected
 * controller when it initializes. If the load throws, it shows a localized error toast, and the
 * loading flag is cleared either way. It also builds links to the app registrations list, with or
 * without a filter.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.AzureAppDashboard
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/settings/azure-app-dashboard/index")]
    public partial class Index
    {
        /// <summary>
        /// Stays null if the load throws, so it is only set by a successful call.
        /// </summary>
        private AzureAppDashboardUi _data;
        [Inject] protected IAzureApplicationGroupsController Controller { get; set; }
        [Inject] protected IJSRuntime Js { get; set; }

        /// <summary>
        /// Built once for the type and shared by every page instance.
        /// </summary>
        private static readonly string AppsUrl =
            UrlInfo.BuildUrl(Control.AzureAppRegistrations_Index);

        /// <summary>
        /// The filter goes into the query string as its ToString text.
        /// </summary>
        private static string AppsUrlFor(AzureAppCatalogFilterUi filter) =>
            UrlInfo.BuildUrl(
                Control.AzureAppRegistrations_Index,
                queryParams: new QueryParams
                {
                    { QueryParam.AzureAppRegistrations_Filter, filter.ToString() }
                });

        protected override async Task OnInitializedAsync()
        {
            try
            {
                _data = await Controller.GetAppDashboard();
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(
                    Js,
                    e,
                    LocalizationHelper.Localize<Index>(this, "Message_LoadFailed"),
                    5000);
            }
            finally
            {
                // Runs after both success and the error toast, so loading always ends.
                _loading = false;
            }
        }

        /// <summary>
        /// Starts true so the page counts as loading until initialization finishes.
        /// </summary>
        private bool _loading = true;
    }
}

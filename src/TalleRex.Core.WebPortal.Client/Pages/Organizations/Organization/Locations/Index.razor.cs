/*
 * Blazor page for the organization locations list, where the org item and package ids come from
 * the query string. Deleting a location asks for confirmation, calls the locations controller,
 * shows a toast and reloads the table. The edit and new-location links point to the same details
 * control. A report download saves the returned file in the browser. The flag fields mark
 * in-progress work and are cleared in finally blocks, so they reset even when a call fails.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Locations
{
    [Authorize]
    [Layout(typeof(Client.Shared.MainLayout))]
    [Route("/organizations/organization/locations")]
    public partial class Index : ComponentBase
    {
        private const string EmptyValue = "—";

        private ISimpleTable? _table;
        private bool _isDownloadButtonLoading;
        /// <summary>
        /// Holds the id of the location whose delete request is running and is null otherwise.
        /// </summary>
        private int? _deletingLocationId;

        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        /// <summary>
        /// Returns with no change if the user declines. Any controller or reload failure is shown
        /// as a toast that includes the location name.
        /// </summary>
        private async Task ConfirmDeleteLocation(OrganizationLocationUi location)
        {
            string locationName = GetLocationName(location);
            if (!await JsHelper.ConfirmYesNo(JS, Localize["Confirm_DeleteLocation", locationName], "brilalin-trash", true))
                return;

            _deletingLocationId = location.Id;

            try
            {
                await LocationsController.DeleteOrganizationLocation(OrgItemId, location.Id);
                await JsHelper.ToastSuccess(JS, Localize["Message_DeleteLocationSuccess", locationName]);
                // The table reference must be assigned by this point. Passing reloadFromZero false
                // reloads the table without returning to its start.
                await _table!.Reload(reloadFromZero: false);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, Localize["Message_DeleteLocationFailure", locationName]);
            }
            finally
            {
                _deletingLocationId = null;
            }
        }

        private string GetLocationEditUrl(int id)
        {
            // Uses the same target as GetNewLocationUrl but adds the location id as a query value,
            // so id 7 adds "7".
            return UrlInfo.BuildUrl(Control.SpaceExchangeServer_LocationsDetails, null, PackageId, OrgItemId, new QueryParams
            {
                [QueryParam.SpaceExchangeServer_LocationsDetails_AccountId] = id.ToString()
            });
        }

        private string GetNewLocationUrl()
        {
            return UrlInfo.BuildUrl(Control.SpaceExchangeServer_LocationsDetails, null, PackageId, OrgItemId);
        }

        private static string GetLocationName(OrganizationLocationUi location)
        {
            // Falls back to the id only when the name is null, so a location with Id 12 and no
            // name shows "12". An empty name is kept as it is.
            return location.LocationName ?? location.Id.ToString();
        }

        private async Task DownloadReport()
        {
            try
            {
                _isDownloadButtonLoading = true;
                Dto.Shared.File.FileInfoForDownload? file = await LocationsController.GetLocationsReportForDownload(OrgItemId);
                // Saves the file only when it has a name and non-empty data. Otherwise nothing
                // happens and no message is shown.
                if (file is {Name: { }} && file.Data is {Length: > 0})
                {
                    await CommonJs.SaveAs(file.Name, file.Data);
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                _isDownloadButtonLoading = false;
            }
        }
    }
}

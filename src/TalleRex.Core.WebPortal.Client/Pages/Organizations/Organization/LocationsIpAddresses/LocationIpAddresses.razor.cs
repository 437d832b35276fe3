/*
 * Builds dropdown data for a location IP address form: an organization's locations become sorted
 * id/name items, and IP allocations become groups keyed by type.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.LocationsIpAddresses;

internal static class LocationIpAddressFormHelper
{
    public static async Task<DropdownSelectorItem<int>[]> LoadLocationItems(
        IOrganizationSharedController organizationShared,
        int orgItemId,
        IJSRuntime js)
    {
        try
        {
            // A null result becomes an empty list, which yields no items.
            var locationDdl = await organizationShared.GetOrganizationLocationsFromDb(orgItemId) ?? [];

            // Ids of zero or below are dropped, and a location with no name is labelled with its
            // id, so id 7 shows as "7".
            return locationDdl
                .Where(location => location.Id > 0)
                .OrderBy(location => location.LocationName)
                .Select(location => new DropdownSelectorItem<int>(
                    location.Id,
                    location.LocationName ?? location.Id.ToString()))
                .ToArray();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(js, ex);
            // On failure the error is shown as a toast and an empty array is returned instead of
            // rethrowing.
            return Array.Empty<DropdownSelectorItem<int>>();
        }
    }

    public static DropdownSelectorGroup<string>[] BuildAllocationGroups(
        IEnumerable<LocationIpAddressAllocationUi> ipAddresses)
    {
        // Groups are ordered by type key, and each item uses the external IP as both its value and
        // its label.
        return ipAddresses
            .GroupBy(ip => ip.Type)
            .OrderBy(group => group.Key)
            .Select(group => new DropdownSelectorGroup<string>(
                group.Key.Localize(),
                group.Select(ip => new DropdownSelectorItem<string>(ip.ExternalIp, ip.ExternalIp)).ToList()))
            .ToArray();
    }
}

/*
 * Holds the device grid's filter choices (status, band, property, location, online-only) and the
 * organization id as plain settable values.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components;

public class DeviceGridFilterState
{
    public int StatusFilter { get; set; }
    public int? BandFilter { get; set; }
    public int[]? BandFilters { get; set; }
    public string? PropertyFilter { get; set; }
    public int SelectedLocation { get; set; }
    public bool IsOnlineOnly { get; set; }
    public int OrganizationId { get; set; }
}

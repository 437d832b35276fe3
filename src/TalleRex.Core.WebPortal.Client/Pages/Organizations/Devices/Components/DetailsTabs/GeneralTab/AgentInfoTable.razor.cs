/*
 * Turns an item's agent properties into chip styles and icons. A status value is classed success,
 * danger or warning by matching substrings, a bool becomes success or danger, and the chip type
 * then picks the icon. Item and Class come from the parent, and the localizer is injected for T.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab;

public partial class AgentInfoTable<T> : ComponentBase
{
    /// <summary>
    /// Only property names in this set get a status chip, and the lookup ignores case, so "status"
    /// matches too.
    /// </summary>
    private static readonly HashSet<string> StatusProperties = new(StringComparer.OrdinalIgnoreCase)
    {
        "WindowsActivationStatus",
        "Status",
        "WindowsUpdateHealth",
    };

    [Inject]
    public IStringLocalizer<T> Localizer { get; set; }

    #region Component Parameters

    [Parameter]
    public string Class { get; set; }

    [Parameter]
    public T Item { get; set; }

    #endregion Component Parameters

    /// <summary>
    /// Returns null for a null value or a property outside the set. Otherwise it tests substrings
    /// in the order written and returns on the first match, so success words are checked before
    /// danger words. For example, "Licensed" gives success, "Expired" gives danger, and "Pending",
    /// matching none, gives warning.
    /// </summary>
    private static string GetStatusChipType(string propertyName, string value)
    {
        if (value == null || !StatusProperties.Contains(propertyName))
        {
            return null;
        }

        if (value.Contains("Activated", StringComparison.OrdinalIgnoreCase))
        {
            return "success";
        }

        if (value.Contains("Licensed", StringComparison.OrdinalIgnoreCase))
        {
            return "success";
        }

        if (value.Contains("OK", StringComparison.OrdinalIgnoreCase))
        {
            return "success";
        }

        if (value.Contains("Healthy", StringComparison.OrdinalIgnoreCase))
        {
            return "success";
        }

        if (value.Contains("Error", StringComparison.OrdinalIgnoreCase))
        {
            return "danger";
        }

        if (value.Contains("Not", StringComparison.OrdinalIgnoreCase))
        {
            return "danger";
        }

        if (value.Contains("Expired", StringComparison.OrdinalIgnoreCase))
        {
            return "danger";
        }

        return "warning";
    }

    private static string GetBoolChipType(bool value) => value ? "success" : "danger";

    /// <summary>
    /// Any other chip type, including null, falls back to the info icon.
    /// </summary>
    private static string GetStatusChipIcon(string chipType) =>
        chipType switch
        {
            "success" => "brilalin-rounded-mark",
            "danger" => "brilalin-circle-cross",
            _ => "brilalin-info-circle",
        };
}

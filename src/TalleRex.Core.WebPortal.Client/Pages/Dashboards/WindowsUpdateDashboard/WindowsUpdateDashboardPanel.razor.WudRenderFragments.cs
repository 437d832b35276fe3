/*
 * Builds the device-details link for a table row and converts a "#rrggbb" colour plus an alpha
 * into a CSS rgba() string.
 */
using System.Globalization;
using TalleRex.Core.WebPortal.Dto.Dashboards.WindowsUpdateDashboard;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.WindowsUpdateDashboard;

public partial class WindowsUpdateDashboardPanel
{
    private string BuildDeviceDetailsUrl(WudDeviceUi d)
        => UrlInfo.BuildUrl(Control.SpaceExchangeServer_DeviceDetails, null, d.PackageId, d.OrgItemId, new QueryParams
        {
            { QueryParam.SpaceExchangeServer_All_AccountId, d.DeviceGuid.ToString() },
            { QueryParam.SpaceExchangeServer_DeviceDetails_DeviceId, d.DeviceId.ToString() }
        });

    private static string HexA(string hex, double alpha)
    {
        // TrimStart removes every leading '#'. After that, the next six characters must be hex
        // digit pairs, or Substring or Convert throws.
        hex = hex.TrimStart('#');
        var r = Convert.ToInt32(hex.Substring(0, 2), 16);
        var g = Convert.ToInt32(hex.Substring(2, 2), 16);
        var b = Convert.ToInt32(hex.Substring(4, 2), 16);
        // The alpha is formatted with the invariant culture, so the decimal separator stays a dot.
        // For example, "#4caf82" with alpha 0.2 gives "rgba(76,175,130,0.20)".
        return $"rgba({r},{g},{b},{alpha.ToString("F2", CultureInfo.InvariantCulture)})";
    }
}

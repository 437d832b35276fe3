using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Shared.Extensions;

/// <summary>
/// A control's address in the call form that the device details page uses
/// (<c>Control.X.BuildUrl(userId, packageId, orgItemId, queryParams)</c>); it is UrlInfo.BuildUrl.
/// </summary>
public static class ControlExtensions
{
    public static string BuildUrl(this Control control,
        int? userId = null,
        int? packageId = null,
        int? orgItemId = null,
        QueryParams queryParams = null) => UrlInfo.BuildUrl(control, userId, packageId, orgItemId, queryParams);
}

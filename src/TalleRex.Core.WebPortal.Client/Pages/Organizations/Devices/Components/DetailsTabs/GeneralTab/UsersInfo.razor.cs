/*
 * Supplies helpers for a component that shows a device's current and former users. It builds each
 * user's display name and a link to that user's page, scoped by the PackageId and OrgItemId
 * parameters.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab;

public partial class UsersInfo : ComponentBase
#region Members & Services

{
    private int _activeTab;

    #endregion Members & Services

    #region Component Parameters

    [Parameter]
    public LoadedUserUi[] CurrentUsers { get; set; }

    [Parameter]
    public LoadedUserUi[] FormerUsers { get; set; }

    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    #endregion Component Parameters

    /// <summary>
    /// Prefers the email. Otherwise it drops everything up to the first backslash, so "CORP\jdoe"
    /// gives "jdoe". A null user name gives an empty string.
    /// </summary>
    private string GetDisplayName(LoadedUserUi user)
    {
        if (!string.IsNullOrEmpty(user.Email))
        {
            return user.Email;
        }

        var userName = user.UserName ?? string.Empty;
        return userName.Contains('\\')
            ? userName[(userName.IndexOf('\\') + 1) ..]
            : userName;
    }

    /// <summary>
    /// Returns null when the account id is missing or not positive, so that user gets no link.
    /// </summary>
    private string GetUserUrl(LoadedUserUi user)
    {
        if (!user.AccountId.HasValue || user.AccountId.Value <= 0)
        {
            return null;
        }

        // Deleted organization users link to the deleted-user view and all others to the edit
        // page.
        var control = user.IsDeletedOrgUser
            ? TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_ViewDeletedUser
            : TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_EditUser;

        // The id is formatted with the invariant culture so the query value does not vary with the
        // browser's locale.
        return UrlInfo.BuildUrl(control, packageId: PackageId, orgItemId: OrgItemId,
            queryParams: new QueryParams
            {
                { QueryParam.SpaceExchangeServer_DeviceDetails_AccountId,
                    user.AccountId.Value.ToString(CultureInfo.InvariantCulture) },
            });
    }
}

/*
 * Builds a per-user link for a component that lists a device's users. The PackageId and OrgItemId
 * parameters scope each URL.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab;

public partial class UsersList : ComponentBase
{
    #region Component Parameters

    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public DeviceUserInfoUi[] Users { get; set; }

    #endregion Component Parameters

    /// <summary>
    /// A URL is built for every user whatever the account id value is.
    /// </summary>
    private string GetUserEditUrl(DeviceUserInfoUi user)
    {
        // Accounts typed as deleted users go to the deleted-user view, and all other account types
        // go to the edit page.
        var control = user.AccountType == ExchangeAccountType.DeletedUser;
        var pageControl = control
            ? TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_ViewDeletedUser
            : TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_EditUser;

        // The account id is written with the invariant culture so the query string stays the same
        // in any locale.
        return UrlInfo.BuildUrl(pageControl, packageId: PackageId, orgItemId: OrgItemId,
            queryParams: new QueryParams
            {
                { QueryParam.SpaceExchangeServer_DeviceDetails_AccountId,
                    user.AccountId.ToString(CultureInfo.InvariantCulture) },
            });
    }
}

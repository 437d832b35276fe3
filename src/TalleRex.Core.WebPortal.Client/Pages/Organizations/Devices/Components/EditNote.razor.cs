/*
 * Routed, login-protected page for editing a device note, with every value read from the query
 * string; the int values stay 0 when absent. AccountId parses the raw account text, and
 * GetRedirectPage passes it with the user, package and org item ids to UrlInfo.BuildUrl to form
 * the device details address.
 */
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using System;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/devices/details/edit-note")]
public partial class EditNote : ComponentBase
{
    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "noteId")]
    public int NoteId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "accountId")]
    public string? AccountIdValue { get; set; }

    /// <summary>
    /// Guid.TryParse fails on a missing or malformed value, for example accountId=abc, and the
    /// property then yields Guid.Empty instead of throwing.
    /// </summary>
    public Guid AccountId => Guid.TryParse(AccountIdValue, out var g) ? g : Guid.Empty;

    private string GetRedirectPage()
    {
        return UrlInfo.BuildUrl(
            Control.SpaceExchangeServer_DeviceDetails,
            UserId,
            PackageId,
            OrgItemId,
            new()
            {
                {
                    QueryParam.SpaceExchangeServer_All_AccountId,
                    AccountId.ToString()
                }
            });
    }
}

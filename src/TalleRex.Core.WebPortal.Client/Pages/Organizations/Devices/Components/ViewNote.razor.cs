/*
 * Routed, login-protected page that reads user, note, package, org item and account values from
 * the query string and derives two addresses from them through UrlInfo.BuildUrl: one for device
 * details and one for the note edit route. Both carry the parsed account id, so that context is
 * kept when moving between these pages.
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
[Route("/organizations/devices/details/view-note")]
public partial class ViewNote : ComponentBase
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
    /// Falls back to Guid.Empty when the query value is absent or not a valid Guid, so reading this
    /// property never throws.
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

    /// <summary>
    /// Passes the literal "{0}" as the note id instead of NoteId, so the returned string holds a
    /// format slot rather than this page's note id.
    /// </summary>
    private string GetEditPage()
    {
        return UrlInfo.BuildUrl(
            Control.SpaceExchangeServer_DeviceEditNote,
            UserId,
            PackageId,
            OrgItemId,
            new()
            {
                {
                    QueryParam.SpaceExchangeServer_All_AccountId,
                    AccountId.ToString()
                },
                {
                    QueryParam.DocumentationNotes_NoteId,
                    "{0}"
                }
            });
    }
}

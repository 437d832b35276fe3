/*
 * Page component bound to both the edit and add routes, so both use the same page; the record id
 * is read from the query string.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.StorageLevels;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/storage-levels/edit")]
[Route("/settings/storage-levels/add")]
public partial class Edit
{
    #region Properties

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }

    #endregion
}

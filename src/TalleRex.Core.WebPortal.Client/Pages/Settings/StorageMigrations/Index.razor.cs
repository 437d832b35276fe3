/*
 * Routable storage migrations settings page, rendered inside MainLayout and requiring
 * authorization; its code holds only which StorageMigrationTabs value is active.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using static TalleRex.Core.WebPortal.Shared.Consts.Control;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.StorageMigrations;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/storage-migrations/index")]
public partial class Index
{
    private StorageMigrationTabs ActiveTab { get; set; }
}

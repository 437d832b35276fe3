/*
 * Code-behind for an authorized page at the shared-folder details route; it reads the organization
 * item, package and folder from the query string and builds titles that include the folder.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/cloud-folders/shared-folders/details")]
public partial class Details : ComponentBase
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// Bound to the folderId query key, not a folderName key.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "folderId")]
    public string FolderName { get; set; } = string.Empty;

    /// <summary>
    /// The title is a format string whose {0} receives FolderName, so "Folder {0}" with "Docs"
    /// gives "Folder Docs".
    /// </summary>
    private string GetTitle(string title) => string.Format(title, FolderName);
}

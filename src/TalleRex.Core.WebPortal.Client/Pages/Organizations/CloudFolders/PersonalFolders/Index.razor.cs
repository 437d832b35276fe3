/*
 * Lists personal folders for the organization item given by the orgItemId query value, using
 * injected controllers for storage and statistics data. On initialization it asks the storage
 * folders controller whether the users domain exists, and it loads organization statistics only
 * when that check succeeds. Otherwise it shows a localized warning and leaves the statistics
 * unset. Edit links are built from PackageId, OrgItemId and an account id. After an action
 * completes, the statistics are refreshed before the table reloads.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.PersonalFolders.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Controllers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.PersonalFolders;

[Layout(typeof(MainLayout))]
[Route("/organizations/cloud-folders/personal-folders/index")]
[Authorize]
public partial class Index
{
    #region fields
    /// <summary>
    /// Marked non-null with null! only to silence nullability warnings, so it must be assigned
    /// before ActionCompleted calls Reload on it.
    /// </summary>
    private SimpleTable<PersonalFolderRow> _table = null!;
    /// <summary>
    /// Stays null when the domain check fails, because GetOrganizationStatistics is then never
    /// called.
    /// </summary>
    private OrganizationStatisticsUi? _orgStatistics;
    private MessageBox _messageBox = null!;
    #endregion fields

    #region inject
    [Inject] public IPersonalFolderController PersonalFolderController { get; set; } = null!;
    [Inject] public IEnterpriseStorageFoldersController EnterpriseStorageFoldersController { get; set; } = null!;
    [Inject] public IOrganizationSharedController OrganizationSharedController { get; set; } = null!;
    #endregion inject

    #region parameter
    /// <summary>
    /// Bound from the orgItemId query value and left at 0 when that value is absent, in which case
    /// 0 is passed to every controller call.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }
    #endregion parameter

    #region properties
    private SimpleTable<PersonalFolderRow> Table
    {
        get { return _table; }
    }

    /// <summary>
    /// A new filter is built on each read, so it always carries the current OrgItemId and no other
    /// criteria.
    /// </summary>
    private EnterpriseStorageFoldersFilter Filter => new EnterpriseStorageFoldersFilter()
    {
        OrgItemId = OrgItemId
    };
    #endregion properties

    #region lifecycles
    protected override async Task OnInitializedAsync()
    {
        // The result decides whether the page loads statistics or only shows a warning.
        var exitingState = await EnterpriseStorageFoldersController.CheckUsersDomainExists(OrgItemId);
        if (exitingState)
        {
            await GetOrganizationStatistics();
        }
        else if (!exitingState)
        {
            // The page stays usable on this path, but no statistics are loaded.
            _messageBox.ShowMessage(MessageBoxType.Warning, LocalizationHelper.Localize<Index>(this, "WebSiteIsNotCreated"));
        }

        await base.OnInitializedAsync();
    }
    #endregion lifecycle

    #region method
    private async Task GetOrganizationStatistics()
    {
        _orgStatistics = await OrganizationSharedController.GetOrganizationStatisticsByOrganization(OrgItemId);
    }

    /// <summary>
    /// The edit link targets the personal folder control, with OrgItemId passed as orgItemId and the
    /// row's account id in the query.
    /// </summary>
    private string BuildEditUrl(int accountId) => UrlInfo.BuildUrl(
            control: Control.SpaceExchangeServer_UserPersonalFolder,
            packageId: PackageId,
            orgItemId: OrgItemId,
            queryParams: new QueryParams
            {
                { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString() },
            });

    private async Task<FolderExtraData> EnterpriseFolderWithExtraData(string folderName)
    {
        return await EnterpriseStorageFoldersController.GetEnterpriseFolderExtraData(OrgItemId, folderName);
    }

    /// <summary>
    /// Statistics are refreshed before the reload, and true is passed to Table.Reload.
    /// </summary>
    private async Task ActionCompleted()
    {
        await GetOrganizationStatistics();
        await Table.Reload(true);
    }
    #endregion method
}

/*
 * Tells whether a resource group shows a DNS section by checking membership in a fixed list of
 * sixteen groups.
 */
using TalleRex.Core.WebPortal.Dto.Packages;

namespace TalleRex.Core.WebPortal.Client.Helpers;

public static class ResourceGroupUiExtensions
{
    public static bool ShowDnsSection(this ResourceGroupsUi resourceGroupsUi) => 
        ResourceGroupWithDnsSection().Contains(resourceGroupsUi);

    /// <summary>
    /// Rebuilt and searched linearly on each call. Adding a group here makes ShowDnsSection return
    /// true for it.
    /// </summary>
    private static IEnumerable<ResourceGroupsUi> ResourceGroupWithDnsSection()
    {
        yield return ResourceGroupsUi.Vdi;
        yield return ResourceGroupsUi.M365BasicCloudManagement;
        yield return ResourceGroupsUi.M365AdvancedCloudMgmt;
        yield return ResourceGroupsUi.M365AdvLicenses;
        yield return ResourceGroupsUi.M365BasicLicenses;
        yield return ResourceGroupsUi.M365CloudBackup;
        yield return ResourceGroupsUi.BackupM365Copilot;
        yield return ResourceGroupsUi.Cloud;
        yield return ResourceGroupsUi.Email;
        yield return ResourceGroupsUi.Exchange;
        yield return ResourceGroupsUi.ExchangeArchiving;
        yield return ResourceGroupsUi.ExchangeSecurity;
        yield return ResourceGroupsUi.ExchangeStorage;
        yield return ResourceGroupsUi.FileShareAndProfiles;
        yield return ResourceGroupsUi.Storage;
        yield return ResourceGroupsUi.WebHosting;
    }
}

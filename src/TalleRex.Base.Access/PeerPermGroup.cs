
/*
 * Maps each permission group to its settings through one PeerPermGroup attribute per member: a
 * PeerPermContext, a ResourceGroup, a UserSettingProp and a Quota, with None where a group has no
 * link. Most groups pass PeerPermContext.All (Admin | Reseller | Customer, value 7).
 * Configuration, OverrideQuota, DNS, ConnectWise and Bot pass AdminOrReseller (value 3), which
 * leaves out Customer (4). Org is the only group with a quota, Bot and CheckIn are the only ones
 * with a user setting, and WebDav is the only one with a fifth argument.
 */
namespace TalleRex.Base.Access
{
    public enum PeerPermGroup
    {
		
        /// <summary>
        /// Members have no explicit values, so they are numbered in declaration order from
        /// AdminAccount = 0; inserting or moving a member renumbers every member after it.
        /// </summary>
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.None, UserSettingProp.None, Quota.None)]
        AdminAccount,
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.None, UserSettingProp.None, Quota.None)]
        Account,
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.None, UserSettingProp.None, Quota.None)]
        PeerFunctions,
        [PeerPermGroup(PeerPermContext.AdminOrReseller, ResourceGroup.None, UserSettingProp.None, Quota.None)]
        Configuration,
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.None, UserSettingProp.None, Quota.None)]
        Dashboards,
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.None, UserSettingProp.None, Quota.None)]
        DashboardsWidgets,
        [PeerPermGroup(PeerPermContext.AdminOrReseller, ResourceGroup.None, UserSettingProp.None, Quota.None)]
        OverrideQuota,
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.None, UserSettingProp.None, Quota.None)]
        SpaceStatistics,
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.None, UserSettingProp.None, Quota.None)]
        Documentation,

        [PeerPermGroup(PeerPermContext.All, ResourceGroup.None, UserSettingProp.None, Quota.None)]
        Web,
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.None, UserSettingProp.None, Quota.None)]
        Mail,
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.None, UserSettingProp.None, Quota.None)]
        Databases,
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.None, UserSettingProp.None, Quota.None)]
        HyperV,

        /// <summary>
        /// Org pairs the HostedOrganizations resource group with the HostedSolutionOrganizations
        /// quota; OrgDevices and OrgBackups use the same resource group with no quota.
        /// </summary>
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.HostedOrganizations, UserSettingProp.None, Quota.HostedSolutionOrganizations)]
        Org,
        /// <summary>
        /// OrgAzure, OrgOffice, OrgExchOnline, OrgSharePointOnline and OrgMicrosoftTeams all name
        /// MicrosoftOnlineServices rather than the ExchangeOnline or SharepointOnline groups, so
        /// they share one resource group.
        /// </summary>
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.MicrosoftOnlineServices, UserSettingProp.None, Quota.None)]
        OrgAzure,
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.MicrosoftOnlineServices, UserSettingProp.None, Quota.None)]
        OrgOffice,
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.Exchange, UserSettingProp.None, Quota.None)]
        OrgExch,
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.MicrosoftOnlineServices, UserSettingProp.None, Quota.None)]
        OrgExchOnline,
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.SharepointServer, UserSettingProp.None, Quota.None)]
        OrgSharePoint,
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.SharepointEnterpriseServer, UserSettingProp.None, Quota.None)]
        OrgSharePointServer,
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.MicrosoftOnlineServices, UserSettingProp.None, Quota.None)]
        OrgSharePointOnline,
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.MicrosoftOnlineServices, UserSettingProp.None, Quota.None)]
        OrgMicrosoftTeams,
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.CynedexCloudFolders, UserSettingProp.None, Quota.None)]
        OrgCloud,
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.RDS, UserSettingProp.None, Quota.None)]
        OrgRDS,
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.HostedOrganizations, UserSettingProp.None, Quota.None)]
        OrgDevices,
        /// <summary>
        /// OrgDevicesFunc, unlike OrgDevices, names no resource group.
        /// </summary>
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.None, UserSettingProp.None, Quota.None)]
        OrgDevicesFunc,
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.HostedOrganizations, UserSettingProp.None, Quota.None)]
        OrgBackups,

        [PeerPermGroup(PeerPermContext.All, ResourceGroup.None, UserSettingProp.None, Quota.None)]
        Subscriptions,

        [PeerPermGroup(PeerPermContext.AdminOrReseller, ResourceGroup.None, UserSettingProp.None, Quota.None)]
        DNS,
        [PeerPermGroup(PeerPermContext.AdminOrReseller, ResourceGroup.None, UserSettingProp.None, Quota.None)]
        ConnectWise,
        /// <summary>
        /// Bot and CheckIn link to the UserSettingProp member of the same name; Bot is also limited
        /// to Admin and Reseller, while CheckIn is open to all three contexts.
        /// </summary>
        [PeerPermGroup(PeerPermContext.AdminOrReseller, ResourceGroup.None, UserSettingProp.Bot, Quota.None)]
        Bot,
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.None, UserSettingProp.CheckIn, Quota.None)]
        CheckIn,
        /// <summary>
        /// WebDav passes false as a fifth attribute argument; every other member omits it.
        /// </summary>
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.None, UserSettingProp.None, Quota.None, false)]
        WebDav,
        [PeerPermGroup(PeerPermContext.All, ResourceGroup.None, UserSettingProp.None, Quota.None)]
        Voice,

    }
}

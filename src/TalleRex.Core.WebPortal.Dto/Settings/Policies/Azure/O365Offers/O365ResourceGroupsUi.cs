using System.Diagnostics.CodeAnalysis;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;

public enum O365ResourceGroupsUi
{
    None = 0,
    ExchangeOnline,
    // ReSharper disable once IdentifierTypo
    MailboxStorageLimit50GB,
    // ReSharper disable once IdentifierTypo
    MailboxStorageLimit100GB,
    // ReSharper disable once IdentifierTypo
    MailboxStorageLimit2GB,
    /// <summary>
    /// MailboxStorageLimit2GB (4) comes after the 100GB limit, so numbers do not follow size.
    /// </summary>
    ArchiveMailbox,
    // ReSharper disable once IdentifierTypo
    ArchiveStorageLimit50GB,
    // ReSharper disable once IdentifierTypo
    ArchiveStorageLimit1d5TB,
    SkypeForBusinessOnline,
    Office365ProfessionalPlus,
    Office365Business,
    SharePointOnline,
    Dynamics,
    VisioPro,
    ProjectOnlineProf,
    EMS,
    MicrosoftTeams,
    OneDrive,
    DefenderForEndpointPlan1,
    DefenderForEndpointPlan2,
    DefenderForEndpointBusiness,
    DefenderFor365Plan1,
    DefenderFor365Plan2,
    DefenderForCloudApps,
    MicrosoftEntraIDP1,
    MicrosoftEntraIDP2,
    Intune,
    WindowsAutopatch,
    BusinessPremium,
    // Groups that the offer pages name (matched by member name against an offer's group names).
    M365Administrators,
    PartnerTechnicianServiceDesk,
    ExchangeO365,
    EnterpriseMobilitySuite,
    EnterpriseMobilityPremium,
    AzureInfrastructure,
    ServiceManagementConsole,
    ExchangeOnlineArchiving,
    BuiltInBms,
    StaffHubDeviceLicense,
    Meetings,
    Teams1,
    AzureADPremiumP1,
    AzureADPremiumP2,
    OfficeNoSkype,
    CrmO365,
    VisioO365,
    ProjectSkuSubscriptions,
    Onedrive,
    DeviceLicense,
    AdvancedThreatProtectionStandalone,
    AdvancedThreatProtectionSuite,
    WindowsDefenderAntiVirus,
    WindowsDefenderExploitGuard,
    WindowsDefenderFirewall,
    Aadm2Tier,
    Aadm4Tier,
    BrightideaforFresh,
    SkypeForBusinessCloudConnectorEdition
}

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
    BusinessPremium
}

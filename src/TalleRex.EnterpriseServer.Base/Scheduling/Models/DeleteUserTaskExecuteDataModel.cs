using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Base.Scheduling.Models;

/// <summary>
/// A request to delete an organization user: what to archive or keep, where mail is forwarded, what
/// happens to the personal folder, OneDrive, third-party accounts and the bound peer user.
/// </summary>
public class DeleteUserTaskExecuteDataModel
{
    public int AccountId { get; set; }
    public int ItemId { get; set; }
    public bool EnableForceArchive { get; set; }
    public bool EnableExchangeOnpremiseMailboxArchive { get; set; }
    public bool EnableExchangeOnlineMailboxArchive { get; set; } = true;
    public bool EnableExchangeOnlineArchiveMailboxArchive { get; set; } = true;
    public bool LeaveO365User { get; set; }
    public List<ExchangeMailForwarding> Forwards { get; set; } = new List<ExchangeMailForwarding>();
    public List<ExchangeOnlineMailForwarding> ForwardsOnline { get; set; } = new List<ExchangeOnlineMailForwarding>();
    public string DeletedAccountLink { get; set; }
    public bool DeleteFromRemoteAd { get; set; }
    public bool IgnoreDeletePersonalFolderSettings { get; set; }
    public bool IsDeletePersonalFolder { get; set; }
    public string PFDriveLetter { get; set; }
    public string PFReassignToNewAccountId { get; set; }
    public string OneDriveNewOwner { get; set; }
    public bool IsArchiveUser { get; set; }
    public int DeletedBy { get; set; }
    public bool EmailForwardingEnabled { get; set; }
    public int? OneDriveRetentionDays { get; set; }
    public bool ReleaseThirdPartyLicenses { get; set; } = true;
    public bool DeleteThirdPartyAccounts { get; set; }
    public bool DeleteUserPasswords { get; set; }
    public ExchangeAccountArchive LastMailboxArchive { get; set; }
    public ExchangeAccountArchive LastArchiveMailboxArchive { get; set; }
    public bool MailboxArchivingFromScratch { get; set; }
    public bool ArchiveMailboxArchivingFromScratch { get; set; }
    public bool DeleteBoundPeerUser { get; set; } = true;
    public int? BoundPeerUserId { get; set; }
    public string BoundPeerUserName { get; set; }
}

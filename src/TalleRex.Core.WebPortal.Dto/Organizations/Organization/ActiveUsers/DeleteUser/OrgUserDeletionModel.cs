/*
 * Collects the choices made when deleting an organization user: mail forwards for on-premises and
 * online mailboxes, archiving of the mailbox and archive mailbox, personal folder and OneDrive
 * handling, third-party cleanup and a bound peer user. It holds data only; the constructor and
 * initializers supply non-null lists and options and a set of default choices.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser
{
    public class OrgUserDeletionModel
    {
        /// <summary>
        /// Both forwarding lists start empty, so callers can add to them without a null check.
        /// </summary>
        public OrgUserDeletionModel()
        {
            Forwards = new List<ExchangeMailForwardingModel>();
            ForwardsOnline = new List<ExchangeOnlineMailForwardingModel>();
        }

        public int AccountId { get; set; }
        public int ItemId { get; set; }
        public bool EnableForceArchive { get; set; }
        /// <summary>
        /// Exchange Online mailbox and archive mailbox archiving both default to on and must be
        /// turned off explicitly.
        /// </summary>
        public bool EnableExchangeOnlineMailboxArchive { get; set; } = true;
        public bool EnableExchangeOnlineArchiveMailboxArchive { get; set; } = true;
        public bool LeaveO365User { get; set; }
        public List<ExchangeMailForwardingModel> Forwards { get; set; }
        public List<ExchangeOnlineMailForwardingModel> ForwardsOnline { get; set; }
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
        /// <summary>
        /// Releasing third-party licenses defaults to on, while deleting third-party accounts and
        /// passwords defaults to off.
        /// </summary>
        public bool ReleaseThirdPartyLicenses { get; set; } = true;
        public bool DeleteThirdPartyAccounts { get; set; }
        public bool DeleteUserPasswords { get; set; }
        public OrgUserDeletionOptions DeletionOptions { get; set; } = new OrgUserDeletionOptions();
        public ExchangeAccountArchiveUi LastMailboxArchive { get; set; }
        public ExchangeAccountArchiveUi LastArchiveMailboxArchive { get; set; }
        public bool MailboxArchivingFromScratch { get; set; }
        public bool ArchiveMailboxArchivingFromScratch { get; set; }
        /// <summary>
        /// Deleting the bound peer user defaults to on; the peer's id defaults to null.
        /// </summary>
        public bool DeleteBoundPeerUser { get; set; } = true;
        public int? BoundPeerUserId { get; set; }
        public string BoundPeerUserName { get; set; }
    }
}

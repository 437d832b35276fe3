/*
 * Holds the arguments for deleting a mailbox: what happens to the user, its archive, its remote
 * directory entry, its forwarding and any Microsoft 365 user. It also carries the flags and
 * figures the page uses to decide which of these choices to offer.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser;
using DtoOrganization = TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer
{
    /// <summary>
    /// Ui model for Exchange Server mailbox deletion arguments
    /// </summary>
    public class MailboxDeleteUi
    {
        /// <summary>
        /// The first group of fields holds the chosen actions. The later fields, mostly Visible and
        /// Enabled flags, describe what the page may show.
        /// </summary>
        public bool DeleteUser { get; set; }
        public bool ArchiveUser { get; set; }
        public bool Archive { get; set; }
        public bool DeleteFromRemoteAd { get; set; }
        public bool EmailForwarding { get; set; }
        public bool LeaveO365User { get; set; }
        public bool ArchiveExchangeOnlineMailbox { get; set; }
        public bool Disabled { get; set; }
        public  DtoOrganization.ExchangeAccountUi Account { get; set; }
        public  bool ArchiveVisible { get; set; }
        public  bool EmailForwardingVisible { get; set; }
        public  bool EmailForwardingEnabled { get; set; }
        public  bool ForceUserDelete { get; set; }
        public  bool ArchiveUserEnabled { get; set; }
        public  bool LeaveO365UserVisible { get; set; }
        public  bool O365UserHasMailbox { get; set; }
        public  bool ArchiveExchangeOnlineMailboxVisible { get; set; }
        /// <summary>
        /// OneDrive quota and usage are doubles, so fractional amounts pass through unchanged.
        /// </summary>
        public  double OneDriveStorageQuota { get; set; }
        public  double OneDriveStorageUsage { get; set; }
        public  string DeletedUserLink { get; set; }
        public  ExchangeMailForwardingModel[] Forwardings { get; set; }
        public  bool DeleteFromRemoteAdVisible { get; set; }
    }
}

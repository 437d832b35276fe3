/*
 * Holds the per-account results that the active users view receives from separate lookups:
 * connector and Office 365 license icons, display-name state, a single icon, a risky-user ticket
 * and a verification record. Each type carries AccountId, which lets a result be matched back to
 * its user row. Icon properties start as new IconModelUi instances, so they are non-null unless a
 * caller sets them to null.
 */
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers
{
    public class ActiveUsersConnectorLicensesResultUi
    {
        public int AccountId { get; set; }
        public IconModelUi AdobeIcon { get; set; } = new IconModelUi();
        public IconModelUi ZoomIcon { get; set; } = new IconModelUi();
        public IconModelUi GoogleWorkspaceIcon { get; set; } = new IconModelUi();
        public IconModelUi DocuSignIcon { get; set; } = new IconModelUi();
        public IconModelUi SlackIcon { get; set; } = new IconModelUi();
        public IconModelUi KeeperIcon { get; set; } = new IconModelUi();
    }

    public class ActiveUsersDisplayNameResultUi
    {
        public int AccountId { get; set; }
        public OrganizationUserStateUi State { get; set; }
        public string? ErrorMessage { get; set; }
    }

    public class ActiveUsersIconResultUi
    {
        public int AccountId { get; set; }
        public IconModelUi Icon { get; set; } = new IconModelUi();
    }

    public class ActiveUsersOffice365LicensesResultUi
    {
        public int AccountId { get; set; }
        public IconModelUi InternalIcon { get; set; } = new IconModelUi();
        public IconModelUi ExternalIcon { get; set; } = new IconModelUi();
    }

    public class ActiveUsersRiskyTicketResultUi
    {
        public int AccountId { get; set; }
        public int TicketId { get; set; }
    }

    public class ActiveUsersVerificationResultUi
    {
        public int AccountId { get; set; }
        /// <summary>
        /// A whole count of seconds in an int; for example 3600 stands for one hour.
        /// </summary>
        public int SecondsAgo { get; set; }
        public UserVerificationMethodUi? Method { get; set; }
    }
}

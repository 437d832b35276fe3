/*
 * Holds the delete-user form's state: the target account, and for each cleanup action, such as
 * keeping the Microsoft 365 user, archiving mailboxes, forwarding email and third-party
 * offboarding, its Visible, Enabled and Checked flags. Most Enabled flags default to true and most
 * Checked flags to false, so visible actions start available but unselected. It also gathers
 * loading switches, personal folder usage, error messages and control locking.
 */
using TalleRex.Core.WebPortal.Dto.Connectors;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser;

public class OrgUserDeletionOptions
{
    public int OrgItemId { get; set; }

    public int AccountId { get; set; }

    public ExchangeAccountUi CurrentAccount { get; set; }

    public bool SectionUsersPermissionsVisible { get; set; }

    /// <summary>
    /// Both folder figures are nullable, so null means they were not loaded.
    /// </summary>
    public double? PersonalFolderUsedSpace { get; set; }

    public int? PersonalFolderFilesCount { get; set; }

    public bool DeleteFromRemoteAdVisible { get; set; }

    public bool LeaveO365UserVisible { get; set; }

    public bool LeaveO365UserEnabled { get; set; } = true;

    public bool LeaveO365UserChecked { get; set; }

    public bool EnableForceArchiveVisible { get; set; }

    public bool EnableForceArchiveEnabled { get; set; } = true;

    public bool EnableForceArchiveChecked { get; set; }

    public bool EnableExchangeOnlineMailboxArchiveVisible { get; set; }

    public bool EnableExchangeOnlineMailboxArchiveEnabled { get; set; } = true;

    public bool EnableExchangeOnlineMailboxArchiveChecked { get; set; }

    /// <summary>
    /// The MailboxNotExist and PermissionsMissing flags sit next to each archive option and are set
    /// independently of Enabled.
    /// </summary>
    public bool EnableExchangeOnlineMailboxArchiveMailboxNotExist { get; set; }

    public bool EnableExchangeOnlineMailboxArchivePermissionsMissing { get; set; }

    public bool EnableExchangeOnlineArchiveMailboxArchiveVisible { get; set; }

    public bool EnableExchangeOnlineArchiveMailboxArchiveEnabled { get; set; } = true;

    public bool EnableExchangeOnlineArchiveMailboxArchiveChecked { get; set; }

    public bool EnableExchangeOnlineArchiveMailboxArchiveMailboxNotExist { get; set; }

    public bool EnableExchangeOnlineArchiveMailboxArchivePermissionsMissing { get; set; }

    /// <summary>
    /// Deleting the personal folder is visible and checked by default, unlike the other actions.
    /// </summary>
    public bool IsDeletePersonalFolderVisible { get; set; } = true;

    public bool IsDeletePersonalFolderChecked { get; set; } = true;

    public bool IsArchiveUserEnabled { get; set; } = true;

    public bool IsArchiveUserChecked { get; set; }

    public bool EmailForwardingEnabledVisible { get; set; }

    public bool EmailForwardingEnabledEnabled { get; set; } = true;

    public bool EmailForwardingEnabledChecked { get; set; }

    public string LoadExchangeOnlineEmailAddressesFor { get; set; }

    public bool LoadEmailAddresses { get; set; }

    public bool LoadUserPermissions { get; set; }

    public bool ThirdPartyConnectorsVisible { get; set; }

    /// <summary>
    /// Releasing licenses starts checked, but deleting third-party accounts starts unchecked;
    /// DeleteThirdPartyAccountsDisabledReason carries text for when it is not enabled.
    /// </summary>
    public bool ReleaseThirdPartyLicensesChecked { get; set; } = true;

    public bool DeleteThirdPartyAccountsChecked { get; set; }

    public bool DeleteThirdPartyAccountsEnabled { get; set; } = true;

    public string DeleteThirdPartyAccountsDisabledReason { get; set; }

    public ConnectorOffboardPreviewUi ThirdPartyOffboardPreview { get; set; }

    /// <summary>
    /// The error list is created with the object, so messages can be added without a null check.
    /// </summary>
    public IList<string> ErrorMessges { get; set; } = new List<string>();

    /// <summary>
    /// A single flag to lock the form controls, separate from the per-action Enabled flags.
    /// </summary>
    public bool DisableControls { get; set; }

    public string TimeTraceString { get; set; }

    public bool IsUserPasswordsExists { get; set; }
}

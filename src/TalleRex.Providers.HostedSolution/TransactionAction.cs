using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Providers.HostedSolution;

/// <summary>
/// One step of an <see cref="ExchangeTransaction"/>: what was done (ActionType) and to what, so
/// that ExchangeSE.RollbackAction can apply its inverse.
/// </summary>
public class TransactionAction
{
    public enum TransactionActionTypes
    {
        CreateADObject,
        CreateDistributionGroup,
        CreateSecurityDistributionGroup,
        CreateGlobalAddressList,
        CreateAddressList,
        CreateAddressPolicy,
        CreateOfflineAddressBook,
        CreateActiveSyncPolicy,
        CreateAcceptedDomain,
        AddUPNSuffix,
        CreateMailbox,
        EnableMailbox,
        CreateMailContact,
        CreateLyncUser,
        CreatePublicFolder,
        CreatePublicFolderMailbox,
        AddFullAccessPermission,
        AddSendAsPermission,
        RemoveFullAccessPermission,
        RemoveSendAsPermission,
        SetOnBehalfSendAsPermission,
        AddMailboxFolderPermission,
        RemoveMailboxFolderPermission
    }

    public TransactionActionTypes ActionType { get; set; }

    /// <summary>The identity (or distinguished name) of the object the step created or changed.</summary>
    public string Id { get; set; }

    /// <summary>The second object of the step: the mailbox of a public folder, the trustee of a permission.</summary>
    public string Account { get; set; }

    public string Suffix { get; set; }

    public string[] Accounts { get; set; }

    public ExchangeAccount ExchangeAccount { get; set; }
}

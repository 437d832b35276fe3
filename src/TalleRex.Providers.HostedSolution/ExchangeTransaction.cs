using System.Collections.Generic;

namespace TalleRex.Providers.HostedSolution;

/// <summary>
/// The steps a multi-step provisioning call has made so far, in order; on failure
/// ExchangeSE.RollbackTransaction undoes them newest first.
/// </summary>
public class ExchangeTransaction
{
    public List<TransactionAction> Actions { get; } = new List<TransactionAction>();

    private void Register(TransactionAction.TransactionActionTypes type, string id, string account = null)
    {
        Actions.Add(new TransactionAction { ActionType = type, Id = id, Account = account });
    }

    public void RegisterNewDistributionGroup(string id) =>
        Register(TransactionAction.TransactionActionTypes.CreateDistributionGroup, id);

    /// <summary>An existing security group that was mail-enabled: rollback disables mail on it again.</summary>
    public void RegisterMailEnabledDistributionGroup(string id) =>
        Register(TransactionAction.TransactionActionTypes.CreateSecurityDistributionGroup, id);

    public void RegisterNewGlobalAddressList(string id) =>
        Register(TransactionAction.TransactionActionTypes.CreateGlobalAddressList, id);

    public void RegisterNewAddressList(string id) =>
        Register(TransactionAction.TransactionActionTypes.CreateAddressList, id);

    /// <summary>The rooms list is an address list too and is removed the same way.</summary>
    public void RegisterNewRoomsAddressList(string id) =>
        Register(TransactionAction.TransactionActionTypes.CreateAddressList, id);

    public void RegisterNewAddressBookPolicy(string id) =>
        Register(TransactionAction.TransactionActionTypes.CreateAddressPolicy, id);

    public void RegisterNewOfflineAddressBook(string id) =>
        Register(TransactionAction.TransactionActionTypes.CreateOfflineAddressBook, id);

    public void RegisterNewActiveSyncPolicy(string id) =>
        Register(TransactionAction.TransactionActionTypes.CreateActiveSyncPolicy, id);

    public void RegisterNewContact(string id) =>
        Register(TransactionAction.TransactionActionTypes.CreateMailContact, id);

    /// <summary>A public folder <paramref name="folder"/> created in <paramref name="mailbox"/>.</summary>
    public void RegisterNewPublicFolder(string mailbox, string folder) =>
        Register(TransactionAction.TransactionActionTypes.CreatePublicFolder, folder, mailbox);

    /// <summary>An existing user that got a mailbox: rollback disables the mailbox again.</summary>
    public void RegisterEnableMailbox(string id) =>
        Register(TransactionAction.TransactionActionTypes.EnableMailbox, id);

    public void RegisterNewPublicFolderMailbox(string id) =>
        Register(TransactionAction.TransactionActionTypes.CreatePublicFolderMailbox, id);
}

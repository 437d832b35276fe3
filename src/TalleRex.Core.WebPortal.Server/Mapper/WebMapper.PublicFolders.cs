/*
 * Declares Mapperly mappings between Exchange hosted-solution objects and the web portal's UI
 * DTOs. Mapperly supplies the method bodies, copying properties that share a name and using
 * MapProperty only where the names differ.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Providers.Base.HostedSolution;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// The UI's MailboxRuleId is paired explicitly with the provider's MailboxRuleID.
    /// </summary>
    [MapProperty(
        nameof(ExchangeMailboxRuleInstanceUi.MailboxRuleId),
        nameof(ExchangeMailboxRuleInstance.MailboxRuleID)
    )]
    public static partial ExchangeMailboxRuleInstance? ToExchangeMailboxRuleInstance(
        ExchangeMailboxRuleInstanceUi? source
    );

    #region PublicFolders

    [MapProperty(nameof(ExchangePublicFolder.SAMAccountName), nameof(PublicFolderUi.SamAccountName))]
    [MapProperty(nameof(ExchangePublicFolder.NETBIOS), nameof(PublicFolderUi.NetBios))]
    public static partial PublicFolderUi? ToPublicFolderUi(this ExchangePublicFolder? source);

    /// <summary>
    /// Mirrors ToPublicFolderUi, mapping the same two renamed properties in reverse.
    /// </summary>
    [MapProperty(nameof(PublicFolderUi.SamAccountName), nameof(ExchangePublicFolder.SAMAccountName))]
    [MapProperty(nameof(PublicFolderUi.NetBios), nameof(ExchangePublicFolder.NETBIOS))]
    public static partial ExchangePublicFolder? ToExchangePublicFolder(PublicFolderUi? source);

    #endregion

    #region MailBoxMailFlow

    /// <summary>
    /// With no MapProperty pairs, only properties named alike on both types are copied.
    /// </summary>
    public static partial MailboxMailFlowUi? ToMailboxMailFlowUi(ExchangeMailbox? source);

    #endregion
}

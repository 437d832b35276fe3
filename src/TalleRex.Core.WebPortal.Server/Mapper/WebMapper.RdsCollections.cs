/*
 * Converts RDS collections, RDS servers and the Duo install type between provider models and UI
 * DTOs through Mapperly partial methods. The ignore attributes keep properties that exist on only
 * one side out of the copying.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Providers.Base.RemoteDesktopServices;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    [MapperIgnoreSource(nameof(RdsCollection.SessionMessageTitle))]
    [MapperIgnoreSource(nameof(RdsCollection.SessionMessageBody))]
    [MapperIgnoreSource(nameof(RdsCollection.Status))]
    public static partial RdsCollectionUi ToRdsCollectionUi(RdsCollection source);

    /// <summary>
    /// The returned collection keeps these three properties at their defaults. Code that needs a
    /// session message or status must set it after mapping.
    /// </summary>
    [MapperIgnoreTarget(nameof(RdsCollection.SessionMessageTitle))]
    [MapperIgnoreTarget(nameof(RdsCollection.SessionMessageBody))]
    [MapperIgnoreTarget(nameof(RdsCollection.Status))]
    public static partial RdsCollection ToRdsCollection(RdsCollectionUi source);

    public static partial RdsServerUi ToRdsServerUi(RdsServer source);
    /// <summary>
    /// The UI Name is not copied, and the listed state and message properties stay at their
    /// defaults. A server built from UI data therefore carries no connection, install or processing
    /// state.
    /// </summary>
    [MapperIgnoreSource(nameof(RdsServerUi.Name))]
    [MapperIgnoreTarget(nameof(RdsServer.IsConnected))]
    [MapperIgnoreTarget(nameof(RdsServer.IsEnabled))]
    [MapperIgnoreTarget(nameof(RdsServer.IsIgnored))]
    [MapperIgnoreTarget(nameof(RdsServer.IsInstalled))]
    [MapperIgnoreTarget(nameof(RdsServer.IsProcessing))]
    [MapperIgnoreTarget(nameof(RdsServer.NumberOfConnectionsMessage))]
    [MapperIgnoreTarget(nameof(RdsServer.ReadyForUpdateMessage))]
    [MapperIgnoreTarget(nameof(RdsServer.ViaMove))]
    [MapperIgnoreTarget(nameof(RdsServer.ViaRemove))]
    public static partial RdsServer ToRdsServer(RdsServerUi source);

    public static partial DuoInstalledTypeUi ToDuoInstalledTypeUi(DuoInstalledType source);

    public static partial DuoInstalledType ToDuoInstalledType(DuoInstalledTypeUi source);
}

namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// Kind of setting a user role gives: group, list, collection, folder, permission, license, app or delegate.
/// </summary>
public enum UserRoleSettingKind
{
    SecurityGroup,
    DistributionList,
    Microsoft365Group,
    RdsCollection,
    SharedFolder,
    SharePointPermission,
    License,
    IntuneApp,
    FullAccessDelegate,
    SendAsDelegate,
    SendOnBehalfDelegate
}

namespace TalleRex.EnterpriseServer.Base.ManageEngine;

/// <summary>
/// Which way a mapping applies.
/// </summary>
public enum ManageEngineSdpMappingType
{
    ManageEngineSdpToConnectWise = 1,
    ConnectWiseToManageEngineSdp,
    BiDirectional,
}
